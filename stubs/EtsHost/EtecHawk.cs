// Stand-in for the ETS host's COM interop (EIBA.Interop.EtecHawk, the download part): only the
// members the plug-in calls. Plain .NET types, no COM.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EIBA.Interop.EtecDOM;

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

    /// <summary>One block of device memory: its start address and its bytes.</summary>
    public struct IMAGE_SEGMENT
    {
        public uint Address;
        public byte[] Data;
    }

    /// <summary>Memory image of a device, split into segments.</summary>
    public struct IMAGE_SEGMENTS
    {
        public uint Count;
        public IMAGE_SEGMENT[] Segments;
    }

    /// <summary>Implemented by the plug-in and by the host's standard image builder.</summary>
    public interface IDeviceCreateImage
    {
        void CreateImage(IDeviceData pDeviceData, IDeviceDescriptor pTarget, DEVICE_ACCESS_TYPE eDeviceAccess,
            HawkProgressGear pCallback, uint dwOptions, out IMAGE_SEGMENTS pImage, out IStream ppProcedureStream);
    }

    /// <summary>
    /// The host's standard image builder. The stand-in host keeps no memory layout of its devices:
    /// the image is one segment at address 0 with the device's parameter values in their order, a
    /// number as one byte, a text as ASCII ending in 0, a parameter without value left out. There is
    /// no procedure stream.
    /// </summary>
    public class StdDeviceCreateImageClass : IDeviceCreateImage
    {
        public void CreateImage(IDeviceData pDeviceData, IDeviceDescriptor pTarget, DEVICE_ACCESS_TYPE eDeviceAccess,
            HawkProgressGear pCallback, uint dwOptions, out IMAGE_SEGMENTS pImage, out IStream ppProcedureStream)
        {
            IDevice device = pDeviceData as IDevice;
            if (device == null)
                throw new ArgumentNullException("pDeviceData");
            List<byte> data = new List<byte>();
            foreach (IDeviceParameter parameter in device.DeviceParameters)
            {
                if (parameter.Value is DBNull)
                    continue;
                if (parameter.Parameter.ParameterType.BaseType == EtecBaseType.etsText)
                {
                    data.AddRange(Encoding.ASCII.GetBytes(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture)));
                    data.Add(0);
                }
                else
                    data.Add(Convert.ToByte(parameter.Value, CultureInfo.InvariantCulture));
            }
            pImage = new IMAGE_SEGMENTS { Count = 1, Segments = new[] { new IMAGE_SEGMENT { Address = 0, Data = data.ToArray() } } };
            ppProcedureStream = null;
        }
    }
}
