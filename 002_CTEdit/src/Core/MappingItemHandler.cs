/*
 * Builds numbered text tables: one for language-independent text under the empty language key, and
 * one per language in Languages. Adding a LocalizedResource either stores its single language-free
 * text or appends one text to every language table, returning the new or reused ID. In
 * single-language mode equal texts are merged; in multi-language mode each add gets a fresh ID.
 * GetBaseOffset gives where each language's block starts when the tables are laid end to end, and
 * GetValue, GetIndex and IsFile search the stored texts.
 */
namespace CTEdit.Core {
    using System;
    using System.Collections.Generic;
    using System.Text;

    using System.Data;
    using System.Xml.Serialization;

    class MappingItemHandler 
    {
        /// <summary>
        /// Key of the table for texts that do not depend on a language.
        /// </summary>
        internal const string NoLanguage = "";

        internal MappingItemHandler()
        {
            IsMultiLanguage = false;
        }

        /// <summary>
        /// gets or sets indicator for multi language support
        /// </summary>
        public Boolean IsMultiLanguage 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// gets or sets the languages
        /// </summary>
        public List<string> Languages
        {
            get
            {
                if (_Languages == null)
                {
                    _Languages = new List<string>();
                }
                return _Languages;
            }
            set
            {
                _Languages = value;
            }
        }
        /// <summary>
        /// Stays null until Languages is read or set, and the add and offset code read this field
        /// directly, so Languages must be touched before those run.
        /// </summary>
        private List<String> _Languages = null;


        /// <summary>
        ///  add item without language to mapping
        /// </summary>
        internal int AddItemToMapping(String value)
        {
            // Language-free texts are always deduplicated: an existing equal text returns its ID.
            return AddItemToMapping(value, NoLanguage, true);
        }

        /// <summary>
        ///  add item with languages to mapping
        /// </summary>
        internal int AddItemToMapping(LocalizedResource values)
        {
            bool dummy;
            return AddItemToMapping( values, false, out dummy );
        }
        /// <summary>
        /// add item with languages to mapping
        /// </summary>
        /// <param name="values"></param>
        /// <param name="validate"></param>
        /// <param name="isLanguageDependent"></param>
        /// <returns></returns>
        internal int AddItemToMapping(LocalizedResource values, bool validate, out bool isLanguageDependent )
        {
            // Uniqueness is the reverse of IsMultiLanguage, so only single-language handlers merge
            // equal texts.
            return AddItemToMapping(values, validate, !IsMultiLanguage, out isLanguageDependent);
        }
        /// <summary>
        /// /returns the base offset of the language
        /// </summary>
        internal string GetBaseOffset(String langId)
        {
            // Sums table sizes up to the requested language. With 3 language-free texts and
            // Languages [de, en] holding 5 each, NoLanguage gives "0", de gives "3" and en gives
            // "8". A language not in the list gives "13", the total of all tables.
            int sumOfPreviousCountTextToLanguage = 0;
            try
            {
                if (langId.Equals(NoLanguage))
                {
                    return "0";
                }

                sumOfPreviousCountTextToLanguage += GetMappingNoLanguage().Count;
                for (int i = 0; i < _Languages.Count; i++)
                {
                    if (langId.Equals(_Languages[i]))
                    {
                        return sumOfPreviousCountTextToLanguage.ToString();
                    }

                    sumOfPreviousCountTextToLanguage += GetMappingForLanguage(_Languages[i]).Count;
                }
            }
            catch (Exception e)
            {
                // Any exception inside, such as one from a null langId, is rethrown as a plain
                // Exception naming the language.
                throw new Exception("Unable to find text mapping for language=" + langId + ": " + e.Message);
            }

            return sumOfPreviousCountTextToLanguage.ToString();
        }

        /// <summary>
        /// gets the value by id
        /// </summary>
        internal string GetValue(int id)
        {
            SortedDictionary<int, MappingItem> mapping = GetMappingNoLanguage();
            if (mapping != null && mapping.ContainsKey(id))
            {
                return mapping[id].Info;
            }
            return null;
        }
        /// <summary>
        /// gets the value by language and id
        /// </summary>
        internal string GetValue(int id, string lang)
        {
            SortedDictionary<int, MappingItem> mapping = GetMappingForLanguage(lang);
            if (mapping != null && mapping.ContainsKey(id))
            {
                return mapping[id].Info;
            }
            return null;
        }

        /// <summary>
        /// gets the index of the value in language
        /// </summary>
        internal int GetIndex(string lang, string text)
        {
            SortedDictionary<int, MappingItem> mapping = GetMappingForLanguage(lang);
            if (mapping != null)
            {
                // Linear search by exact text; the sorted table yields the lowest matching ID, and
                // -1 means no match.
                foreach (KeyValuePair<int, MappingItem> mappingItem in mapping)
                {
                    if (mappingItem.Value.Info.Equals(text))
                        return mappingItem.Value.ID;
                }
            }
            return -1;
        }

        internal SortedDictionary<int, MappingItem> GetMappingNoLanguage()
        {
            return GetMappingForLanguage(NoLanguage);
        }

        /// <summary>
        /// Creates and registers an empty table for an unknown language, so lookups never get null
        /// and may add empty tables to _Mapping.
        /// </summary>
        internal SortedDictionary<int, MappingItem> GetMappingForLanguage(string languageID)
        {
            SortedDictionary<int, MappingItem> items;
            if (_Mapping.ContainsKey(languageID))
            {
                items = _Mapping[languageID];
            }
            else
            {
                items = new SortedDictionary<int, MappingItem>();
                _Mapping.Add(languageID, items);
            }

            return items;
        }

        /// <summary>
        /// True when path equals, by ordinal comparison, any stored text in any table, whether
        /// language-free or not.
        /// </summary>
        internal bool IsFile(string path)
        {
            foreach (KeyValuePair<string, SortedDictionary<int, MappingItem>> byLang in _Mapping)
            {
                foreach (KeyValuePair<int, MappingItem> mappingItem in byLang.Value)
                {
                    if (path.Equals(mappingItem.Value.Info))
                        return true;
                }
            }

            return false;
        }

        private int AddItemToMapping(LocalizedResource values, bool validate, bool unique, out bool isLanguageDependent)
        {
            int id = -1;
            isLanguageDependent = true;

            if (values == null)
            {
                throw new ArgumentNullException("Item mapping: values are missing!");
            }

            // A language-free entry must be the only one in the resource. It is added to the
            // language-free table with deduplication regardless of unique, and isLanguageDependent
            // becomes false.
            foreach (LocalizedItem languageValue in values)
            {
                if (languageValue.LanguageKey.Equals(NoLanguage))
                {
                    if (values.Count > 1)
                        throw new Exception("Item mapping: inconsistent mapping!");
                    isLanguageDependent = false;
                    return AddItemToMapping(languageValue.Value);
                }
            }

            // Appends one text per language in _Languages order, using "" where the resource lacks
            // that language, and throws on an empty text when validate is set. The returned ID is
            // the last language's, or -1 when there are no languages. With unique off, the
            // language tables grow together, so while they are filled only here and _Languages is
            // unchanged, that ID matches in every language.
            foreach (string languageID in _Languages)
            {
                string text = FormatTextFromLocalizedResource(values, languageID);
                if (validate && string.IsNullOrEmpty(text))
                {
                    throw new Exception("Item mapping: info missing for language=" + languageID + "!");
                }
                id = AddItemToMapping(text, languageID, unique);
            }

            return id;
        }

        private int AddItemToMapping(string text, string lang, bool unique)
        {
            // Returns -1 without adding anything when text or lang is null.
            if (text == null || lang == null)
            {
                return -1;
            }

            int id;
            SortedDictionary<int, MappingItem> mappingByLanguage = GetMappingForLanguage(lang);
            if (unique)
            {
                foreach (KeyValuePair<int, MappingItem> mappingItem in mappingByLanguage)
                {
                    if (mappingItem.Value.Info.Equals(text))
                    {
                        return mappingItem.Value.ID;
                    }
                }
            }

            id = AddItemToMapping(text, mappingByLanguage);
            return id;
        }

        private string FormatTextFromLocalizedResource(LocalizedResource texts, string languageID)
        {
            string retVal = "";
            if( texts != null)
            {
                retVal = texts.GetString(languageID);
                // A missing translation becomes "", so callers never receive null.
                retVal = retVal==null?"":retVal;
            }
            return retVal;
        }

        private int AddItemToMapping(string text, SortedDictionary<int, MappingItem> itemsByLang)
        {
            MappingItem item = new MappingItem();
            // IDs run 0, 1, 2 within each table because every new item takes the current count and
            // items are never removed.
            item.ID = itemsByLang.Count;
            item.Info = text;
            itemsByLang.Add(item.ID, item);
            return item.ID;
        }

        /// <summary>
        /// Maps a language ID to that language's table, ordered by item ID.
        /// </summary>
        private Dictionary<string, SortedDictionary<int, MappingItem>> _Mapping = new Dictionary<string, SortedDictionary<int, MappingItem>>();
    }
}
