using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Log;

namespace CTEdit.Core
{
    /// <summary>
    /// Application settings read from the file AppConfig.xml in the setup base directory (the
    /// plug-in folder). Every element is optional; a missing file or element leaves the default
    /// (false, or no value for the strings). Example:
    /// <code>
    /// &lt;AppConfig&gt;
    ///   &lt;DevelopmentMode&gt;true&lt;/DevelopmentMode&gt;
    ///   &lt;ETSDevelopmentMode&gt;false&lt;/ETSDevelopmentMode&gt;
    ///   &lt;ShowTestObjects&gt;false&lt;/ShowTestObjects&gt;
    ///   &lt;GUILanguage&gt;de&lt;/GUILanguage&gt;
    ///   &lt;UnpackedSkinsFolder&gt;|ApplicationData|\Skins&lt;/UnpackedSkinsFolder&gt;
    /// &lt;/AppConfig&gt;
    /// </code>
    /// </summary>
    public class AppConfig
    {
        public const string FILE_NAME = "AppConfig.xml";

        private static Logger _log = new Log.Logger("AppConfig");

        public bool DevelopmentMode { get; private set; }

        public bool ETSDevelopmentMode { get; private set; }

        public bool ShowTestObjects { get; private set; }

        public string GUILanguage { get; private set; }

        /// <summary>
        /// May start with the placeholder "|ApplicationData|", which the workspace replaces.
        /// </summary>
        public string UnpackedSkinsFolder { get; private set; }

        public void Load(string setupBaseDirectory)
        {
            if (string.IsNullOrEmpty(setupBaseDirectory))
                return;
            string file = Path.Combine(setupBaseDirectory, FILE_NAME);
            if (!File.Exists(file))
            {
                _log.LogByLine(TraceLevel.Verbose, "no application settings file {0}", file);
                return;
            }

            try
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(file);
                XmlElement root = doc.DocumentElement;
                DevelopmentMode = ReadBool(root, "DevelopmentMode");
                ETSDevelopmentMode = ReadBool(root, "ETSDevelopmentMode");
                ShowTestObjects = ReadBool(root, "ShowTestObjects");
                GUILanguage = ReadString(root, "GUILanguage");
                UnpackedSkinsFolder = ReadString(root, "UnpackedSkinsFolder");
            }
            catch (Exception ex) when (ex is XmlException || ex is FormatException)
            {
                // A broken file must not stop the editor; it runs with the defaults.
                _log.LogByLine(TraceLevel.Error, "application settings file {0} not readable: {1}", file, ex.Message);
                DevelopmentMode = ETSDevelopmentMode = ShowTestObjects = false;
                GUILanguage = UnpackedSkinsFolder = null;
            }
        }

        private static string ReadString(XmlElement root, string name)
        {
            XmlNode node = root[name];
            return node == null ? null : node.InnerText.Trim();
        }

        private static bool ReadBool(XmlElement root, string name)
        {
            string text = ReadString(root, name);
            return !string.IsNullOrEmpty(text) && XmlConvert.ToBoolean(text);
        }
    }
}
