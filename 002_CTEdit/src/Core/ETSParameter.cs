/*
 * Holds one parameter identified by Key, whose value lives either in a plain string or, when
 * UseLocalization is set, in a LocalizedResource with one string per language. Reading or writing
 * Value picks the store by that flag; in the localized case it uses the owning project's active
 * language, so the project must be present before Value is touched. Clone copies both stores, and
 * Equals compares Key plus the store selected by the flag. Only Name, Value, LocalizedValue and
 * UseLocalization are data contract members.
 */
namespace CTEdit.Core {
    using System;
    using System.Data;
    using System.Xml.Serialization;

    using Log;

    using System.Runtime.Serialization;

    [Serializable(), DataContractAttribute()]
    public class ETSParameter : ICloneable
    {
        #region members

        [NonSerialized]
        private static Logger _log = new Logger("ETSParameter");

        [DataMemberAttribute(Name = "Name")]
        private string _Name;

        /// <summary>
        /// This field is not a data member and is marked NonSerialized, so neither data contract
        /// nor binary serialization carries the key, and a loaded object has no key until one is
        /// assigned.
        /// </summary>
        [NonSerialized]
        private string _Key;

        [DataMemberAttribute(Name = "Value")]
        private string _Value;

        [DataMemberAttribute(Name = "LocalizedValue")]
        private LocalizedResource _LocalizedValue;

        [DataMemberAttribute(Name = "UseLocalization")]
        private bool _UseLocalization;

        /// <summary>
        /// Source of the active language and of the language ID list used by Equals; clones share
        /// this same project reference.
        /// </summary>
        private Project mProject;

        #endregion

        #region constructor+init
                
        /// <summary>
        /// Starts with an empty LocalizedResource, so LocalizedValue is not null for objects made
        /// here.
        /// </summary>
        public ETSParameter(Project project)
        {
            this.mProject = project;
            this._LocalizedValue = new LocalizedResource();
        }
        /// <summary>
        /// The localization flag is set before Value is assigned, so Value is written through the
        /// path that matches useLocalization.
        /// </summary>
        public ETSParameter(String key, String name, String value, Boolean useLocalization, Project mProject) : this(mProject)
        {
            this.Key = key;
            this.Name = name;
            this._UseLocalization = useLocalization;
            this.Value = value;
        }

        #endregion

        #region properties
        /// <summary>
        /// gets or sets the use localization flag
        /// </summary>
        public bool UseLocalization
        {
            get { return this._UseLocalization; }
            set { this._UseLocalization = value; }
        }

        /// <summary>
        /// gets or sets the name
        /// </summary>
        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        /// <summary>
        /// gets or sets the key
        /// </summary>
        public string Key
        {
            get { return this._Key; }
            set { this._Key = value; }
        }

        /// <summary>
        /// gets or sets the value
        /// </summary>
        public string Value
        {
            get
            {
                // In localized mode the plain _Value is ignored and the active language's text is
                // returned, which is null when that language has no entry.
                if (!this._UseLocalization)
                {
                    return this._Value;
                }
                else
                {
                    return this.GetValue(ActiveLanguage);
                }
            }
            set
            {
                if (!this._UseLocalization)
                {
                    this._Value = value;
                }
                else
                {
                    // Only the active language's entry is written and other languages keep their
                    // text. Nothing is copied between the plain and localized stores when
                    // UseLocalization changes later.
                    string lang = ActiveLanguage;
                    LocalizedValue.SetString(lang, value, true);
                }
            }
        }

        /// <summary>
        /// gets the localized resource object
        /// </summary>
        public LocalizedResource LocalizedValue
        {
            get { return this._LocalizedValue; }
        }

		private string ActiveLanguage
		{
			get
			{
				// Read on every access, so Value follows a change of the project's active language
				// without any update here.
				return mProject.ActiveLanguage;
			}
		}

		#endregion

        #region public methods

        /// <summary>
        /// Gibt den Wert der im als Parameter mitgegebenen Spache zurück
        /// </summary>
        public string GetValue(string lang)
        {
            string value = this.LocalizedValue.GetString(lang);
            if (value != null)
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// create an copy of this object
        /// </summary>
        public object Clone()
        {
            // Both the non-localized _Value and the localized values are copied.
            ETSParameter cTETSParameter = new ETSParameter(this.mProject);
            // _Value is read directly, since this.Value would return the active language's text
            // for a localized source instead of the plain string.
            cTETSParameter._Value = this._Value;
            cTETSParameter.Key = this.Key; // _Key
            cTETSParameter.Name = this.Name; // _Name
            cTETSParameter._UseLocalization = this._UseLocalization;

            // Each language entry is copied into the clone's own new resource rather than sharing
            // this object's resource.
            foreach (LocalizedItem item in this.LocalizedValue)
            {
                if (item.Value == "Meldung 1 =Aus")
                {
                    _log.LogByLine(System.Diagnostics.TraceLevel.Info, "RCEdit\\RCEdit\\Core\\ETSParameter.cs", 187, "set {0} to param {1}", item.Value, cTETSParameter);
                }
                cTETSParameter.LocalizedValue.SetString(item.LanguageKey, item.Value, true);
            }

            return cTETSParameter;
        }

        #endregion

        public override string ToString()
        {
            // Value goes through the property, so a localized parameter shows its active-language
            // text.
            return String.Format("Key={0} Name={1} Value={2}", Key, Name, Value);
        }

        public override int GetHashCode()
        {
            // Hashes Key only, with null giving 0; this agrees with Equals because equal
            // parameters always have equal keys.
            if (this.Key == null) return 0;
            return this.Key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            ETSParameter param = obj as ETSParameter;
            if (param == null)
            {
                return false;
            }
            else
            {
                // Keys must match, and two null keys count as equal.
                if (param.Key != null)
                {
                    if (!param.Key.Equals(this.Key))
                        return false;
                }
                else
                {
                    if (this.Key != null)
                        return false;
                }
                // The branch depends on this object's flag only; param.Value is still read through
                // param's own flag.
                if (!_UseLocalization)
                {
                    if (param.Value != null)
                    {
                        if (!param.Value.Equals(this.Value))
                            return false;
                    }
                    else
                    {
                        if (this.Value != null)
                            return false;
                    }
                }
                else
                {
                    // Each active language is compared by string value, and two missing entries
                    // (both null) count as equal. Languages outside GetActiveLanguageIDs are not
                    // checked.
                    foreach (string langId in mProject.GetActiveLanguageIDs())
                    {
                        string p = param.GetValue(langId);
                        string t = this.GetValue(langId);
                        if (p != t)
                            return false;
                    }
                }
                return true;
            }
        }
    }
}
