using CT.Plugin.Properties;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecHawk;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CT.Plugin
{
    /// <summary>
    /// COM-visible class with a fixed GUID, so the host can create it by that identity;
    /// ClassInterfaceType.None exposes only IDeviceCreateImage.
    /// </summary>
    [Guid("6A517A70-00EB-49E4-869C-CCBAE4E1F749")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SinglPassDownload : IDeviceCreateImage
    {
        /// <summary>
        /// Create the device-specific image
        /// </summary>
        /// <param name="pDeviceData">The active device</param>
        /// <param name="pTarget">IDeviceDescriptor for the target device or null for the active device</param>
        /// <param name="eDeviceAccess">Access method for the device (applies to the active device)</param>
        /// <param name="pCallback">Progress interface</param>
        /// <param name="dwOptions">Options, e.g. the image type</param>
        /// <param name="pImage">Returns the image in struct IMAGE_SEGMENTS, which supports up to 63 segments</param>
        /// <param name="ppProcedureStream">Returns a stream through we can send special sequences to the host device</param>
        public void CreateImage(IDeviceData pDeviceData, IDeviceDescriptor pTarget, DEVICE_ACCESS_TYPE eDeviceAccess, HawkProgressGear pCallback, uint dwOptions, out IMAGE_SEGMENTS pImage, out IStream ppProcedureStream)
        {
            // Image creation is handed entirely to the tool's standard builder, so this plug-in
            // returns the same segments and procedure stream that builder produces.
            IDeviceCreateImage createImage = new StdDeviceCreateImageClass() as IDeviceCreateImage;
            createImage.CreateImage(pDeviceData, pTarget, eDeviceAccess, pCallback, dwOptions, out pImage, out ppProcedureStream);
        }
    }
}
