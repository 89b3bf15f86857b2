using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// Base of the scheduler model objects: change notification for the views. The handler field
    /// is not serialized, so subscribers are never written out with the data.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class SchedulerBase : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
