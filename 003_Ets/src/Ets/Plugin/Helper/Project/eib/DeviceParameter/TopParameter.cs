/*
 * Holds one page of device parameters under a name and description, and turns any change on those
 * parameters into one Updated notification. The collection's CollectionChanged handler adds a
 * PropertyChanged subscription for each item added and drops it when the item is removed. The
 * deserialization hook restores these subscriptions, because DataContract deserialization does not
 * run the constructor.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.Serialization;

namespace Ets.Plugin.Helper.Project.eib.DeviceParameter
{
    [Serializable]
    [DataContract]
    public class TopParameter : INotifyPropertyChanged
    {
        [DataMember]
        private ObservableCollection<DeviceParameter> valueparamCollection = null;

        private TopParameter() : base()
        {
            // Subscribing before any item exists ensures every later Add is seen and its item is
            // wired up.
            this.ValueParameters.CollectionChanged += new NotifyCollectionChangedEventHandler(ValueParameters_CollectionChanged);
        }
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Items restored from the stream were never added through the collection, so their
            // handlers are attached here directly.
            this.ValueParameters.CollectionChanged += new NotifyCollectionChangedEventHandler(ValueParameters_CollectionChanged);
            foreach (DeviceParameter item in this.ValueParameters)
                item.PropertyChanged += new PropertyChangedEventHandler(dp_PropertyChanged);
        }
        internal TopParameter(string name, string description) : this()
        {
            this.Name = name;
            this.Description = description;
        }
        [DataMember()]
        public string Name { get; private set; }
        [DataMember()]
        public string Description { get; private set; }
        /// <summary>
        /// Always true; only the "Updated" name in the notification carries meaning for listeners
        /// such as ParameterManager.
        /// </summary>
        public bool Updated { get { return true; } }
        /// <summary>
        /// No setter; the collection is created on first read, and the handlers are tied to that
        /// one instance.
        /// </summary>
        public ObservableCollection<DeviceParameter> ValueParameters
        {
            get
            {
                if (valueparamCollection == null)
                    valueparamCollection = new ObservableCollection<DeviceParameter>();
                return valueparamCollection;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        void ValueParameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add, Remove and Replace change subscriptions; after Reset, items no longer in the
            // collection are released when they next raise a change.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                        foreach (DeviceParameter newItem in e.NewItems)
                        {
                            newItem.PropertyChanged += new PropertyChangedEventHandler(dp_PropertyChanged);
                        }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                        foreach (DeviceParameter oldItem in e.OldItems)
                        {
                            // Removing through a new delegate works because delegates compare
                            // equal by target and method.
                            oldItem.PropertyChanged -= new PropertyChangedEventHandler(dp_PropertyChanged);
                        }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e.OldItems != null)
                        foreach (DeviceParameter oldItem in e.OldItems)
                            oldItem.PropertyChanged -= new PropertyChangedEventHandler(dp_PropertyChanged);
                    if (e.NewItems != null)
                        foreach (DeviceParameter newItem in e.NewItems)
                            newItem.PropertyChanged += new PropertyChangedEventHandler(dp_PropertyChanged);
                    break;
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    break;
            }
        }

        /// <summary>
        /// Every property name raised by a member is forwarded as Updated. A sender that is not a
        /// DeviceParameter skips the membership check and is forwarded as well.
        /// </summary>
        void dp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DeviceParameter dp = sender as DeviceParameter;
            // Contains is a linear search over the page's parameters on each change.
            if (dp != null && !this.ValueParameters.Contains(dp))
            {
                dp.PropertyChanged -= new PropertyChangedEventHandler(dp_PropertyChanged);
                return;
            }
            OnPropertyChanged("Updated");
        }
    }
}
