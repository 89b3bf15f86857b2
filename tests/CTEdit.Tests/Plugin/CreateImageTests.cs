#if CTEDIT2
using CT.Plugin;
using EIBA.EBD.DOMWrapper;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecHawk;
using Xunit;

namespace CTEdit.Tests.Plugin
{
    public class CreateImageTests
    {
        [Fact]
        public void CreateImage_HandsTheHostsDeviceToItsStandardImageBuilder_AndReturnsTheSegments()
        {
            Device device = new Device();
            device.DeviceParameters.Add(new DeviceParameter("P-1", "Brightness", new Parameter(EtecBaseType.etsUnsigned, false), 80));
            device.DeviceParameters.Add(new DeviceParameter("P-2", "Room", new Parameter(EtecBaseType.etsText, false), "Hall"));

            new SinglPassDownload().CreateImage(device, null, DEVICE_ACCESS_TYPE.DEVICE_ACCESS_NORMAL, null, 0,
                out IMAGE_SEGMENTS image, out IStream procedureStream);

            Assert.Equal(1u, image.Count);
            Assert.Equal(new byte[] { 80, (byte)'H', (byte)'a', (byte)'l', (byte)'l', 0 }, image.Segments[0].Data);
            Assert.Null(procedureStream);
        }
    }
}
#endif
