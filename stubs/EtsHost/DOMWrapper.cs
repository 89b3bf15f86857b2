// Stand-in for the ETS host's DOM objects (EIBA.EBD.DOMWrapper): the plain objects the host hands
// to the plug-in. Each keeps what is written to it, so a later read returns it.
using System;
using System.Collections;
using System.Collections.Generic;
using EIBA.Interop;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecHawk;

namespace EIBA.EBD.DOMWrapper
{
    public class Manufacturer : IManufacturer
    {
        public Manufacturer(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public string Name { get; private set; }
        public int ID { get; private set; }
    }

    public class DomRoot : IDomRoot
    {
        private readonly ManufacturerCollection _manufacturers = new ManufacturerCollection();

        public List<IManufacturer> ManufacturerList { get { return _manufacturers; } }
        public object Manufacturers { get { return _manufacturers; } }

        private class ManufacturerCollection : List<IManufacturer>, IManufacturers
        {
        }
    }

    public class Project : IProject
    {
        public Project()
        {
            MainGroups = new GroupList<IMainGroup>(this);
        }

        public GroupList<IMainGroup> MainGroups { get; private set; }
    }

    public class MainGroup : IMainGroup
    {
        public MainGroup(short address, string name)
        {
            Address = address;
            Name = name;
            MiddleGroups = new GroupList<IMiddleGroup>(this);
        }

        public short Address { get; private set; }
        public string Name { get; private set; }
        public GroupList<IMiddleGroup> MiddleGroups { get; private set; }
    }

    public class MiddleGroup : IMiddleGroup
    {
        public MiddleGroup(IMainGroup mainGroup, short address, string name)
        {
            MainGroup = mainGroup;
            Address = address;
            Name = name;
            GroupAddresses = new GroupList<IGroupAddress>(this);
        }

        public short Address { get; private set; }
        public string Name { get; private set; }
        public IMainGroup MainGroup { get; private set; }
        public GroupList<IGroupAddress> GroupAddresses { get; private set; }
    }

    public class GroupAddress : IGroupAddress
    {
        public GroupAddress(IMiddleGroup middleGroup, short address, string name)
        {
            MiddleGroup = middleGroup;
            Address = address;
            Name = name;
        }

        public short Address { get; private set; }
        public string Name { get; private set; }
        public IMiddleGroup MiddleGroup { get; private set; }
    }

    public class ParameterType : IParameterType
    {
        public EtecBaseType BaseType { get; set; }
    }

    public class Parameter : IParameter
    {
        public Parameter(EtecBaseType baseType, bool isPageParameter)
        {
            ParameterType = new ParameterType { BaseType = baseType };
            IsPageParameter = isPageParameter;
        }

        public bool IsPageParameter { get; private set; }
        public IParameterType ParameterType { get; private set; }
    }

    public class DeviceParameter : IDeviceParameter
    {
        public DeviceParameter(string key, string name, IParameter parameter, object value)
        {
            _Key = key;
            Name = name;
            Parameter = parameter;
            Value = value ?? DBNull.Value;
        }

        public string _Key { get; private set; }
        public string Name { get; private set; }
        public object Value { get; set; }
        public IParameter Parameter { get; private set; }
    }

    public class DeviceCommunicationObject : IDeviceCommunicationObject2
    {
        public DeviceCommunicationObject(IDevice device, string key, short number, string name)
        {
            Device = device;
            _Key = key;
            CommunicationObjectNumber = number;
            Name = name;
            Associations = new List<IGroupAddress>();
        }

        public string _Key { get; private set; }
        public short CommunicationObjectNumber { get; private set; }
        public IDevice Device { get; private set; }
        public string Name { get; set; }
        public string Function { get; set; }
        public string Description { get; set; }
        public bool CommunicationEnabled { get; set; }
        public bool ReadEnabled { get; set; }
        public bool WriteEnabled { get; set; }
        public bool TransmissionEnabled { get; set; }
        public bool UpdateEnabled { get; set; }
        public bool ReadOnInitEnabled { get; set; }
        public EtecTransmissionPriority TransmissionPriority { get; set; }
        public List<IGroupAddress> Associations { get; private set; }
    }

    /// <summary>A device of the host's project with its parameters, objects and extra data.</summary>
    public class Device : IDevice, IDeviceExtData, IDeviceData
    {
        private readonly Dictionary<string, byte[]> _extData = new Dictionary<string, byte[]>();

        public Device()
        {
            DeviceParameters = new DeviceParameters();
            CommunicationObjects = new List<IDeviceCommunicationObject2>();
        }

        public string Name { get; set; }
        public string ManufacturerName { get; set; }
        public object DomRoot { get; set; }
        public string StdText { get; set; }
        public string Description { get; set; }
        public List<IDeviceCommunicationObject2> CommunicationObjects { get; private set; }
        public IEnumerable VisibleDeviceCommunicationObjects { get { return CommunicationObjects; } }
        public DeviceParameters DeviceParameters { get; private set; }
        public DateTime LastDownload { get; set; }
        public DateTime LastModified { get; set; }
        public IProject Project { get; set; }
        public string RoomName { get; set; }
        public string FunctionName { get; set; }

        /// <summary>The blob stored under the key, or null when none was written.</summary>
        public object ReadExtData(string key)
        {
            byte[] data;
            return _extData.TryGetValue(key, out data) ? (byte[])data.Clone() : null;
        }

        public void WriteExtData(string key, byte[] data)
        {
            _extData[key] = (byte[])data.Clone();
        }
    }
}
