/*
 * Checks the XmlLib classes of the ConTouch project format through Load and Save. When loading,
 * the class of a child is picked by the list it stands in, so one element name can map to several
 * classes. Absent attributes keep their default and report no value. On saving, unset optional
 * attributes are left out and children follow a fixed order. DefaultHolder and Attributes build a
 * one-attribute element to test a non-empty default.
 */
using System.Linq;
using System.Xml;
using CTEdit.ProjectData;
using XmlLib;
using Xunit;

namespace CTEdit.Tests.ProjectData
{
    public class XmlLibRuleTests
    {
        /// <summary>
        /// Channels, Names and LocalizedItem each appear under several parents here. Scene appears
        /// both as a scene and as a scheduler interval's value.
        /// </summary>
        private const string ProjectXml =
            "<ConTouch Version='9'>" +
            " <Channels><RCEditCoreChannel Key='ch1'><Names><LocalizedItem LanguageKey='en' Value='Light'/><LocalizedItem LanguageKey='de' Value='Licht'/></Names></RCEditCoreChannel></Channels>" +
            " <Layers><Layer Key='L1'><Children><LayerItem Key='i1'><Texts><LocalizedItem LanguageKey='en' Value='Hello'/></Texts></LayerItem></Children></Layer></Layers>" +
            " <Scenes><Scene Key='s1'><Names><LocalizedItem LanguageKey='en' Value='Evening'/></Names>" +
            "  <Channels><ChannelValue Key='ch1' IsUsed='true'><FunctionValues><ChannelFunctionValue FunctionKey='dim' Val='50'/></FunctionValues></ChannelValue></Channels></Scene></Scenes>" +
            " <SchedulerData><Scenarios><SchedulerScenario Category='heat'><Intervals>" +
            "  <SchedulerInterval Start='06:00:00' End='08:00:00'><Value><Temperature Value='21.5'/></Value></SchedulerInterval>" +
            "  <SchedulerInterval Start='18:00:00' End='22:00:00'><Value><Scene Name='Evening'/></Value></SchedulerInterval>" +
            " </Intervals><Reference><Channel Key='ch1'/></Reference></SchedulerScenario></Scenarios></SchedulerData>" +
            " <ETSParameters2Save><ETSParameter Name='p1'><LocalizedValue><LocalizedItem LanguageKey='en' Value='ve'/></LocalizedValue></ETSParameter></ETSParameters2Save>" +
            "</ConTouch>";

        private static ConTouch LoadFromText(string xml)
        {
            var ct = new ConTouch();
            ct.Load(Element(xml));
            return ct;
        }

        [Fact]
        public void ChildClass_IsChosenByTheParentsList_NotByTheElementName()
        {
            ConTouch ct = LoadFromText(ProjectXml);

            // "Channels", "Names", "LocalizedItem" and "Scene" each stand under two or more parents.
            Assert.IsType<ChannelsType>(ct.Channels[0]);
            SceneType scene = ct.Scenes[0].Scene[0];
            Assert.IsType<Channels2Type>(scene.Channels[0]);
            Assert.IsType<Names2Type>(scene.Names[0]);
            Assert.IsType<LocalizedItem3Type>(scene.Names[0].LocalizedItem.ElementList.Single());
            // ElementList is typed by its base, hence the cast to read Names.
            var channel = (RCEditCoreChannelType)ct.Channels[0].RCEditCoreChannel.ElementList.First();
            Assert.IsType<Names1Type>(channel.Names[0]);
            // Both the en and de items of the channel's names must have the channel-specific type.
            Assert.All(channel.Names[0].LocalizedItem.ElementList, item => Assert.IsType<ChannelLocalizedItemType>(item));
            Assert.IsType<LocalizedItem1Type>(ct.Layers[0].Layer[0].Children[0].LayerItem[0].Texts[0].LocalizedItem[0]);
            Assert.IsType<LocalizedItem2Type>(ct.ETSParameters2Save[0].ETSParameter[0].LocalizedValue[0].LocalizedItem.ElementList.Single());

            // Choice lists hold whichever alternative stands in the XML.
            SchedulerScenarioType scenario = ct.SchedulerData[0].Scenarios[0].SchedulerScenario[0];
            // A choice list holds the alternative found in the XML: a Channel reference, then
            // Temperature and Scene for the two intervals.
            Assert.IsType<Channel1Type>(scenario.Reference[0].Choice[0]);
            Assert.IsType<Temperature1Type>(scenario.Intervals[0].SchedulerInterval[0].ValueElement[0].Choice[0]);
            Assert.IsType<Scene1Type>(scenario.Intervals[0].SchedulerInterval[1].ValueElement[0].Choice[0]);
        }

        [Fact]
        public void AbsentAttributes_KeepTheirDefault_AndHaveNoValue()
        {
            ConTouch ct = LoadFromText(
                "<ConTouch Version='9'><EtsDeviceCommunicationObjects><CommunicationObject Key='co'>" +
                "<Associations><Association Name='a'/></Associations></CommunicationObject></EtsDeviceCommunicationObjects></ConTouch>");

            // DeviceDescription and DeviceName are absent, and DeviceName still reads "". Version
            // is present, so only it reports a value.
            Assert.False(ct.Attributes.DeviceDescription.ValueHasValue);
            Assert.Equal("", ct.Attributes.DeviceName.Value);
            Assert.True(ct.Attributes.Version.ValueHasValue);
            var co = ct.EtsDeviceCommunicationObjects[0].CommunicationObject[0];
            // TransmissionPriority is absent on the object, yet it reads as etecTPSystem.
            Assert.Equal(XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration.etecTPSystem, co.Attributes.TransmissionPriority.Value);
            var association = co.Associations[0].Association[0];
            // Send is absent, so it reads false but has no value, while Description reads "".
            Assert.False(association.Attributes.Send.Value);
            Assert.False(association.Attributes.Send.ValueHasValue);
            Assert.Equal("", association.Attributes.Description.Value);

            // Number's default "7" is used when the attribute is missing, while Number='3' gives
            // 3.
            var withDefault = new DefaultHolder();
            withDefault.Load(Element("<Holder/>"));
            Assert.Equal(7, withDefault.Number.Value);
            withDefault = new DefaultHolder();
            withDefault.Load(Element("<Holder Number='3'/>"));
            Assert.Equal(3, withDefault.Number.Value);
        }

        [Fact]
        public void Save_LeavesOutUnsetOptionalAttributes_AndWritesChildrenInSchemaOrder()
        {
            var ct = new ConTouch();
            ct.Attributes.ActiveSkinName.Value = "classic";
            ct.Attributes.DeviceKey.Value = "K";
            ct.Attributes.DeviceName.Value = "N";
            ct.Attributes.Version.Value = 9;
            ct.Attributes.SDcardProgrammingRequired.Value = false;
            // filled in another order than the schema sequence
            ct.AddNewLanguages().AddNewLanguage().Attributes.Id.Value = "en";
            ct.AddNewChannels();

            var doc = new XmlDocument();
            ct.Save(doc);
            XmlElement root = doc.DocumentElement;
            // Only the five set attributes are written, and DeviceDescription, optional and never
            // set, is absent.
            Assert.Equal(new[] { "ActiveSkinName", "DeviceKey", "DeviceName", "Version", "SDcardProgrammingRequired" },
                         root.Attributes.Cast<XmlAttribute>().Select(a => a.Name));
            Assert.Equal("9", root.GetAttribute("Version"));
            // Languages was added before Channels, yet Channels is written first.
            Assert.Equal(new[] { "Channels", "Languages" }, root.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
            // Language's attributes are required: unset ones are written with their default.
            Assert.Equal("<Language Id=\"en\" IsActive=\"false\" NumericIndex=\"0\" />", root.LastChild.FirstChild.OuterXml);

            // Once it is set, the optional DeviceDescription is written as well.
            ct.Attributes.DeviceDescription.Value = "desc";
            doc = new XmlDocument();
            ct.Save(doc);
            Assert.Equal("desc", doc.DocumentElement.GetAttribute("DeviceDescription"));
        }

        private static XmlElement Element(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        /// <summary>
        /// An element built by hand with one optional integer attribute whose default is not empty.
        /// </summary>
        private class DefaultHolder : ElementBase
        {
            public readonly XmlAttribInteger Number;

            public DefaultHolder() : base("", "Holder", "")
            {
                Number = new XmlAttribInteger(this, "Number", "7", XmlElementUsage.Optional, "xs:int");
                // Number is placed in the element's attribute list, the list Load is expected to
                // fill.
                _attributeList = new Attributes(this, Number);
            }
        }

        /// <summary>
        /// An AttributeList that holds exactly the attributes passed to it, in the order given.
        /// </summary>
        private class Attributes : AttributeList
        {
            public Attributes(ElementBase parent, params XmlAttribBase[] attributes) : base(parent)
            {
                ListOfAttributes = attributes.ToList();
            }
        }
    }
}
