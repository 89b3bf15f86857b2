using System.Diagnostics;
using System.Globalization;
using System.Xml;
using Log;

namespace CTEdit.Persistence
{
    /// <summary>
    /// Converts a project file, step by step, to the next format version. Each step changes the
    /// document in place, writes the new number into the root's Version attribute and returns it.
    /// The steps 1 to 8 have no known format change: they only raise the version. The step to 9
    /// brings an older document to the attributes the current reader expects.
    /// </summary>
    public static class ConvertProject
    {
        private static Logger _log = new Logger("ConvertProject");

        public static int Convert1_2(ref XmlDocument xml)
        {
            return SetVersion(xml, 2);
        }

        public static int Convert2_3(ref XmlDocument xml)
        {
            return SetVersion(xml, 3);
        }

        public static int Convert3_4(ref XmlDocument xml)
        {
            return SetVersion(xml, 4);
        }

        public static int Convert4_5(ref XmlDocument xml)
        {
            return SetVersion(xml, 5);
        }

        public static int Convert5_6(ref XmlDocument xml)
        {
            return SetVersion(xml, 6);
        }

        public static int Convert6_7(ref XmlDocument xml)
        {
            return SetVersion(xml, 7);
        }

        public static int Convert7_8(ref XmlDocument xml)
        {
            return SetVersion(xml, 8);
        }

        /// <summary>
        /// Adds the required attributes that older files lack (SDcardProgrammingRequired on the
        /// root, IsInEditMode on each layer) with the value the reader assumes when they are
        /// missing, and gives the "no message" page its own template where it still names the
        /// "no alarm" one.
        /// </summary>
        public static int Convert8_9(ref XmlDocument xml)
        {
            XmlElement root = CheckRoot(xml);
            AddMissingAttribute(root, "SDcardProgrammingRequired", "false");
            foreach (XmlElement layer in root.SelectNodes("Layers/Layer"))
            {
                AddMissingAttribute(layer, "IsInEditMode", "false");
                if (layer.GetAttribute("Key") == "NoMessage" && layer.GetAttribute("LayerTemplate") == "NoAlarm")
                {
                    layer.SetAttribute("LayerTemplate", "NoMessage");
                }
            }
            return SetVersion(xml, 9);
        }

        private static void AddMissingAttribute(XmlElement element, string name, string value)
        {
            if (!element.HasAttribute(name))
            {
                element.SetAttribute(name, value);
            }
        }

        private static XmlElement CheckRoot(XmlDocument xml)
        {
            if (xml == null || xml.DocumentElement == null || xml.DocumentElement.Name != "ConTouch")
            {
                throw new UnableToConvertProjectException("no project document to convert");
            }
            return xml.DocumentElement;
        }

        private static int SetVersion(XmlDocument xml, int version)
        {
            CheckRoot(xml).SetAttribute("Version", version.ToString(CultureInfo.InvariantCulture));
            _log.LogByLine(TraceLevel.Info, "project converted to version {0}", version);
            return version;
        }
    }
}
