// Stand-in for the ETS host's COM interop (EIBA.Interop.EtecDOM): only the members the plug-in,
// the editor and the helper call. Plain .NET types, no COM.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using EIBA.Interop;

namespace EIBA.Interop.EtecDOM
{
    /// <summary>Window handle of the host (the COM wire form of an HWND): in-process, the handle is in u.hInproc.</summary>
    public struct _RemotableHandle
    {
        public int fContext;
        public __MIDL_IWinTypes_0009 u;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct __MIDL_IWinTypes_0009
    {
        [FieldOffset(0)] public int hInproc;
        [FieldOffset(0)] public int hRemote;
    }

    /// <summary>Implemented by the plug-in: the host hands in the device and opens the dialog.</summary>
    public interface IDeviceParameterDialog
    {
        void SetObjects(uint cObjects, ref object ppUnk);
        void ShowModal(ref _RemotableHandle hWndOwner);
    }

    public interface IDevice
    {
        string Name { get; }
        string ManufacturerName { get; }
        object DomRoot { get; }
        string StdText { get; }
        string Description { get; set; }
        IEnumerable VisibleDeviceCommunicationObjects { get; }
        DeviceParameters DeviceParameters { get; }
        DateTime LastDownload { get; }
        DateTime LastModified { get; }
        IProject Project { get; }
        string RoomName { get; }
        string FunctionName { get; }
    }

    /// <summary>Extra data that a plug-in keeps with a device, one blob per key.</summary>
    public interface IDeviceExtData
    {
        object ReadExtData(string key);
        void WriteExtData(string key, byte[] data);
    }

    public interface IDomRoot
    {
        object Manufacturers { get; }
    }

    public interface IManufacturers : IEnumerable
    {
    }

    public interface IManufacturer
    {
        string Name { get; }
        int ID { get; }
    }

    public enum EtecTransmissionPriority
    {
        etecTPSystem,
        etecTPHigh,
        etecTPAlarm,
        etecTPLow
    }

    public interface IDeviceCommunicationObject2
    {
        string _Key { get; }
        short CommunicationObjectNumber { get; }
        /// <summary>The device the object belongs to.</summary>
        IDevice Device { get; }
        string Name { get; set; }
        string Function { get; set; }
        string Description { get; set; }
        bool CommunicationEnabled { get; set; }
        bool ReadEnabled { get; set; }
        bool WriteEnabled { get; set; }
        bool TransmissionEnabled { get; set; }
        bool UpdateEnabled { get; set; }
        bool ReadOnInitEnabled { get; set; }
        EtecTransmissionPriority TransmissionPriority { get; set; }
        /// <summary>Associated group addresses; the first one is the sending address.</summary>
        List<IGroupAddress> Associations { get; }
    }

    public class DeviceParameters : List<IDeviceParameter>
    {
    }

    public enum EtecBaseType
    {
        etsText,
        etsUnsigned,
        etsSigned,
        etsEnum,
        etsFloat
    }

    public interface IParameterType
    {
        EtecBaseType BaseType { get; }
    }

    public interface IParameter
    {
        bool IsPageParameter { get; }
        IParameterType ParameterType { get; }
    }

    public interface IDeviceParameter
    {
        string _Key { get; }
        string Name { get; }
        /// <summary>DBNull while the parameter has no value.</summary>
        object Value { get; set; }
        IParameter Parameter { get; }
    }
}
