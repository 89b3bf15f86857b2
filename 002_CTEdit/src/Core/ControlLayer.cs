/*
 * Holds one serializable control layer: a key, a header, a function, a dependency and a set of
 * named templates, each optionally gated by its own dependency. GetUsedTemplates filters those
 * templates against a channel's device parameters, and IsChannelMatch reduces that filter to a
 * yes/no answer. The Symbol setter copies the symbol's file name into SymbolFileName, so the file
 * name is kept even though the binary formatter skips the symbol's backing field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using CTEdit.Core;
using CTEdit.ProjectData;

namespace CTEdit.Core
{
    [DataContract]
    [Serializable]
    public class ControlLayer
    {
        /// <summary>
        /// Templates starts empty and Dependency starts with no Type, so IsDependency returns false
        /// until a Type is set.
        /// </summary>
        public ControlLayer()
        {
            Templates = new Dictionary<string, Dependency>();
            Dependency = new Dependency();
            Dynamic = false;
        }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Header { get; set; }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, Dependency> Templates { get; set; }

        [DataMember]
        public Function Function { get; set; }

        [DataMember]
        public bool UsedInFooter { get; set; }
        
        [DataMember]
        public Dependency Dependency { get; set; }
        
        public bool IsDependency()
        {
            // A Dependency object whose Type is null or empty counts the same as having no
            // dependency.
            bool result = Dependency != null && !string.IsNullOrEmpty(Dependency.Type);
            return result;
        }
        
        [DataMember]
        public bool Dynamic { get; set; }

        /// <summary>
        /// Returns null when Templates or the channel is null, and otherwise a new dictionary that
        /// may be empty.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Dependency> GetUsedTemplates(Channel channel)
        {
            if (Templates == null || channel == null)
            {
                return null;
            }

            Dictionary<string, Dependency> usedTemplates = new Dictionary<string, Dependency>();
            foreach (KeyValuePair<string, Dependency> entry in Templates)
            {
                string key = entry.Key;
                Dependency dependency = entry.Value;

                // A template with no dependency is always used.
                if (dependency == null)
                {
                    usedTemplates.Add(key, entry.Value);
                    continue;
                }

                    // Only "ETSParameter" dependencies can pass; an entry whose dependency has any
                    // other Type is left out. For example, with ParameterKey "P1" and Value "1",
                    // the entry is kept when the channel reports "1" for P1 and dropped when it
                    // reports "0".
                    if ("ETSParameter".Equals(dependency.Type))
                {
                    string value = channel.GetDevParameterValue(dependency.ParameterKey);
                    if (dependency.Value.Equals(value))
                    {
                        usedTemplates.Add(key, entry.Value);
                    }
                }

            }

            return usedTemplates;
        }

        public bool IsChannelMatch(Channel channel)
        {
            Dictionary<string, Dependency> templates = GetUsedTemplates(channel);
            // Both the null and the empty result count as no match.
            if (templates == null || templates.Count == 0)
            {
                return false;
            }

            return true;
        }

        [DataMember]
        public string SymbolFileName { get; set; }
        [field:NonSerialized]
        private Symbol _Symbol;
        [DataMember]
        public Symbol Symbol
        {
            get { return _Symbol; }
            set
            {
                _Symbol = value;
                // Setting null leaves the earlier SymbolFileName in place.
                if (_Symbol != null)
                {
                    SymbolFileName = _Symbol.FileName;
                }
            }
        }
    }
}
