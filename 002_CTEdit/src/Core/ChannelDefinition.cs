using System.Collections.ObjectModel;
using Ets.Plugin.Helper;

namespace CTEdit.Core
{
    /// <summary>
    /// Library definition of a device channel: its number, the ETS parameter that selects the
    /// channel type, the library parameter type that lists those types, and the functions it
    /// offers.
    /// </summary>
    [Dump]
    public class ChannelDefinition
    {
        public ChannelDefinition()
        {
            this.Functions = new ObservableCollection<Function>();
        }

        public string Key { get; set; }

        public int Number { get; set; }

        /// <summary>
        /// Name of the library ParameterType whose values are the channel types.
        /// </summary>
        public string ParameterType { get; set; }

        /// <summary>
        /// Key of the ETS parameter that holds the channel type.
        /// </summary>
        public int ParameterKey { get; set; }

        public ObservableCollection<Function> Functions { get; private set; }
    }
}
