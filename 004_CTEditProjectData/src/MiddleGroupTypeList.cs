/*
 * Typed list of MiddleGroupType elements. The constructor hands the parent and occurrence bounds
 * to the base and registers one element info that names MiddleGroupType. Readers cast stored items
 * back to MiddleGroupType. The two creation methods pass the registered element name to the base
 * AddNewObject or NewObject and cast the result.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
	public class MiddleGroupTypeList : CustomListBase
    {

      
        readonly CustomListElementInfos _listElementInfo;
        

        public MiddleGroupTypeList (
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
            // The bounds here are the fixed pair 1 and 1. The minOccurs and maxOccurs arguments
            // reach only the base.
            _listElementInfo = new CustomListElementInfos (ClassNameEnumeration.MiddleGroupType, 
                                                    sPrefix, 
                                                    sElementName, 
                                                    sNamespaceURI, 
                                                    typeof (MiddleGroupType), 
                                                    sDefaultValue, 
                                                    elementUsage, 
                                                    1, 
                                                    1 );
            base.AddElementInfo ((ListElementInfos)_listElementInfo);
        }

        public MiddleGroupType First
        {
            // There is no empty check, so on an empty list this fails as this[0] does.
            get { return (MiddleGroupType) _list[0];
            	
            }
        }

        public MiddleGroupType this[int i]
        {
            // The cast throws InvalidCastException if the stored object is not a MiddleGroupType.
            get { return (MiddleGroupType) _list[i];
            	
            }
        }

        /// <summary>
		/// It adds a new MiddleGroup and returns it .
		/// </summary>
		public MiddleGroupType AddNewMiddleGroup ()
		{
			// The cast throws InvalidCastException if the base returns another type.
			MiddleGroupType newObject = (MiddleGroupType) base.AddNewObject(_listElementInfo.ElementName);
			return newObject;
		} // Function

		/// <summary>
		/// It creates a new MiddleGroup and return it.
		/// </summary>
		public MiddleGroupType NewMiddleGroup ()
		{
			// This takes the same element name as AddNewMiddleGroup but goes through the base
			// NewObject.
			return (MiddleGroupType)base.NewObject (_listElementInfo.ElementName);
		} // Function


	} // Class
}
