/*
 * Typed list of LocalizedValueType elements. The constructor sends the parent and occurrence
 * bounds to the base and registers one element info that names LocalizedValueType as the item
 * class. First and the indexer cast stored items back to LocalizedValueType. AddNewLocalizedValue
 * and NewLocalizedValue pass the registered element name to the base and cast what comes back.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    /// <summary>
    /// Complextype to store for different languages.
    /// </summary>
	public class LocalizedValueTypeList : CustomListBase
    {

      
        readonly CustomListElementInfos _listElementInfo;
        

        public LocalizedValueTypeList (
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
            // This element info is registered with the fixed bounds 1 and 1. The minOccurs and
            // maxOccurs arguments reach only the base constructor.
            _listElementInfo = new CustomListElementInfos (ClassNameEnumeration.LocalizedValueType, 
                                                    sPrefix, 
                                                    sElementName, 
                                                    sNamespaceURI, 
                                                    typeof (LocalizedValueType), 
                                                    sDefaultValue, 
                                                    elementUsage, 
                                                    1, 
                                                    1 );
            base.AddElementInfo ((ListElementInfos)_listElementInfo);
        }

        public LocalizedValueType First
        {
            // There is no empty check, so on an empty list this fails the same way as this[0].
            get { return (LocalizedValueType) _list[0];
            	
            }
        }

        public LocalizedValueType this[int i]
        {
            // The cast throws InvalidCastException if the stored object is not a
            // LocalizedValueType.
            get { return (LocalizedValueType) _list[i];
            	
            }
        }

        /// <summary>
		/// It adds a new LocalizedValue and returns it .
		/// </summary>
		public LocalizedValueType AddNewLocalizedValue ()
		{
			// The cast throws InvalidCastException if the base returns a different type.
			LocalizedValueType newObject = (LocalizedValueType) base.AddNewObject(_listElementInfo.ElementName);
			return newObject;
		} // Function

		/// <summary>
		/// It creates a new LocalizedValue and return it.
		/// </summary>
		public LocalizedValueType NewLocalizedValue ()
		{
			// The same element name is used as in AddNewLocalizedValue, but through the base
			// NewObject.
			return (LocalizedValueType)base.NewObject (_listElementInfo.ElementName);
		} // Function


	} // Class
}
