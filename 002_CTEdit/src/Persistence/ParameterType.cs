using System.Collections.ObjectModel;
using Ets.Plugin.Helper;

namespace CTEdit.Persistence
{
    /// <summary>
    /// Library list of the values a parameter can take, e.g. the channel types.
    /// </summary>
    [Dump]
    public class ParameterType
    {
        public ParameterType()
        {
            this.Values = new ObservableCollection<ParameterValue>();
        }

        public string Name { get; set; }

        public ObservableCollection<ParameterValue> Values { get; private set; }
    }
}
