#if CTEDIT2
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;
using CTEdit.Controls.Scheduler;
using CTEdit.Core;
using CTEdit.Persistence;
using CTEdit.Tests.Data;
using Xunit;

namespace CTEdit.Tests.Core
{
    /// <summary>
    /// A project file written by ProjectSave.SaveToXml and read by ProjectLoad.LoadFromXml, with the
    /// shipped library and a new project set up as the editor does (LoadLibrary, InitNewProject,
    /// AttachSkin). Mono has no WPF: LibraryLoad.Load gets Library.xml through WPF, so its steps are
    /// called in its order; Skin.Load ends at the skin's pictures (WPF), so the workspace is given a
    /// skin of the name in its skin cache, as it holds one after the editor's first AttachSkin.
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
            LoadLibrary();
            Dictionary<string, Skin> skins = (Dictionary<string, Skin>)typeof(WorkspaceOptions).GetField("mLoadedSkins", Private).GetValue(mWorkspace);
            skins.Add("classic", new Skin(mData.Library, mWorkspace, "classic", null, mWorkspace.GetSkinWorkingBaseDir()));
            InitNewProject();
            mWorkspace.AttachSkin(mData.Project, mData.Library, mData.Project.ActiveSkinName);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// LibraryLoad.Load without its WPF resource lookup.
        /// </summary>
        private void LoadLibrary()
        {
            LibraryLoad loader = new LibraryLoad(mData);
            mData.Library = new Library(mData);
            XmlDocument doc = new XmlDocument();
            doc.Load(LibraryDataTests.WpfResource("library.xml"));
            FieldInfo nsField = typeof(LibraryLoad).GetField("nsmgr", BindingFlags.NonPublic | BindingFlags.Static);
            if (nsField.GetValue(null) == null)
            {
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("rc", "http://rcedit/Library.xsd");
                nsField.SetValue(null, ns);
            }
            XmlNamespaceManager nsmgr = (XmlNamespaceManager)nsField.GetValue(null);
            Func<string, XmlNodeList> nodes = path => doc.SelectNodes("/rc:Doc/rc:Library/" + path, nsmgr);
            Func<string, XmlNode> node = path => doc.SelectSingleNode("/rc:Doc/" + path, nsmgr);
            Action<string, object[]> step = (name, args) => typeof(LibraryLoad).GetMethods(Private)
                .Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(loader, args);

            step("LoadSkins", new object[] { Path.Combine(mDir, "Skins") });
            loader.LoadETSDEvice();
            step("LoadVersion", new object[] { node("rc:Fileinfo/rc:Version") });
            step("LoadParameterTypes", new object[] { nodes("rc:ParameterTypes/rc:ParameterType") });
            step("LoadFunctionTypes", new object[] { nodes("rc:FunctionTypes/rc:FunctionType") });
            step("LoadFunctions", new object[] { nodes("rc:Functions/rc:Function"), mData.Library.Functions });
            step("LoadFunctionValues", new object[] { nodes("rc:FunctionValues/rc:FunctionType") });
            step("LoadChannels", new object[] { nodes("rc:Functions/rc:Channel") });
            step("LoadFunctions", new object[] { nodes("rc:Functions/rc:Scene/rc:Function"), mData.Library.SceneGenericFunctions });
            step("LoadControlTypes", new object[] { nodes("rc:Controls/rc:ControlTypes/rc:ControlType") });
            step("LoadOutputOptions", new object[] { node("rc:Library/rc:Output") });
            step("LoadOutputParameters", new object[] { nodes("rc:Output/rc:OutputParametersMapping/rc:FunctionType") });
            step("LoadDefaultFirmware", new object[0]);
            step("LoadLayoutSettings", new object[] { doc });
            step("LoadLayerTemplates", new object[] { nodes("rc:LayerTemplates/rc:LayerTemplate") });
            step("LoadControlLayers", new object[] { nodes("rc:ControlLayers/rc:ControlLayer") });
            step("LoadWeatherDisplayMode", new object[] { nodes("rc:WeatherSetup/rc:DisplayModes/rc:DisplayMode") });
            step("LoadWeatherDisplayInfo", new object[] { nodes("rc:WeatherSetup/rc:DisplayInfo/rc:WeatherInfo") });
            step("LoadHeatingModesDependency", new object[] { node("rc:Library/rc:HeatingModes/rc:Dependency") });
            step("LoadHeatingModes", new object[] { nodes("rc:HeatingModes/rc:HeatingMode") });
            step("LoadGUIDVersioning", new object[] { node("rc:Library/rc:GUIDVersioning") });
            step("LoadFeatureDependencies", new object[] { nodes("rc:DeviceFeatures/rc:FeatureDependency") });
            step("LoadPreviewSettings", new object[] { nodes("rc:Layout/rc:PreviewDynamicText/rc:Preview") });
            mData.Library.FindSmallestButtonWidth();
            mData.Library.IsLoaded = true;
        }

        /// <summary>
        /// RoomControllerEditor.InitNewProject.
        /// </summary>
        private void InitNewProject()
        {
            Project project = mData.Project = new Project(mData.Library, mWorkspace);
            project.Init();
            if (project.Languages.Count == 0)
            {
                project.Languages.Add(mWorkspace.GetDefaultLanguage(project));
            }
            foreach (ChannelDefinition cds in mData.Library.Channels)
            {
                project.Channels.Add(new Channel(project, mData.Library) { Key = cds.Key, Definition = cds });
            }
            Layer newLayer = (Layer)mData.Library.GetTemplateLayer("Home").Clone();
            newLayer.Type = LayerType.TopLayer;
            newLayer.LayerGuiPosition = 0;
            project.Layers.Add(newLayer);
            project.ReassignTargetLayer();
            project.SyncronyzeDependencyParameters();
        }
    }
}
#endif
