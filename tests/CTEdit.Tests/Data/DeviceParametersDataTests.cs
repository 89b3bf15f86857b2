/*
 * Loads the device-parameter XML shipped with the editor into an RCEditDeviceAdapter and checks
 * what the load and later value changes produce. ShippedFile finds the source tree by walking up
 * from the test assembly's folder. Load reads the file in one language and caches the values, so a
 * rollback has a snapshot to return to. The tests then read or set parameters by key: setting a
 * channel's type parameter changes which parameters and communication objects are visible, and
 * RollbackParameterValues goes back to the last cached snapshot.
 */
using System;
using System.IO;
using System.Linq;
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
        /// <summary>
        /// Joins the given path parts under the src folder of the repository root, so callers pass
        /// only names such as "Resources" and a file name.
        /// </summary>
        internal static string ShippedFile(params string[] path)
        {
            // The repository root is the first folder above the test assembly holding 002_CTEdit.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // The loop ends when the folder holding 002_CTEdit is found, or when GetDirectoryName
            // returns null above the drive root; that null then fails the assertion below with a
            // clear message instead of making Path.Combine throw.
            while (dir != null && !Directory.Exists(Path.Combine(dir, "002_CTEdit")))
            {
                // The trailing separator is trimmed first because GetDirectoryName of "C:\a\b\"
                // returns "C:\a\b" itself, so without the trim the loop would never move up.
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            Assert.NotNull(dir);
            return Path.Combine(new[] { dir, "002_CTEdit", "src" }.Concat(path).ToArray());
        }

        private static RCEditDeviceAdapter Load(string lang)
        {
            RCEditDeviceAdapter device = new RCEditDeviceAdapter();
            device.LoadFromText(File.ReadAllText(ShippedFile("Resources", "LibraryParametersContouch.xml")), lang);
            // Caching straight after the load makes the shipped defaults the state that
            // RollbackParameterValues restores in the second test.
            device.CacheParameterValues();
            return device;
        }

        [Fact]
        public void LoadFromText_GivesPagesParametersAndObjectsWithTextsInTheWorkspaceLanguage()
        {
            RCEditDeviceAdapter en = Load("en");
            RCEditDeviceAdapter de = Load("de");

            Assert.Equal("RoomController", en.Key);
            // The English pages are compared by Name and the German ones by Description, which is
            // the text the language picks.
            Assert.Equal(new[] { "General", "Heating", "Channel_1", "Channel_2" }, en.TopParameters.Select(p => p.Name).ToArray());
            Assert.Equal(new[] { "Allgemein", "Heizung", "Kanal 1", "Kanal 2" }, de.TopParameters.Select(p => p.Description).ToArray());

            // A channel page starts with its channel type, whose list index is the channel value.
            DeviceParameter type = en.GetParameter("Channel_1").ValueParameters[0];
            Assert.Equal("101", type.Key);
            // Value "0" is index 0 of the enum list checked below, Unused.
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
            // Each parameter's key is passed as the assertion message, so a failure names the
            // parameter whose target is not one of the three strings.
            Assert.All(en.DeviceParameters.Values, p => Assert.True(p.Target == "ets" || p.Target == "sdcard" || p.Target == "ets/sdcard", p.Key));

            // Numbered by the panel's object positions 0..12.
            Assert.Equal(Enumerable.Range(0, 13).Select(n => (short)n), en.DeviceCommunicationObjects.Values.Select(c => c.Number));
            Assert.Equal("Outdoor temperature", en.DeviceCommunicationObjects["CO_OutdoorTemperature"].Function);
        }

        [Fact]
        public void ChannelType_ShowsTheParametersAndObjectsOfItsKind_AndRollbackRestoresThem()
        {
            RCEditDeviceAdapter device = Load("en");
            // The lambda reads visibility at call time, so each assertion sees the state left by
            // the preceding SetParameterValue.
            Func<string, bool> co = key => device.DeviceCommunicationObjects[key].Visible;

            // Unused: only the channel type shows, no object of the channel.
            Assert.Equal(new[] { "101" }, device.GetParameter("Channel_1").ValueParameters.Select(p => p.Key).ToArray());
            Assert.False(co("CO_Ch1_Switch") || co("CO_Ch1_Move") || co("CO_Ch1_Position"));

            // Value 1 is Light: the switch and status objects appear, but the blind's move object
            // does not.
            device.SetParameterValue("101", "1");
            Assert.True(co("CO_Ch1_Switch") && co("CO_Ch1_Status"));
            Assert.False(co("CO_Ch1_Move"));

            // Value 2 is Blind: parameters 112 and 113 join the page, and the light objects give
            // way to the blind ones.
            device.SetParameterValue("101", "2");
            Assert.Equal(new[] { "101", "112", "113" }, device.GetParameter("Channel_1").ValueParameters.Select(p => p.Key).ToArray());
            Assert.True(co("CO_Ch1_Move") && co("CO_Ch1_Stop"));
            Assert.False(co("CO_Ch1_Switch") || co("CO_Ch1_Position"));
            // The position object also needs parameter 113 set to 1, and this affects only channel
            // 1, not channel 2.
            device.SetParameterValue("113", "1");
            Assert.True(co("CO_Ch1_Position"));
            Assert.False(co("CO_Ch2_Position"));

            // The weather object follows the weather-station switch.
            Assert.True(co("CO_OutdoorTemperature"));
            device.SetParameterValue("4", "0");
            Assert.False(co("CO_OutdoorTemperature"));

            // The rollback restores the snapshot cached in Load, with 101 back at "0", and the
            // visibility that depends on it follows: the move object and parameter 112 are hidden
            // again.
            device.RollbackParameterValues();
            Assert.Equal("0", device.DeviceParameters["101"].Value);
            Assert.False(co("CO_Ch1_Move"));
            Assert.False(device.DeviceParameters["112"].Visible);

            // Values cached again after a rollback are the ones the next rollback restores.
            device.SetParameterValue("101", "2");
            // This replaces the snapshot, so the rollback below returns to "2" rather than to the
            // shipped "0".
            device.CacheParameterValues();
            device.SetParameterValue("101", "1");
            device.RollbackParameterValues();
            Assert.Equal("2", device.DeviceParameters["101"].Value);
        }
    }
}
