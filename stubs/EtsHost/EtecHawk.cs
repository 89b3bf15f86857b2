// Stand-in for the ETS host's COM interop (EIBA.Interop.EtecHawk, the download part): only the
// members the plug-in calls. Plain .NET types, no COM.
using System;

namespace EIBA.Interop.EtecHawk
{
    public interface IDeviceData
    {
    }

    public interface IDeviceDescriptor
    {
    }

    public interface HawkProgressGear
    {
    }

    public interface IStream
    {
    }

    public enum DEVICE_ACCESS_TYPE
    {
        DEVICE_ACCESS_NORMAL
    }

    /// <summary>Memory image of a device, split into segments.</summary>
    public struct IMAGE_SEGMENTS
    {
    }

    /// <summary>Implemented by the plug-in and by the host's standard image builder.</summary>
    public interface IDeviceCreateImage
    {
        void CreateImage(IDeviceData pDeviceData, IDeviceDescriptor pTarget, DEVICE_ACCESS_TYPE eDeviceAccess,
            HawkProgressGear pCallback, uint dwOptions, out IMAGE_SEGMENTS pImage, out IStream ppProcedureStream);
    }

    /// <summary>
    /// The host's standard image builder. The stand-in host keeps no memory layout of its devices,
    /// so the image it builds has no segments and there is no procedure stream.
    /// </summary>
    public class StdDeviceCreateImageClass : IDeviceCreateImage
    {
        public void CreateImage(IDeviceData pDeviceData, IDeviceDescriptor pTarget, DEVICE_ACCESS_TYPE eDeviceAccess,
            HawkProgressGear pCallback, uint dwOptions, out IMAGE_SEGMENTS pImage, out IStream ppProcedureStream)
        {
            if (pDeviceData == null)
                throw new ArgumentNullException("pDeviceData");
            pImage = new IMAGE_SEGMENTS();
            ppProcedureStream = null;
        }
    }
}
