using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;

namespace CTEdit.Core
{
    /// <summary>
    /// A text in several languages: at most one item per language key. Linking a project language
    /// attaches it to its item and adds an empty item where the language has none yet, so editors
    /// show a row for every language of the project.
    /// </summary>
    [Serializable]
    [CollectionDataContract]
    [Checksum]
    public class LocalizedResource : ObservableCollection<LocalizedItem>
    {
        /// <summary>
        /// Returns null when there is no item for the language.
        /// </summary>
        public LocalizedItem GetItem(string lang)
        {
            return this.FirstOrDefault(item => string.Equals(item.LanguageKey, lang));
        }

        /// <summary>
        /// Returns null when there is no item for the language.
        /// </summary>
        public string GetString(string lang)
        {
            LocalizedItem item = GetItem(lang);
            return item != null ? item.Value : null;
        }

        public void SetString(string lang, string value)
        {
            SetString(lang, value, true);
        }

        /// <summary>
        /// Sets the text of the language. A missing item is added when createIfMissing is set,
        /// otherwise the call changes nothing. A null language key is ignored.
        /// </summary>
        public void SetString(string lang, string value, bool createIfMissing)
        {
            if (lang == null)
                return;
            LocalizedItem item = GetItem(lang);
            if (item != null)
            {
                item.Value = value;
            }
            else if (createIfMissing)
            {
                Add(new LocalizedItem(lang, value));
            }
        }

        public void LinkLanguage(Language language)
        {
            if (language == null)
                return;
            LocalizedItem item = GetItem(language.Id);
            if (item != null)
            {
                item.Link(language);
            }
            else
            {
                Add(new LocalizedItem(language, ""));
            }
        }

        public void LinkLanguage(ObservableCollection<Language> languages)
        {
            if (languages == null)
                return;
            foreach (Language language in languages)
            {
                LinkLanguage(language);
            }
        }

        /// <summary>
        /// Removes the text of a language that left the project.
        /// </summary>
        public void UnlinkLanguage(Language language)
        {
            if (language == null)
                return;
            LocalizedItem item = GetItem(language.Id);
            if (item != null)
            {
                Remove(item);
            }
        }

        /// <summary>
        /// Links every language of the list and drops the texts of languages not in it.
        /// </summary>
        public void SyncLanguage(ObservableCollection<Language> languages)
        {
            if (languages == null)
                return;
            foreach (LocalizedItem item in this.ToList())
            {
                if (!languages.Any(language => string.Equals(language.Id, item.LanguageKey)))
                {
                    Remove(item);
                }
            }
            LinkLanguage(languages);
        }
    }
}
