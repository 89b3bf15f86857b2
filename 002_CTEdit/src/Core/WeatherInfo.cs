/*
 * Stores preview text and a used flag, and notifies PropertyChanged listeners whenever the flag is
 * assigned.
 */
using System.ComponentModel;

namespace CTEdit.Core
{
    public class WeatherInfo : BaseElement, INotifyPropertyChanged
    {
        public string PreviewInfo { get; set; }

        private bool _IsUsed;
        public bool IsUsed
        {
            get { return _IsUsed; }
            set
            {
                _IsUsed = value;
                // Raised on every assignment, even when the new value equals the old one.
                OnPropertyChanged(new PropertyChangedEventArgs("IsUsed"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e) { if (this.PropertyChanged != null) PropertyChanged(this, e); }
    }
}
