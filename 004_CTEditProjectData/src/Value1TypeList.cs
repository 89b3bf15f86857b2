/*
 * Typed list of Value elements on CustomListBase. One CustomListElementInfos, registered in the
 * constructor, maps the given element name to Value1Type. First, the indexer and both factory
 * methods cast results to that class.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    public class Value1TypeList : CustomListBase
    {
        private readonly CustomListElementInfos _listElementInfo;


        public Value1TypeList(string sPrefix, string sElementName,
                                         string sNamespaceURI, string sDefaultValue,
                                        XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) :
            base(parent, minOccurs, maxOccurs)
        {
            // minOccurs and maxOccurs bound the list, but the element info always gets 1 and 1;
            // SchedulerIntervalType passes 1 and 1 anyway.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.Value1Type, sPrefix,
                                                            sElementName, sNamespaceURI,
                                                             typeof(Value1Type), sDefaultValue,
                                                             elementUsage, 1, 1);
            AddElementInfo(_listElementInfo);
        }

        public Value1Type First
        {
            get
            {
                // Reads index 0, so it needs a non-empty list.
                return (Value1Type)_list[0];
            }
        }

        public Value1Type this[int i]
        {
            get
            {
                return (Value1Type)_list[i];
            }
        }

        public Value1Type AddNewValue()     // postcondition Count++
        {
            // The cast expects the created object to be the Value1Type registered via typeof in
            // the constructor.
            Value1Type item = (Value1Type)AddNewObject(_listElementInfo.ElementName);
            return item;
        }

        public Value1Type NewValue()        // no postcondition
        {
            return (Value1Type)NewObject(_listElementInfo.ElementName);
        }
    }
}
