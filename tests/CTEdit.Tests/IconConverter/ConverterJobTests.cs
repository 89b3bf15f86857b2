/*
 * Runs the converter's binary-writing steps on small XML and BMP inputs that ConverterInputs
 * writes to a temporary folder. It then checks the byte layout of each output file, and that
 * rcconfig.bin holds them all back to back behind a table. Path0 comes first because it reads
 * RoomControllers.xml and creates the output folder the writers fill. The packer runs last because
 * it gathers the binaries already in that folder. Two smaller tests trace the KNX two-byte float
 * and a ConfigEncoder round trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using IconConverter;
using Xunit;
using Converter = IconConverter.IconConverter;

namespace CTEdit.Tests.IconConverterTests
{
    /// <summary>
    /// The shared collection keeps this class out of parallel runs, which matters because Path0
    /// briefly changes the process working directory.
    /// </summary>
    [Collection(ConverterInputs.Collection)]
    public class ConverterJobTests
    {
        /// <summary>
        /// "Generate Bin" (button1_Click) for the controller of RoomControllers.xml, all steps but the
        /// WPF-bound WriteCommunicationObjectsBinary, in the button's order.
        /// </summary>
        [Fact]
        public void GenerateBin_WritesEveryBinaryAndPacksThemIntoRcconfig()
        {
            using (ConverterInputs inp = new ConverterInputs())
            {
                inp.Bitmap("a.bmp", 10, 2, (x, y) => new byte[] { 0, 0, 255 });                  // all red
                // Blue x * 8 makes all nine pixels differ, so no run can form.
                inp.Bitmap("b.bmp", 9, 1, (x, y) => new byte[] { (byte)(x * 8), 0, 0 });       // blue 0..8
                // b has id 1 and a has id 2, so b is written first although it is listed second.
                inp.Write("PictureMapping.xml", "<Pictures><Picture name='a.bmp' id='2' /><Picture name='b.bmp' id='1' /></Pictures>");
                inp.Write("CommunicationObjects.xml", ConverterInputs.ComObjects);
                inp.Write("Menu.xml", "<MenuStructure><MenuItemCollection Count='2' LayerID='1' ClearScreen='1'>"
                    + "<MenuItem TextID='5' IconID='1' X='10' Y='20' FunctionID='4' ControlType='1' RCP0='x|2|300' />"
                    + "<MenuItem FunctionID='3' ControlType='1' ChannelID='4' ReadComObj='2' ReadSwitch='0' WriteSwitch='1' />"
                    + "</MenuItemCollection></MenuStructure>");
                // The text table has two 4-byte entries, so "Hi" starts at 8 and takes 3 bytes
                // with its terminating zero. "Grüße" then starts at 11 and takes 6 bytes, because
                // ü and ß are the single bytes 0xFC and 0xDF.
                inp.Write("Texts.xml", "<Texts><Text value='Hi' /><Text value='Grüße' /></Texts>");
                inp.Write("Languages.xml", "<UsedLanguages><Language ID='0' Name='en' BitmapBaseOffset='0' TextBaseOffset='0' />"
                    + "<Language ID='1' Name='de' BitmapBaseOffset='0' TextBaseOffset='1' /></UsedLanguages>");
                inp.Write("Szenarios.xml", "<Szenarios><Szenario ID='1'>"
                    + "<SzenarioEntry ReadComID='0' WriteComID='0' Data='true' TypeForGenerator='dataType_1_bit' />"
                    + "<SzenarioEntry ReadComID='1' WriteComID='1' Data='21.5' TypeForGenerator='dataType_2_byte_float' /></Szenario>"
                    + "<Szenario ID='2'><SzenarioEntry ReadComID='2' WriteComID='2' Data='50' TypeForGenerator='dataType_8_bit_percentage' />"
                    + "</Szenario></Szenarios>");
                // 'FFFF' has no 0x prefix and GAMMA_CONTROL_B_34 is 'A'. Both are still read as
                // hexadecimal, as the expected bytes FF FF and 0x0A show.
                inp.Write("GlobalData.xml", "<GlobalData><TextColor Body='0xF800' Footer='0x07E0' Header='0x001F' />"
                    + "<ProgressBar ActiveForeColor='FFFF' InactiveForeColor='0x0000' BackColor='0x1234' />"
                    + "<Gamma GAMMA_TOP_BOTTOM_CONTROL_R='1' GAMMA_TOP_BOTTOM_CONTROL_G='2' GAMMA_TOP_BOTTOM_CONTROL_B='3' GAMMA_CONTROL_R_12='4'"
                    + " GAMMA_CONTROL_R_34='5' GAMMA_CONTROL_G_12='6' GAMMA_CONTROL_G_34='7' GAMMA_CONTROL_B_12='8' GAMMA_CONTROL_B_34='A' />"
                    + "<Heating HeatingLayerID='3' HeatingOperationsLayerID='4' PermanentBuildingProtectionLayerID='5' />"
                    + "<System BusPowerLossLayerID='6' /></GlobalData>");
                inp.Write("WirelessChannels.xml", "<Channels><Channel Function='Szene' Param='7' /></Channels>");
                inp.Write("Timing.xml", "<WeekProfiles><WeekProfile Type='HeaterTimeSwitch'><DayProfile Day='Wednesday'>"
                    + "<TimeSwitchPointEntry Time='07:30' Value='Komfort' /><TimeSwitchPointEntry Time='22:00' Value='Energiespar' />"
                    + "</DayProfile></WeekProfile></WeekProfiles>");
                inp.Write("Alarm.xml", "<Alarms FirstAlarmViewID='10' FirstMessageViewID='11' NoActiveAlarmID='12' NoActiveMessageID='13'>"
                    + "<Alarm ID='1' ChannelID='2' LayerRef='3' Alarmfunktion='true' AlarmPriority='1' AlarmTextDisplay='100' AlarmSymbol='200'"
                    + " AlarmLEDAlarm='BlinkendRot' AlarmDisplayBrightness='true' AlarmAckCOValue='1' AlarmCondition1Bit='1'"
                    + " AlarmTriggerWhen='BeiJedemAlarm' AlarmBehaviour='' AlarmTextBus='5' /></Alarms>");

                using (Converter conv = new Converter())
                {
                    RoomControllerPath p = inp.Path0(conv);
                    conv.ProcessPictures(p);
                    conv.WriteIconBinary(p);
                    conv.ProcessCommunicationObjectsBinary(p);
                    conv.WriteMenuBinary(p);
                    conv.WriteTextBinary(p);
                    conv.WriteSzenarios(p);
                    conv.WriteGlobalData(p);
                    conv.WriteWirelessChannelsBinary(p);
                    conv.WriteTimingBinary(p);
                    conv.WriteAlarmsBinary(p);
                    conv.BinFilePacker.AddFromDir(p.Output);
                    conv.BinFilePacker.PackToFile(Path.Combine(p.Output, "rcconfig.bin"));
                }

                // pictures: ascending id; b (9 distinct pixels) stays raw, a (20 red pixels) is one run
                byte[] pic = inp.Out("pictures.bin");
                // The file opens with two 10-byte entries: a 4-byte offset, a 4-byte length and a
                // 2-byte flag. b sits at 20 with 18 bytes (9 pixels × 2) and flag 0. a sits at 38
                // = 20 + 18 with 3 bytes and flag 1.
                Assert.Equal(new byte[] { 20, 0, 0, 0, 18, 0, 0, 0, 0, 0, 38, 0, 0, 0, 3, 0, 0, 0, 1, 0 }, Sub(pic, 0, 20));
                // In 16-bit colour the 5-bit blue of x * 8 is x, so b's first pixels are 0, 1 and
                // 2, low byte first.
                Assert.Equal(new byte[] { 0, 0, 1, 0, 2, 0 }, Sub(pic, 20, 6));
                // 0x93 is 0x80 + 19, one less than a's 20 pixels, followed by red 0xF800 low byte
                // first.
                Assert.Equal(new byte[] { 0x93, 0x00, 0xF8 }, Sub(pic, 38, 3));

                // menu: 4-byte collection head, 78 bytes per item
                byte[] cfg = inp.Out("config.bin");
                Assert.Equal(4 + 2 * 78, cfg.Length);
                // The head bytes are Count 2, LayerID 1, ClearScreen 1 and a zero. The first item
                // then starts at 4 with TextID 5 as a 16-bit value.
                Assert.Equal(new byte[] { 2, 1, 1, 0, 5, 0 }, Sub(cfg, 0, 6));
                Assert.Equal(new byte[] { 10, 0, 20, 0 }, Sub(cfg, 14, 4));
                // Offset 50 is item offset 46, where RCP0's 300 = 0x012C stands low byte first.
                Assert.Equal(new byte[] { 0x2C, 0x01, 0xFF }, Sub(cfg, 50, 3));          // RCP0 then 0xFF fill
                // The second item starts at 82 = 4 + 78, so 128 is its own offset 46.
                Assert.Equal(new byte[] { 0, 0, 1, 0, 0xFF, 0xFF, 0 }, Sub(cfg, 82 + 46, 7)); // dimmer tail, 0 fill

                // texts: table (24-bit offset, length) then ISO-8859-1 strings
                Assert.Equal(new byte[] { 8, 0, 0, 3, 11, 0, 0, 6, (byte)'H', (byte)'i', 0, (byte)'G', (byte)'r', 0xFC, 0xDF, (byte)'e', 0 },
                    inp.Out("texts.bin"));

                // scenes: count, then per scene ID, 0 and 128 entries of 6 bytes
                byte[] sz = inp.Out("szene.bin");
                // The expected length is 1541 bytes: a count byte, then two scenes of 770 bytes
                // each. Each scene is an ID byte, a zero byte and 128 entries of 6 bytes.
                Assert.Equal(1 + 2 * 770, sz.Length);
                // After count 2 and scene 1, each entry holds ReadComID, WriteComID and the data,
                // padded with 0xFF. true gives 1, and 21.5 gives 0x0C33, stored as 0x33 0x0C, the
                // reverse of Convert2OctetFloatToByteArray's order.
                Assert.Equal(new byte[] { 2, 1, 0, 0, 0, 1, 0xFF, 0xFF, 0xFF, 1, 1, 0x33, 0x0C, 0xFF, 0xFF, 0xFF }, Sub(sz, 0, 16));
                // Scene 2 starts at 771 = 1 + 770. 50 percent becomes 127, matching 50 × 255 / 100
                // in integer arithmetic.
                Assert.Equal(new byte[] { 2, 0, 2, 2, 127, 0xFF }, Sub(sz, 771, 6));

                // global data: colours with or without 0x, black (0x0000) too
                byte[] gl = inp.Out("global.bin");
                Assert.Equal(51, gl.Length);
                // Each colour is written low byte first: Body 0xF800 as 00 F8, 'FFFF' as FF FF,
                // black as two zeros and 0x1234 as 34 12.
                Assert.Equal(new byte[] { 0x00, 0xF8, 0xE0, 0x07, 0x1F, 0x00, 0xFF, 0xFF, 0x00, 0x00, 0x34, 0x12 }, Sub(gl, 0, 12));
                // Here 'A' appears as 0x0A, and after a zero come the layer IDs 3, 4 and 5 and
                // BusPowerLossLayerID 6.
                Assert.Equal(new byte[] { 0x0A, 0, 3, 4, 5, 6, 2 }, Sub(gl, 28, 7));
                // The last 8 bytes (43 + 8 = 51) hold language 1 with its name "de",
                // zero-terminated.
                Assert.Equal(new byte[] { 1, 0, (byte)'d', (byte)'e', 0, 0, 1, 0 }, Sub(gl, 43, 8));

                Assert.Equal(new byte[] { 2, 7 }, inp.Out("channels.bin"));

                // timing: head, Monday and Tuesday empty, Wednesday's two switch points
                byte[] tm = inp.Out("timing.bin");
                // The expected length is 1363 bytes: a 4-byte head, seven 194-byte days and one
                // closing byte.
                Assert.Equal(4 + 7 * 194 + 1, tm.Length);
                Assert.Equal(new byte[] { 0, 2, 0xFF, 0xFF, 0xFF }, Sub(tm, 0, 5));
                // Wednesday starts at 392 = 4 + 2 × 194. 07:30 is 450 minutes = 0x01C2, followed
                // by 1 for Komfort.
                Assert.Equal(new byte[] { 3, 0, 0xC2, 0x01, 1, 0xFF }, Sub(tm, 392, 6));
                // 22:00 is 1320 minutes = 0x0528, followed by 3 for Energiespar.
                Assert.Equal(new byte[] { 1, 0x11, 0x28, 0x05, 3 }, Sub(tm, 392 + 12, 5));

                byte[] al = inp.Out("alarms.bin");
                Assert.Equal(18 + 26 + 1, al.Length);
                Assert.Equal(new byte[] { 1, 10, 11, 12, 13, 0xFF, 60, 0, 60, 0, 0x2C, 0x01, 0xFF }, Sub(al, 0, 13));
                // The alarm starts at 18 with ID 1, ChannelID 2 and LayerRef 3. AlarmTextDisplay
                // 100 and AlarmSymbol 200 follow at 6 and 8.
                Assert.Equal(new byte[] { 1, 2, 3, 1, 1, 255, 100, 0, 200, 0, 2, 1, 1, 1, 1, 0 }, Sub(al, 18, 16));

                // rcconfig.bin: version, family, count, then offset/length/type per section
                var files = new Dictionary<BinFileType, string> {
                    { BinFileType.Menu, "config.bin" }, { BinFileType.Text, "texts.bin" }, { BinFileType.Szenarios, "szene.bin" },
                    { BinFileType.GlobalData, "global.bin" }, { BinFileType.Channel, "channels.bin" }, { BinFileType.Timmings, "timing.bin" },
                    { BinFileType.Alarms, "alarms.bin" }, { BinFileType.Bitmaps, "pictures.bin" } };
                byte[] rc = inp.Out("rcconfig.bin");
                Assert.Equal(new byte[] { (byte)BinFileVersion.First, (byte)DeviceFamily.RoomControllerBasic, 8, 0 }, Sub(rc, 0, 4));
                // The first section follows the 4-byte head and eight 10-byte entries, so it
                // starts at 84.
                int end = 4 + 8 * 10;
                for (int i = 0; i < 8; i++)
                {
                    int entry = 4 + i * 10;
                    // Each entry holds a 24-bit little-endian offset at 0, a 24-bit length at 4
                    // and the section type at 8.
                    int offset = rc[entry] | rc[entry + 1] << 8 | rc[entry + 2] << 16;
                    int length = rc[entry + 4] | rc[entry + 5] << 8 | rc[entry + 6] << 16;
                    byte[] file = inp.Out(files[(BinFileType)rc[entry + 8]]);
                    // Every section must start exactly where the previous one ended, and the last
                    // must end the file.
                    Assert.Equal(end, offset);
                    Assert.Equal(file, Sub(rc, offset, length));
                    end += length;
                }
                Assert.Equal(end, rc.Length);
            }
        }

        [Fact]
        public void Convert2OctetFloat_EncodesKnxTwoByteFloat()
        {
            // 21.5 is 2150 hundredths, too large for the 11-bit mantissa (at most 2047). Exponent
            // 1 halves it to 1075 = 0x433, giving 0x0C33.
            Assert.Equal(new byte[] { 0x0C, 0x33 }, Converter.Convert2OctetFloatToByteArray(21.5f));
            // -100 hundredths becomes the two's complement 2048 - 100 = 0x79C, with the sign bit
            // set, giving 0x879C.
            Assert.Equal(new byte[] { 0x87, 0x9C }, Converter.Convert2OctetFloatToByteArray(-1f));
            Assert.Equal(new byte[] { 0x00, 0x00 }, Converter.Convert2OctetFloatToByteArray(0f));
            // 700000 exceeds the largest encodable value, 2047 × 2^15 hundredths = 670760.96.
            Assert.Throws<ArgumentException>(() => Converter.Convert2OctetFloatToByteArray(700000f));
        }

        [Fact]
        public void ConfigEncoder_ParameterStringRoundTrip()
        {
            ConfigEncoder enc = new ConfigEncoder("ab-cd-ef", new System.Version(5, 0, 1));
            string param = enc.ToETSParameterString();
            // The hyphens are dropped and the id is padded with spaces to MAX_BUFFER_LEN.
            Assert.Equal("abcdef".PadRight(ConfigEncoder.MAX_BUFFER_LEN), param);
            Assert.Equal(Encoding.ASCII.GetBytes(param), enc.ToByteArray());
            Assert.Equal("5.0.1".PadRight(24), enc.GetVersionIdString());

            ConfigEncoder back = new ConfigEncoder();
            back.FromETSParameterString(param);
            Assert.Equal(param, back.ToETSParameterString());
            Assert.Equal(ConfigEncoder.Md5Null, new ConfigEncoder().ToString());

            Assert.Throws<Exception>(() => new ConfigEncoder(new string('a', 55), new System.Version(1, 0)).ToETSParameterString());
        }

        /// <summary>
        /// Array.Copy throws if start + count runs past the data, so a short output fails the test
        /// instead of being compared in part.
        /// </summary>
        internal static byte[] Sub(byte[] data, int start, int count)
        {
            byte[] r = new byte[count];
            Array.Copy(data, start, r, 0, count);
            return r;
        }
    }
}
