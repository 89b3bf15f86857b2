using System;

namespace Ets.Plugin.Helper.Project.eib.DeviceParameter
{
    /// <summary>
    /// One selectable value of an enumeration parameter.
    /// </summary>
    [Serializable]
    public class ParameterEnumerationValue
    {
        public string Description { get; set; }
        public string DisplayedValue { get; set; }
        public string BinaryValue { get; set; }
        public long RealValue { get; set; }
        public long DisplayOrder { get; set; }
    }
}
