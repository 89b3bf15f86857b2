using System;
using System.Collections.Generic;

namespace Ets.Plugin.Helper.Project.eib.DeviceParameter
{
    /// <summary>
    /// Value type of a device parameter: base type, limits (null when unbound) and enumeration values.
    /// </summary>
    [Serializable]
    public class ParameterType
    {
        public ParameterType()
        {
            EnumValues = new List<ParameterEnumerationValue>();
        }

        public ParameterBaseType BaseType { get; set; }
        public string Hint { get; set; }
        public object MinimumValue { get; set; }
        public object MaximumValue { get; set; }
        public List<ParameterEnumerationValue> EnumValues { get; private set; }
    }
}
