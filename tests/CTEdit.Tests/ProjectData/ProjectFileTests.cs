using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using CTEdit.ProjectData;
using CTEdit.ProjectData.interfaces;
using Xunit;

namespace CTEdit.Tests.ProjectData
{
    public class ProjectFileTests
    {
        internal const string ProjectXml =
            "<ConTouch ActiveSkinName='modern' DeviceKey='DK-1' DeviceName='Room 1' Version='9' SDcardProgrammingRequired='true' DeviceDescription='Hall'>" +
            " <Channels>" +
            "  <RCEditCoreChannel Key='ch1' IsActive='true' Value='21'><Names><LocalizedItem LanguageKey='en' Value='Light'/><LocalizedItem LanguageKey='de' Value='Licht'/></Names></RCEditCoreChannel>" +
            "  <RCEditCoreChannel Key='ch2' IsActive='false' Value='0'/>" +
            " </Channels>" +
            " <EtsDeviceCommunicationObjects>" +
            "  <CommunicationObject Key='co1' Name='Switch' CommunicationEnabled='true' ConfigurationValid='true' ReadEnabled='false' WriteEnabled='true'" +
            "   UpdateEnabled='false' ReadOnInitEnabled='false' TransmissionEnabled='true' TransmissionPriority='etecTPAlarm' Function='f1'>" +
            "   <Associations><Association Send='true' Name='a1'><GroupAddress Name='ga' Address='2049'>" +
            "    <MiddleGroup Name='mid' Address='1'><MainGroup Name='main' Address='0'/></MiddleGroup></GroupAddress></Association></Associations>" +
            "  </CommunicationObject>" +
            " </EtsDeviceCommunicationObjects>" +
            " <Languages><Language Id='en' IsActive='true' NumericIndex='0'/><Language Id='de' IsActive='false' NumericIndex='1'/></Languages>" +
            " <Layers><Layer ClearScreen='true' DisplaySize='3.5' Height='240' Key='L1' LayerGuiPosition='2' LayerTemplate='tpl' Name='Main' Type='HiddenLayer' Width='320' IsInEditMode='false'>" +
            "  <Children><LayerItem AdminOnly='false' EditByCustomer='true' FunctionKey='fk' Height='40' Key='i1' ReverseInvertFlag='true' Type='Footer' Width='30' X='10' Y='20'>" +
            "   <Texts><LocalizedItem LanguageKey='en' Value='Hello'/></Texts></LayerItem></Children></Layer></Layers>" +
            " <Scenes><Scene Key='s1'><Names><LocalizedItem LanguageKey='en' Value='Evening'/></Names>" +
            "  <Channels><ChannelValue Key='ch1' IsUsed='true'><FunctionValues><ChannelFunctionValue FunctionKey='dim' Val='50'/></FunctionValues></ChannelValue></Channels></Scene></Scenes>" +
            " <SchedulerData><Scenarios><SchedulerScenario Category='heat' PresenceFlag='true'>" +
            "  <Intervals>" +
            "   <SchedulerInterval Start='06:00:00' End='08:00:00' IgnoreValue='false'><Value><Temperature Value='21.5'/></Value></SchedulerInterval>" +
            "   <SchedulerInterval Start='18:00:00' End='22:00:00' IgnoreValue='true'><Value><Scene Name='Evening'/></Value></SchedulerInterval>" +
            "  </Intervals>" +
            "  <Period Monday='true' Tuesday='false' Wednesday='true' Thursday='false' Friday='true' Saturday='false' Sunday='false'/>" +
            "  <Reference><Channel Key='ch1'/></Reference>" +
            " </SchedulerScenario></Scenarios></SchedulerData>" +
            " <ETSParameters2Save><ETSParameter Name='p1' UseLocalization='true' Value='v'><LocalizedValue><LocalizedItem LanguageKey='en' Value='ve'/></LocalizedValue></ETSParameter></ETSParameters2Save>" +
            "</ConTouch>";

        internal static ConTouch LoadFromText(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var ct = new ConTouch();
            ct.Load(doc.DocumentElement);
            return ct;
        }

        [Fact]
        public void ProjectXml_LoadsIntoConTouch_AndSurvivesSaveAndDeviceLoad()
        {
            ConTouch ct = LoadFromText(ProjectXml);
            List<string> values = Describe(ct);

            Assert.Equal(new[] { "modern", "DK-1", "Room 1", "9", "True", "Hall" }, values.Take(6));
            Assert.Contains("channel ch1 True 21 en=Light de=Licht", values);
            Assert.Contains("channel ch2 False 0", values);
            Assert.Contains("co co1 Switch etecTPAlarm True True False True f1 | assoc a1 True ga 2049 mid 1 main 0", values);
            Assert.Contains("language en True 0", values);
            Assert.Contains("language de False 1", values);
            Assert.Contains("layer L1 Main HiddenLayer 320x240 3.5 2 True | item i1 Footer 10,20 30x40 fk True True en=Hello", values);
            Assert.Contains("scene s1 en=Evening | ch1 True dim=50", values);
            Assert.Contains("scenario heat True ref=channel ch1 days=True,False,True,False,True,False,False | 06:00:00-08:00:00 False temp 21.5 | 18:00:00-22:00:00 True scene Evening", values);
            Assert.Contains("parameter p1 True v en=ve", values);

            // Save, write the way the device blob is written (UTF-8, one terminating 0) and read it
            // back through the reader overload.
            var saved = new XmlDocument();
            ct.Save(saved);
            var blob = new MemoryStream();
            using (var ms = new MemoryStream())
            using (var writer = new XmlTextWriter(ms, Encoding.UTF8))
            {
                saved.Save(writer);
                writer.Flush();
                ms.WriteTo(blob);
            }
            blob.WriteByte(0);
            blob.Position = 0;

            var reloaded = new ConTouch();
            using (var reader = new XmlTextReader(blob))
            {
                reader.XmlResolver = null;
                reloaded.Load(reader);
            }
            Assert.Equal(values, Describe(reloaded));
        }

        // Reads the tree along the paths ProjectLoad takes.
        private static List<string> Describe(ConTouch ct)
        {
            var a = ct.Attributes;
            var result = new List<string> { a.ActiveSkinName.Value, a.DeviceKey.Value, a.DeviceName.Value, a.Version.Value.ToString(),
                                            a.SDcardProgrammingRequired.Value.ToString(), a.DeviceDescription.ValueHasValue ? a.DeviceDescription.Value : "-" };
            foreach (RCEditCoreChannelType ch in ct.Channels[0].RCEditCoreChannel.ElementList)
                result.Add($"channel {ch.Attributes.Key.Value} {ch.Attributes.IsActive.Value} {ch.Attributes.Value.Value}" +
                           (ch.Names.Count > 0 ? " " + Texts(ch.Names[0].LocalizedItem.ElementList) : ""));
            foreach (CommunicationObjectType co in ct.EtsDeviceCommunicationObjects[0].CommunicationObject.ElementList)
            {
                var c = co.Attributes;
                string line = $"co {c.Key.Value} {c.Name.Value} {c.TransmissionPriority.Value} {c.CommunicationEnabled.Value} {c.ConfigurationValid.Value} " +
                              $"{c.ReadEnabled.Value} {c.TransmissionEnabled.Value} {c.Function.Value}";
                foreach (AssociationType assoc in co.Associations[0].Association.ElementList)
                {
                    var ga = assoc.GroupAddress[0];
                    var mid = ga.MiddleGroup[0];
                    var main = mid.MainGroup[0];
                    line += $" | assoc {assoc.Attributes.Name.Value} {assoc.Attributes.Send.Value} {ga.Attributes.Name.Value} {ga.Attributes.Address.Value} " +
                            $"{mid.Attributes.Name.Value} {mid.Attributes.Address.Value} {main.Attributes.Name.Value} {main.Attributes.Address.Value}";
                }
                result.Add(line);
            }
            foreach (LanguageType lang in ct.Languages[0].Language.ElementList)
                result.Add($"language {lang.Attributes.Id.Value} {lang.Attributes.IsActive.Value} {lang.Attributes.NumericIndex.Value}");
            foreach (LayerType layer in ct.Layers[0].Layer.ElementList)
            {
                var l = layer.Attributes;
                string line = $"layer {l.Key.Value} {l.Name.Value} {l.Type.Value} {l.Width.Value}x{l.Height.Value} {l.DisplaySize.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)} " +
                              $"{l.LayerGuiPosition.Value} {l.ClearScreen.Value}";
                foreach (LayerItemType item in layer.Children[0].LayerItem.ElementList)
                {
                    var i = item.Attributes;
                    line += $" | item {i.Key.Value} {i.Type.Value} {i.X.Value},{i.Y.Value} {i.Width.Value}x{i.Height.Value} {i.FunctionKey.Value} " +
                            $"{i.EditByCustomer.Value} {i.ReverseInvertFlag.Value} {Texts(item.Texts[0].LocalizedItem.ElementList)}";
                }
                result.Add(line);
            }
            foreach (SceneType scene in ct.Scenes[0].Scene.ElementList)
            {
                string line = $"scene {scene.Attributes.Key.Value} {Texts(scene.Names[0].LocalizedItem.ElementList)}";
                foreach (IChannelValue cv in scene.Channels[0].ChannelValue.ElementList)
                    line += $" | {cv.Key} {cv.IsUsed} " + string.Join(" ", cv.Values.Select(v => v.FunctionKey + "=" + v.Val));
                result.Add(line);
            }
            foreach (SchedulerScenarioType scenario in ct.SchedulerData[0].Scenarios[0].SchedulerScenario.ElementList)
            {
                var p = scenario.Period[0].Attributes;
                var reference = scenario.Reference[0].Choice[0];
                string line = $"scenario {scenario.Attributes.Category.Value} {scenario.Attributes.PresenceFlag.Value} " +
                              (reference is Channel1Type channel ? "ref=channel " + channel.Attributes.Key.Value : "ref=name " + ((ScenarioNameType)reference).Attributes.Name.Value) +
                              $" days={p.Monday.Value},{p.Tuesday.Value},{p.Wednesday.Value},{p.Thursday.Value},{p.Friday.Value},{p.Saturday.Value},{p.Sunday.Value}";
                foreach (SchedulerIntervalType interval in scenario.Intervals[0].SchedulerInterval.ElementList)
                {
                    var value = interval.ValueElement[0].Choice[0];
                    line += $" | {interval.Attributes.Start.Value}-{interval.Attributes.End.Value} {interval.Attributes.IgnoreValue.Value} " +
                            (value is Temperature1Type t ? "temp " + t.Attributes.Value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)
                             : value is Scene1Type s ? "scene " + s.Attributes.Name.Value : "channel " + ((IChannelValue)value).Key);
                }
                result.Add(line);
            }
            foreach (ETSParameterType parameter in ct.ETSParameters2Save[0].ETSParameter.ElementList)
                result.Add($"parameter {parameter.Attributes.Name.Value} {parameter.Attributes.UseLocalization.Value} {parameter.Attributes.Value.Value} " +
                           Texts(parameter.LocalizedValue[0].LocalizedItem.ElementList));
            return result;
        }

        private static string Texts(IEnumerable<XmlLib.ElementBase> items)
        {
            return string.Join(" ", items.Cast<ILocalizedItem>().Select(i => i.LanguageKey + "=" + i.LanguageValue));
        }
    }
}
