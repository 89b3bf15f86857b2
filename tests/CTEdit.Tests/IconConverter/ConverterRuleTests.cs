/*
 * Tests of the icon converter's output: BinFilePacker's packed file, PictureCompressor's
 * run-length coding, and the Converter's scene, timing, picture and menu binaries. Each test that
 * touches files opens a ConverterInputs directory and writes its XML or bitmap inputs there. It
 * then runs the Converter steps on the path from Path0, reads the result back with Out, and checks
 * its bytes or length. Slices for comparison come from ConverterJobTests.Sub.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using IconConverter;
using Xunit;
using Converter = IconConverter.IconConverter;

namespace CTEdit.Tests.IconConverterTests
{
    /// <summary>
    /// xUnit runs test classes of one collection one after another, so these tests never share the
    /// ConverterInputs directory setup in parallel with the other classes in it.
    /// </summary>
    [Collection(ConverterInputs.Collection)]
    public class ConverterRuleTests
    {
        [Fact]
        public void Packer_ThrowsWhenConfigurationExceedsSectorAndWritesNothing()
        {
            using (ConverterInputs inp = new ConverterInputs())
            {
                BinFilePacker packer = new BinFilePacker();
                // 0x1000000 bytes (16 MiB) of bitmaps is more than the packed configuration may
                // hold, so packing must throw before it creates any file.
                packer.Add(BinFileType.Bitmaps, new MemoryStream(new byte[0x1000000]));
                string file = Path.Combine(inp.Dir, "rcconfig.bin");
                Assert.Throws<SectorSizeExceededException>(() => packer.PackToFile(file));
                Assert.False(File.Exists(file));
            }
        }

        [Fact]
        public void Packer_AddFromDirTakesOnlyMissingTypesAndEachPackStartsEmpty()
        {
            using (ConverterInputs inp = new ConverterInputs())
            {
                inp.Write("Text.bin", "zzz");
                inp.Write("Font1.bin", "f");
                inp.Write("texts.bin", "yy");
                BinFilePacker packer = new BinFilePacker();
                // The Text entry is added by hand before AddFromDir, so the Text.bin on disk
                // ("zzz") must not replace it.
                packer.Add(BinFileType.Text, new MemoryStream(Encoding.ASCII.GetBytes("abc")));
                packer.AddFromDir(inp.Dir);
                string first = Path.Combine(inp.Dir, "first.bin"), second = Path.Combine(inp.Dir, "second.bin");
                packer.PackToFile(first);
                packer.Add(BinFileType.Menu, new MemoryStream(new byte[] { 9 }));
                packer.PackToFile(second);

                // After two leading bytes comes the entry count 2, then 10 bytes per entry: a
                // 32-bit offset, a 32-bit length and a 16-bit type. The data starts at 4 + 2 * 10
                // = 24: 'f' for Font1 at 24 with length 1, then "abc" for Text at 25 with length
                // 3. Neither "zzz" nor the "yy" of texts.bin is packed.
                Assert.Equal(new byte[] { 1, 1, 2, 0, 24, 0, 0, 0, 1, 0, 0, 0, (byte)BinFileType.Font1, 0,
                    25, 0, 0, 0, 3, 0, 0, 0, (byte)BinFileType.Text, 0, (byte)'f', (byte)'a', (byte)'b', (byte)'c' }, File.ReadAllBytes(first));
                // Only the Menu entry added after the first PackToFile appears, with its data at 4
                // + 10 = 14, so each pack starts from an empty set of entries.
                Assert.Equal(new byte[] { 1, 1, 1, 0, 14, 0, 0, 0, 1, 0, 0, 0, (byte)BinFileType.Menu, 0, 9 }, File.ReadAllBytes(second));
            }
        }

        [Fact]
        public void Compressor_KeepsPixelsThatDoNotShrinkAndRejectsHalfPixels()
        {
            PictureCompressor compressor = new PictureCompressor();
            byte type;
            byte[] distinct = { 1, 0, 2, 0, 3, 0 };
            // Pixels are two bytes each; three distinct pixels cannot shrink, so the input comes
            // back as it is with type 0.
            Assert.Equal(distinct, compressor.Compress(distinct, out type));
            Assert.Equal(0, type);
            // a run, then two literal pixels
            Assert.Equal(new byte[] { 0x82, 7, 7, 0x01, 1, 0, 2, 0 }, compressor.Compress(new byte[] { 7, 7, 7, 7, 7, 7, 1, 0, 2, 0 }, out type));
            Assert.Equal(1, type);
            // Three bytes end in half a pixel.
            Assert.Throws<ArgumentException>(() => compressor.Compress(new byte[] { 1, 2, 3 }, out type));
        }

        [Fact]
        public void Scenes_EntryLimitFollowsVersion_UnknownVersionThrows()
        {
            using (ConverterInputs inp = new ConverterInputs())
            {
                inp.Write("CommunicationObjects.xml", ConverterInputs.ComObjects);
                inp.Write("Szenarios.xml", "<Szenarios><Szenario ID='4'><SzenarioEntry ReadComID='2' WriteComID='2' Data='200'"
                    + " TypeForGenerator='dataType_8_bit_unsigned' /></Szenario></Szenarios>");
                using (Converter conv = new Converter())
                {
                    RoomControllerPath p = inp.Path0(conv);
                    conv.ProcessCommunicationObjectsBinary(p);
                    conv.WriteSzenarios(p);
                    // The default version writes one byte, two bytes, then 128 entries of 6 bytes,
                    // whatever the number of scenes read.
                    Assert.Equal(1 + 2 + 128 * 6, inp.Out("szene.bin").Length);

                    conv.Version = global::IconConverter.Version.Valavier;
                    conv.WriteSzenarios(p);
                    byte[] sz = inp.Out("szene.bin");
                    Assert.Equal(2 + 16 * 6, sz.Length);    // no count byte, 16 entries
                    // The first entry holds scene ID 4, read and write object 2 and 2, and data
                    // 200.
                    Assert.Equal(new byte[] { 4, 0, 2, 2, 200, 0xFF }, ConverterJobTests.Sub(sz, 0, 6));

                    // The Version setter throws for a value it does not know.
                    Assert.Throws<Exception>(() => conv.Version = (global::IconConverter.Version)7);
                }
            }
        }

        [Fact]
        public void Timing_RejectsDaysOutOfOrderAndShutterWithoutOneOrTwoObjects()
        {
            using (ConverterInputs inp = new ConverterInputs())
            {
                using (Converter conv = new Converter())
                {
                    RoomControllerPath p = inp.Path0(conv);
                    inp.Write("Timing.xml", "<WeekProfiles><WeekProfile Type='SzeneLightTimeSwitch'>"
                        + "<DayProfile Day='Friday'><TimeSwitchPointEntry Time='08:00' Value='1' /></DayProfile>"
                        + "<DayProfile Day='Monday'><TimeSwitchPointEntry Time='08:00' Value='1' /></DayProfile></WeekProfile></WeekProfiles>");
                    // Friday comes before Monday in the profile, so the days are out of order.
                    Assert.Throws<ApplicationException>(() => conv.WriteTimingBinary(p));

                    inp.Write("Timing.xml", "<WeekProfiles><WeekProfile Type='ShutterTimeSwitch'><ComObject ID='1' Type='dataType_1_bit' />"
                        + "<ComObject ID='2' Type='dataType_1_bit' /><ComObject ID='3' Type='dataType_1_bit' /></WeekProfile></WeekProfiles>");
                    // A shutter profile with three communication objects is refused.
                    Assert.Throws<ApplicationException>(() => conv.WriteTimingBinary(p));
                }
            }
        }

        [Fact]
        public void Timing_SingleSwitchPointGetsMidnightEntryOnMonday()
        {
            using (ConverterInputs inp = new ConverterInputs())
            {
                inp.Write("Timing.xml", "<WeekProfiles><WeekProfile Type='ShutterTimeSwitch'><ComObject ID='5' Type='dataType_8_bit_unsigned' />"
                    + "<DayProfile Day='Tuesday'><TimeSwitchPointEntry Time='06:00'><ComValue Value='9' /></TimeSwitchPointEntry></DayProfile>"
                    + "</WeekProfile></WeekProfiles>");
                using (Converter conv = new Converter())
                    conv.WriteTimingBinary(inp.Path0(conv));
                byte[] tm = inp.Out("timing.bin");
                Assert.Equal(new byte[] { 0, 6, 5, 0xFF, 1, 0, 0, 0, 0xFF }, ConverterJobTests.Sub(tm, 0, 9));
                // The entry block at offset 4 + 194 holds 0x0168 = 360 minutes, that is 06:00, and
                // the value 9 of the Tuesday switch point.
                Assert.Equal(new byte[] { 2, 0, 0x68, 0x01, 9, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 1, 0x11 }, ConverterJobTests.Sub(tm, 4 + 194, 14));
            }
        }

        [Fact]
        public void Pictures_BitmapEightPixelsWideIsRead()
        {
            using (ConverterInputs inp = new ConverterInputs())
            {
                // A bitmap stores blue, green, red, so (0, 0, 255) is a red pixel; 8 pixels of 3
                // bytes fill a 24-byte row.
                inp.Bitmap("c.bmp", 8, 1, (x, y) => new byte[] { 0, 0, 255 });
                inp.Write("PictureMapping.xml", "<Pictures><Picture name='c.bmp' id='1' /></Pictures>");
                using (Converter conv = new Converter())
                {
                    RoomControllerPath p = inp.Path0(conv);
                    conv.ProcessPictures(p);
                    conv.WriteIconBinary(p);
                }
                // one header entry, then the eight red pixels as one run
                Assert.Equal(new byte[] { 10, 0, 0, 0, 3, 0, 0, 0, 1, 0, 0x87, 0x00, 0xF8 }, inp.Out("pictures.bin"));
            }
        }

        [Fact]
        public void Menu_HeaterLimitsAreReadAsWrittenWhateverTheCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // German culture writes decimals with a comma, so "5.5" would be misread if the
                // menu parser followed the current culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                using (ConverterInputs inp = new ConverterInputs())
                {
                    inp.Write("Menu.xml", "<MenuStructure><MenuItemCollection Count='1'><MenuItem FunctionID='21' ControlType='1'"
                        + " MinValue='5.5' MaxValue='30.5' Intervall='0.5' /></MenuItemCollection></MenuStructure>");
                    using (Converter conv = new Converter())
                        conv.WriteMenuBinary(inp.Path0(conv));
                    // The three limits as little-endian floats must appear in config.bin in this
                    // order.
                    byte[] limits = new[] { 5.5f, 30.5f, 0.5f }.SelectMany(BitConverter.GetBytes).ToArray();
                    Assert.Contains(BitConverter.ToString(limits), BitConverter.ToString(inp.Out("config.bin")));
                }
            }
            finally
            {
                // The culture is put back so later tests on this thread are not affected.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Menu_ItemWhoseExtraDataExceedsItsTailThrows()
        {
            using (ConverterInputs inp = new ConverterInputs())
            {
                inp.Write("Menu.xml", "<MenuStructure><MenuItemCollection Count='1'>"
                    + "<MenuItem FunctionID='4' ControlType='1' RCP0='x|20|a' RCP1='x|13|b' /></MenuItemCollection></MenuStructure>");
                using (Converter conv = new Converter())
                    Assert.Throws<ApplicationException>(() => conv.WriteMenuBinary(inp.Path0(conv)));
            }
        }
    }
}
