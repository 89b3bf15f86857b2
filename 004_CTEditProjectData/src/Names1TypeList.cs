/*
 * Typed list of Names1Type elements. The constructor registers one element info that names
 * Names1Type as the item class and passes the parent and occurrence bounds to the base. First and
 * the indexer cast items back to Names1Type. The creation methods hand the registered element name
 * to the base and cast what returns.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
	public class Names1TypeList : CustomListBase
    {

      
        readonly CustomListElementInfos _listElementInfo;
        

        public Names1TypeList (
                string sPrefix,
                string sElementName,
                string sNamespaceURI,
                string sDefaultValue,
                XmlElementUsage elementUsage,
                ElementBase parent, 
                int minOccurs, 
                int maxOccurs)
            : base ( parent, minOccurs, maxOccurs) 
        {
            // This element info is fixed at bounds 1 and 1. The minOccurs and maxOccurs arguments
            // reach only the base constructor.
            _listElementInfo = new CustomListElementInfos (ClassNameEnumeration.Names1Type, 
                                                    sPrefix, 
                                                    sElementName, 
                                                    sNamespaceURI, 
                                                    typeof (Names1Type), 
                                                    sDefaultValue, 
                                                    elementUsage, 
                                                    1, 
                                                    1 );
            base.AddElementInfo ((ListElementInfos)_listElementInfo);
        }

        public Names1Type First
        {
            // There is no empty check, so an empty list fails here the same way as this[0].
            get { return (Names1Type) _list[0];
            	
            }
        }

        public Names1Type this[int i]
        {
            // The cast throws InvalidCastException if the stored object is not a Names1Type.
            get { return (Names1Type) _list[i];
            	
            }
        }

        /// <summary>
		/// It adds a new Names and returns it .
		/// </summary>
		public Names1Type AddNewNames ()
		{
			// The cast fails if the base returns an object of another type.
			Names1Type newObject = (Names1Type) base.AddNewObject(_listElementInfo.ElementName);
			return newObject;
		} // Function

		/// <summary>
		/// It creates a new Names and return it.
		/// </summary>
		public Names1Type NewNames ()
		{
			// This uses the same element name as AddNewNames but calls the base NewObject.
			return (Names1Type)base.NewObject (_listElementInfo.ElementName);
		} // Function


	} // Class
}
