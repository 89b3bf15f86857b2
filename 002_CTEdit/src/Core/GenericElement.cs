/*
 * A keyed project element whose name is stored in several languages, serialized by data contract
 * and marked for checksum. Name reads and writes the entry for the project's current active
 * language in Names. DisplayName falls back to Key when that entry is empty, so both Name and
 * DisplayName need a non-null Project. PropertyChanged subscribers are kept in a hand-written
 * backing field.
 */
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;
using System;
using System.ComponentModel;
using CTEdit.Persistence;

namespace CTEdit.Core
{
    [Serializable]
    [DataContract]
    [Checksum]
    public class GenericElement : INotifyPropertyChanged
    {
        public Project Project { get; private set; }
        public CTEdit.Persistence.Library Library { get; private set; } // Parent element
        public GenericElement(Project project, CTEdit.Persistence.Library library)
        {
            this.Names = new LocalizedResource();
            this.Project = project;
            this.Library = library;
        }
        [DataMember]
        [Checksum]
        public string Key { get; set; } // Object key

        /// <summary>
        /// Example: with no name stored for the active language, GetName gives an empty string, so
        /// DisplayName returns Key instead.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string name = this.Name;
                if (string.IsNullOrEmpty(name))
                {
                    return this.Key;
                }
                return name;
            }
        }
        [DataMember]
        [Checksum]
        public LocalizedResource Names { get; private set; } // Name of the element in different languages
        private string ActiveLanguage
        {
            get
            {
                return this.Project.ActiveLanguage;
            }
        }
        public string Name
        {
            get
            {
                return GetName(this.ActiveLanguage);
            }
            set
            {
                string localizedName = this.ActiveLanguage;
                this.Names.SetString(localizedName, value, true);
                // Reports the change only for Name, with this element as the sender.
                this.OnPropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }
        public string GetName(string lang)
        {
            string name = this.Names.GetString(lang);

            if (name != null)
            {
                return name;
            }
            // Maps a missing entry to an empty string, so callers of GetName never receive null.
            return "";
        }

        #region INotifyPropertyChanged, OnPropertyChanged
        /// <summary>
        /// A plain field rather than a field-like event lets NonSerialized apply, so handlers stay
        /// out of binary serialization.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged;
        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_PropertyChanged != null)
                _PropertyChanged(sender, e);
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _PropertyChanged += value; }
            remove { _PropertyChanged -= value; }
        }
        #endregion
    }
}
