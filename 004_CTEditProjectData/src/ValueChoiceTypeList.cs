/*
 * Holds the alternatives of an XML choice on a plain ListBase. There is one ListElementInfos each
 * for ChannelValue, Temperature and Scene, all three registered in the constructor. Each AddNew
 * method creates an item through the element name of its own info. The indexer returns items as
 * CustomElementBase because a stored item may belong to any of the three classes.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    public class ValueChoiceTypeList : ListBase
    {
        private readonly ListElementInfos _listChannelValue2TypeInfo;

        private readonly ListElementInfos _listTemperature1TypeInfo;

        private readonly ListElementInfos _listScene1TypeInfo;


        public ValueChoiceTypeList(string sPrefix, string sNamespaceURI, ElementBase parent, int minOccurs, int maxOccurs) :
            base(parent, minOccurs, maxOccurs)
        {
            // All three infos take the list's minOccurs and maxOccurs, empty defaults and required
            // usage. Value1Type passes 1 and 1, so each alternative gets 1 and 1.
            _listChannelValue2TypeInfo = new ListElementInfos(sPrefix, "ChannelValue",
                                    sNamespaceURI, typeof(ChannelValue2Type), "", XmlElementUsage.required, minOccurs, maxOccurs);
            _listTemperature1TypeInfo = new ListElementInfos(sPrefix, "Temperature",
                                    sNamespaceURI, typeof(Temperature1Type), "", XmlElementUsage.required, minOccurs, maxOccurs);
            _listScene1TypeInfo = new ListElementInfos(sPrefix, "Scene",
                                    sNamespaceURI, typeof(Scene1Type), "", XmlElementUsage.required, minOccurs, maxOccurs);

            AddElementInfo(_listChannelValue2TypeInfo);
            AddElementInfo(_listTemperature1TypeInfo);
            AddElementInfo(_listScene1TypeInfo);
        }

        public CustomElementBase this[int i]
        {
            get
            {
                // Callers must check the runtime type (ChannelValue2Type, Temperature1Type or
                // Scene1Type) before casting further.
                return (CustomElementBase)_list[i];
            }
        }

        public ChannelValue2Type AddNewChannelValue()     // postcondition Count++
        {
            ChannelValue2Type item = (ChannelValue2Type)AddNewObject(_listChannelValue2TypeInfo.ElementName);
            return item;
        }

        public Temperature1Type AddNewTemperature()     // postcondition Count++
        {
            Temperature1Type item = (Temperature1Type)AddNewObject(_listTemperature1TypeInfo.ElementName);
            return item;
        }

        public Scene1Type AddNewScene()     // postcondition Count++
        {
            Scene1Type item = (Scene1Type)AddNewObject(_listScene1TypeInfo.ElementName);
            return item;
        }
    }
}
