/*
 * Typed list of Names2Type elements. The constructor passes the parent and bounds to the base and
 * registers one element info for Names2Type. Readers cast stored items to Names2Type. AddNewNames
 * and NewNames give the registered element name to the base AddNewObject or NewObject and cast the
 * result.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
	public class Names2TypeList : CustomListBase
    {

      
        readonly CustomListElementInfos _listElementInfo;
        

        public Names2TypeList (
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
            // The element info always receives the bounds 1 and 1. The minOccurs and maxOccurs
            // arguments reach only the base.
            _listElementInfo = new CustomListElementInfos (ClassNameEnumeration.Names2Type, 
                                                    sPrefix, 
                                                    sElementName, 
                                                    sNamespaceURI, 
                                                    typeof (Names2Type), 
                                                    sDefaultValue, 
                                                    elementUsage, 
                                                    1, 
                                                    1 );
            base.AddElementInfo ((ListElementInfos)_listElementInfo);
        }

        public Names2Type First
        {
            // There is no empty check, so on an empty list this fails just like this[0].
            get { return (Names2Type) _list[0];
            	
            }
        }

        public Names2Type this[int i]
        {
            // The cast throws InvalidCastException if the stored object is not a Names2Type.
            get { return (Names2Type) _list[i];
            	
            }
        }

        /// <summary>
		/// It adds a new Names and returns it .
		/// </summary>
		public Names2Type AddNewNames ()
		{
			// The cast throws InvalidCastException if the base returns another type.
			Names2Type newObject = (Names2Type) base.AddNewObject(_listElementInfo.ElementName);
			return newObject;
		} // Function

		/// <summary>
		/// It creates a new Names and return it.
		/// </summary>
		public Names2Type NewNames ()
		{
			// The same element name is used as in AddNewNames, but through the base NewObject.
			return (Names2Type)base.NewObject (_listElementInfo.ElementName);
		} // Function


	} // Class
}
