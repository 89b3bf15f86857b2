/*
 * Typed list of PeriodType elements. The constructor registers one element info that names
 * PeriodType as the item class and sends the parent and occurrence bounds to the base. First and
 * the indexer cast stored items back to PeriodType. AddNewPeriod and NewPeriod pass the registered
 * element name to the base and cast the result.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
	public class PeriodTypeList : CustomListBase
    {

      
        readonly CustomListElementInfos _listElementInfo;
        

        public PeriodTypeList (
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
            // The bounds for this element info are the fixed pair 1 and 1. The minOccurs and
            // maxOccurs arguments reach only the base.
            _listElementInfo = new CustomListElementInfos (ClassNameEnumeration.PeriodType, 
                                                    sPrefix, 
                                                    sElementName, 
                                                    sNamespaceURI, 
                                                    typeof (PeriodType), 
                                                    sDefaultValue, 
                                                    elementUsage, 
                                                    1, 
                                                    1 );
            base.AddElementInfo ((ListElementInfos)_listElementInfo);
        }

        public PeriodType First
        {
            // There is no empty check, so an empty list fails here as this[0] would.
            get { return (PeriodType) _list[0];
            	
            }
        }

        public PeriodType this[int i]
        {
            // The cast throws InvalidCastException if the stored object is not a PeriodType.
            get { return (PeriodType) _list[i];
            	
            }
        }

        /// <summary>
		/// It adds a new Period and returns it .
		/// </summary>
		public PeriodType AddNewPeriod ()
		{
			// The cast fails if the base returns an object of another type.
			PeriodType newObject = (PeriodType) base.AddNewObject(_listElementInfo.ElementName);
			return newObject;
		} // Function

		/// <summary>
		/// It creates a new Period and return it.
		/// </summary>
		public PeriodType NewPeriod ()
		{
			// This uses the same element name as AddNewPeriod but calls the base NewObject.
			return (PeriodType)base.NewObject (_listElementInfo.ElementName);
		} // Function


	} // Class
}
