#if CTEDIT2
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using CTEdit.Controls.Scheduler;
using CTEdit.Core;
using CTEdit.Persistence;
using CTEdit.Tests.Data;
using Ets.Plugin.Helper.ETS;
using Ets.Plugin.Helper.Exceptions;
using Ets.Plugin.Helper.Project.eib.Enumerations;
using Ets3Log;
using Log;
using Xunit;

namespace CTEdit.Tests.Core
{
    /// <summary>
    /// A project file written by ProjectSave.SaveToXml and read by ProjectLoad.LoadFromXml, with the
    /// shipped library and a new project set up as the editor does (LoadLibrary, InitNewProject,
    /// AttachSkin). Mono has no WPF: LibraryLoad.Load gets Library.xml through WPF, so its steps are
    /// called in its order; Skin.Load ends at the skin's pictures (WPF), so the workspace is given a
    /// skin of the name in its skin cache, as it holds one after the editor's first AttachSkin.
    /// The new project also carries the scene rules of the Scenes tab.
    /// </summary>
    public class ProjectSaveLoadTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "ProjectSaveLoadTests-" + Guid.NewGuid().ToString("N"));
        private readonly WorkspaceOptions mWorkspace = new WorkspaceOptions();
        private readonly DataCollection mData;

        public ProjectSaveLoadTests()
        {
            Directory.CreateDirectory(mDir);
            mWorkspace.InitFromUnitTests(false, mDir, mDir, mDir);
            mWorkspace.Culture = new CultureInfo("en");
            mData = new DataCollection { WorkspaceOptions = mWorkspace };
            CTEdit.Tests.Data.LibraryDataTests.LoadLibrary(mData, mDir);
            Dictionary<string, Skin> skins = (Dictionary<string, Skin>)typeof(WorkspaceOptions).GetField("mLoadedSkins", Private).GetValue(mWorkspace);
            skins.Add("classic", new Skin(mData.Library, mWorkspace, "classic", null, mWorkspace.GetSkinWorkingBaseDir()));
            InitNewProject();
            mWorkspace.AttachSkin(mData.Project, mData.Library, mData.Project.ActiveSkinName);
        }

        public void Dispose() => Directory.Delete(mDir, true);

        /// <summary>
        /// RoomControllerEditor.InitNewProject.
        /// </summary>
        private void InitNewProject()
        {
            Project project = mData.Project = new Project(mData.Library, mWorkspace);
            project.Init();
            if (project.Languages.Count == 0)
                project.Languages.Add(mWorkspace.GetDefaultLanguage(project));
            foreach (ChannelDefinition cds in mData.Library.Channels)
                project.Channels.Add(new Channel(project, mData.Library) { Key = cds.Key, Definition = cds });
            Layer newLayer = (Layer)mData.Library.GetTemplateLayer("Home").Clone();
            newLayer.Type = LayerType.TopLayer;
            newLayer.LayerGuiPosition = 0;
            project.Layers.Add(newLayer);
            project.ReassignTargetLayer();
            typeof(Project).GetMethod("SyncronyzeDependencyParameters", Private).Invoke(project, null);
        }

        /// <summary>
        /// A channel named in two languages, a page text, a scene, two scheduler scenarios (a
        /// channel's and a named one with the scene), an ETS parameter and a communication object
        /// with its group address, saved to a file.
        /// </summary>
        private string SaveProject()
        {
            Project project = mData.Project;
            Language first = project.Languages[0], second = new Language(first.Id == "de" ? "fr" : "de", true) { Index = 1 };
            project.Languages.Add(second);
            Channel light = project.Channels[0];
            light.Value = "1";
            light.IsActive = true;
            Scene scene = new Scene("0", project, mData.Library);
            project.ActiveLanguage = second.Id;
            light.Name = "Decke";
            project.ActiveLanguage = first.Id;
            light.Name = "Ceiling";
            project.Layers[0].GetItem("Title").Text = "Living room";
            scene.Name = "Evening";
            ChannelValue on = new ChannelValue(project, mData.Library) { ChannelKey = light.Key, IsUsed = true };
            on.FunctionValues.Add(new ChannelFunctionValue { FunctionKey = "Ch1Switch", Val = "1" });
            scene.Channels.Add(on);
            project.Scenes.Add(scene);
            SchedulerScenario channelScenario = new SchedulerScenario { Category = "Channel", Reference = light, Presence = true };
            channelScenario.Period.MondayActive = true;
            channelScenario.Intervals.Add(new SchedulerInterval(new TimeSpan(6, 30, 0), new TimeSpan(8, 0, 0), on.Clone()));
            SchedulerScenario sceneScenario = new SchedulerScenario { Category = "Scene", Reference = new ScenarioName { Name = "Week" } };
            sceneScenario.Period.FridayActive = true;
            sceneScenario.Intervals.Add(new SchedulerInterval(new TimeSpan(18, 0, 0), new TimeSpan(23, 0, 0), scene));
            project.SchedulerData.Scenarios.Add(channelScenario);
            project.SchedulerData.Scenarios.Add(sceneScenario);
            mData.Library.ETSDevice.SetParameterValue("5", "60");   // Brightness, default 80
            // A communication object linked to a group address, as the plug-in imports it from ETS.
            CommunicationObject switchObject = new CommunicationObject("CO_Ch1_Switch") { Function = "Switch", TransmissionPriority = TransmissionPriority.etecTPAlarm };
            switchObject.Associations.Add(new Association
            {
                Send = true,
                GroupAddress = new GroupAddress("Ceiling", null, new MiddleGroup("Light", null, new MainGroup("Ground floor", null, 1), 2), 3)
            });
            project.EtsDeviceCommunicationObjects.Add(switchObject);

            string file = Path.Combine(mDir, "saved", "Project.ctp");
            new ProjectSave().SaveToXml(mData, file, null);
            return file;
        }

        /// <summary>
        /// LoadFromXml after its checksum check: the file read into ConTouch, LoadContouch and
        /// ProjectSetup, whose SyncConfigEncoder step holds a WPF message box that Mono cannot
        /// compile; every step of ProjectSetup before it has run on the project returned.
        /// </summary>
        private Project LoadUpToSyncConfigEncoder(string file)
        {
            ProjectLoad loader = new ProjectLoad(new DataCollection { WorkspaceOptions = mWorkspace, Library = mData.Library });
            typeof(ProjectLoad).GetProperty("LoadType").SetValue(loader, ProjectLoad.ProjectLoadType.LoadFromExternalProjectFile);
            Project project = new Project(mData.Library, mWorkspace);
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            CTEdit.ProjectData.ConTouch ct = new CTEdit.ProjectData.ConTouch();
            ct.Load(xml.DocumentElement);
            Func<string, object[], object> call = (name, args) => typeof(ProjectLoad).GetMethod(name, Private).Invoke(loader, args);
            call("LoadContouch", new object[] { project, ct, null });
            Assert.True(StopsForWpf(() => call("ProjectSetup", new object[] { file, project })));
            return project;
        }

        /// <summary>
        /// Runs to the end, or where WPF is missing, stops for it.
        /// </summary>
        private static bool StopsForWpf(Action action)
        {
            Exception e = Record.Exception(action);
            return e == null || (e.InnerException ?? e).Message.Contains("PresentationFramework");
        }

        [Fact]
        public void SaveToXml_ThenLoadFromXmlUpToSyncConfigEncoderWhichNeedsWpf_GivesBackChannelsLanguagesPagesScenesSchedulerEtsParametersAndCommunicationObjects()
        {
            string file = SaveProject();
            Assert.False(mData.Project.Modifiers.Modified);
            mData.Library.ETSDevice.SetParameterValue("5", "80");

            Project loaded = LoadUpToSyncConfigEncoder(file);

            Assert.Equal(file, loaded.FileName);
            Assert.Equal("classic", loaded.ActiveSkinName);
            string first = mData.Project.Languages[0].Id, second = mData.Project.Languages[1].Id;
            Assert.Equal(new[] { first + ":0", second + ":1" }, loaded.Languages.Select(l => l.Id + ":" + l.Index));
            Assert.Equal(new[] { "Channel_1", "Channel_2" }, loaded.Channels.Select(c => c.Key));
            Channel light = loaded.Channels[0];
            Assert.Equal(("1", true, "Ceiling", "Decke"), (light.Value, light.IsActive.Value, light.GetName(first), light.GetName(second)));
            Assert.Same(loaded.Languages[1], light.Names.GetItem(second).Language);
            Assert.Same(mData.Library.Channels[0], light.Definition);

            Layer home = loaded.Layers.Single();
            Assert.Equal((LayerType.TopLayer, "Home"), (home.Type, home.LayerTemplate));
            Assert.Equal("Living room", home.GetItem("Title").Texts.GetString(first));
            Assert.Same(mData.Library.GetFunction("GotoNext"), home.GetItem("Next").Function);

            Scene scene = loaded.Scenes.Single();
            ChannelValue on = scene.Channels.Single();
            Assert.Equal(("Evening", "Channel_1", true), (scene.Name, on.ChannelKey, on.IsUsed));
            Assert.Equal("1", on.FunctionValues.Single(v => v.FunctionKey == "Ch1Switch").Val);

            SchedulerScenario channelScenario = loaded.SchedulerData.Scenarios[0], sceneScenario = loaded.SchedulerData.Scenarios[1];
            Assert.Same(light, channelScenario.Reference);
            Assert.Equal((true, true, false), (channelScenario.Presence, channelScenario.Period.MondayActive, channelScenario.Period.FridayActive));
            SchedulerInterval morning = channelScenario.Intervals.Single();
            Assert.Equal((new TimeSpan(6, 30, 0), new TimeSpan(8, 0, 0)), (morning.Start, morning.End));
            Assert.Equal("1", ((ChannelValue)morning.Value).FunctionValues.Single().Val);
            Assert.Equal("Week", ((ScenarioName)sceneScenario.Reference).Name);
            Assert.True(sceneScenario.Period.FridayActive);
            Assert.Same(scene, sceneScenario.Intervals.Single().Value);

            CommunicationObject switchObject = loaded.EtsDeviceCommunicationObjects.Single();
            Association association = switchObject.Associations.Single();
            Assert.Equal(("CO_Ch1_Switch", "Switch", TransmissionPriority.etecTPAlarm, true),
                         (switchObject.Key, switchObject.Function, switchObject.TransmissionPriority, association.Send));
            GroupAddress address = association.GroupAddress;
            Assert.Equal(("Ceiling", 3, "Light", 2, "Ground floor", 1), (address.Name, (int)address.Address, address.MiddleGroup.Name,
                         (int)address.MiddleGroup.Address, address.MiddleGroup.MainGroup.Name, (int)address.MiddleGroup.MainGroup.Address));

            Assert.Equal("60", loaded.ETSParameters2Save.Single(p => p.Name == "Brightness").Value);
            Assert.Equal("60", mData.Library.ETSDevice.DeviceParameters["5"].Value);
            Assert.Equal("1", mData.Library.ETSDevice.DeviceParameters["4"].Value);   // an enumeration keeps its value too
        }

        [Fact]
        public void LoadFromXml_FileAlteredAfterSavingUnsignedOrMissing_FailsTheChecksumWithItsError()
        {
            string file = SaveProject();
            byte[] original = File.ReadAllBytes(file);
            string text = File.ReadAllText(file);
            DataCollection opened = new DataCollection { WorkspaceOptions = mWorkspace, Library = mData.Library };
            Func<string> error = () => Assert.Throws<Exception>(() => new ProjectLoad(opened).LoadFromXml(file, null)).Message;

            File.WriteAllText(file, text.Replace("Ceiling", "Ceilinh"));
            Assert.Equal(CTEdit.Properties.Resources.LoadErrorFileContentError, error());
            // The same file without the signature ProjectSave appends.
            File.WriteAllText(file, text.Remove(text.LastIndexOf("<!--Checksum")));
            Assert.Equal(CTEdit.Properties.Resources.LoadErrorFileContentError, error());
            File.Delete(file);
            Assert.Equal(CTEdit.Properties.Resources.LoadErrorFileNotFound, error());
            Assert.Null(opened.Project);
            // Put back, the file passes the check and loads up to the step that needs WPF.
            File.WriteAllBytes(file, original);
            Assert.True(StopsForWpf(() => new ProjectLoad(opened).LoadFromXml(file, null)));
        }

        [Fact]
        public void Load_FileOfTheDefaultFormatIsOpenedForReadingOnly_AndCreatesOnlyTheTypesOfAProject()
        {
            // A file of the default (binary) format that holds something other than a project.
            string file = Path.Combine(mDir, "Other.bin");
            using (FileStream stream = File.Create(file))
                new BinaryFormatter().Serialize(stream, new Version(1, 2));
            Project open = mData.Project;

            Exception refused = Assert.Throws<UnableToLoadProjectFileException>(() => new ProjectLoad(mData).Load(file));
            Assert.Contains("System.Version", refused.InnerException.Message);
            // Another program has the file open for reading: the load still gets to its content.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Throws<UnableToLoadProjectFileException>(() => new ProjectLoad(mData).Load(file));
            Assert.Same(open, mData.Project);
        }

        [Fact]
        public void LoadFromXml_Version8FileIsConvertedTo9_ANewerVersionIsRefused()
        {
            // A file of the editor's version 8: without the attributes version 9 added, signed as
            // ProjectSave signs.
            string file = SaveProject();
            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            xml.RemoveChild(xml.LastChild);   // the signature
            xml.DocumentElement.RemoveAttribute("SDcardProgrammingRequired");
            foreach (XmlElement layer in xml.SelectNodes("/ConTouch/Layers/Layer"))
                layer.RemoveAttribute("IsInEditMode");
            MethodInfo sign = typeof(XmlLib.Checksum).GetMethod("Write", BindingFlags.NonPublic | BindingFlags.Static);
            Action<string> saveAsVersion = version =>
            {
                xml.DocumentElement.SetAttribute("Version", version);
                xml.Save(file);
                sign.Invoke(null, new object[] { file, XmlLib.Algorithm.CRC16_CCITT });
            };

            // ProjectSetup logs the version of the project it sets up; the plug-in's listener passes
            // the log on to Trace.
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            Logger.InitializeLogging(TraceLevel.Info, false, false, false, false, null, null, new ILogListener[] { new Ets3LogListener("CTEdit") });
            try
            {
                saveAsVersion("8");
                Assert.True(StopsForWpf(() => new ProjectLoad(mData).LoadFromXml(file, null)));
            }
            finally
            {
                Logger.InitializeLogging(TraceLevel.Off, false, false, false, false, null, null, null);
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("ProjectSetup: load project version=9", log.ToString());

            // The open project stays when the file is of a newer version than the editor's.
            Project open = mData.Project;
            saveAsVersion("10");
            Assert.Throws<UnableToLoadProjectFileException>(() => new ProjectLoad(mData).LoadFromXml(file, null));
            Assert.Same(open, mData.Project);
        }

        [Fact]
        public void Scene_IsConsistentWithANameAndAValueForEachUsedChannel_AndTheTabKeepsValuesOfFormatsWithoutRange()
        {
            Project project = mData.Project;
            Scene scene = new Scene("0", project, mData.Library);
            project.Scenes.Add(scene);
            // The Scenes tab gives each channel one entry per scene.
            ChannelValue blind = scene.GetChannelValues(mData, "Channel_1");
            Assert.Same(blind, scene.GetChannelValues(mData, "Channel_1"));

            Assert.False(scene.IsConsistent());   // no name
            scene.Name = "Evening";
            Assert.False(scene.IsConsistent());   // no channel used
            blind.IsUsed = true;
            ChannelFunctionValue position = new ChannelFunctionValue { FunctionKey = "Ch1Position" };
            blind.FunctionValues.Add(position);
            Assert.False(scene.IsConsistent());   // a used channel without a value
            position.Val = "150";
            Assert.True(scene.IsConsistent());

            // Selecting the tab validates the values; the shipped position format names no
            // parameters for its range, so the value is left as it is.
            project.ValidateChannelValues();
            Assert.Equal("150", position.Val);
        }
    }
}
#endif
