using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;

namespace CTEdit.Core
{
    /// <summary>
    /// A project language, identified by its IETF tag (for example "de" or "en-US"). Two languages
    /// with the same Id are equal, so a project list never needs the same tag twice.
    /// </summary>
    [Serializable]
    [DataContract]
    [Checksum]
    public class Language : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after a property has taken its new value, with the old value in the event args,
        /// so a handler can check the new value against other objects and set the old one back.
        /// </summary>
        public delegate void BeforePropertyChangedEventHandler(object sender, BeforePropertyChangedEventArgs e);

        [DataMember(Name = "Id")]
        [Checksum(Name = "Id")]
        private string _Id;

        [DataMember(Name = "IsActive")]
        [Checksum(Name = "IsActive")]
        private bool _IsActive;

        [DataMember(Name = "Index")]
        [Checksum(Name = "Index")]
        private int _Index;

        /// <summary>
        /// Set while BeforePropertyChanged runs for Index. A handler that sets the old index back
        /// re-enters the setter, which then must not raise the event a second time.
        /// </summary>
        [NonSerialized]
        private bool _InIndexCheck;

        public Language(string id, bool isActive)
        {
            _Id = id;
            _IsActive = isActive;
        }

        public string Id
        {
            get { return _Id; }
        }

        public bool IsActive
        {
            get { return _IsActive; }
            set
            {
                _IsActive = value;
                NotifyPropertyChanged("IsActive");
            }
        }

        public int Index
        {
            get { return _Index; }
            set
            {
                if (_Index == value)
                    return;
                int oldValue = _Index;
                _Index = value;
                if (!_InIndexCheck)
                {
                    _InIndexCheck = true;
                    try
                    {
                        OnBeforePropertyChanged(new BeforePropertyChangedEventArgs("Index", oldValue));
                    }
                    finally
                    {
                        _InIndexCheck = false;
                    }
                }
                NotifyPropertyChanged("Index");
            }
        }

        /// <summary>
        /// The language name in the UI culture, e.g. "German" for "de". A tag the framework does
        /// not know is shown as it is.
        /// </summary>
        public string DisplayName
        {
            get
            {
                try
                {
                    return new CultureInfo(_Id).DisplayName;
                }
                catch (ArgumentException)
                {
                    return _Id;
                }
            }
        }

        public override bool Equals(object obj)
        {
            Language other = obj as Language;
            return other != null && string.Equals(_Id, other._Id);
        }

        public override int GetHashCode()
        {
            return _Id == null ? 0 : _Id.GetHashCode();
        }

        /// <summary>
        /// Lists without a display member path show the language name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        #region events

        [field: NonSerialized]
        public event BeforePropertyChangedEventHandler BeforePropertyChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnBeforePropertyChanged(BeforePropertyChangedEventArgs e)
        {
            if (BeforePropertyChanged != null)
                BeforePropertyChanged(this, e);
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
