/*
 * Holds a device parameter's current value next to its UIParameter description. PropertyChanged is
 * raised only when Value really changes. DefaultValue and SortText read through to Parameter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ets.Plugin.Helper.Project.eib.DeviceParameter
{
    /// <summary>
    /// Parameter of the library device with its current value. Parameter holds the type, access and
    /// dependency data.
    /// </summary>
    [Serializable]
    public class DeviceParameter : Descriptor, INotifyPropertyChanged
    {
        private string value;

        public DeviceParameter(Device device)
        {
            Parameter = new UIParameter();
        }

        public UIParameter Parameter { get; private set; }

        public string Value
        {
            get { return value; }
            set
            {
                // Assigning the same value again raises no event, so observers see each real
                // change once.
                if (this.value != value)
                {
                    this.value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public bool Visible { get; set; }

        public string Target { get; set; }

        public string DefaultValue
        {
            get { return Parameter.DefaultValue; }
        }

        /// <summary>
        /// Sorts by display order, then by key.
        /// </summary>
        public string SortText
        {
            // D19 pads the display order to 19 digits so that text order matches numeric order;
            // for example, 5 with key "A" gives "0000000000000000005_A".
            get { return Parameter.DisplayOrder.ToString("D19", CultureInfo.InvariantCulture) + "_" + Key; }
        }

        /// <summary>
        /// The field attribute keeps subscribers out of the serialized data of the parameter.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
