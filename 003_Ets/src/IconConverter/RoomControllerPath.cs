using System;
using System.IO;
using System.Xml;

namespace IconConverter
{
    /// <summary>
    /// The input and output locations of one room controller, read from a
    /// /RoomControllers/RoomController element of RoomControllers.xml. Every location is an
    /// attribute of the same name, relative to the working directory or absolute, e.g.
    /// &lt;RoomController Output="rc1/out/" Bitmaps="rc1/bmp" ... Menues="rc1/Menu.xml" /&gt;.
    /// The folder locations get a trailing separator, because the Write* and Process* methods
    /// append their fixed file names to them; UsedLanguages, Szenarios and Menues name files.
    /// A missing attribute gives an empty string, i.e. the working directory for a folder.
    /// </summary>
    public class RoomControllerPath
    {
        public RoomControllerPath(XmlNode node)
        {
            Output = ReadFolder(node, "Output");
            GlobalData = ReadFolder(node, "GlobalData");
            Alarms = ReadFolder(node, "Alarms");
            Channels = ReadFolder(node, "Channels");
            Timing = ReadFolder(node, "Timing");
            Texts = ReadFolder(node, "Texts");
            Bitmaps = ReadFolder(node, "Bitmaps");
            PictureMapping = ReadFolder(node, "PictureMapping");
            ComObjs = ReadFolder(node, "ComObjs");
            UsedLanguages = ReadFile(node, "UsedLanguages");
            Szenarios = ReadFile(node, "Szenarios");
            Menues = ReadFile(node, "Menues");
        }

        /// <summary>Folder of the generated .bin files and rcconfig.bin.</summary>
        public string Output { get; private set; }
        /// <summary>Folder of GlobalData.xml.</summary>
        public string GlobalData { get; private set; }
        /// <summary>Folder of Alarm.xml.</summary>
        public string Alarms { get; private set; }
        /// <summary>Folder of WirelessChannels.xml.</summary>
        public string Channels { get; private set; }
        /// <summary>Folder of Timing.xml.</summary>
        public string Timing { get; private set; }
        /// <summary>Folder of Texts.xml.</summary>
        public string Texts { get; private set; }
        /// <summary>Folder of the 24-bit BMP files named in PictureMapping.xml.</summary>
        public string Bitmaps { get; private set; }
        /// <summary>Folder of PictureMapping.xml.</summary>
        public string PictureMapping { get; private set; }
        /// <summary>Folder of CommunicationObjects.xml.</summary>
        public string ComObjs { get; private set; }
        /// <summary>Language list file; optional, see WriteGlobalData.</summary>
        public string UsedLanguages { get; private set; }
        /// <summary>Scene file.</summary>
        public string Szenarios { get; private set; }
        /// <summary>Menu structure file.</summary>
        public string Menues { get; private set; }

        private static string ReadFile(XmlNode node, string attr)
        {
            XmlNode att = node.Attributes.GetNamedItem(attr);
            return (att == null) ? String.Empty : att.Value.Trim();
        }

        private static string ReadFolder(XmlNode node, string attr)
        {
            string folder = ReadFile(node, attr);
            if (folder.Length > 0 && !folder.EndsWith(Path.DirectorySeparatorChar.ToString()) && !folder.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                folder += Path.DirectorySeparatorChar;
            }
            return folder;
        }
    }
}
