/*
 * Typed list of MainGroupType elements. The constructor registers one element info for
 * MainGroupType, while the parent and occurrence bounds go to the base. First and the indexer cast
 * items back to MainGroupType. AddNewMainGroup and NewMainGroup give the registered element name
 * to the base and cast its result.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
	public class MainGroupTypeList : CustomListBase
    {

      
        readonly CustomListElementInfos _listElementInfo;
        

        public MainGroupTypeList (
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
            // The element info always gets the bounds 1 and 1. The minOccurs and maxOccurs
            // arguments reach only the base constructor.
            _listElementInfo = new CustomListElementInfos (ClassNameEnumeration.MainGroupType, 
                                                    sPrefix, 
                                                    sElementName, 
                                                    sNamespaceURI, 
                                                    typeof (MainGroupType), 
                                                    sDefaultValue, 
                                                    elementUsage, 
                                                    1, 
                                                    1 );
            base.AddElementInfo ((ListElementInfos)_listElementInfo);
        }

        public MainGroupType First
        {
            // There is no empty check, so an empty list fails here as this[0] would.
            get { return (MainGroupType) _list[0];
            	
            }
        }

        public MainGroupType this[int i]
        {
            // The cast throws InvalidCastException if the stored object is not a MainGroupType.
            get { return (MainGroupType) _list[i];
            	
            }
        }

        /// <summary>
		/// It adds a new MainGroup and returns it .
		/// </summary>
		public MainGroupType AddNewMainGroup ()
		{
			// The cast fails if the base returns an object of another type.
			MainGroupType newObject = (MainGroupType) base.AddNewObject(_listElementInfo.ElementName);
			return newObject;
		} // Function

		/// <summary>
		/// It creates a new MainGroup and return it.
		/// </summary>
		public MainGroupType NewMainGroup ()
		{
			// This uses the same element name as AddNewMainGroup but calls the base NewObject.
			return (MainGroupType)base.NewObject (_listElementInfo.ElementName);
		} // Function


	} // Class
}
