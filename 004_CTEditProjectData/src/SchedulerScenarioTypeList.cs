/*
 * Typed list of SchedulerScenario elements built on CustomListBase. The constructor registers one
 * CustomListElementInfos that ties the given element name, prefix, namespace, default and usage to
 * the SchedulerScenarioType class. The accessors and factory methods cast stored or created items
 * back to that class.
 */
using XmlLib;


namespace CTEdit.ProjectData
{
    public class SchedulerScenarioTypeList : CustomListBase
    {
        private readonly CustomListElementInfos _listElementInfo;


        public SchedulerScenarioTypeList(
                            string sPrefix, string sElementName,
                            string sNamespaceURI, string sDefaultValue,
                            XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) :
            base(parent, minOccurs, maxOccurs)
        {
            // minOccurs and maxOccurs bound the list itself, while the element info always gets 1
            // and 1 whatever the caller passes.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.SchedulerScenarioType, sPrefix,
                                                                sElementName,
                                                                sNamespaceURI, typeof(SchedulerScenarioType), sDefaultValue,
                                                                elementUsage, 1, 1);
            AddElementInfo(_listElementInfo);
        }

        public SchedulerScenarioType First
        {
            get
            {
                // Reads index 0, so the list must hold at least one item.
                return (SchedulerScenarioType)_list[0];
            }
        }

        public SchedulerScenarioType this[int i]
        {
            get
            {
                return (SchedulerScenarioType)_list[i];
            }
        }

        public SchedulerScenarioType AddNewSchedulerScenario()     // postcondition Count++
        {
            // Passes the element name the constructor received, the same name the registered info
            // carries.
            SchedulerScenarioType item = (SchedulerScenarioType)AddNewObject(_listElementInfo.ElementName);
            return item;
        }

        public SchedulerScenarioType NewSchedulerScenario()        // no postcondition
        {
            return (SchedulerScenarioType)NewObject(_listElementInfo.ElementName);
        }

    }
}
