#if CTEDIT2
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using CTEdit.Controls.Scheduler;
using CTEdit.Core;
using CTEdit.Persistence;
using CTEdit.Tests.Data;
using IconConverter;
using Xunit;
using Converter = IconConverter.IconConverter;

namespace CTEdit.Tests.Core
{
    /// <summary>
    /// Output generation (BinaryGenerator) of a small project on the shipped library, loaded as
    /// LibraryDataTests.LoadLibrary loads it: two pages, the library's two channels (a light and
    /// an unused one), one scene, two languages, a heating scenario. The shipped library has no
    /// alarm channels. The converter's comobj.bin step reads its definition through WPF, which
    /// Mono lacks, so these runs leave that step out (the generator's
    /// WriteCommunicationObjectsBinary); the memory card is a folder the test names (the
    /// generator's GetMemoryCardDrives).
    /// </summary>
    public class BinaryGeneratorTests : IDisposable
    {
        private readonly string mDir;
        private readonly string mCard;
        private readonly DataCollection mData;
        private readonly Layer mHome;
        private readonly Layer mSecond;

        private class TestGenerator : BinaryGenerator
        {
            private readonly string mCardDir;

            public TestGenerator(DataCollection data, string card) : base(data)
            {
                mCardDir = card;
            }

            protected override IEnumerable<string> GetMemoryCardDrives()
            {
                return new[] { mCardDir };
            }

            protected override void WriteCommunicationObjectsBinary(Converter converter, RoomControllerPath path)
            {
            }
        }

        public BinaryGeneratorTests()
        {
            mDir = Path.Combine(Path.GetTempPath(), "BinaryGeneratorTests-" + Guid.NewGuid().ToString("N"));
            mCard = Path.Combine(mDir, "card");
            Directory.CreateDirectory(mCard);
            WorkspaceOptions ws = new WorkspaceOptions();
            ws.InitFromUnitTests(false, mDir, Path.Combine(mDir, "out"), mDir);
            ws.Culture = new CultureInfo("en");
            mData = new DataCollection { WorkspaceOptions = ws };
            LibraryDataTests.LoadLibrary(mData, mDir);
            Library library = mData.Library;
            Project project = mData.Project = new Project(library, ws);
            project.ActiveLanguage = "en";
            project.Languages.Add(new Language("en", true));
            project.Languages.Add(new Language("de", true));

            // The library's channels; channel 1 is a light: write object 0, read object 1.
            foreach (ChannelDefinition definition in library.Channels)
            {
                project.Channels.Add(new Channel(project, library) { Key = definition.Key, Definition = definition });
            }
            Channel light = project.Channels[0];
            light.Value = "1";
            light.IsActive = true;

            mHome = new Layer { Key = "Home", Name = "Home", Type = LayerType.TopLayer, Width = 320, Height = 240 };
            mSecond = new Layer { Key = "Second", Name = "Second", Type = LayerType.OtherLayer, Width = 320, Height = 240 };
            LayerItem lightItem = AddItem(mHome, "1", 10, "Light", "Licht");
            lightItem.Function = library.GetFunction("Ch1Switch");
            lightItem.FunctionDataReference = light;
            AddItem(mHome, "2", 90, "Next", "Weiter").Function = library.GetFunction(Function.GOTO_LAYER);
            mHome.Childs[1].TargetLayer = mSecond;
            AddItem(mSecond, "1", 10, "Info", "Info");
            AddItem(mSecond, "2", 90, "Unused", "Frei").Ignore = true;
            project.Layers.Add(mHome);
            project.Layers.Add(mSecond);

            Scene scene = new Scene("1", project, library);
            ChannelValue sceneValue = new ChannelValue(project, library) { ChannelKey = light.Key, IsUsed = true };
            sceneValue.FunctionValues.Add(new ChannelFunctionValue { FunctionKey = "Ch1Switch", Val = "1" });
            scene.Channels.Add(sceneValue);
            project.Scenes.Add(scene);

            SchedulerScenario heating = new SchedulerScenario { Category = SchedulerDataCategory.Heating.ToString() };
            heating.Period.MondayActive = true;
            heating.Intervals.Add(new SchedulerInterval(TimeSpan.Zero, new TimeSpan(7, 30, 0), new Temperature((float)HeaterModes.Energiespar)));
            heating.Intervals.Add(new SchedulerInterval(new TimeSpan(7, 30, 0), new TimeSpan(24, 0, 0), new Temperature((float)HeaterModes.Komfort)));
            project.SchedulerData.Scenarios.Add(heating);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        private LayerItem AddItem(Layer layer, string key, int x, string en, string de)
        {
            LayerItem item = new LayerItem(mData) { Key = key, X = x, Y = 40, Width = 76, Height = 76 };
            item.Texts.SetString("en", en);
            item.Texts.SetString("de", de);
            layer.Childs.Add(item);
            return item;
        }

        private string Out(string file)
        {
            return Path.Combine(mData.WorkspaceOptions.OutputPath, "bin", "output", file);
        }

        private byte[] Sub(byte[] data, int start, int count)
        {
            return data.Skip(start).Take(count).ToArray();
        }

        [Fact]
        public void GenerateOutput_WritesTheProjectThroughTheConverterOntoTheCard_WithoutWpfComObjStep()
        {
            // The shipped firmware resource is empty and would put no rc.bin on the card.
            mData.Library.DefaultFirmware = new Firmware(new byte[] { 7, 8, 9 });
            TestGenerator generator = new TestGenerator(mData, mCard);

            generator.Generate(GenerationMode.Output);

            // Inputs: one menu collection per page, the ignored item left out.
            XmlDocument menu = new XmlDocument();
            menu.Load(Path.Combine(mData.WorkspaceOptions.OutputPath, "bin", "input", "Menu.xml"));
            Assert.Equal(new[] { "2", "1" }, menu.SelectNodes("/MenuStructure/MenuItemCollection/@Count").Cast<XmlNode>().Select(n => n.Value));

            // config.bin: page 0 with two items of 78 bytes; the light on channel 1 with its objects,
            // the page switch leading to page 1.
            byte[] config = File.ReadAllBytes(Out("config.bin"));
            Assert.Equal(new byte[] { 2, 0, 0, 0 }, Sub(config, 0, 4));
            Assert.Equal(new byte[] { 10, 0 }, Sub(config, 4 + 10, 2));                    // X
            Assert.Equal((byte)FunctionIDs.SwitchLight, config[4 + 32]);
            Assert.Equal(new byte[] { 0, 1 }, Sub(config, 4 + 35, 2));                     // WriteComObj, ReadComObj
            Assert.Equal(1, config[4 + 43]);                                               // ChannelID
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, Sub(config, 4 + 78 + 38, 4));          // FunctionParam
            Assert.Equal(new byte[] { 1, 1, 0, 0 }, Sub(config, 4 + 2 * 78, 4));           // page 1: one item

            // texts.bin: the library renders the items' texts into their pictures; left is the
            // library's text of an undefined message, per language, English first.
            byte[] texts = File.ReadAllBytes(Out("texts.bin"));
            Assert.Equal(new byte[] { 8, 0, 0, 16 }, Sub(texts, 0, 4));
            string all = Encoding.GetEncoding("iso-8859-1").GetString(texts, 8, texts.Length - 8);
            Assert.Equal("Unknown message\0Unbekannte Meldung\0", all);

            // global.bin: white text, black background (0x0000), then both languages, German
            // pictures from 5 and texts from 1.
            byte[] global = File.ReadAllBytes(Out("global.bin"));
            Assert.Equal(new byte[] { 0xFF, 0xFF }, Sub(global, 0, 2));
            Assert.Equal(new byte[] { 0, 0 }, Sub(global, 10, 2));
            Assert.Equal(new byte[] { 2, 0, 0, (byte)'e', (byte)'n' }, Sub(global, 34, 5));
            Assert.Equal(new byte[] { 1, 0, (byte)'d', (byte)'e', 5, 0, 1, 0 }, Sub(global, 43, 8));

            // szene.bin: scene 1 switches the light's object 0 to on, its status read from object 1.
            byte[] scenes = File.ReadAllBytes(Out("szene.bin"));
            Assert.Equal(new byte[] { 1, 1, 0, 1, 0, 1, 0xFF, 0xFF, 0xFF }, Sub(scenes, 0, 9));

            // timing.bin: heating profile, Monday from 00:01 Energiespar, 07:30 Komfort.
            byte[] timing = File.ReadAllBytes(Out("timing.bin"));
            Assert.Equal(new byte[] { 0, (byte)TimeSwitchModes.HeaterTimeSwitch, 0xFF, 0xFF, 1, 0, 1, 0, (byte)HeaterModes.Energiespar }, Sub(timing, 0, 9));
            Assert.Equal(new byte[] { 0xC2, 0x01, (byte)HeaterModes.Komfort }, Sub(timing, 18, 3));

            // alarms.bin: no alarm; channels.bin: the light on channel 1, channel 2 unused.
            Assert.Equal(0, File.ReadAllBytes(Out("alarms.bin"))[0]);
            Assert.Equal(new byte[] { 1, 1, 1, 0 }, File.ReadAllBytes(Out("channels.bin")));

            // pictures.bin: per language five pictures with the text drawn in, the light and the
            // page switch with a clicked one (the ignored item has none).
            Assert.Equal(new byte[] { 100, 0, 0, 0 }, Sub(File.ReadAllBytes(Out("pictures.bin")), 0, 4));

            // The card: the packed configuration (8 sections without comobj.bin), the ID, the firmware.
            Assert.Equal(new[] { mCard }, generator.UpdatedDrives);
            Assert.True(generator.IsDataCopiedToSDcard);
            Assert.True(generator.IsFirmwareCopiedToSDcard);
            Assert.Equal(new byte[] { 1, 1, 8, 0 }, Sub(File.ReadAllBytes(Path.Combine(mCard, "rcconfig.bin")), 0, 4));
            Assert.Equal(new byte[] { 7, 8, 9 }, File.ReadAllBytes(Path.Combine(mCard, "rc.bin")));
            Assert.Equal(mData.Project.ConfigEncoder.ToETSParameterString(), Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(mCard, BinaryGenerator.CONFIG_ID_FILE)), 0, ConfigEncoder.MAX_BUFFER_LEN));
            Assert.True(File.Exists(Path.Combine(generator.OutputPath, "bin", "sd-card", "rcconfig.bin")));
        }

        [Fact]
        public void MemoryCalculate_UsedBytesGrowWithAnItem_AndNothingGoesToTheCard_WithoutWpfComObjStep()
        {
            TestGenerator generator = new TestGenerator(mData, mCard);
            generator.Generate(GenerationMode.MemoryCalculate);
            long before = generator.GetUsedOutputMemory();

            AddItem(mSecond, "3", 170, "More", "Mehr");
            generator.Generate(GenerationMode.MemoryCalculate);

            Assert.True(generator.GetUsedOutputMemory() > before);
            Assert.Empty(generator.UpdatedDrives);
            Assert.False(generator.IsDataCopiedToSDcard);
            Assert.Empty(Directory.GetFiles(mCard));
        }

        [Fact]
        public void GeneratePreview_NamesAndDrawsThePicturesOfTheLayersItems()
        {
            BinaryGenerator generator = new BinaryGenerator(mData);

            generator.Generate(mSecond, GenerationMode.Preview);

            string file = generator.GetPictureFileName(mSecond.Childs[0], 0);
            Assert.True(File.Exists(file));
            using (Bitmap picture = new Bitmap(file))
            {
                Assert.Equal(new Size(76, 76), picture.Size);
                // White text on the black background of the unloaded skin.
                bool hasText = false;
                for (int x = 0; x < picture.Width && !hasText; x++)
                    for (int y = 0; y < picture.Height && !hasText; y++)
                        hasText = picture.GetPixel(x, y).R > 128;
                Assert.True(hasText);
            }
            // The item without own selected picture shares the default one; there is no fifth state.
            Assert.Equal(file, generator.GetPictureFileName(mSecond.Childs[0], 1));
            Assert.Null(generator.GetPictureFileName(mSecond.Childs[0], 4));
            Assert.NotEqual(file, generator.GetPictureFileName(mSecond.Childs[1], 0));
        }
    }
}
#endif
