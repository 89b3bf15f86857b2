/*
 * Converts the XML configuration and bitmaps of one or more room controllers into binary files,
 * mostly through BinaryWriter and so with multi-byte values low byte first, and hands each
 * finished stream to a BinFilePacker. button1_Click reads the controller list and, for each
 * controller, clears the shared tables and runs the loaders and writers in a fixed order before
 * packing the output folder into rcconfig.bin. Two tables link the steps: m_data carries converted
 * pictures from ProcessPictures to WriteIconBinary, and mCommunicationObjects is filled by
 * ProcessCommunicationObjectsBinary, given RAM offsets by WriteMenuBinary and read by
 * WriteCommunicationObjectsBinary and WriteSzenarios. A family of Write* helpers encodes typed
 * values and returns how many bytes they wrote, so callers can pad fixed-size slots. Version sets
 * how many entries a scene holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using Log;

using IconConverter;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using System.Text;
using System.Text.RegularExpressions;

namespace IconConverter {
    public class IconConverter : System.Windows.Forms.Form {

        /// <summary>
        /// Setting the version also recomputes _MaxEntriesForSzene, so the scene capacity used by
        /// WriteSzenarios and WriteMenuBinary follows whichever version was set last.
        /// </summary>
        public Version Version {
            get {
                return _Version;
            }
            set {
                _Version = value;
                SetMaxEntriesForSzene();
            }
        }

        /// <summary>
        /// Maps the version to the number of entries per scene: 16 for Valavier and 16*8 = 128 for
        /// Current. Any other value throws, which also makes the Version setter throw.
        /// </summary>
        private void SetMaxEntriesForSzene()
        {
            switch (Version)
            {
                case global::IconConverter.Version.Valavier:
                    _MaxEntriesForSzene = 16;
                    break;
                case global::IconConverter.Version.Current:
                    _MaxEntriesForSzene = 16*8;
                    break;
                default:
                    throw new Exception("Unknown Version: " + Version.ToString());
            }
        }

        /// <summary>
        /// Bytes reserved for the value of one scene entry; shorter values are padded with 0xFF, so
        /// a scene entry takes 2 ID bytes plus these 4.
        /// </summary>
        private const byte MaxDataSizeForSzenario = 4;
        /// <summary>
        /// Starts at 16 but is overwritten as soon as the constructor sets Version.
        /// </summary>
        private byte _MaxEntriesForSzene = MaxTimeSwitchPointEntries;
        private const byte MaxTimeSwitchPointEntries = 16;

        private Version _Version;
        private const ushort magic = 0x1243;
        /// <summary>
        /// Converted pixel data keyed by picture id; the sorted dictionary makes WriteIconBinary
        /// emit pictures in ascending id order, whatever the order in the mapping file.
        /// </summary>
        private SortedDictionary<int, byte[]> m_data = new SortedDictionary<int, byte[]>();
        private PictureCompressor mCompressor = new PictureCompressor();
        private BinFilePacker binFilepacker;
        /// <summary>
        /// Width and height per picture id, filled by ProcessPicture; like m_data it rejects a
        /// second picture with the same id.
        /// </summary>
        Dictionary<int, int[]> mPictureSizes = new Dictionary<int, int[]>();
        List<byte[]> testCompressed = new List<byte[]>();

        /// <summary>
        /// Communication objects keyed by their position (0, 1, 2 …) in the controller's
        /// CommunicationObjects.xml. Scene entries, dimmer menu items and comobj.bin look objects
        /// up by that index, so the table must be filled before they are written.
        /// </summary>
        private Dictionary<int, CommunicationObject> mCommunicationObjects = new Dictionary<int, CommunicationObject>();

        /// <summary>
        /// Creates a packer on first use if none exists; the constructor already creates one, so
        /// every writer adds its stream to the same instance.
        /// </summary>
        public BinFilePacker BinFilePacker {
            get {
                if (this.binFilepacker == null)
                    this.binFilepacker = new BinFilePacker();
                return this.binFilepacker;
            }
        }

        /// <summary>
        /// Setting Version here fixes the scene capacity at 128 entries until something sets it
        /// again.
        /// </summary>
        public IconConverter() {
            InitializeComponent();
            this.Version = global::IconConverter.Version.Current;
            this.binFilepacker = new BinFilePacker();
        }

        /// <summary>
        /// Writes global.bin: three text colours, three progress bar colours and nine gamma values
        /// as UInt16, four layer ID bytes, then an optional language table. The colour and gamma
        /// nodes and attributes are required; a missing one ends in an exception.
        /// </summary>
        public void WriteGlobalData(RoomControllerPath path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (FileStream stream = File.Open(path.Output + "global.bin", FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(stream);

                using (StreamReader reader = new StreamReader(path.GlobalData + "GlobalData.xml"))
                {
                    doc.Load(reader);
                    /* write building text colors */
                    XmlNode node = doc.SelectSingleNode("/GlobalData/TextColor");
                    // A leading 0x or 0X is stripped so the rest parses as hex; "0xF800" gives
                    // 63488 and "0x0000" gives 0.
                    writer.Write(UInt16.Parse(Regex.Replace(node.Attributes["Body"].Value, "^0[xX]", ""), NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(Regex.Replace(node.Attributes["Footer"].Value, "^0[xX]", ""), NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(Regex.Replace(node.Attributes["Header"].Value, "^0[xX]", ""), NumberStyles.HexNumber));
                    /* write ProgressColor */
                    node = doc.SelectSingleNode("/GlobalData/ProgressBar");
                    writer.Write(UInt16.Parse(Regex.Replace(node.Attributes["ActiveForeColor"].Value, "^0[xX]", ""), NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(Regex.Replace(node.Attributes["InactiveForeColor"].Value, "^0[xX]", ""), NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(Regex.Replace(node.Attributes["BackColor"].Value, "^0[xX]", ""), NumberStyles.HexNumber));
                    /* write Gamma */
                    node = doc.SelectSingleNode("/GlobalData/Gamma");
                    // Unlike the colours above, gamma values get no 0x prefix stripping, so they
                    // must be plain hex digits; a prefix makes UInt16.Parse throw.
                    writer.Write(UInt16.Parse(node.Attributes["GAMMA_TOP_BOTTOM_CONTROL_R"].Value, NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(node.Attributes["GAMMA_TOP_BOTTOM_CONTROL_G"].Value, NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(node.Attributes["GAMMA_TOP_BOTTOM_CONTROL_B"].Value, NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(node.Attributes["GAMMA_CONTROL_R_12"].Value, NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(node.Attributes["GAMMA_CONTROL_R_34"].Value, NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(node.Attributes["GAMMA_CONTROL_G_12"].Value, NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(node.Attributes["GAMMA_CONTROL_G_34"].Value, NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(node.Attributes["GAMMA_CONTROL_B_12"].Value, NumberStyles.HexNumber));
                    writer.Write(UInt16.Parse(node.Attributes["GAMMA_CONTROL_B_34"].Value, NumberStyles.HexNumber));
                    /* Heating */
                    node = doc.SelectSingleNode("/GlobalData/Heating");
                    // Heating and System are optional: a missing node writes 0xFF for each of its
                    // layer IDs, the same value ParseByte returns for a missing or unparsable
                    // attribute, so the record keeps its size either way.
                    if (node != null)
                    {
                        writer.Write(ParseByte(node, "HeatingLayerID"));
                        writer.Write(ParseByte(node, "HeatingOperationsLayerID"));
                        writer.Write(ParseByte(node, "PermanentBuildingProtectionLayerID"));
                    }
                    else
                    {
                        writer.Write((byte)0xFF);
                        writer.Write((byte)0xFF);
                        writer.Write((byte)0xFF);
                    }
                    /* System */
                    node = doc.SelectSingleNode("/GlobalData/System");
                    if (node != null)
                    {
                        writer.Write(ParseByte(node, "BusPowerLossLayerID"));
                    }
                    else
                    {
                        writer.Write((byte)0xFF);
                    }
                }

                // The language table is appended only when the file exists; without it the record
                // ends after the layer IDs with no count byte. An existing file with no Language
                // elements writes a single zero count.
                if (File.Exists(path.UsedLanguages))
                {
                    using (StreamReader reader = new StreamReader(path.UsedLanguages))
                    {
                        doc.Load(reader);
                        XmlNodeList languageNodes = doc.SelectNodes("/UsedLanguages/Language");
                        if (languageNodes != null && languageNodes.Count > 0)
                        {
                            // The count is cast to a byte. Each language then takes 8 bytes: ID, a
                            // zero byte, two name characters, and the bitmap and text base offsets
                            // as UInt16.
                            writer.Write((byte) languageNodes.Count);
                            foreach (XmlNode node in languageNodes)
                            {
                                writer.Write(ParseByte(node, "ID"));
                                writer.Write((byte)0);
                                var sLanguage = node.Attributes.GetNamedItem("Name").Value;
                                // Only the first two ASCII bytes of Name are written, e.g. "en"
                                // from "english"; a name shorter than two characters makes this
                                // write throw because the byte buffer is too short.
                                writer.Write(Encoding.ASCII.GetBytes(sLanguage), 0, 2);
                                writer.Write(ParseUInt16(node, "BitmapBaseOffset"));
                                writer.Write(ParseUInt16(node, "TextBaseOffset"));
                            }
                        }
                        else
                        {
                            writer.Write((byte)0);
                        }
                    }
                }
				
                // The packer receives the stream while it is still open, before the using block
                // disposes it; every writer below ends the same way.
                this.BinFilePacker.Add(BinFileType.GlobalData, stream);
            }
        }

        /// <summary>
        /// Writes szene.bin: an optional scene count byte, then per scene an ID byte, a zero byte
        /// and _MaxEntriesForSzene entries of 6 bytes each. With Current that is 2 + 128 × 6 = 770
        /// bytes per scene, with Valavier 2 + 16 × 6 = 98.
        /// </summary>
        public void WriteSzenarios(RoomControllerPath path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (FileStream stream = File.Open(path.Output + "szene.bin", FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(stream);
                using (StreamReader reader = new StreamReader(path.Szenarios))
                {
                    doc.Load(reader);
                    XmlNodeList szenarioNodes = doc.SelectNodes("/Szenarios/Szenario");
 
                    byte szenarioID = 0;
                    // Only non-Valavier files start with the scene count, cast to a byte.
                    if (Version != global::IconConverter.Version.Valavier)
                    {
                        writer.Write((byte)szenarioNodes.Count);
                    }

                    foreach (XmlNode szenario in szenarioNodes) {
                        XmlNodeList sceneEntryNodes = szenario.SelectNodes("SzenarioEntry");
                        int entryCount = 0;

                        // A missing or unparsable ID falls back to a running index that advances
                        // for every scene, listed ID or not: three scenes without IDs get 0, 1 and
                        // 2, and an explicit ID on the second still leaves the third at 2.
                        writer.Write(ParseByte(szenario, "ID", szenarioID++));
                        writer.Write((byte)0);
                        foreach (XmlNode entry in sceneEntryNodes) {
                            entryCount++;
                            writer.Write(byte.Parse(entry.Attributes["ReadComID"].Value));
                            byte writeComID = byte.Parse(entry.Attributes["WriteComID"].Value);
                            writer.Write(writeComID);

                            // The 4-byte value slot holds the encoded value followed by 0xFF: a
                            // 1-bit value writes 1 byte and gets 3 padding bytes, a 2-byte float
                            // writes 2 and gets 2.
                            int lRest = MaxDataSizeForSzenario;
                            // The lookup throws if WriteComID is not a loaded communication
                            // object, so ProcessCommunicationObjectsBinary has to run first; the
                            // length read here is replaced by the number of bytes actually written
                            // below.
                            byte comObjLength = mCommunicationObjects[writeComID].Length;
                            
                            string value = entry.Attributes["Data"].Value.Trim();
                            string typeForGen = entry.Attributes["TypeForGenerator"].Value.Trim();
                            ConversionType type = (ConversionType)Enum.Parse(typeof (ConversionType), typeForGen);

                            comObjLength = WriteComObjectValueToBin(writer, value, type);
                            lRest -= comObjLength;
                            
                            for (int i = 0; i < lRest; i++) {
                                writer.Write((byte)0xff);
                            }
                        }

                        // Unused entry slots are filled with 0xFF IDs and 0xFF data so each scene
                        // below the capacity is padded to the full scene size.
                        if (entryCount != _MaxEntriesForSzene) {
                            for (int i = entryCount; i < _MaxEntriesForSzene; i++) {
                                writer.Write((byte)0xff);		// ReadComObjId
                                writer.Write((byte)0xff);		// WriteComObjId
                                for (int c = 0; c < MaxDataSizeForSzenario; c++)
                                    writer.Write((byte)0xff);
                            }
                        }
                    }
                }
                this.BinFilePacker.Add(BinFileType.Szenarios, stream);
            }
        }

        /// <summary>
        /// Writes alarms.bin: an 18-byte header with the alarm count, view and message IDs, a 0xFF
        /// byte, three timings and three icon or text IDs, then 26 bytes per alarm and a final
        /// 0xFF.
        /// </summary>
        public void WriteAlarmsBinary(RoomControllerPath path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (FileStream stream = File.Open(path.Output + "alarms.bin", FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(stream);
                using (StreamReader reader = new StreamReader(path.Alarms + "Alarm.xml"))
                {
                    doc.Load(reader);
                    XmlNode alarms = doc.SelectSingleNode("/Alarms");
                    XmlNodeList alarmNodes = doc.SelectNodes("Alarms/Alarm");

                    writer.Write((byte)alarmNodes.Count);
                    writer.Write(ParseByte(alarms, "FirstAlarmViewID"));
                    writer.Write(ParseByte(alarms, "FirstMessageViewID"));
                    writer.Write(ParseByte(alarms, "NoActiveAlarmID"));
                    writer.Write(ParseByte(alarms, "NoActiveMessageID"));
                    writer.Write((byte) 0xFF);
                    // Missing timing values default to 60, 60 and 300; the missing ID values below
                    // default to 0xFFFF.
                    writer.Write(ParseUInt16(alarms, "AlarmTonStop", 60));
                    writer.Write(ParseUInt16(alarms, "AlarmRepeatAck", 60));
                    writer.Write(ParseUInt16(alarms, "AlarmRepeatAfterAutoStop", 300));
                    writer.Write(ParseUInt16(alarms, "ExternalAckIconID"));
                    writer.Write(ParseUInt16(alarms, "UndefinedMessageIconID"));
                    writer.Write(ParseUInt16(alarms, "UndefinedMessageTextID"));

                    // Attributes read with byte.Parse, UInt16.Parse or bool.Parse are required and
                    // throw when missing or out of range; those read through ParseByte and
                    // ParseUInt16 fall back to 0xFF or 0xFFFF.
                    foreach (XmlNode alarm in alarmNodes)
                    {
                        bool isAlarmfunktion;
                        writer.Write(byte.Parse(alarm.Attributes["ID"].Value.ToString()));
                        writer.Write(byte.Parse(alarm.Attributes["ChannelID"].Value.ToString()));
                        writer.Write(ParseByte(alarm, "LayerRef"));
                        isAlarmfunktion = bool.Parse(alarm.Attributes["Alarmfunktion"].Value);
                        writer.Write(((!isAlarmfunktion) ? (byte)0 : (byte)1));
                        writer.Write(byte.Parse(alarm.Attributes["AlarmPriority"].Value.ToString()));
                        writer.Write(byte.Parse("255"));
                        writer.Write(UInt16.Parse(alarm.Attributes["AlarmTextDisplay"].Value.ToString()));
                        writer.Write(UInt16.Parse(alarm.Attributes["AlarmSymbol"].Value.ToString()));
                        // The LED byte depends on the alarm kind: an alarm uses the AlarmLEDAlarm
                        // enum name, a message uses the numeric AlarmLEDMessage attribute.
                        if (isAlarmfunktion)
                             writer.Write((byte)(AlarmLEDAlarmModes) Enum.Parse(typeof (AlarmLEDAlarmModes), alarm.Attributes["AlarmLEDAlarm"].Value.ToString()));
                        else
                            writer.Write(ParseByte(alarm, "AlarmLEDMessage"));
                        writer.Write(((!bool.Parse(alarm.Attributes["AlarmDisplayBrightness"].Value)) ? (byte)0 : (byte)1));
                        writer.Write(byte.Parse(alarm.Attributes["AlarmAckCOValue"].Value.ToString()));
                        writer.Write(byte.Parse(alarm.Attributes["AlarmCondition1Bit"].Value.ToString()));
                        // An empty trigger or behaviour value writes 0 instead of parsing an enum
                        // name.
                        if (string.IsNullOrEmpty(alarm.Attributes["AlarmTriggerWhen"].Value))
                        {
                            writer.Write((byte)0x00);
                        }
                        else
                        {
                            writer.Write((byte)(AlarmTriggerWhenModes)Enum.Parse(typeof(AlarmTriggerWhenModes), alarm.Attributes["AlarmTriggerWhen"].Value.ToString()));
                        }
                        if (string.IsNullOrEmpty(alarm.Attributes["AlarmBehaviour"].Value))
                        {
                            writer.Write((byte)0x00);
                        }
                        else
                        {
                            writer.Write((byte)(AlarmBehaviour)Enum.Parse(typeof(AlarmBehaviour), alarm.Attributes["AlarmBehaviour"].Value.ToString()));
                        }
                        writer.Write(ParseUInt16(alarm, "AlarmSymbolValue1"));
                        writer.Write(ParseUInt16(alarm, "AlarmSymbolValue0"));
                        writer.Write(ParseUInt16(alarm, "AlarmTextValue1"));
                        writer.Write(ParseUInt16(alarm, "AlarmTextValue0"));
                        writer.Write(UInt16.Parse(alarm.Attributes["AlarmTextBus"].Value.ToString()));
                    }
                }
                // The terminator byte follows the last alarm record, after the XML reader is
                // closed.
                writer.Write((byte)0xff);
                this.BinFilePacker.Add(BinFileType.Alarms, stream);
            }
        }


        /// <summary>
        /// Writes channels.bin as two bytes per Channel element, the function enum value and Param,
        /// with no count or terminator, so the file length alone gives the channel count.
        /// </summary>
        public void WriteWirelessChannelsBinary(RoomControllerPath path)
        {

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (FileStream stream = File.Open(path.Output + "channels.bin", FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(stream);
                using (StreamReader reader = new StreamReader(path.Channels + "WirelessChannels.xml"))
                {
                    doc.Load(reader);
                    XmlNodeList channelNodes = doc.SelectNodes("Channels/Channel");
                    foreach (XmlNode channel in channelNodes)
                    {
                        writer.Write((byte)(WirelessFunctions)Enum.Parse(typeof(WirelessFunctions), channel.Attributes["Function"].Value.ToString()));
                        writer.Write(byte.Parse(channel.Attributes["Param"].Value));
                    }
                }
                this.BinFilePacker.Add(BinFileType.Channel, stream);
            }
        }

        /// <summary>
        /// Writes timing.bin: per week profile a timer ID, an active byte, two communication object
        /// IDs and a day block per day, then one closing 0xFF. A day block is a day byte, a zero
        /// byte and 16 entries of 12 bytes (UInt16 time, 8 data bytes, counter, end byte), so a
        /// week profile of seven blocks takes 4 + 7 × 194 = 1362 bytes. Days without a DayProfile
        /// get empty blocks with day byte 0xFF.
        /// </summary>
        public void WriteTimingBinary(RoomControllerPath path) {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            byte TimerID = 0;
            using (FileStream stream = File.Open(path.Output + "timing.bin", FileMode.Create)) {
                BinaryWriter writer = new BinaryWriter(stream);
                byte[] cos = new byte[2];
                ConversionType[] oType = new ConversionType[2];
                using (StreamReader reader = new StreamReader(path.Timing + "Timing.xml")) {
                    doc.Load(reader);
                    XmlNodeList weekNodeList = doc.SelectNodes("WeekProfiles/WeekProfile");

                    foreach (XmlNode weekNode in weekNodeList) {
                        // Timer-Id
                        TimeSwitchModes tsmType = (TimeSwitchModes)Enum.Parse(typeof(TimeSwitchModes), weekNode.Attributes["Type"].Value.ToString());
                        // Only shutter profiles consume a timer ID, numbered 0, 1, 2 … in file
                        // order; every other profile writes 0.
                        if (tsmType != TimeSwitchModes.ShutterTimeSwitch) {
                            writer.Write((byte)0x00);
                        }
                        else {
                            writer.Write(TimerID++);
                        }

                        // Aktiv/Inaktiv
                        if (weekNode.ChildNodes.Count > 0) {
                            // A profile with child elements writes its mode value here; one
                            // without any is written as 0.
                            writer.Write((byte)tsmType);
                        }
                        else {
                            writer.Write((byte)0);
                        }

                        // CommunicationObjects
                        
                        Day startDay = Day.Monday;
                        // Shutter profiles need one or two ComObject elements. Their IDs are
                        // written and their Type values kept in oType to encode the ComValue data
                        // later; a missing second ID is written as 0xFF.
                        if (tsmType == TimeSwitchModes.ShutterTimeSwitch) {
                            
                            if (weekNode.SelectNodes("ComObject").Count > 2 || weekNode.SelectNodes("ComObject").Count <= 0) {
                                throw new ApplicationException("For Channel Timer Programs there must be 1 or 2 Communication Objects defined. Found #: " + weekNode.SelectNodes("ComObject").Count);
                            }

                            byte cntReadComObj = 0;
                            
                            cos[0] = 0xFF;
                            cos[1] = 0xFF;
                            foreach (XmlNode comObj in weekNode.SelectNodes("ComObject")) {
                                byte val = byte.Parse(comObj.Attributes["ID"].Value.ToString());
                                writer.Write(val);
                                cos[cntReadComObj] = val;
                                oType[cntReadComObj++] = (ConversionType)Enum.Parse(typeof(ConversionType), comObj.Attributes["Type"].Value.ToString());
                            }
                            if (cntReadComObj < 1) writer.Write((byte)0xFF);
                            if (cntReadComObj < 2) writer.Write((byte)0xFF);
                        }
                        else {
                            writer.Write((byte)0xFF);
                            writer.Write((byte)0xFF);
                        }

                        // DayProfilData
                        Byte dayProfileCounter = 1;
                        // True when the whole week has exactly one TimeSwitchPointEntry across all
                        // day profiles; Monday's block then starts with an extra entry at time 0
                        // and counter 0, whether or not Monday has a DayProfile of its own.
                        bool singleDayprofile = weekNode.SelectNodes("*/TimeSwitchPointEntry").Count == 1;
                        // Day profiles are walked in file order while startDay tracks the next day
                        // block still to be written; gaps are filled before a listed day and the
                        // remaining days after the loop.
                        foreach (XmlNode dayProfile in weekNode.SelectNodes("DayProfile")) {

                            UInt16 lastDayTime = 0;

                            int timerEntryCount = 0;

                            Day day = (Day)Enum.Parse(typeof(Day), dayProfile.Attributes["Day"].Value.ToString());

                            // Days must ascend: a day earlier than startDay throws, and so does a
                            // repeated day, because startDay has already moved past it after the
                            // first block.
                            if (startDay > day) {
                                throw new ApplicationException("Exception while writing timing binary: In the XML file the days must be in ascending order (from monday to sunday)");
                            }

                            // Days skipped in the XML get an empty block with day byte 0xFF and 16
                            // empty entries, except Monday in the single-entry case, which gets
                            // the time-0 entry and 15 empty ones.
                            while (startDay < day) {
                                if ((singleDayprofile) && (startDay == Day.Monday)) {
                                    writer.Write((byte)0x01);
                                    writer.Write((byte)0x00);
                                    writer.Write((UInt16)0x0000);
                                    writer.Write((UInt32)0xFFFFFFFF);
                                    writer.Write((UInt32)0xFFFFFFFF);
                                    writer.Write((byte)0x00);
                                    writer.Write((byte)0xaa);
                                    for (int c = 0; c < 15; c++) {
                                        writer.Write((UInt16)0xFFFF);
                                        writer.Write((UInt32)0xFFFFFFFF);
                                        writer.Write((UInt32)0xFFFFFFFF);
                                        writer.Write((byte)0xFF);
                                        writer.Write((byte)0xbb);
                                    }
                                }
                                else {
                                    writer.Write((byte)0xFF);
                                    writer.Write((byte)0x00);
                                    for (int c = 0; c < 16; c++) {
                                        writer.Write((UInt16)0xFFFF);
                                        writer.Write((UInt32)0xFFFFFFFF);
                                        writer.Write((UInt32)0xFFFFFFFF);
                                        writer.Write((byte)0xFF);
                                        writer.Write((byte)0xcc);
                                    }
                                }

                                startDay++;
                            }

                            if (startDay == day) {

                                // The day byte is the enum value plus one; empty days use 0xFF
                                // instead.
                                writer.Write((byte)((byte)day + 1));	// room controller day
                                writer.Write((byte)0x00);
                                // More than 16 child nodes throws before any entry of the day is
                                // written.
                                if (dayProfile.ChildNodes.Count > MaxTimeSwitchPointEntries) {
                                    throw new ApplicationException("Only 16 SwitchPointEntries allowed");
                                }
                                // The extra time-0 entry counts toward the day's 16 slots, so the
                                // padding below writes one empty entry fewer.
                                if ((singleDayprofile) && (startDay == Day.Monday)) {
                                    timerEntryCount = 1;
                                    writer.Write((ushort)0x0000);
                                    writer.Write((UInt32)0xFFFFFFFF);
                                    writer.Write((UInt32)0xFFFFFFFF);
                                    writer.Write((byte)0x00);
                                    writer.Write((byte)0xdd);

                                }
                                for (int i = 0; i < dayProfile.ChildNodes.Count; i++) {
                                    XmlNode timePoint = dayProfile.ChildNodes[i];
                                    // Time must be "hh:mm" and becomes minutes since midnight,
                                    // e.g. "07:30" gives 450.
                                    UInt16 timeInMinutes = GetTimeInMinutes(timePoint.Attributes["Time"].Value.ToString());
                                    
                                    // time must be at least 00:01, because starttime 00:00 (and day is 1, e.g. monday) has an special meaning in the controller
                                    if ((day == 0) && (timeInMinutes == 0)) timeInMinutes++;

                                    timerEntryCount++;
                                    
                                    writer.Write(timeInMinutes);
                                    // After the UInt16 time each entry gets 8 data bytes here:
                                    // heater and scene profiles write one value byte and seven
                                    // 0xFF, shutter profiles write two 4-byte slots.
                                    if (tsmType == TimeSwitchModes.HeaterTimeSwitch) {
                                        writer.Write((byte)(HeaterModes)Enum.Parse(typeof (HeaterModes), timePoint.Attributes["Value"].Value.ToString()));

                                        // write unused values
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                    }
                                    else if (tsmType == TimeSwitchModes.SzeneLightTimeSwitch) {
                                        writer.Write(byte.Parse(timePoint.Attributes["Value"].Value.ToString()));
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                        writer.Write((byte)0xff);
                                    }
                                    else if (tsmType == TimeSwitchModes.ShutterTimeSwitch) {
                                        // Each ComValue is encoded with the type of the ComObject
                                        // at the same position and padded to 4 bytes with 0xFF; a
                                        // missing second value becomes four 0xFF bytes.
                                        byte cntValues = 0;
                                        foreach (XmlNode comValues in timePoint.SelectNodes("ComValue")) {
                                            byte bytesWritten = WriteComObjectValueToBin(writer, comValues.Attributes["Value"].Value.ToString(), oType[cntValues++]);

                                            for (int kk = 4; kk > bytesWritten; kk--) {
                                                writer.Write((byte)0xFF);
                                            }
                                        }
                                        if (cntValues < 1) writer.Write((UInt32)0xFFFFFFFF);
                                        if (cntValues < 2) writer.Write((UInt32)0xFFFFFFFF);
                                    }
                                    // The counter runs from 1 across the whole week rather than
                                    // per day: two entries on Monday and one on Tuesday get 1, 2
                                    // and 3.
                                    writer.Write(dayProfileCounter++);
                                    writer.Write((byte)0x11);

                                    if (timerEntryCount > 16) {
                                        break;
                                    }
                                }

                                // The remaining slots of the day's 16 are written as empty entries
                                // with time 0xFFFF.
                                for (int c = timerEntryCount; c < 16; c++) {
                                    writer.Write((ushort)0xFFFF);
                                    writer.Write((UInt32)0xFFFFFFFF);
                                    writer.Write((UInt32)0xFFFFFFFF);
                                    writer.Write((byte)0xFF);
                                    writer.Write((byte)0x22);
                                }

                                startDay++;
                            }
                        }
                        // Days after the last DayProfile get empty blocks, one for each value from
                        // startDay up to 6.
                        for (int d = (int)startDay; d < 7; d++) {
                            writer.Write((byte)0xFF);
                            writer.Write((byte)0x00);
                            for (int c = 0; c < 16; c++) {
                                writer.Write((ushort)0xFFFF);
                                writer.Write((UInt32)0xFFFFFFFF);
                                writer.Write((UInt32)0xFFFFFFFF);
                                writer.Write((byte)0xFF);
                                writer.Write((byte)0x33);
                            }
                        }
                    }
                    // One 0xFF after all week profiles closes the file.
                    writer.Write((byte)0xff);
                }
                this.BinFilePacker.Add(BinFileType.Timmings, stream);
            }
        }
        /// <summary>
        /// Parses "hh:mm" into minutes since midnight: "07:30" gives 7 × 60 + 30 = 450. Further
        /// fields such as seconds are ignored; a string without a colon throws.
        /// </summary>
        private UInt16 GetTimeInMinutes(string time) {
            int hours = int.Parse(time.Split(':')[0]) * 60;
            return (UInt16)(hours + int.Parse(time.Split(':')[1]));
        }

        /// <summary>
        /// Writes texts.bin: a table of 4 bytes per text, then all texts in ISO-8859-1, each ending
        /// in a NUL byte. A table entry holds the text's offset from the start of the file in three
        /// bytes, low byte first, and its length including the NUL.
        /// </summary>
        public void WriteTextBinary(RoomControllerPath path)
        {
            byte[] fos = new byte[4];

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
			Encoding isolatin1 = Encoding.GetEncoding("iso-8859-1");
            using (FileStream stream = File.Open(path.Output + "texts.bin", FileMode.Create)) {

                BinaryWriter writer = new BinaryWriter(stream);
                List<string> texts = new List<string>();
                using (StreamReader reader = new StreamReader(path.Texts + "Texts.xml")) {
                    doc.Load(reader);
                    XmlNodeList textNodeList = doc.SelectNodes("Texts/Text");
                    foreach (XmlNode text in textNodeList) {
                        texts.Add(text.Attributes["value"].Value + '\0');
                    }
                    // The first text starts right after the table. With "Hi" and "Yes" the table
                    // is 8 bytes, so the entries are offset 8 length 3 and offset 11 length 4.
                    int offset = texts.Count * 4;
                    for (int i = 0; i < texts.Count; i++) {
                        fos[2] = (byte)(offset >> 16);
                        fos[1] = (byte)((offset & UInt16.MaxValue) >> 8);
                        fos[0] = (byte)(offset & 0xFF);
                        // The length counts characters, which equals bytes here because ISO-8859-1
                        // encodes one byte per character.
                        fos[3] = (byte) texts[i].Length;
                        writer.Write(fos);
                        offset += texts[i].Length;
                    }
                    foreach (string s in texts) {
                        writer.Write(isolatin1.GetBytes(s));
                    }
                }
                this.BinFilePacker.Add(BinFileType.Text, stream);
            }
        }

        /// <summary>
        /// Writes pictures.bin: a 10-byte header entry per picture (4-byte data offset, 4-byte
        /// compressed length, bitmap type, zero byte), then the compressed data in the same order.
        /// Offsets and lengths use three bytes low byte first; the fourth byte stays 0.
        /// </summary>
        public void WriteIconBinary(RoomControllerPath path) {

            using (FileStream stream = File.Open(path.Output + "pictures.bin", FileMode.Create)) {
                BinaryWriter writer = new BinaryWriter(stream);
                // The first picture's data starts right after the header: with 3 pictures the
                // header is 30 bytes, so if the first compresses to 100 bytes the offsets run 30,
                // 130 and so on.
                int headerSizePerBlock = this.m_data.Values.Count * 10; // 10 = size of one entry in the lsit

                byte[] address = new byte[4];
                int length = 0;
                byte bitmapType = 0xff;
                List<byte[]> compressedPictures = new List<byte[]>(m_data.Count);
                int j = 0;
                foreach (byte[] data in this.m_data.Values)
                {
                    byte[] compressedData = null;
                    address[2] = (byte)(headerSizePerBlock >> 16);
                    address[1] = (byte)((headerSizePerBlock & UInt16.MaxValue) >> 8);
                    address[0] = (byte)(headerSizePerBlock & 0xFF);

                    writer.Write(address);
                    try {
                        // Compress also returns the bitmap type byte that goes into this picture's
                        // header entry.
                        compressedData = this.mCompressor.Compress(data, out bitmapType);
                    }
                    catch (Exception e) {
                        _log.LogByLine(TraceLevel.Error, @"RCEdit.Plugin\Ets.Plugin.Helper\IconConverter\IconConverterForm.cs", 731, "Error compressing Image[{0}] -> {1}", j, e.Message);
                        continue;
                    }
                    compressedPictures.Add(compressedData);
                    _log.LogByLine(TraceLevel.Info, @"RCEdit.Plugin\Ets.Plugin.Helper\IconConverter\IconConverterForm.cs", 737, "Compressed Image[{0}] from [{1}] to [{2}]Bytes", j, data.Length, compressedData.Length);
                    length = compressedData.Length;
                    address[2] = (byte)(length >> 16);
                    address[1] = (byte)((length & UInt16.MaxValue) >> 8);
                    address[0] = (byte)(length & 0xFF);
                    writer.Write(address);
                    writer.Write(bitmapType);

                    writer.Write((byte)0);
                    headerSizePerBlock += compressedData.Length;
                    j++;
                }
                // Compressed data is written only after the whole header, in the order of
                // compressedPictures.
                foreach (byte[] pic in compressedPictures) {
                    writer.Write(pic);
                }
                this.BinFilePacker.Add(BinFileType.Bitmaps, stream);
            }
        }

        /// <summary>
        /// Reads a 24-bit BMP with bottom-up rows and stores it as 16-bit RGB565 pixels, two bytes
        /// each, in m_data under the given id. The first 26 bytes supply the pixel data offset
        /// (bytes 10 to 13) and the image size.
        /// </summary>
        private void ProcessPicture(string fileName, int id, RoomControllerPath path) {
            using (BinaryReader br = new BinaryReader(File.Open(path.Bitmaps + fileName, FileMode.Open))) {
                byte[] header = new byte[26];
                if (br.Read(header, 0, 26) != 26) {
                    throw new ApplicationException("Cant read header in file: " + fileName);
                }
                int width = ((header[21] << 4) | (header[20] << 16) | (header[19] << 8) | (header[18]));
                int height = ((header[25] << 4) | (header[24] << 16) | (header[23] << 8) | (header[22]));

                // Both this and m_data.Add throw if the mapping file lists an id twice.
                mPictureSizes.Add(id, new int[] { width, height });

                // Rows in the file are padded to 4 bytes, and at 3 bytes per pixel width % 4 is
                // exactly that padding: width 5 gives 15 data bytes plus 1.
                int pad = width % 4;
                int picOffset = (header[13] << 24) + (header[12] << 16) + (header[11] << 8) + header[10];
                byte[] uncompressedPictureLine = new byte[width * 3 + pad];
                byte[] imageBuffer = new byte[width * height * 2];
                // Reads past the rest of the header, up to the pixel data.
                br.ReadBytes(picOffset - 26);
                // Rows are read bottom to top and pixels right to left while the buffer fills from
                // its end, so the result runs top row first, left to right, with each pixel's low
                // byte before its high byte.
                int pointer = height * width * 2 - 1;
                for (int y = 0; y < height; y++) {
                    int res = 0;
                    res = br.Read(uncompressedPictureLine, 0, width * 3 + pad);
                    for (int x = width * 3 - 3; x >= 0; x -= 3) {
                        // File pixels are stored blue, green, red; the top 5 bits of red, 6 of
                        // green and 5 of blue form the 16-bit value, e.g. white gives 0xFFFF and
                        // pure red 0xF800.
                        int pixel = ((uncompressedPictureLine[x + 2] & 0xF8) << 8) | (((uncompressedPictureLine[x + 1] & 0xFC) << 3) + ((uncompressedPictureLine[x] & 0xF8) >> 3));
                        imageBuffer[pointer--] = (byte)(pixel >> 8);
                        imageBuffer[pointer--] = (byte)(pixel & 0xFF);
                    }
                }

                this.m_data.Add(id, imageBuffer);
            }
        }

        /// <summary>
        /// RoomControllers.xml is opened by relative path, so it is looked up in the current
        /// working directory; each RoomController element becomes one RoomControllerPath.
        /// </summary>
        private List<RoomControllerPath> GetRCPathes() {
            List<RoomControllerPath> pathes = new List<RoomControllerPath>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (StreamReader reader = new StreamReader("RoomControllers.xml")) {
                doc.Load(reader);
                XmlNodeList roomControllerList = doc.SelectNodes("/RoomControllers/RoomController");
                foreach (XmlNode node in roomControllerList) {
                    pathes.Add(new RoomControllerPath(node));
                }
            }
            return pathes;
        }

        /// <summary>
        /// Generates the full set of binaries for each controller listed in RoomControllers.xml.
        /// </summary>
        private void button1_Click(object sender, EventArgs e) {
            var rcPathes = GetRCPathes();
            foreach (var p in rcPathes) {
                // The shared tables are cleared per controller, since their id-keyed Add calls
                // would otherwise throw on the second controller's pictures and communication
                // objects.
                this.m_data.Clear();
                this.mPictureSizes.Clear();
                this.testCompressed.Clear();
                this.mCommunicationObjects.Clear();
                Directory.CreateDirectory(p.Output);
                // Pictures must be loaded into m_data before WriteIconBinary reads them.
                ProcessPictures(p);
                WriteIconBinary(p);
                
                // Communication objects are loaded before the menu because dimmer menu items store
                // RAM offsets into them, and WriteCommunicationObjectsBinary and WriteSzenarios
                // read that table afterwards.
                ProcessCommunicationObjectsBinary(p);
                
                WriteMenuBinary(p);
                WriteTextBinary(p);
                WriteCommunicationObjectsBinary(p);
                WriteSzenarios(p);
                WriteGlobalData(p);
                WriteWirelessChannelsBinary(p);
                WriteTimingBinary(p);
                WriteAlarmsBinary(p);

                this.BinFilePacker.AddFromDir(p.Output);
                this.BinFilePacker.PackToFile(Path.Combine(p.Output, "rcconfig.bin"));
            }
        }

        /// <summary>
        /// Loads every Picture element of PictureMapping.xml, reading the bitmap named by its name
        /// attribute and storing it under its numeric id.
        /// </summary>
        public void ProcessPictures(RoomControllerPath path)  {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (StreamReader reader = new StreamReader(path.PictureMapping + "PictureMapping.xml")) {
                doc.Load(reader);
                XmlNodeList pictureList = doc.SelectNodes("/Pictures/Picture");

                foreach (XmlNode node in pictureList) {
                    ProcessPicture(node.Attributes["name"].Value, Int32.Parse(node.Attributes["id"].Value), path);
                }
            }
        }

        /// <summary>
        /// Writes comobj.bin from the CommunicationObjectsDef.xml resource rather than the
        /// controller's own file: a two-byte count and a two-byte flash offset, then 4 bytes per
        /// object (MaxLength, flags, RAM offset high and low).
        /// </summary>
        public void WriteCommunicationObjectsBinary(RoomControllerPath path) {
            int id = 0;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (FileStream stream = File.Open(path.Output + "comobj.bin", FileMode.Create)) {
                BinaryWriter writer = new BinaryWriter(stream);
                // The resource is loaded through a WPF pack URI from an assembly resource; a null
                // or empty stream leads to the ArgumentException at the end, leaving comobj.bin
                // empty.
                var streamInfo = System.Windows.Application.GetResourceStream(new Uri("/CTEdit2;component/CommunicationObjectsDef.xml", UriKind.RelativeOrAbsolute));
                if (streamInfo != null && streamInfo.Stream != null && streamInfo.Stream.Length > 0) {
                    using (StreamReader reader = new StreamReader(streamInfo.Stream)) {
                        doc.Load(reader);
                        var comObjects = doc.SelectSingleNode("CommunicationObjects");
                        bool isEmulateAll = bool.Parse(comObjects.Attributes["EmulateAll"].Value);
                        XmlNodeList comobjectList = doc.SelectNodes("/CommunicationObjects/CommunicationObject");

                        // Bytes are split by hand here, so this file is high byte first, unlike
                        // the BinaryWriter values elsewhere.
                        writer.Write((byte) (comobjectList.Count >> 8));
                        writer.Write((byte) (comobjectList.Count));
                        UInt16 flashOffset = 0;

                        /* calculate the flashOffset to the first entry in the given RAM ComObject table */
                        foreach (XmlNode comobj in comobjectList) {
                            // Each MaxLength is rounded up to an even number before summing, e.g.
                            // lengths 1, 2 and 3 give 2 + 2 + 4 = 8.
                            flashOffset += UInt16.Parse(comobj.Attributes["MaxLength"].Value);
                            if (UInt16.Parse(comobj.Attributes["MaxLength"].Value)%2 == 1)
                                flashOffset++;
                        }

                        writer.Write((byte) (flashOffset >> 8));
                        writer.Write((byte) (flashOffset));
                        id = 0;

                        // Definitions are matched with mCommunicationObjects by position, so the
                        // controller file must define at least as many objects in the same order;
                        // the RAM offset is read even when EmulateAll replaces the flags with
                        // 0xFF.
                        foreach (XmlNode node in comobjectList) {
                            writer.Write(ParseByte(node, "MaxLength"));
                            if (isEmulateAll) {
                                writer.Write((byte)0xFF);
                            }
                            else {
                                writer.Write(this.mCommunicationObjects[id].Flags);
                            }
                            writer.Write((byte)(this.mCommunicationObjects[id].RamData >> 8));
                            writer.Write((byte)(this.mCommunicationObjects[id].RamData & 0xff));
                            ++id;
                        }
                    }
                }
                else {
                    throw new ArgumentException("Resource: 'RCEdit;component/CommunicationObjectsDef.xml'* not found");
                }
                this.BinFilePacker.Add(BinFileType.ComObjects, stream);
            }
        }

        /// <summary>
        /// Fills mCommunicationObjects from the controller's CommunicationObjects.xml with length,
        /// type and a flags byte, keyed by position from 0. Length, Type and IsEmulated must be
        /// present; a second call without clearing the table throws on the duplicate keys.
        /// </summary>
        public void ProcessCommunicationObjectsBinary(RoomControllerPath path) {
            int id = 0;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (StreamReader reader = new StreamReader(path.ComObjs + "CommunicationObjects.xml"))
            {
                doc.Load(reader);
                XmlNodeList comobjectList = doc.SelectNodes("/CommunicationObjects/CommunicationObject");
                foreach (XmlNode node in comobjectList)
                {
                    ComObjectFlags flags = ComObjectFlags.Default;
                    if (bool.Parse(node.Attributes["IsEmulated"].Value)) flags |= ComObjectFlags.IsEmulated;
                    // IsSwitchReadComObj is optional: a missing attribute leaves the flag unset,
                    // and an unparsable value is swallowed by the empty catch with the same
                    // result.
                    try
                    {
                        var attIsLinkKO = node.Attributes["IsSwitchReadComObj"];
                        if (attIsLinkKO != null && bool.Parse(attIsLinkKO.Value)) flags |= ComObjectFlags.IsSwitchReadComObj;
                    }
                    catch
                    {
                    }
                    this.mCommunicationObjects.Add(id++, new CommunicationObject(byte.Parse(node.Attributes["Length"].Value), node.Attributes["Type"].Value, (byte)flags));
                }
            }
        }

        /// <summary>
        /// Writes config.bin: per MenuItemCollection a 4-byte header, then per MenuItem a 46-byte
        /// fixed part and a 32-byte variable part. The variable part holds control-type data,
        /// function data and RCPn parameters, with the rest padded. Dimmer items also set RamData
        /// on communication objects, so this must run before WriteCommunicationObjectsBinary.
        /// </summary>
        public void WriteMenuBinary(RoomControllerPath path) {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            UInt16 bitmapOffset = 0;
            

            // Bitmap offset per dimmer channel, so all dimmer items on one channel share the
            // offset given to the first.
            Dictionary<byte, UInt16> baseChannelOffsets = new Dictionary<byte, UInt16>();
            using (FileStream stream = File.Open(path.Output + "config.bin", FileMode.Create)) {
                BinaryWriter writer = new BinaryWriter(stream);
                using (StreamReader reader = new StreamReader(path.Menues))
                {
                    doc.Load(reader);
                    XmlNodeList menuCollectionList = doc.SelectNodes("/MenuStructure/MenuItemCollection");
                    foreach (XmlNode menuCollection in menuCollectionList)
                    {
                        // Collection header: Count, LayerID and ClearScreen with 0 for missing
                        // values, plus a zero byte. Count comes from the attribute, not from the
                        // number of MenuItem elements.
                        writer.Write(ParseByte(menuCollection, "Count", 0x00));
                        writer.Write(ParseByte(menuCollection, "LayerID", 0x00));
                        byte clearScreen = ParseByte(menuCollection, "ClearScreen", 0x00);
                        writer.Write(clearScreen);
                        writer.Write((byte)0x00);

                        // fillSize tracks how much of the 32-byte variable part is still free and
                        // is reset for every item.
                        byte fillSize = 32;
                        XmlNodeList menuItemList = menuCollection.SelectNodes("MenuItem");
                        foreach (XmlNode node in menuItemList) {
                            // Fixed part: nine UInt16 text, icon and position fields, FontID,
                            // FunctionClickedLongID, Width, Height, four progress UInt16s, six
                            // control bytes, a 4-byte FunctionParam, AccessLevel (default 1),
                            // ChannelID, a BitmapBaseOffset flag and an alignment byte, 46 bytes
                            // in all. Missing numbers become 0xFF, 0xFFFF or Int32.MaxValue.
                            writer.Write(ParseUInt16(node, "TextID"));
                            writer.Write(ParseUInt16(node, "IconID"));
                            writer.Write(ParseUInt16(node, "IconClickedID"));
                            writer.Write(ParseUInt16(node, "IconClickedLongID"));
                            writer.Write(ParseUInt16(node, "IconDisabledID"));
                            writer.Write(ParseUInt16(node, "X"));
                            writer.Write(ParseUInt16(node, "Y"));
                            writer.Write(ParseUInt16(node, "XT"));
                            writer.Write(ParseUInt16(node, "YT"));
                            writer.Write(ParseByte(node, "FontID"));
                            writer.Write(ParseByte(node, "FunctionClickedLongID"));
                            writer.Write(ParseUInt16(node, "Width"));
                            writer.Write(ParseUInt16(node, "Height"));
							writer.Write(ParseUInt16(node, "ProgressX",65535));
							writer.Write(ParseUInt16(node, "ProgressY"));
							writer.Write(ParseUInt16(node, "ProgressWidth"));
							writer.Write(ParseUInt16(node, "ProgressHeight"));
                            writer.Write(ParseByte(node, "FunctionID"));
                            writer.Write(ParseByte(node, "ControlType"));
                            writer.Write(ParseByte(node, "ControlStatus"));
                            writer.Write(ParseByte(node, "WriteComObj"));
                            writer.Write(ParseByte(node, "ReadComObj"));
                            writer.Write(ParseByte(node, "ValueUpdate"));
                            writer.Write(ParseInt32(node, "FunctionParam"));
                            writer.Write(ParseByte(node, "AccessLevel", 1));
                            writer.Write(ParseByte(node, "ChannelID"));
                            byte channelId = ParseByte(node, "ChannelID");
                            // BitmapBaseOffset is a boolean written as 1 or 0; missing or
                            // unparsable counts as false.
                            writer.Write(Convert.ToByte(ParseBoolean(node, "BitmapBaseOffset", false)));
                            writer.Write((byte)0x00);// alignByte

                            fillSize = 32;


                            // ControlType is parsed directly and must be present; this switch and
                            // the FunctionID switch below can both add data for the same item.
                            switch ((ControlType)(Int32.Parse(node.Attributes["ControlType"].Value))) {
                                case ControlType.ListControl:
                                    // List controls take the next value of bitmapOffset, which
                                    // dimmer items below also draw from: a list control first gets
                                    // 0, and a dimmer on a new channel then gets 1 and moves the
                                    // counter to 3.
                                    writer.Write(bitmapOffset);
                                    bitmapOffset++;
                                    writer.Write(ParseUInt16(node, "ItemIconId1"));
                                    writer.Write(ParseUInt16(node, "ItemIconId2"));
                                    writer.Write(ParseUInt16(node, "ItemIconId3"));
                                    writer.Write(ParseUInt16(node, "ItemIconId4"));
                                    writer.Write(ParseUInt16(node, "ItemIconId5"));
                                    writer.Write(ParseUInt16(node, "ItemIconId6"));
                                    writer.Write(ParseUInt16(node, "ItemIconId7"));
                                    writer.Write(ParseUInt16(node, "ItemIconId8"));
                                    fillSize -= 18;
                                    break;
                                case ControlType.PictureTextList:
                                    writer.Write(ParseByte(node, "Count"));
                                    writer.Write((byte)0x00);
                                    fillSize -= 2;
                                    break;
                            }

                            // FunctionID is read again as an int, so a missing attribute gives
                            // Int32.MaxValue and matches no case.
                            switch ((FunctionIDs)(ParseInt(node, "FunctionID"))) {
                                case FunctionIDs.ControlHeater:
                                    // Heater and comfort-extension items write min, max and step
                                    // as 4-byte floats plus the decimals byte and a zero byte, 14
                                    // bytes in all.
                                    writer.Write(ParseFloat(node, "MinValue", 0));
                                    writer.Write(ParseFloat(node, "MaxValue", 0));
                                    writer.Write(ParseFloat(node, "Intervall", 0));
                                    writer.Write(ParseByte(node, "Nachkomma"));
                                    writer.Write((byte)0x00);
                                    fillSize -= 14;
                                    break;
                                case FunctionIDs.SetComfortExtension:
                                    writer.Write(ParseFloat(node, "MinValue", 0));
                                    writer.Write(ParseFloat(node, "MaxValue", 0));
                                    writer.Write(ParseFloat(node, "Intervall", 0));
                                    writer.Write(ParseByte(node, "Nachkomma"));
                                    writer.Write((byte)0x00);
                                    fillSize -= 14;
                                    break;
                                case FunctionIDs.SaveSzenario:
                                case FunctionIDs.WriteSzenarioToBus:
                                    // Scene functions write nothing extra when ChannelID is below
                                    // 255; a missing ChannelID defaults to 255 and so continues.
                                    if (ParseByte(node, "ChannelID") < 255) break;
                                    // Control type 6 skips the 18 bytes of 0xFF. Otherwise those
                                    // leave 14 of the 32 bytes, so in Current more than 14 scene
                                    // IDs (without RCPn data) make fillSize wrap and trip the
                                    // check further down.
                                    if (Int32.Parse(node.Attributes["ControlType"].Value) != 6) {
                                        writer.Write((UInt64)0xFFFFFFFFFFFFFFFF);
                                        writer.Write((UInt64)0xFFFFFFFFFFFFFFFF);
                                        writer.Write((UInt16)0xFFFF);
                                        fillSize -= 18;

                                    }
                                    // SzeneID0, SzeneID1 … are read until the first missing one.
                                    // In Valavier the remaining slots up to 16 are filled with
                                    // 0xFF here and all 16 are subtracted below; in Current only
                                    // the written IDs are subtracted and the final padding covers
                                    // the rest.
                                    for (int i = 0; i < _MaxEntriesForSzene; i++) {
                                        string attr = "SzeneID" + i;
                                        if (node.Attributes.GetNamedItem(attr) != null) {
                                            writer.Write(ParseByte(node, attr));
                                            if (Version != global::IconConverter.Version.Valavier) {
                                                fillSize -= 1;
                                            }
                                        }
                                        else {
                                            if (Version == global::IconConverter.Version.Valavier) {
                                                for (int c = i; c < _MaxEntriesForSzene; c++) {
                                                    writer.Write((byte)0xFF);
                                                }
                                            }
                                            break;
                                        }
                                    }
                                    if(Version == global::IconConverter.Version.Valavier) {
                                        fillSize -= _MaxEntriesForSzene;
                                    }
                                    break;
                                case FunctionIDs.ControllDimmer:
                                    UInt16 offset;
                                    // The first dimmer item of a channel writes the current
                                    // bitmapOffset, records it and advances the counter by 2;
                                    // later items on that channel write the recorded value.
                                    if (!baseChannelOffsets.TryGetValue(channelId, out offset)) {
                                        writer.Write(bitmapOffset);
                                        baseChannelOffsets.Add(channelId, bitmapOffset);
                                        offset = bitmapOffset;
                                        bitmapOffset += 2;
                                    }
                                    else {
                                        writer.Write(offset);
                                    }
                                    // The offset becomes RamData of the objects named by
                                    // ReadComObj and ReadSwitch, which must both be present and
                                    // exist in mCommunicationObjects;
                                    // WriteCommunicationObjectsBinary writes it out later.
                                    mCommunicationObjects[Byte.Parse(node.Attributes["ReadComObj"].Value)].RamData = offset;
                                    mCommunicationObjects[Byte.Parse(node.Attributes["ReadSwitch"].Value)].RamData = offset;

                                    writer.Write(ParseByte(node, "WriteSwitch"));
                                    writer.Write(ParseByte(node, "ReadSwitch"));
                                    writer.Write((byte)(ParseBoolean(node, "OnSwitchUseLastValue", true) ? 0xFF : 0x00));
                                    writer.Write(ParseByte(node, "ConstantSwitchValue"));
                                    fillSize -= 6;
                                    break;
                                case FunctionIDs.Weather:
                                    writer.Write(ParseByte(node, "Day"));
                                    writer.Write(ParseByte(node, "TimeOfDay"));
                                    writer.Write(ParseUInt16(node, "NumberOfIconsInIconList"));
                                    fillSize -= 4;
                                    break;
                            }

                            /* write propritary data */
                            byte charsWritten = WriteRCParameters(node, writer);

                            // WriteRCParameters appends the RCPn values and returns their byte
                            // count, which also comes out of the variable part.
                            fillSize -= charsWritten;

                            // fillSize is a byte, so using more than 32 bytes wraps it to a value
                            // above 32; this check turns that into an exception after the item's
                            // bytes have been written.
                            if (fillSize > 32) {
                                throw new ApplicationException("Rest<0! Internal IconConverter Error");
                            }
                            // Items with FunctionID 3 are padded with zeros, all others with 0xFF.
                            if (ParseInt(node, "FunctionID") == 3) {
                                for (int i = 0; i < fillSize; i++) {
                                    writer.Write((byte)0);
                                }
                            }
                            else {
                                for (int i = 0; i < fillSize; i++) {
                                    writer.Write((byte)0xFF);
                                }
                            }
                        }
                    }
                }
                this.BinFilePacker.Add(BinFileType.Menu, stream);
            }
        }

        /// <summary>
        /// Reads an optional UInt16 attribute; missing or unparsable values give 0xFFFF.
        /// </summary>
        private UInt16 ParseUInt16(XmlNode menuItem, string attr) {
            return ParseUInt16(menuItem, attr, UInt16.MaxValue);
        }

        private UInt16 ParseUInt16(XmlNode menuItem, string attr, UInt16 def) {
            UInt16 ret = def;
            XmlNode node = null;
            if ((node = menuItem.Attributes.GetNamedItem(attr)) != null) {
                // TryParse sets ret to 0 when it fails, so the default has to be restored; an
                // out-of-range value such as 70000 also gives the default.
                if (UInt16.TryParse(node.Value, out ret) == false) ret = def;
            }
            return ret;
        }

        /// <summary>
        /// Reads an optional byte attribute; missing or unparsable values, including anything above
        /// 255, give 0xFF.
        /// </summary>
        private byte ParseByte(XmlNode menuItem, string attr) {
            return ParseByte(menuItem, attr, Byte.MaxValue);
        }

        private byte ParseByte(XmlNode menuItem, string attr, byte def) {
            byte ret = def;
            XmlNode node = null;
            if ((node = menuItem.Attributes.GetNamedItem(attr)) != null) {
                if (byte.TryParse(node.Value, out ret) == false) ret = def;
            }
            return ret;
        }

        /// <summary>
        /// A missing attribute or anything other than true or false, in any letter case, gives
        /// false.
        /// </summary>
        private bool ParseBoolean(XmlNode menuItem, string attr) {
            return ParseBoolean(menuItem, attr, false);
        }

        private bool ParseBoolean(XmlNode menuItem, string attr, bool def) {
            bool ret = def;
            XmlNode node = null;
            if ((node = menuItem.Attributes.GetNamedItem(attr)) != null) {
                if (Boolean.TryParse(node.Value, out ret) == false) ret = def;
            }
            return ret;
        }

        /// <summary>
        /// Missing or unparsable values give Int32.MaxValue.
        /// </summary>
        private int ParseInt32(XmlNode menuItem, string attr) {
            return ParseInt32(menuItem, attr, Int32.MaxValue);
        }

        private int ParseInt32(XmlNode menuItem, string attr, int def) {
            int ret = def;
            XmlNode node = null;
            if ((node = menuItem.Attributes.GetNamedItem(attr)) != null) {
                if (Int32.TryParse(node.Value, out ret) == false) ret = def;
            }
            return ret;
        }

        /// <summary>
        /// Same rules as ParseInt32; WriteMenuBinary uses it to read FunctionID.
        /// </summary>
        private int ParseInt(XmlNode menuItem, string attr) {
            return ParseInt(menuItem, attr, Int32.MaxValue);
        }

        private int ParseInt(XmlNode menuItem, string attr, int def) {
            int ret = def;
            XmlNode node = null;
            if ((node = menuItem.Attributes.GetNamedItem(attr)) != null) {
                if (Int32.TryParse(node.Value, out ret) == false) ret = def;
            }
            return ret;
        }

        /// <summary>
        /// Missing or unparsable values give float.MaxValue; WriteMenuBinary passes 0 instead.
        /// </summary>
        private float ParseFloat(XmlNode menuItem, string attr) {
            return ParseFloat(menuItem, attr, float.MaxValue);
        }

        private float ParseFloat(XmlNode menuItem, string attr, float def) {
            float ret = def;
            XmlNode node = null;
            if ((node = menuItem.Attributes.GetNamedItem(attr)) != null) {
                // Parses with the invariant culture, as Write2ByteFloat and Write4ByteFloat do.
                if (float.TryParse(node.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ret) == false) ret = def;
            }
            return ret;
        }

        /// <summary>
        /// Writes attributes RCP0, RCP1 … in order until the first missing index, at most 255 of
        /// them, and returns the total bytes written. Each value has the form "x|length|value" with
        /// an optional "|basetype"; anything with fewer than three fields throws FormatException.
        /// </summary>
        private byte WriteRCParameters(XmlNode menuItem, BinaryWriter writer) {
            byte numOfCharsWritten = 0;

            for (int i = 0; i < byte.MaxValue; i++) {
                XmlNode node = null;
                if ((node = menuItem.Attributes.GetNamedItem(string.Format(@"RCP{0}", i))) == null)
                    break;

                uint length;
                string strValue;
                uint basetype;
                if (TryFindParameterInfo(node.Value, out length, out strValue, out basetype)) {
                    numOfCharsWritten += WriteRCParamterToBin(writer, length, strValue, basetype);
                    continue;
                }
                throw new FormatException("Invalid format of RCPn attributes");
            }
            return numOfCharsWritten;
        }

        /// <summary>
        /// Maps a MainDataType to a byte length and base type number for WriteRCParamterToBin: 1
        /// byte for bit, character and 8-bit types, 2 or 4 for the wider ones, with 1 for unsigned,
        /// 2 for signed and 6 or 7 for floats. Types without a fixed binary form, and any unlisted
        /// value, throw ApplicationException.
        /// </summary>
        private byte WriteValueToBin(BinaryWriter writer, string strValue, MainDataType mainType) {
            byte numberOfCharsWritten;
            try {
                switch (mainType) {
                    case MainDataType.dataType_1_bit:
                    case MainDataType.dataType_1_bit_controlled:
                    case MainDataType.dataType_3_bit_controlled:
                    case MainDataType.dataType_Character:
                    case MainDataType.dataType_8_bit_unsigned:
                        numberOfCharsWritten = WriteRCParamterToBin(writer, 1, strValue, 1);
                        return numberOfCharsWritten;
                    case MainDataType.dataType_2_byte_float:
                        numberOfCharsWritten = WriteRCParamterToBin(writer, 2, strValue, 6);
                        return numberOfCharsWritten;
                    case MainDataType.dataType_2_byte_signed:
                        numberOfCharsWritten = WriteRCParamterToBin(writer, 2, strValue, 2);
                        return numberOfCharsWritten;
                    case MainDataType.dataType_2_byte_unsigned:
                        numberOfCharsWritten = WriteRCParamterToBin(writer, 2, strValue, 1);
                        return numberOfCharsWritten;
                    case MainDataType.dataType_4_byte_float:
                        numberOfCharsWritten = WriteRCParamterToBin(writer, 4, strValue, 7);
                        return numberOfCharsWritten;
                    case MainDataType.dataType_4_byte_signed:
                        numberOfCharsWritten = WriteRCParamterToBin(writer, 4, strValue, 2);
                        return numberOfCharsWritten;
                    case MainDataType.dataType_4_byte_unsigned:
                        numberOfCharsWritten = WriteRCParamterToBin(writer, 4, strValue, 1);
                        return numberOfCharsWritten;
                    case MainDataType.dataType_8_bit_signed:
                        numberOfCharsWritten = WriteRCParamterToBin(writer, 1, strValue, 2);
                        return numberOfCharsWritten;
                    case MainDataType.dataType_not_set:
                    case MainDataType.dataType_Time:
                    case MainDataType.dataType_Date:
                    case MainDataType.dataType_Character_string:
                    case MainDataType.dataType_Byte_array:
                        throw new ApplicationException("Datatype: " + mainType.ToString() + " not supported");
                }
                throw new ApplicationException("Unknown Datatype: " + mainType);
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        /// <summary>
        /// Encodes a scene or timer value by ConversionType and returns the bytes written.
        /// Percentages are scaled from 0–100 to 0–255, character strings take at least 14 bytes,
        /// and not_set, Byte_array and unlisted types write nothing and return 0, leaving the whole
        /// slot to the caller's padding.
        /// </summary>
        private byte WriteComObjectValueToBin(BinaryWriter writer, string strValue, ConversionType conversionType) {
            byte numberOfCharsWritten = 0;
            switch (conversionType) {
                case ConversionType.dataType_1_bit:
                    numberOfCharsWritten += WriteBoolean(writer, 1, strValue);
                    break;
                case ConversionType.dataType_8_bit_percentage:
                    numberOfCharsWritten += WritePercentageBase255(writer, 1, strValue);
                    break;
                case ConversionType.dataType_8_bit_unsigned:
                    numberOfCharsWritten += WriteNumericUnsigned(writer, 1, strValue);
                    break;
                case ConversionType.dataType_8_bit_signed:
                    numberOfCharsWritten += WriteNumericSigned(writer, 1, strValue);
                    break;
                case ConversionType.dataType_2_byte_unsigned:
                    numberOfCharsWritten += WriteNumericUnsigned(writer, 2, strValue);
                    break;
                case ConversionType.dataType_2_byte_signed:
                    numberOfCharsWritten += WriteNumericSigned(writer, 2, strValue);
                    break;
                case ConversionType.dataType_2_byte_float:
                    numberOfCharsWritten += Write2ByteFloat(writer, 2, strValue);
                    break;
                case ConversionType.dataType_4_byte_unsigned:
                    numberOfCharsWritten += WriteNumericUnsigned(writer, 4, strValue);
                    break;
                case ConversionType.dataType_4_byte_signed:
                    numberOfCharsWritten += WriteNumericSigned(writer, 4, strValue);
                    break;
                case ConversionType.dataType_4_byte_float:
                    numberOfCharsWritten += Write4ByteFloat(writer, 4, strValue);
                    break;
                case ConversionType.dataType_Character:
                    numberOfCharsWritten += WriteString(writer, 1, strValue);
                    break;
                case ConversionType.dataType_Character_string:
                    numberOfCharsWritten += WriteString(writer, 14, strValue);
                    break;
                case ConversionType.dataType_not_set:
                    break;
                case ConversionType.dataType_Byte_array:
                    break;
            }
            return numberOfCharsWritten;
        }

        /// <summary>
        /// Encodes one RCPn value. A recognised base type picks the writer directly, with both enum
        /// types written as unsigned; an unknown one throws. Otherwise the sign comes from a
        /// leading minus and the length picks the integer width, with lengths above 4 written as
        /// strings and 0 or 3 rejected.
        /// </summary>
        private byte WriteRCParamterToBin(BinaryWriter writer, uint length, string strValue, uint baseType) {
            byte numberOfCharsWritten = 0;
            ParameterBaseType pbt = (ParameterBaseType)baseType;

            bool isSigned = false;

            if (pbt != ParameterBaseType.BTNone) {
                isSigned = pbt == ParameterBaseType.BTSigned;
                switch (pbt) {
                    case ParameterBaseType.BTUnsigned:
                        numberOfCharsWritten += WriteNumericUnsigned(writer, length, strValue);
                        return numberOfCharsWritten;
                    case ParameterBaseType.BTSigned:
                        numberOfCharsWritten += WriteNumericSigned(writer, length, strValue);
                        return numberOfCharsWritten;
                    case ParameterBaseType.BTString:
                        numberOfCharsWritten += WriteString(writer, length, strValue);
                        return numberOfCharsWritten;
                    case ParameterBaseType.BTEnum:
                        numberOfCharsWritten += WriteNumericUnsigned(writer, length, strValue);
                        return numberOfCharsWritten;
                    case ParameterBaseType.BTLongEnum:
                        numberOfCharsWritten += WriteNumericUnsigned(writer, length, strValue);
                        return numberOfCharsWritten;
                    case ParameterBaseType.BT2ByteFloat:
                        numberOfCharsWritten += Write2ByteFloat(writer, length, strValue);
                        return numberOfCharsWritten;
                    case ParameterBaseType.BT4ByteFloat:
                        numberOfCharsWritten += Write4ByteFloat(writer, length, strValue);
                        return numberOfCharsWritten;
                }
                throw new ArgumentException("Unknown parameter base type detected");
            }


            // Without a base type, "-5" with length 2 is written as short -5, bytes FB FF; these
            // parses use the current culture, unlike the typed writers.
            isSigned = strValue.Trim().StartsWith("-");

            try {
                switch (length) {
                    case 1u:
                        if (isSigned) {
                            writer.Write(sbyte.Parse(strValue));
                            numberOfCharsWritten += 1;
                            return numberOfCharsWritten;
                        }
                        writer.Write(byte.Parse(strValue));
                        numberOfCharsWritten += 1;
                        return numberOfCharsWritten;

                    case 2u:
                        if (isSigned) {
                            writer.Write(short.Parse(strValue));
                            numberOfCharsWritten += 2;
                            return numberOfCharsWritten;
                        }
                        writer.Write(ushort.Parse(strValue));
                        numberOfCharsWritten += 2;
                        return numberOfCharsWritten;

                    case 4u:
                        if (isSigned) {
                            writer.Write(int.Parse(strValue));
                            numberOfCharsWritten += 4;
                            return numberOfCharsWritten;
                        }
                        writer.Write(uint.Parse(strValue));
                        numberOfCharsWritten += 4;
                        return numberOfCharsWritten;
                }
                if (length > 4u) {
                    numberOfCharsWritten += WriteString(writer, length, strValue);
                    return numberOfCharsWritten;
                }
                throw new ArgumentException("Unknown length value detected");
            }
            catch (OverflowException ex) {
                throw ex;
            }
        }

        /// <summary>
        /// Parses with the invariant culture and writes 1, 2 or 4 bytes low byte first; any other
        /// length, and any parse or range error, ends in the same "unable to parse"
        /// ArgumentException from the catch.
        /// </summary>
        private byte WriteNumericUnsigned(BinaryWriter writer, uint length, string strValue) {
            byte numberOfCharsWritten = 0;

            try {
                switch (length) {
                    case 1u:
                        writer.Write(byte.Parse(strValue, CultureInfo.InvariantCulture));
                        numberOfCharsWritten += 1;
                        return numberOfCharsWritten;
                    case 2u:
                        writer.Write(ushort.Parse(strValue, CultureInfo.InvariantCulture));
                        numberOfCharsWritten += 2;
                        return numberOfCharsWritten;
                    case 4u:
                        // Only the 4-byte case uses NumberStyles.Any, so it also accepts forms
                        // like "1,000" that the shorter cases reject.
                        writer.Write(uint.Parse(strValue, NumberStyles.Any, CultureInfo.InvariantCulture));
                        numberOfCharsWritten += 4;
                        return numberOfCharsWritten;
                }
                throw new ArgumentException("parameter length exceeds max length og 4 bytes");
            }
            catch (Exception) {
                throw new ArgumentException("unable to parse value to an unsigned integer");
            }
        }

        /// <summary>
        /// Signed counterpart of WriteNumericUnsigned: 1, 2 or 4 bytes, with every failure reported
        /// as one ArgumentException.
        /// </summary>
        private byte WriteNumericSigned(BinaryWriter writer, uint length, string strValue) {
            byte numberOfCharsWritten = 0;

            try {
                switch (length) {
                    case 1u:
                        writer.Write(sbyte.Parse(strValue, CultureInfo.InvariantCulture));
                        numberOfCharsWritten += 1;
                        return numberOfCharsWritten;
                    case 2u:
                        writer.Write(short.Parse(strValue, CultureInfo.InvariantCulture));
                        numberOfCharsWritten += 2;
                        return numberOfCharsWritten;
                    case 4u:
                        writer.Write(int.Parse(strValue, NumberStyles.Any, CultureInfo.InvariantCulture));
                        numberOfCharsWritten += 4;
                        return numberOfCharsWritten;
                }
                throw new ArgumentException("parameter length exceeds max length og 4 bytes");
            }
            catch (Exception) {
                throw new ArgumentException("unable to parse value to a signed integer");
            }
        }

        /// <summary>
        /// Converts via Convert2OctetFloatToByteArray and writes the second byte first: 21.5
        /// becomes 0C 33 and is written 33 0C. Lengths above 2 are padded with zeros; a range error
        /// surfaces as the ArgumentException below.
        /// </summary>
        private byte Write2ByteFloat(BinaryWriter writer, uint length, string strValue) {
            byte numberOfCharsWritten = 0;
            try {
                float val = float.Parse(strValue, CultureInfo.InvariantCulture);
                byte[] arr = Convert2OctetFloatToByteArray(val);
                if ((arr != null) && (arr.Length == 2)) {
                    writer.Write(arr[1]);
                    numberOfCharsWritten += 1;

                    writer.Write(arr[0]);
                    numberOfCharsWritten += 1;
                }
                while (numberOfCharsWritten < length) {
                    writer.Write((byte)0x00);
                    numberOfCharsWritten += 1;
                }

                return numberOfCharsWritten;
            }
            catch (Exception) {
                throw new ArgumentException("unable to parse value of to a 2 byte float");
            }
        }

        /// <summary>
        /// Writes the value as an IEEE 754 single, 4 bytes low byte first, then zeros up to length;
        /// 1.0 is written 00 00 80 3F.
        /// </summary>
        private byte Write4ByteFloat(BinaryWriter writer, uint length, string strValue) {
            byte numberOfCharsWritten = 0;
            try {
                writer.Write(float.Parse(strValue, CultureInfo.InvariantCulture));
                numberOfCharsWritten += 4;
                while (numberOfCharsWritten < length) {
                    writer.Write((byte)0x00);
                    numberOfCharsWritten += 1;
                }
            }
            catch (Exception) {
                throw new ArgumentException("unable to parse value to a 4 byte float");
            }
            return numberOfCharsWritten;
        }

        /// <summary>
        /// Takes a 0–100 value and writes it scaled by To255, e.g. 50 becomes 127, padded with
        /// zeros up to length.
        /// </summary>
        private byte WritePercentageBase255(BinaryWriter writer, uint length, string strValue) {
            byte numberOfCharsWritten = 0;
            try {
                byte val = byte.Parse(strValue, CultureInfo.InvariantCulture);
                writer.Write(To255(val));
                numberOfCharsWritten += 1;
                while (numberOfCharsWritten < length) {
                    writer.Write((byte)0x00);
                    numberOfCharsWritten += 1;
                }
                return numberOfCharsWritten;
            }
            catch (Exception) {
                throw new ArgumentException("unable to parse value of to unsigned byte");
            }
        }

        /// <summary>
        /// Accepts true or false in any letter case, or 0 or 1, as one byte. Any other text writes
        /// no value byte, so the padding fills the slot with zeros and e.g. "yes" with length 1
        /// ends as 00.
        /// </summary>
        private byte WriteBoolean(BinaryWriter writer, uint length, string strValue) {
            byte numberOfCharsWritten = 0;
            try {
                strValue = strValue.Trim();
                if ((string.Compare(strValue, "true", true) == 0) || (string.Compare(strValue, "false", true) == 0)) {
                    bool val = bool.Parse(strValue);
                    writer.Write((val) ? ((byte)1) : ((byte)0));
                    numberOfCharsWritten += 1;
                }
                else {
                    if ((string.Compare(strValue, "0", true) == 0) || (string.Compare(strValue, "1", true) == 0)) {
                        byte val = byte.Parse(strValue, CultureInfo.InvariantCulture);
                        writer.Write(val);
                        numberOfCharsWritten += 1;
                    }
                }
                while (numberOfCharsWritten < length) {
                    writer.Write((byte)0x00);
                    numberOfCharsWritten += 1;
                }

                return numberOfCharsWritten;

            }
            catch (Exception) {
                throw new ArgumentException("unable to parse value of to unsigned byte");
            }
        }

        /// <summary>
        /// Writes the value in ISO-8859-1 and pads with zeros up to length; a longer value is
        /// written whole, so the returned count can exceed length. More than 255 encoded bytes make
        /// Convert.ToByte throw after the bytes are written.
        /// </summary>
        private byte WriteString(BinaryWriter writer, uint length, string strValue) {
            byte numberOfCharsWritten = 0;

			Encoding iso = Encoding.GetEncoding("iso-8859-1");
            var encodedValue = iso.GetBytes(strValue);
            writer.Write(encodedValue);
            numberOfCharsWritten += Convert.ToByte(encodedValue.Length);

            if (length > (ulong)encodedValue.Length) {
                for (int i = encodedValue.Length; i < length; i++) {
                    writer.Write((byte)0x00);
                    numberOfCharsWritten += 1;
                }
            }
            return numberOfCharsWritten;
        }

        /// <summary>
        /// Scales a percentage to 0–255 by truncation: 100 gives 255, 50 gives 127, 1 gives 2.
        /// </summary>
        private byte To255(byte base100) {
            return (byte)(((double)base100 / 100) * 255);
        }

        /// <summary>
        /// Splits on '|' and needs at least three fields: the first is ignored, the second is the
        /// length and the third the value, so "a|2|300" gives length 2, value 300 and base type 0.
        /// A fourth field sets the base type; a non-numeric length or base type throws rather than
        /// returning false.
        /// </summary>
        private bool TryFindParameterInfo(string attrValue, out uint length, out string strValue, out uint basetype) {
            length = 0;
            strValue = String.Empty;
            basetype = 0;

            string[] valueParams = attrValue.Split(new char[] { '|' });
            if (valueParams.Length > 2) {
                length = UInt32.Parse(valueParams[1]);
                strValue = valueParams[2];
                if (valueParams.Length > 3) {
                    basetype = UInt32.Parse(valueParams[3]);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts only numeric text whose value is a defined MainDataType; a member name fails
        /// int.TryParse and returns false with dataType_not_set.
        /// </summary>
        private static bool TryParseToMainDataType(string strValue, out MainDataType mdt) {
            mdt = MainDataType.dataType_not_set;
            int enumKey;
            if (int.TryParse(strValue, out enumKey)) {
                if (Enum.IsDefined(typeof(MainDataType), enumKey)) {
                    {
                        mdt = (MainDataType)Enum.Parse(typeof(MainDataType), strValue);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Encodes a float as two bytes: sign, 4-bit exponent and 11-bit two's-complement mantissa,
        /// with value = 0.01 × mantissa × 2^exponent. 21.5 gives 2150, halved once to 1075 = 0x433
        /// with exponent 1, so the bytes are 0C 33; −1 gives mantissa −100 = 0x79C and bytes 87 9C.
        /// </summary>
        public static byte[] Convert2OctetFloatToByteArray(float value) {
            byte sign = 0;   // 0 = positiv : 1 = negativ
            ushort exponent = 0; // Exponent mit Basis 2
            ushort mantisse = 0; // Mantisse (11 Bit)
            ushort tmpMantisse = 0;

            float tmpValue = value; // Hilfswert zum Normalisieren

            // Range-Check
            if (!(tmpValue >= (float)-671088.64 && tmpValue <= (float)670760.96)) {
                throw new ArgumentException("Value must be >= -671088.64 and <= 670760.96. But is: " + tmpValue);
            }
            // Vorzeichen setzen
            if (tmpValue >= 0) {
                sign = 0;
                // The magnitude bound differs by sign because an 11-bit two's-complement mantissa
                // reaches 2047 upwards but 2048 downwards.
                tmpMantisse = 2047; // 2^11 -1 
            }
            else {
                tmpValue *= -1;
                sign = 1;
                tmpMantisse = 2048; // 2^11
            }

            // The value is scaled to hundredths and halved until it fits the mantissa, counting
            // halvings in the exponent; the fraction left after the last halving is truncated.
            tmpValue *= 100;
            // Mantisse und Exponent ermitteln
            while (tmpValue > tmpMantisse) {
                tmpValue /= 2;
                exponent++;
            }

            // The range limits are 2047 × 2^15 and 2048 × 2^15 hundredths, the largest magnitudes
            // exponent 15 can hold.
            if (exponent > 15) {
                throw new ArgumentException("Exponent > 15");
            }

            mantisse = (ushort)(tmpValue);

            // wenns negativ ist, wird die Zahl mit zweierkomplement umgerechnet.
            if (sign == 1) {
                // For −1 the magnitude 100 becomes 0xFF9C here, and the mask below leaves 0x79C.
                mantisse = (ushort)(~mantisse + 1);
            }

            // Die ersten 5 Bit nullen, dann beinhaltet die Variable die Mantisse.
            mantisse &= 2047;

            // In den Octets werden pro octet die Bits gezählt vom MSB zum LSB.
            // Erstes Bit im ersten octet ist MSB . Erstes Bit zweiter Octet ist Bit9

            return new byte[] {
				(byte)((sign << 7) | (exponent << 3) | (byte) (mantisse >> 8)),
				(byte) (mantisse & 0xFF)

            };
        }

        private void button2_Click(object sender, EventArgs e) {
            BinaryReader reader = new BinaryReader(File.Open("calibri12.bin", FileMode.Open));
            BinaryWriter writer = new BinaryWriter(File.Open("calibri.bin", FileMode.Create));
        }

        /// <summary>
        /// Shared logger used by WriteIconBinary to report each compressed picture and each
        /// compression failure.
        /// </summary>
        private static Logger _log = new Log.Logger("IconConverter");

        private void Form1_Load(object sender, EventArgs e) {

        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the designer's component container when disposing is true, then lets the base
        /// form release its own resources.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;

        /// <summary>
        /// Builds the form's two buttons and wires button1 to the generation run in button1_Click.
        /// </summary>
        private void InitializeComponent() {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(179, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(139, 76);
            this.button1.TabIndex = 1;
            this.button1.Text = "Generate Bin";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(12, 12);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(161, 76);
            this.button2.TabIndex = 2;
            this.button2.Text = "ConvertFont";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // IconConverter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 106);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Name = "IconConverter";
            this.Text = "Icon Converter";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
