using System;

namespace Ets.Plugin.Helper.Project.eib
{
    /// <summary>
    /// Communication object of the library device. It is shown while its parent parameter's value
    /// matches ParentParameterValue (null or "NULL" matches every value).
    /// </summary>
    [Serializable]
    public class DeviceCommunicationObject : Descriptor
    {
        public short Number { get; set; }
        public string Function { get; set; }
        public short DataLength { get; set; }
        public string ParentParameterValue { get; set; }
        public bool WriteEnabled { get; set; }
        public bool ReadEnabled { get; set; }
        public bool TransmissionEnabled { get; set; }
        public bool UpdateEnabled { get; set; }
        public bool CommunicationEnabled { get; set; }
        public bool ReadOnInitEnabled { get; set; }
        public bool Visible { get; set; }
        public Device Parent { get; set; }
    }
}
