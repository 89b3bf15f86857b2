using System;
using System.Collections.Generic;

namespace Ets.Plugin.Helper.Project.eib.DeviceParameter
{
    /// <summary>
    /// Type, access and dependency data of a device parameter.
    /// </summary>
    [Serializable]
    public class UIParameter : Descriptor
    {
        public UIParameter()
        {
            ParamType = new ParameterType();
            DependentParameters = new List<UIParameter>();
            DependentCommunicationObjects = new List<DeviceCommunicationObject>();
        }

        public ParameterAccessRight HighAccess { get; set; }
        public ParameterAccessRight LowAccess { get; set; }
        public string DefaultValue { get; set; }
        public long DisplayOrder { get; set; }
        /// <summary>A page parameter opens a group (TopParameter) of the following parameters.</summary>
        public bool IsPageParameter { get; set; }
        /// <summary>Value of the parent parameter for which this one is shown; null or "NULL" means any.</summary>
        public string ParentParameterValue { get; set; }
        public ParameterType ParamType { get; private set; }
        public List<UIParameter> DependentParameters { get; private set; }
        public List<DeviceCommunicationObject> DependentCommunicationObjects { get; private set; }
    }
}
