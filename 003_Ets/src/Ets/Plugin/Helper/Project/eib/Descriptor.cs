using System;

namespace Ets.Plugin.Helper.Project.eib
{
    /// <summary>
    /// Naming and identity data of a device, parameter or communication object.
    /// </summary>
    [Serializable]
    public class Descriptor : IDescriptor
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
    }
}
