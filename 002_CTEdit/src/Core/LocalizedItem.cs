using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;

namespace CTEdit.Core
{
    /// <summary>
    /// One text in one language. The language key is kept on its own, so an item can exist before
    /// its Language object is linked, and an empty key stands for a text without language.
    /// </summary>
    [Serializable]
    [DataContract]
    [Checksum]
    public class LocalizedItem : INotifyPropertyChanged
    {
        [DataMember(Name = "LanguageKey")]
        [Checksum(Name = "LanguageKey")]
        private string _LanguageKey;

        [DataMember(Name = "Value")]
        [Checksum(Name = "Value")]
        private string _Value;

        private Language _Language;

        public LocalizedItem(Language language, string value)
        {
            _Language = language;
            _LanguageKey = language.Id;
            _Value = value;
        }

        internal LocalizedItem(string languageKey, string value)
        {
            _LanguageKey = languageKey;
            _Value = value;
        }

        /// <summary>
        /// Null until the item is linked to a project language.
        /// </summary>
        public Language Language
        {
            get { return _Language; }
        }

        public string LanguageKey
        {
            get { return _LanguageKey; }
        }

        /// <summary>
        /// The display name of the linked language, or the key while none is linked.
        /// </summary>
        public string LanguageName
        {
            get { return _Language != null ? _Language.DisplayName : _LanguageKey; }
        }

        public string Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }

        internal void Link(Language language)
        {
            _Language = language;
            _LanguageKey = language.Id;
            NotifyPropertyChanged("Language");
            NotifyPropertyChanged("LanguageName");
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
