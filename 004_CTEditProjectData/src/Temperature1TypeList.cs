/*
 * Typed list of Temperature elements on CustomListBase. One CustomListElementInfos, registered in
 * the constructor, maps the given element name to Temperature1Type. First, the indexer and both
 * factory methods cast results to that class.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    public class Temperature1TypeList : CustomListBase
    {
        private readonly CustomListElementInfos _listElementInfo;


        public Temperature1TypeList(string sPrefix, string sElementName,
                                         string sNamespaceURI, string sDefaultValue,
                                        XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) :
            base(parent, minOccurs, maxOccurs)
        {
            // minOccurs and maxOccurs go to the list base, but the element info is always built
            // with 1 and 1.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.Temperature1Type, sPrefix,
                                                            sElementName, sNamespaceURI,
                                                             typeof(Temperature1Type), sDefaultValue,
                                                             elementUsage, 1, 1);
            AddElementInfo(_listElementInfo);
        }

        public Temperature1Type First
        {
            get
            {
                // Needs a non-empty list, because it reads index 0.
                return (Temperature1Type)_list[0];
            }
        }

        public Temperature1Type this[int i]
        {
            get
            {
                return (Temperature1Type)_list[i];
            }
        }

        public Temperature1Type AddNewTemperature()     // postcondition Count++
        {
            // The cast expects the created object to be the Temperature1Type registered via typeof
            // above; any other type would throw InvalidCastException.
            Temperature1Type item = (Temperature1Type)AddNewObject(_listElementInfo.ElementName);
            return item;
        }

        public Temperature1Type NewTemperature()        // no postcondition
        {
            return (Temperature1Type)NewObject(_listElementInfo.ElementName);
        }
    }
}
