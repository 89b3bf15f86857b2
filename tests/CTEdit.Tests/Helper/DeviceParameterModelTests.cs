using System.Linq;
using Ets.Plugin.Helper;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using Xunit;

namespace CTEdit.Tests.Helper
{
    public class DeviceParameterModelTests
    {
        // A page "General" with a mode (enumeration) and a text that, like communication object 2,
        // is shown only while the mode is "1"; a hidden parameter without access rights.
        private const string Xml =
            "<Device xmlns='http://rcedit/LibraryParameters.xsd' key='D1' name='Panel' desc='Touch panel' comment='NULL'>"
          + "<CommunicationObjects>"
          + "<CommunicationObject key='C1' name='Switch' number='1' function='On/Off' datatypelength='1' parentparametervalue='NULL' write='true' read='false' transmission='true' update='false' communication='true' readoninit='false' />"
          + "<CommunicationObject key='C2' name='Text' number='2' function='Text' datatypelength='14' parentparametervalue='1' write='false' read='true' transmission='true' update='false' communication='true' readoninit='true' />"
          + "</CommunicationObjects>"
          + "<Parameters>"
          + "<Parameter key='P1' name='General' desc='General' highaccess='ParamReadWrite' lowaccess='ParamReadOnly' defaultvalue='0' displayorder='1' ispageparam='true' target='ETS'>"
          + "<Type basetype='BTNone' minimumvalue='unbound' maximumvalue='unbound' /></Parameter>"
          + "<Parameter key='P2' name='Mode' desc='Mode' highaccess='ParamReadWrite' lowaccess='ParamReadWrite' defaultvalue='1' displayorder='2' ispageparam='false' target='ETS'>"
          + "<Human><Language xml:lang='en' value='Operating mode' /><Language xml:lang='de' value='Betriebsart' /></Human>"
          + "<Type basetype='BTEnum' minimumvalue='0' maximumvalue='1'>"
          + "<Enum text='off' displayvalue='Off' realvalue='0' displayorder='1' binaryvalue='00'><Human><Language xml:lang='de' value='Aus' /></Human></Enum>"
          + "<Enum text='on' displayvalue='On' realvalue='1' displayorder='2' binaryvalue='01'><Human><Language xml:lang='de' value='Ein' /></Human></Enum>"
          + "</Type>"
          + "<DependentParameters><DependentParameter key='P3' /></DependentParameters>"
          + "<DependentCommunicationObjects><CommunicationObject key='C2' /></DependentCommunicationObjects></Parameter>"
          + "<Parameter key='P3' name='Label' desc='Label' highaccess='ParamReadWrite' lowaccess='ParamReadWrite' defaultvalue='Hello' displayorder='3' ispageparam='false' parentparametervalue='1' target='ETS'>"
          + "<Type basetype='BTString' minimumvalue='unbound' maximumvalue='14' /></Parameter>"
          + "<Parameter key='P4' name='Service' desc='Service' highaccess='ParamInaccessible' lowaccess='ParamInaccessible' defaultvalue='7' displayorder='4' ispageparam='false' target='ETS'>"
          + "<Type basetype='BTUnsigned' minimumvalue='0' maximumvalue='255' /></Parameter>"
          + "</Parameters></Device>";

        internal static RCEditDeviceAdapter Load(string lang)
        {
            RCEditDeviceAdapter device = new RCEditDeviceAdapter();
            device.LoadFromText(Xml, lang);
            return device;
        }

        [Fact]
        public void LoadFromText_BuildsParametersPagesAndObjectsInTheChosenLanguage()
        {
            RCEditDeviceAdapter device = Load("en");

            Assert.Equal("D1", device.Key);
            Assert.Equal(new[] { "P1", "P2", "P3", "P4" }, device.DeviceParameters.Keys.ToArray());
            DeviceParameter mode = device.DeviceParameters["P2"];
            Assert.Equal("Operating mode", mode.Description);
            Assert.Equal("1", mode.Value);
            Assert.Equal(ParameterBaseType.BTEnum, mode.Parameter.ParamType.BaseType);
            Assert.Equal(0L, mode.Parameter.ParamType.MinimumValue);
            Assert.Equal(new[] { "Off", "On" }, mode.Parameter.ParamType.EnumValues.Select(e => e.DisplayedValue).ToArray());
            Assert.Equal(1L, mode.Parameter.ParamType.EnumValues[1].RealValue);
            Assert.Null(device.DeviceParameters["P3"].Parameter.ParamType.MinimumValue);
            Assert.Equal(new[] { "P3" }, mode.Parameter.DependentParameters.Select(p => p.Key).ToArray());

            TopParameter page = Assert.Single(device.TopParameters);
            Assert.Equal("General", page.Name);
            Assert.Equal(new[] { "P2", "P3" }, page.ValueParameters.Select(p => p.Key).ToArray());
            Assert.Same(page, device.GetParameter("General"));

            Assert.Equal(new[] { "C1", "C2" }, device.DeviceCommunicationObjects.Keys.ToArray());
            var text = device.DeviceCommunicationObjects["C2"];
            Assert.Equal((short)2, text.Number);
            Assert.Equal((short)14, text.DataLength);
            Assert.True(text.ReadOnInitEnabled && text.ReadEnabled && !text.WriteEnabled);
            Assert.Null(device.DeviceCommunicationObjects["C1"].ParentParameterValue);
            Assert.Equal(new[] { "C2" }, mode.Parameter.DependentCommunicationObjects.Select(c => c.Key).ToArray());

            RCEditDeviceAdapter german = Load("de");
            Assert.Equal("Betriebsart", german.DeviceParameters["P2"].Description);
            Assert.Equal(new[] { "Aus", "Ein" }, german.DeviceParameters["P2"].Parameter.ParamType.EnumValues.Select(e => e.DisplayedValue).ToArray());
        }

        [Fact]
        public void Visibility_FollowsParentValueAndAccessRights()
        {
            RCEditDeviceAdapter device = Load("en");
            DeviceParameter mode = device.DeviceParameters["P2"];

            Assert.False(device.DeviceParameters["P4"].Visible);   // no access right at either level
            Assert.True(device.DeviceParameters["P3"].Visible);
            Assert.True(device.DeviceCommunicationObjects["C2"].Visible);

            mode.Value = "0";
            Assert.False(device.DeviceParameters["P3"].Visible);
            Assert.False(device.DeviceCommunicationObjects["C2"].Visible);
            Assert.True(device.DeviceCommunicationObjects["C1"].Visible);
            Assert.Equal(new[] { "P2" }, device.TopParameters.Single().ValueParameters.Select(p => p.Key).ToArray());
            Assert.Equal(new[] { "P1", "P2" }, device.GetVisibleParameters().Select(p => p.Key).ToArray());

            device.SetParameterValue("P2", "1");
            Assert.True(device.DeviceParameters["P3"].Visible);
            Assert.True(device.DeviceCommunicationObjects["C2"].Visible);
            device.SetParameterValue("unknown", "1");   // ignored
        }

        [Fact]
        public void Rollback_RestoresCachedValuesAndTheirVisibility()
        {
            RCEditDeviceAdapter device = Load("en");
            device.CacheParameterValues();

            device.SetParameterValue("P3", "Changed");
            device.SetParameterValue("P2", "0");
            Assert.False(device.DeviceParameters["P3"].Visible);

            device.RollbackParameterValues();
            Assert.Equal("1", device.DeviceParameters["P2"].Value);
            Assert.Equal("Hello", device.DeviceParameters["P3"].Value);
            Assert.True(device.DeviceParameters["P3"].Visible);

            device.SetParameterValue("P3", "Kept");
            device.CacheParameterValues();
            device.SetParameterValue("P3", "Dropped");
            device.RollbackParameterValues();
            Assert.Equal("Kept", device.DeviceParameters["P3"].Value);
        }

        [Fact]
        public void LoadFromText_ReportsAMissingReferenceAsLibraryReadError()
        {
            RCEditDeviceAdapter device = new RCEditDeviceAdapter();
            var ex = Assert.Throws<System.Exception>(() => device.LoadFromText(Xml.Replace("key='C2' />", "key='C9' />"), "en"));
            Assert.Equal("Library read error", ex.Message);
            Assert.IsType<System.Collections.Generic.KeyNotFoundException>(ex.InnerException.InnerException);
        }
    }
}
