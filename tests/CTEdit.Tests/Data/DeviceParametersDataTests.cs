using System;
using System.IO;
using System.Linq;
using System.Xml;
using Ets.Plugin.Helper;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using Xunit;

namespace CTEdit.Tests.Data
{
    /// <summary>
    /// The shipped device-parameter text (resource LibraryParametersContouch, the file
    /// 002_CTEdit/src/Resources/LibraryParametersContouch.xml) loaded as LibraryLoad.LoadETSDEvice does.
    /// </summary>
    public class DeviceParametersDataTests
    {
        internal static string ShippedFile(params string[] path)
        {
            // The repository root is the first folder above the test assembly holding 002_CTEdit.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "002_CTEdit")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            Assert.NotNull(dir);
            return Path.Combine(new[] { dir, "002_CTEdit", "src" }.Concat(path).ToArray());
        }

        private static RCEditDeviceAdapter Load(string lang)
        {
            RCEditDeviceAdapter device = new RCEditDeviceAdapter();
            device.LoadFromText(File.ReadAllText(ShippedFile("Resources", "LibraryParametersContouch.xml")), lang);
            device.CacheParameterValues();
            return device;
        }

        [Fact]
        public void LoadFromText_GivesPagesParametersAndObjectsWithTextsInTheWorkspaceLanguage()
        {
            RCEditDeviceAdapter en = Load("en");
            RCEditDeviceAdapter de = Load("de");

            Assert.Equal("RoomController", en.Key);
            Assert.Equal(new[] { "General", "Heating", "Channel_1", "Channel_2" }, en.TopParameters.Select(p => p.Name).ToArray());
            Assert.Equal(new[] { "Allgemein", "Heizung", "Kanal 1", "Kanal 2" }, de.TopParameters.Select(p => p.Description).ToArray());

            // A channel page starts with its channel type, whose list index is the channel value.
            DeviceParameter type = en.GetParameter("Channel_1").ValueParameters[0];
            Assert.Equal("101", type.Key);
            Assert.Equal("0", type.Value);
            Assert.Equal(ParameterBaseType.BTEnum, type.Parameter.ParamType.BaseType);
            Assert.Equal(new[] { "Unused", "Light", "Blind" }, type.Parameter.ParamType.EnumValues.Select(e => e.DisplayedValue).ToArray());
            Assert.Equal(new[] { "Nicht benutzt", "Licht", "Jalousie" },
                de.DeviceParameters["101"].Parameter.ParamType.EnumValues.Select(e => e.DisplayedValue).ToArray());
            Assert.Equal("Channel type", type.Description);
            Assert.Equal("Kanaltyp", de.DeviceParameters["101"].Description);

            // Hidden: the versioning parameter and the test-object switch; every parameter has a target.
            Assert.False(en.DeviceParameters["2"].Visible);
            Assert.Equal("ConfigID", en.DeviceParameters["2"].Name);
            Assert.False(en.DeviceParameters["3"].Visible);
            Assert.All(en.DeviceParameters.Values, p => Assert.True(p.Target == "ets" || p.Target == "sdcard" || p.Target == "ets/sdcard", p.Key));

            // Numbered by the panel's object positions 0..12.
            Assert.Equal(Enumerable.Range(0, 13).Select(n => (short)n), en.DeviceCommunicationObjects.Values.Select(c => c.Number));
            Assert.Equal("Outdoor temperature", en.DeviceCommunicationObjects["CO_OutdoorTemperature"].Function);
        }

        [Fact]
        public void ChannelType_ShowsTheParametersAndObjectsOfItsKind_AndRollbackRestoresThem()
        {
            RCEditDeviceAdapter device = Load("en");
            Func<string, bool> co = key => device.DeviceCommunicationObjects[key].Visible;

            // Unused: only the channel type shows, no object of the channel.
            Assert.Equal(new[] { "101" }, device.GetParameter("Channel_1").ValueParameters.Select(p => p.Key).ToArray());
            Assert.False(co("CO_Ch1_Switch") || co("CO_Ch1_Move") || co("CO_Ch1_Position"));

            device.SetParameterValue("101", "1");
            Assert.True(co("CO_Ch1_Switch") && co("CO_Ch1_Status"));
            Assert.False(co("CO_Ch1_Move"));

            device.SetParameterValue("101", "2");
            Assert.Equal(new[] { "101", "112", "113" }, device.GetParameter("Channel_1").ValueParameters.Select(p => p.Key).ToArray());
            Assert.True(co("CO_Ch1_Move") && co("CO_Ch1_Stop"));
            Assert.False(co("CO_Ch1_Switch") || co("CO_Ch1_Position"));
            device.SetParameterValue("113", "1");
            Assert.True(co("CO_Ch1_Position"));
            Assert.False(co("CO_Ch2_Position"));

            // The weather object follows the weather-station switch.
            Assert.True(co("CO_OutdoorTemperature"));
            device.SetParameterValue("4", "0");
            Assert.False(co("CO_OutdoorTemperature"));

            device.RollbackParameterValues();
            Assert.Equal("0", device.DeviceParameters["101"].Value);
            Assert.False(co("CO_Ch1_Move"));
            Assert.False(device.DeviceParameters["112"].Visible);
        }

        [Fact]
        public void EveryDeviceNameAndKeyTheLibraryNames_IsInTheDevice()
        {
            RCEditDeviceAdapter device = Load("en");
            XmlDocument lib = new XmlDocument();
            lib.Load(ShippedFile("Library.xml"));
            XmlNamespaceManager ns = new XmlNamespaceManager(lib.NameTable);
            ns.AddNamespace("rc", "http://rcedit/Library.xsd");
            Func<string, XmlNodeList> all = xpath => lib.SelectNodes("/rc:Doc/rc:Library/" + xpath, ns);

            foreach (XmlElement channel in all("rc:Functions/rc:Channel"))
            {
                // Channel key = page name, ParameterKey = the page's first parameter (the channel type).
                TopParameter page = device.GetParameter(channel.GetAttribute("Key"));
                Assert.NotNull(page);
                Assert.Equal(channel.GetAttribute("ParameterKey"), page.ValueParameters[0].Key);
                foreach (XmlElement dep in channel.SelectNodes("rc:Function/rc:Dependency", ns))
                {
                    // Function dependencies name a parameter key of the channel's own page.
                    Assert.Equal(channel.GetAttribute("Key"), PageOf(device, dep.GetAttribute("ParameterKey")));
                }
            }

            XmlElement heating = (XmlElement)lib.SelectSingleNode("//rc:HeatingModes/rc:Dependency", ns);
            Assert.Single(device.DeviceParameters.Values, p => p.Name == heating.GetAttribute("ParameterKey")
                && PageOf(device, p.Key) == heating.GetAttribute("TopParam"));
            Assert.Single(device.DeviceParameters.Values, p => p.Name == ((XmlElement)lib.SelectSingleNode("//rc:GUIDVersioning", ns)).GetAttribute("ETSParameterName"));
            foreach (XmlElement feature in all("rc:DeviceFeatures/rc:FeatureDependency"))
            {
                // IsFeatureActive accepts only the values 0 and 1.
                DeviceParameter p = device.DeviceParameters.Values.Single(d => d.Name == feature.GetAttribute("ETSParameter"));
                Assert.Contains(p.Value, new[] { "0", "1" });
            }
            foreach (XmlElement co in lib.SelectNodes("//rc:DeviceCommunicationObject|//rc:BCUCommunicationObject", ns))
            {
                short number = short.Parse(co.HasAttribute("ID") ? co.GetAttribute("ID") : co.GetAttribute("Number"));
                Assert.Contains(device.DeviceCommunicationObjects.Values, c => c.Number == number);
            }
        }

        /// <summary>
        /// Name of the page a parameter is listed under once it is shown (null when on none).
        /// </summary>
        private static string PageOf(RCEditDeviceAdapter device, string key)
        {
            string parent = device.DeviceParameters.Values.Where(p => p.Parameter.DependentParameters.Any(d => d.Key == key))
                .Select(p => p.Key).FirstOrDefault();
            string listed = parent ?? key;
            return device.TopParameters.Where(t => t.ValueParameters.Any(p => p.Key == listed)).Select(t => t.Name).FirstOrDefault();
        }
    }
}
