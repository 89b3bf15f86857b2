/*
 * Loads the shipped device description after pointing one parameter at an object it does not
 * define. The load is expected to fail with a "Library read error" exception, and the missing
 * key's KeyNotFoundException is expected two levels below it.
 */
using System.IO;
using Ets.Plugin.Helper;
using CTEdit.Tests.Data;
using Xunit;

namespace CTEdit.Tests.Helper
{
    public class DeviceParameterModelTests
    {
        [Fact]
        public void LoadFromText_ReportsAMissingReferenceAsLibraryReadError()
        {
            // The shipped description with the weather-station parameter naming an object it lacks.
            string xml = File.ReadAllText(DeviceParametersDataTests.ShippedFile("Resources", "LibraryParametersContouch.xml"));
            RCEditDeviceAdapter device = new RCEditDeviceAdapter();
            var ex = Assert.Throws<System.Exception>(() => device.LoadFromText(xml.Replace("key=\"CO_OutdoorTemperature\" />", "key=\"CO_Missing\" />"), "en"));
            Assert.Equal("Library read error", ex.Message);
            // The lookup failure sits under two wrappers, so the test reads InnerException twice.
            Assert.IsType<System.Collections.Generic.KeyNotFoundException>(ex.InnerException.InnerException);
        }
    }
}
