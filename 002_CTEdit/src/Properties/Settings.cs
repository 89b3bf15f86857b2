/*
 * Exposes four user-scoped editor settings through one shared, synchronized instance. Each
 * property reads and writes the base class's indexer under its own name. A value the user has
 * never stored falls back to the text in its DefaultSettingValue attribute, which the base class
 * converts to the property's type.
 */
namespace CTEdit.Properties
{
    /// <summary>
    /// User settings of the editor, kept per user by the standard settings provider.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from several threads is serialized.
        /// Default hands out only this one object, so every caller reads and changes the same
        /// values.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The default "True" applies until the user stores another value. The getter's cast to
        /// bool works because the declared type is bool, and the default text is converted to that
        /// type.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowWarnings
        {
            get { return ((bool)(this["ShowWarnings"])); }
            set { this["ShowWarnings"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SkinName
        {
            get { return ((string)(this["SkinName"])); }
            set { this["SkinName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int WeatherDisplayModeID
        {
            // The unboxing cast needs an int in the store. This holds because the setting is
            // declared as int, and the default text "-1" is converted to that type.
            get { return ((int)(this["WeatherDisplayModeID"])); }
            set { this["WeatherDisplayModeID"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WeatherDisplayInfos
        {
            get { return ((string)(this["WeatherDisplayInfos"])); }
            set { this["WeatherDisplayInfos"] = value; }
        }
    }
}
