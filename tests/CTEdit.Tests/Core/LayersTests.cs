#if CTEDIT2
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CTEdit.Core;
using CTEdit.Persistence;
using FunctionIDs = IconConverter.FunctionIDs;
using Xunit;

namespace CTEdit.Tests.Core
{
    /// <summary>
    /// Pages (Layer) and their button slots (LayerItem) in a project built as the editor builds it:
    /// workspace, library, project with two active languages. The library content that
    /// LibraryLoad would read from the embedded library file (a WPF resource) is added by hand.
    /// </summary>
    public class LayersTests : IDisposable
    {
        private readonly string mDir;
        private readonly DataCollection mData;

        public LayersTests()
        {
            mDir = Path.Combine(Path.GetTempPath(), "LayersTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDir);
            WorkspaceOptions ws = new WorkspaceOptions();
            ws.InitFromUnitTests(false, mDir, mDir, mDir);
            mData = new DataCollection { WorkspaceOptions = ws };
            mData.Library = new Library(mData);
            mData.Project = new Project(mData.Library, ws);
            mData.Project.ActiveLanguage = "en";
            mData.Project.Languages.Add(new Language("en", true));
            mData.Project.Languages.Add(new Language("de", true));
            // As LibraryLoad.LoadFunctionTypes: one type per function ID.
            foreach (FunctionIDs id in Enum.GetValues(typeof(FunctionIDs)))
            {
                mData.Library.FunctionTypes.Add(new FunctionType { ID = id });
            }
            AddFunction(Function.GOTO_LAYER, FunctionIDs.SwitchLayer);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        private Function AddFunction(string key, FunctionIDs type)
        {
            Function f = new Function { Key = key, TypeKey = type.ToString(), Header = key, NameFormat = "{0}" };
            f.FunctionType = mData.Library.GetFunctionType(f.TypeKey);
            mData.Library.Functions.Add(f);
            mData.Library.AddToAllFunction(f);
            return f;
        }

        private Layer AddTemplate(string key, params LayerItem[] items)
        {
            Layer template = new Layer { Key = key, Name = key, LayerTemplate = key };
            foreach (LayerItem item in items)
            {
                template.Childs.Add(item);
            }
            mData.Library.LayerTemplates.Add(template);
            return template;
        }

        private Channel AddChannel(string key, string value)
        {
            Channel channel = new Channel(mData.Project, mData.Library) { Key = key, Value = value, IsActive = true };
            mData.Project.Channels.Add(channel);
            return channel;
        }

        /// <summary>
        /// The synchronisation always processes these three control layers; the library file
        /// makes alarm and message depend on the channel parameter "Alarmfunktion".
        /// </summary>
        private void AddAlarmControlLayers()
        {
            foreach (string[] c in new[] { new[] { "Alarm", "1" }, new[] { "Message", "0" }, new[] { "Global", null } })
            {
                ControlLayer control = new ControlLayer { Key = c[0] };
                if (c[1] != null)
                {
                    control.Dependency = new Dependency { Type = DependencyType.ETSParameter, ParameterKey = "Alarmfunktion", Value = c[1] };
                }
                mData.Library.ControlLayers.Add(control);
            }
        }

        /// <summary>
        /// Device parameters in the library's parameter file format: per channel a page parameter
        /// named like the channel, followed by its value parameters ("name=value").
        /// </summary>
        private void LoadDeviceParameters(params string[][] channels)
        {
            StringBuilder xml = new StringBuilder("<Device xmlns='http://rcedit/LibraryParameters.xsd' key='D' name='D'><CommunicationObjects/><Parameters>");
            int n = 0;
            foreach (string[] channel in channels)
            {
                foreach (string p in channel)
                {
                    string[] nameValue = p.Split('=');
                    n++;
                    xml.AppendFormat("<Parameter key='K{0}' name='{1}' defaultvalue='{2}' displayorder='{0}' ispageparam='{3}' highaccess='ParamReadWrite' lowaccess='ParamReadWrite'><Type basetype='BTString'/></Parameter>",
                        n, nameValue[0], nameValue.Length > 1 ? nameValue[1] : "0", nameValue.Length > 1 ? "false" : "true");
                }
            }
            xml.Append("</Parameters></Device>");
            mData.Library.ETSDevice.LoadFromText(xml.ToString(), "en");
        }

        [Fact]
        public void GetLayerErrors_WarnsOfMissingTextsAndSymbols_AndFailsOnAPageSwitchWithoutTarget()
        {
            Function light = AddFunction("Light", FunctionIDs.SwitchLight);
            Function pageSwitch = AddFunction("Page", FunctionIDs.SwitchLayer);
            ControlType button = new ControlType { Name = "Button", TextRequired = true, SymbolRequired = true };
            button.AllowedFunctionTypes.Add(light.FunctionType);
            mData.Library.ControlTypes.Add(button);
            Layer page = new Layer { Key = "P", Name = "Main" };
            LayerItem lightItem = new LayerItem(mData) { Key = "1", Function = light };
            lightItem.Texts.SetString("de", "Licht");
            LayerItem switchItem = new LayerItem(mData) { Key = "2", Function = pageSwitch, Text = "Go" };
            switchItem.Texts.SetString("de", "Los");
            page.Childs.Add(lightItem);
            page.Childs.Add(switchItem);

            List<GenerationError> errors = page.GetLayerErrors().ToList();

            // English text and symbol of the light button are missing; the switch has no target.
            Assert.All(errors, e => Assert.Equal("Main", e.SourceName));
            Assert.Equal(2, errors.Count(e => e.Item == "1" && !e.IsError));
            Assert.True(errors.Single(e => e.Item == "Go").IsError);

            lightItem.Text = "Light";
            switchItem.TargetLayer = page;
            errors = page.GetLayerErrors().ToList();
            Assert.False(errors.Single().IsError);

            // A slot without text (NoText) needs none; an ignored slot is not checked at all.
            lightItem.Texts.Clear();
            lightItem.NoText = true;
            Assert.Single(page.GetLayerErrors());
            lightItem.Ignore = true;
            Assert.Empty(page.GetLayerErrors());
        }

        [Fact]
        public void CloneOfATemplate_CopiesTheItems_AndSyncTextFillsOnlyEmptyLanguagesFromTheDefaultTexts()
        {
            LayerItem templateItem = new LayerItem(mData) { Key = "1" };
            templateItem.DefaultTexts = new Dictionary<string, string> { { "de", "Licht" }, { "fr", "Lumière" } };
            Layer template = AddTemplate("T", templateItem);

            // As LayerSection.AddLayer does.
            Layer page = (Layer)template.Clone();
            page.Key = "P";
            page.SyncText();

            LayerItem item = page.GetItem("1");
            Assert.NotSame(templateItem, item);
            Assert.Null(page.GetItem("2"));
            Assert.Equal("Licht", item.Texts.GetString("de"));
            // No English default: the first default text stands in.
            Assert.Equal("Licht", item.Text);
            Assert.Empty(templateItem.Texts);
            Assert.Equal("T", template.Key);

            item.Text = "Light";
            page.SyncText();
            Assert.Equal("Light", item.Text);
        }

        [Fact]
        public void ClearControlLayer_RemovesTheGroupPagesWhenNoOtherItemUsesThem_OrAlwaysWithAll()
        {
            Layer main = new Layer { Key = "M", Type = LayerType.TopLayer };
            LayerItem a = new LayerItem(mData) { Key = "1" };
            LayerItem b = new LayerItem(mData) { Key = "2" };
            main.Childs.Add(a);
            main.Childs.Add(b);
            Layer generated = new Layer { Key = "G", GroupKey = "Blind:C1:", Type = LayerType.HiddenLayer };
            mData.Project.Layers.Add(main);
            mData.Project.Layers.Add(generated);
            foreach (LayerItem i in main.Childs)
            {
                i.ControlLayerKey = "Blind";
                i.LinkedLayerGroupKey = "Blind:C1:";
            }
            a.TargetLayer = generated;

            a.ClearControlLayer(false);
            Assert.Contains(generated, mData.Project.Layers);
            Assert.Null(a.ControlLayerKey);
            Assert.Null(a.LinkedLayerGroupKey);
            Assert.Null(a.TargetLayerKey);

            b.ClearControlLayer(false);
            Assert.DoesNotContain(generated, mData.Project.Layers);

            mData.Project.Layers.Add(generated);
            a.ControlLayerKey = b.ControlLayerKey = "Blind";
            a.LinkedLayerGroupKey = b.LinkedLayerGroupKey = "Blind:C1:";
            a.ClearControlLayer(true);
            Assert.DoesNotContain(generated, mData.Project.Layers);
        }

        [Fact]
        public void EditingAnItemOfAPage_MarksTheProjectModified()
        {
            Layer page = new Layer { Key = "P", Name = "Main" };
            LayerItem item = new LayerItem(mData) { Key = "1" };
            page.Childs.Add(item);
            mData.Project.Layers.Add(page);
            mData.Project.Modifiers.ResetModifiedAll();
            Assert.False(mData.Project.Modifiers.Modified);

            item.Text = "Light";

            Assert.True(mData.Project.Modifiers.Modified);
        }

        [Fact]
        public void SynchronizeDynamicLayersForOutput_BuildsTheChannelPageOfADynamicControlLayerOnce_AndLinksTheItem()
        {
            AddAlarmControlLayers();
            Function move = AddFunction("Blind_Move", FunctionIDs.ControllShutter);
            ChannelDefinition definition = new ChannelDefinition { Key = "Channel04", ParameterType = "Blind" };
            definition.Functions.Add(move);
            Channel blind = AddChannel("Channel04", "3");
            blind.Definition = definition;
            blind.Name = "Kitchen";
            LayerItem back = new LayerItem(mData) { Key = "Back", Function = mData.Library.GetFunction(Function.GOTO_LAYER) };
            AddTemplate("BlindPage", back);
            ControlLayer control = new ControlLayer { Key = "Blind", Header = "Blind {0}", Dynamic = true };
            control.Templates.Add("BlindPage", null);
            mData.Library.ControlLayers.Add(control);
            Layer home = new Layer { Key = "Home", Name = "Home", Type = LayerType.TopLayer };
            LayerItem item = new LayerItem(mData) { Key = "1", ControlLayerKey = "Blind", Function = move };
            home.Childs.Add(item);
            mData.Project.Layers.Add(home);

            ControlLayerHandler.SynchronizeDynamicLayersForOutput(mData);
            ControlLayerHandler.SynchronizeDynamicLayersForOutput(mData);

            // Regenerated, not duplicated.
            Layer page = mData.Project.GetLayersByGroup("Blind:Channel04:").Single();
            Assert.Equal(LayerType.HiddenLayer, page.Type);
            Assert.Same(page, item.TargetLayer);
            Assert.Equal(Function.GOTO_LAYER, item.FunctionKey);
            Assert.Equal("Blind Kitchen", item.Text);
            Assert.Same(home, page.GetItem("Back").TargetLayer);
            Assert.Null(back.TargetLayer);
        }

        [Fact]
        public void SynchronizeDynamicLayersForOutput_GivesEachAlarmChannelADetailPageByPriority_AndRemovesPagesNoLongerNeeded()
        {
            AddAlarmControlLayers();
            AddTemplate("NoAlarm");
            AddTemplate("AlarmDetail", new LayerItem(mData) { Key = "2_1" });
            AddTemplate("NoMessage");
            AddTemplate("MessageDetail", new LayerItem(mData) { Key = "2_1" });
            LoadDeviceParameters(
                new[] { "Channel01", "Alarmfunktion_1=1", "AlarmPriority_1=2", "AlarmTextDisplay_1=Fire" },
                new[] { "Channel02", "Alarmfunktion_2=1", "AlarmPriority_2=1", "AlarmTextDisplay_2=Water" },
                new[] { "Channel03", "Alarmfunktion_3=0", "AlarmPriority_3=1", "AlarmTextValue0_3=Door open" });
            // Value 7 makes a channel an alarm channel.
            AddChannel("Channel01", "7");
            Channel water = AddChannel("Channel02", "7");
            Channel door = AddChannel("Channel03", "7");

            ControlLayerHandler.SynchronizeDynamicLayersForOutput(mData);

            List<Layer> alarm = ControlLayerHandler.GetAlarmLayers(mData.Project);
            Assert.Equal(new[] { "NoAlarm", "AlarmDetail", "AlarmDetail" }, alarm.Select(l => l.LayerTemplate));
            Assert.Equal(new[] { "Water", "Fire" }, alarm.Skip(1).Select(l => l.GetItem("2_1").Text));
            List<Layer> message = ControlLayerHandler.GetMessageLayers(mData.Project);
            Assert.Equal(new[] { "NoMessage", "MessageDetail" }, message.Select(l => l.LayerTemplate));
            Assert.Equal("Door open", message[1].GetItem("2_1").Text);

            string firstDetailKey = alarm[1].Key;
            water.IsActive = false;
            door.IsActive = false;
            ControlLayerHandler.SynchronizeDynamicLayersForOutput(mData);

            // The first detail page is reused for the remaining channel, the other one removed.
            alarm = ControlLayerHandler.GetAlarmLayers(mData.Project);
            Assert.Equal(2, alarm.Count);
            Assert.Equal(firstDetailKey, alarm[1].Key);
            Assert.Equal("Fire", alarm[1].GetItem("2_1").Text);
            Assert.Empty(ControlLayerHandler.GetMessageLayers(mData.Project));
        }
    }
}
#endif
