#if CTEDIT2
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;
using CTEdit.Core;
using CTEdit.Persistence;
using Xunit;

namespace CTEdit.Tests.Data
{
    /// <summary>
    /// The shipped Library.xml, taken from the editor assembly's WPF resources, read by LibraryLoad.
    /// LibraryLoad.Load gets the stream through WPF (Application.GetResourceStream), which Mono lacks, and
    /// its reading steps after the stream are private: Load calls them with these node lists in this
    /// order, so the test calls the same steps the same way.
    /// </summary>
    public class LibraryDataTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly string mDir;

        public LibraryDataTests()
        {
            mDir = Path.Combine(Path.GetTempPath(), "LibraryDataTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// A WPF resource of the editor (key as the pack URI path, lower case).
        /// </summary>
        internal static Stream WpfResource(string key)
        {
            Assembly editor = typeof(LibraryLoad).Assembly;
            using (ResourceReader reader = new ResourceReader(editor.GetManifestResourceStream(editor.GetName().Name + ".g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    if (key.Equals(entry.Key))
                    {
                        return (Stream)entry.Value;
                    }
                }
            }
            throw new Exception("No resource " + key);
        }

        private DataCollection Load(string language)
        {
            WorkspaceOptions workspace = new WorkspaceOptions();
            workspace.InitFromUnitTests(false, mDir, mDir, mDir);
            workspace.Culture = new CultureInfo(language);
            DataCollection data = new DataCollection { WorkspaceOptions = workspace };
            LoadLibrary(data, mDir);
            return data;
        }

        /// <summary>
        /// LibraryLoad.Load after its WPF resource lookup: its private steps in its order.
        /// </summary>
        internal static void LoadLibrary(DataCollection data, string basePath)
        {
            LibraryLoad loader = new LibraryLoad(data);
            data.Library = new Library(data);

            XmlDocument libdoc = new XmlDocument();
            libdoc.Load(WpfResource("library.xml"));
            FieldInfo nsField = typeof(LibraryLoad).GetField("nsmgr", BindingFlags.NonPublic | BindingFlags.Static);
            if (nsField.GetValue(null) == null)
            {
                XmlNamespaceManager ns = new XmlNamespaceManager(libdoc.NameTable);
                ns.AddNamespace("rc", "http://rcedit/Library.xsd");
                nsField.SetValue(null, ns);
            }
            XmlNamespaceManager nsmgr = (XmlNamespaceManager)nsField.GetValue(null);
            Func<string, XmlNodeList> nodes = path => libdoc.SelectNodes("/rc:Doc/rc:Library/" + path, nsmgr);
            Func<string, XmlNode> node = path => libdoc.SelectSingleNode("/rc:Doc/" + path, nsmgr);
            Action<string, object[]> step = (name, args) =>
            {
                try
                {
                    typeof(LibraryLoad).GetMethods(Private).Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(loader, args);
                }
                catch (TargetInvocationException ex)
                {
                    throw new Exception(name + " failed", ex.InnerException);
                }
            };

            step("LoadSkins", new object[] { Path.Combine(basePath, "Skins") });
            loader.LoadETSDEvice();
            step("LoadVersion", new object[] { node("rc:Fileinfo/rc:Version") });
            step("LoadParameterTypes", new object[] { nodes("rc:ParameterTypes/rc:ParameterType") });
            step("LoadFunctionTypes", new object[] { nodes("rc:FunctionTypes/rc:FunctionType") });
            step("LoadFunctions", new object[] { nodes("rc:Functions/rc:Function"), data.Library.Functions });
            step("LoadFunctionValues", new object[] { nodes("rc:FunctionValues/rc:FunctionType") });
            step("LoadChannels", new object[] { nodes("rc:Functions/rc:Channel") });
            step("LoadFunctions", new object[] { nodes("rc:Functions/rc:Scene/rc:Function"), data.Library.SceneGenericFunctions });
            step("LoadControlTypes", new object[] { nodes("rc:Controls/rc:ControlTypes/rc:ControlType") });
            step("LoadOutputOptions", new object[] { node("rc:Library/rc:Output") });
            step("LoadOutputParameters", new object[] { nodes("rc:Output/rc:OutputParametersMapping/rc:FunctionType") });
            step("LoadDefaultFirmware", new object[0]);
            step("LoadLayoutSettings", new object[] { libdoc });
            step("LoadLayerTemplates", new object[] { nodes("rc:LayerTemplates/rc:LayerTemplate") });
            step("LoadControlLayers", new object[] { nodes("rc:ControlLayers/rc:ControlLayer") });
            step("LoadWeatherDisplayMode", new object[] { nodes("rc:WeatherSetup/rc:DisplayModes/rc:DisplayMode") });
            step("LoadWeatherDisplayInfo", new object[] { nodes("rc:WeatherSetup/rc:DisplayInfo/rc:WeatherInfo") });
            step("LoadHeatingModesDependency", new object[] { node("rc:Library/rc:HeatingModes/rc:Dependency") });
            step("LoadHeatingModes", new object[] { nodes("rc:HeatingModes/rc:HeatingMode") });
            step("LoadGUIDVersioning", new object[] { node("rc:Library/rc:GUIDVersioning") });
            step("LoadFeatureDependencies", new object[] { nodes("rc:DeviceFeatures/rc:FeatureDependency") });
            step("LoadPreviewSettings", new object[] { nodes("rc:Layout/rc:PreviewDynamicText/rc:Preview") });
            data.Library.FindSmallestButtonWidth();
            data.Library.IsLoaded = true;
        }

        [Fact]
        public void ShippedLibrary_FillsEveryPartOfTheLibrary_InTheWorkspaceLanguage()
        {
            Library lib = Load("en").Library;

            Assert.Equal("2.0", lib.Version);
            Assert.Equal(new[] { "0", "1", "2" }, lib.GetParameterType("ChannelType").Values.Select(v => v.Value).ToArray());
            Assert.Equal("Light", lib.GetParameterValue("ChannelType", "1").Name);
            Assert.Equal(Enum.GetValues(typeof(IconConverter.FunctionIDs)).Length, lib.FunctionTypes.Count);
            Assert.Equal(new[] { "GotoHome", "GotoNext", "GotoPrevious", "GotoLayer", "SwitchPage", "Clock", "Weather" },
                lib.Functions.Select(f => f.Key).ToArray());

            // Two channels, each with a light function and the blind functions; the position needs its parameter.
            Assert.Equal(new[] { "Channel_1", "Channel_2" }, lib.Channels.Select(c => c.Key).ToArray());
            ChannelDefinition ch2 = lib.Channels[1];
            Assert.Equal(201, ch2.ParameterKey);
            Assert.Equal(new[] { "Ch2Switch", "Ch2Up", "Ch2Stop", "Ch2Down", "Ch2Position" }, ch2.Functions.Select(f => f.Key).ToArray());
            Function switchLight = ch2.Functions[0];
            Assert.Equal("1", switchLight.ChannelDependency.Value);
            Assert.Equal("{0} on/off", switchLight.NameFormat);
            Assert.True(switchLight.CanBeUsedInScene());
            Assert.Equal(6, switchLight.GetBCUComObject("ReadComObj").Number);
            Assert.Equal("213", ch2.Functions[4].ParameterDependency.ParameterKey);
            Assert.Same(switchLight, lib.GetFunction("Ch2Switch"));
            Assert.Equal(new[] { "SceneCall", "SceneSave" }, lib.SceneGenericFunctions.Select(f => f.Key).ToArray());
            Assert.NotNull(lib.SceneGenericFunctions[0].GetParameter("SzeneID0"));

            Assert.Equal(new[] { "SwitchLight", "PositionShutterOrLamelle", "Clock", "Weather" }, lib.FunctionValues.Select(v => v.FunctionKey).ToArray());
            Assert.Equal(new[] { "Off", "On" }, lib.GetFunctionValueFormat("SwitchLight").ListValues.Select(v => v.Name).ToArray());
            Assert.Equal(100, lib.GetFunctionValueFormat("PositionShutterOrLamelle").Max);
            Assert.Equal("Navigation", lib.GetControlType(lib.GetFunction("GotoHome")).Name);
            Assert.Equal("Button", lib.GetControlType(switchLight).Name);
            Assert.Equal(IconConverter.ControlType.DynamicText, lib.GetControlType(lib.GetFunction("Clock")).ID);
            Assert.True(lib.ProjectOutputOptions.MultiLanguage);
            Assert.Equal("TravelTime", lib.OutputParameters["OpenShutterOrLamelle"][0].Source);
            Assert.NotNull(lib.DefaultFirmware);
            // comobj.bin takes entry n of the shipped definition from project object n (one per BCU number).
            XmlDocument def = new XmlDocument();
            def.Load(WpfResource("communicationobjectsdef.xml"));
            int objects = lib.Functions.Concat(lib.SceneGenericFunctions).Concat(lib.Channels.SelectMany(c => c.Functions))
                .SelectMany(f => f.BCUComObjects).Max(o => o.Number) + 1;
            Assert.Equal(objects, def.SelectNodes("/CommunicationObjects/CommunicationObject").Count);

            Assert.True(lib.RenderTextInBitmap);
            Assert.Equal(new[] { "Button", "Text" }, lib.FontMapping.Select(f => f.Key).ToArray());
            Assert.Equal("Light", lib.GetSymbolCategory("Light").Name);
            Assert.Equal("Alarm.png", lib.AlarmSymbolMapping["0"]);
            Assert.Equal("Unbekannte Meldung", lib.AlarmSettings.UndefinedMessageTexts["de"]);
            Assert.Equal("12:00", lib.GetDynamicTextForPreview(lib.GetFunction("Clock")));

            // The new-project page and the pages the control layers generate.
            Assert.Equal(new[] { "Home", "Blind", "Weather" }, lib.LayerTemplates.Select(l => l.Key).ToArray());
            Layer home = lib.GetTemplateLayer("Home");
            Assert.True(home.VisibleToUser);
            Assert.Equal(3.5f, home.DisplaySize);
            Assert.Same(lib.GetFunction("GotoNext"), home.GetItem("Next").Function);
            Assert.Equal("Start", home.GetItem("Title").DefaultTexts["de"]);
            Assert.Equal("Down", lib.GetTemplateLayer("Blind").GetItem("Down").SubFunctionType);
            Assert.Equal(152, lib.SmallestButtonWidth);
            Assert.Equal(new[] { "Blind", "Weather", "Alarm", "Message", "Global" }, lib.ControlLayers.Select(c => c.Key).ToArray());
            Assert.Equal("Blind", lib.GetControlLayers("Channel", "ChannelType", "2", null).Single().Key);
            Assert.True(lib.GetControlLayer("Alarm").Dynamic);

            Assert.Equal(2, lib.WeatherSettings.DisplayModes.Count);
            Assert.Equal("Temperature", lib.WeatherSettings.DisplayInfo[0].Name);
            Assert.Equal(new[] { 1, 2, 3, 4 }, lib.HeatingModes.Select(m => m.Value).ToArray());
            Assert.Equal("ConfigID", lib.VersioningETSParamName);
            Assert.Equal("WeatherStation", lib.FeatureDependencies.Single().ParameterKey);

            // The workspace language picks the texts of the library and of the device.
            lib = Load("de").Library;
            Assert.Equal("Licht", lib.GetParameterValue("ChannelType", "1").Name);
            Assert.Equal("{0} ein/aus", lib.GetFunction("Ch1Switch").NameFormat);
            Assert.Equal("Kanal 1", lib.GetFunction("Ch1Switch").DeviceComObjects[0].Header);
            Assert.Equal("Alarme", lib.GetControlLayer("Alarm").Header);
            Assert.Equal("Komfort", lib.HeatingModes[0].Name);
            Assert.Equal("Heute", lib.WeatherSettings.DisplayModes[0].Name);
            Assert.Equal("Kanaltyp", lib.ETSDevice.DeviceParameters["101"].Description);
        }

        [Fact]
        public void HeatingModes_FollowTheDeviceParameterTheLibraryNames()
        {
            Library lib = Load("en").Library;

            Assert.Equal("HeatingModes", lib.GetHeatingDeviceParameter().Name);
            Assert.Equal(4, lib.ActiveHeatingModes.Count);
            Assert.Equal(2f, lib.CheckMode(2));

            // Three modes: standby is left out and a request for it falls back to comfort.
            lib.ETSDevice.SetParameterValue("31", "0");
            Assert.Equal(new[] { "Comfort", "Economy", "BuildingProtection" }, lib.ActiveHeatingModes.Select(m => m.Key).ToArray());
            Assert.Equal(1f, lib.CheckMode(2));
        }
    }
}
#endif
