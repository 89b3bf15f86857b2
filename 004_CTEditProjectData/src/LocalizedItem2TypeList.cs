/*
 * Typed list of LocalizedItem2Type elements. The constructor passes the parent and occurrence
 * bounds to the base and registers one element info that names LocalizedItem2Type as the item
 * class. First and the indexer cast stored items back to LocalizedItem2Type. Both creation methods
 * hand the registered element name to the base and cast what it returns.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    /// <summary>
    /// Complex type to store a languae item.
    /// </summary>
	public class LocalizedItem2TypeList : CustomListBase
    {

      
        readonly CustomListElementInfos _listElementInfo;
        

        public LocalizedItem2TypeList (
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
            // The element info gets the fixed bounds 1 and int.MaxValue. The minOccurs and
            // maxOccurs arguments reach only the base constructor.
            _listElementInfo = new CustomListElementInfos (ClassNameEnumeration.LocalizedItem2Type, 
                                                    sPrefix, 
                                                    sElementName, 
                                                    sNamespaceURI, 
                                                    typeof (LocalizedItem2Type), 
                                                    sDefaultValue, 
                                                    elementUsage, 
                                                    1, 
                                                    int.MaxValue );
            base.AddElementInfo ((ListElementInfos)_listElementInfo);
        }

        public LocalizedItem2Type First
        {
            // There is no empty check, so on an empty list this fails the same way as this[0].
            get { return (LocalizedItem2Type) _list[0];
            	
            }
        }

        public LocalizedItem2Type this[int i]
        {
            // The cast throws InvalidCastException if the stored object is not a
            // LocalizedItem2Type.
            get { return (LocalizedItem2Type) _list[i];
            	
            }
        }

        /// <summary>
		/// It adds a new LocalizedItem and returns it .
		/// </summary>
		public LocalizedItem2Type AddNewLocalizedItem ()
		{
			// This cast also throws InvalidCastException if the base returns an object of another
			// type.
			LocalizedItem2Type newObject = (LocalizedItem2Type) base.AddNewObject(_listElementInfo.ElementName);
			return newObject;
		} // Function

		/// <summary>
		/// It creates a new LocalizedItem and return it.
		/// </summary>
		public LocalizedItem2Type NewLocalizedItem ()
		{
			// Like AddNewLocalizedItem, this uses the element name held by the info built in the
			// constructor, but it goes through the base NewObject instead of AddNewObject.
			return (LocalizedItem2Type)base.NewObject (_listElementInfo.ElementName);
		} // Function


	} // Class
}
