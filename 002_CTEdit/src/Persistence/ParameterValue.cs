using Ets.Plugin.Helper;

namespace CTEdit.Persistence
{
    /// <summary>
    /// One value of a library parameter type: the stored value, its key and its name in the
    /// workspace language.
    /// </summary>
    [Dump]
    public class ParameterValue
    {
        public ParameterValue()
        {
        }

        public string Key { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public bool UsedInScene { get; set; }
    }
}
