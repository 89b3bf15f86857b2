using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using CTEdit.Controls.Scheduler;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using IconConverter;
using Log;
using Converter = IconConverter.IconConverter;
using PictureType = CTEdit.Core.MappingPictureIDs.PictureType;

namespace CTEdit.Core
{
    /// <summary>
    /// Output generation. From the project, its library and its skin it writes the input files of
    /// the IconConverter (one RoomControllers.xml entry with GlobalData.xml, Texts.xml,
    /// UsedLanguages.xml, PictureMapping.xml with the item pictures as 24-bit bitmaps,
    /// CommunicationObjects.xml, Menu.xml, Szenarios.xml, WirelessChannels.xml, Timing.xml and
    /// Alarm.xml), runs the converter's steps and its packer, and puts the memory card content
    /// (the packed rcconfig.bin or the single .bin files, the configuration ID and the firmware
    /// rc.bin) into OutputPath\bin\sd-card, from where it is copied to the memory cards.
    /// </summary>
    /// <remarks>
    /// Folders below OutputPath: Output uses bin\ (input\, output\, sd-card\), MemoryCalculate the
    /// same layout below Temp\Memory\ and copies nothing, Preview only draws the pictures into
    /// Temp\Preview\input\bitmaps\. Texts and pictures get IDs per language from a
    /// MappingItemHandler each: language-free entries first, then the entries of every used
    /// language, whose start the panel takes from the language table (TextBaseOffset,
    /// BitmapBaseOffset). A menu item's picture IDs count within its language when its
    /// BitmapBaseOffset flag is set.
    /// </remarks>
    public class BinaryGenerator
    {
        public const string CONFIG_ID_FILE = "rcconfig.id";
        private const string PACKED_FILE = "rcconfig.bin";
        private const string NO_ID = "65535";

        private static Logger _log = new Logger("BinaryGenerator");

        /// <summary>
        /// The alarm parameters of a channel (device parameters named so) that Alarm.xml carries,
        /// with the way each value is converted; Alarmfunktion and AlarmPriority come first.
        /// </summary>
        private static readonly Dictionary<string, AlarmParamType> AlarmParameters = new Dictionary<string, AlarmParamType>
        {
            { AlarmParamName.AlarmTextDisplay.ToString(), AlarmParamType.Text },
            { AlarmParamName.AlarmSymbol.ToString(), AlarmParamType.SymbolOnlyForAlarm },
            { "AlarmLEDAlarm", AlarmParamType.Enum },
            { "AlarmLEDMessage", AlarmParamType.Numerical },
            { "AlarmDisplayBrightness", AlarmParamType.Boolean },
            { "AlarmAckCOValue", AlarmParamType.Numerical },
            { "AlarmCondition1Bit", AlarmParamType.Numerical },
            { "AlarmTriggerWhen", AlarmParamType.Enum },
            { "AlarmBehaviour", AlarmParamType.Enum },
            { AlarmParamName.AlarmSymbolValue1.ToString(), AlarmParamType.SymbolOnlyForMessage },
            { AlarmParamName.AlarmSymbolValue0.ToString(), AlarmParamType.SymbolOnlyForMessage },
            { AlarmParamName.AlarmTextValue1.ToString(), AlarmParamType.Text },
            { AlarmParamName.AlarmTextValue0.ToString(), AlarmParamType.Text },
            { "AlarmTextBus", AlarmParamType.Text },
        };

        /// <summary>
        /// The converter's enums for the Enum parameters, and the value written without one (the
        /// converter parses AlarmLEDAlarm strictly, the other two accept an empty value).
        /// </summary>
        private static readonly Dictionary<string, KeyValuePair<Type, string>> AlarmEnums = new Dictionary<string, KeyValuePair<Type, string>>
        {
            { "AlarmLEDAlarm", new KeyValuePair<Type, string>(typeof(AlarmLEDAlarmModes), AlarmLEDAlarmModes.Aus.ToString()) },
            { "AlarmTriggerWhen", new KeyValuePair<Type, string>(typeof(AlarmTriggerWhenModes), "") },
            { "AlarmBehaviour", new KeyValuePair<Type, string>(typeof(AlarmBehaviour), "") },
        };

        private enum Look { Normal, Inverted, Empty }

        private readonly DataCollection mActiveData;
        private readonly List<string> mUpdatedDrives = new List<string>();
        private GenerationMode mMode;
        private List<string> mLanguages;
        private MappingItemHandler mTexts;
        private MappingItemHandler mPictures;
        private MappingPictureIDs mPictureIDs;
        private Dictionary<Layer, int> mLayerIDs;
        private string mInputDir;
        private string mBitmapDir;
        private string mCardDir;

        public BinaryGenerator(DataCollection activeData)
        {
            mActiveData = activeData;
        }

        /// <summary>
        /// The workspace's output folder, ending in a separator.
        /// </summary>
        public string OutputPath
        {
            get { return mActiveData.WorkspaceOptions.OutputPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// True when the last Output generation was copied to at least one memory card.
        /// </summary>
        public bool IsDataCopiedToSDcard { get; private set; }

        /// <summary>
        /// True when the cards also got the firmware; false with an empty default firmware.
        /// </summary>
        public bool IsFirmwareCopiedToSDcard { get; private set; }

        /// <summary>
        /// Root folders of the memory cards written by the last Output generation.
        /// </summary>
        public IEnumerable<string> UpdatedDrives
        {
            get { return mUpdatedDrives; }
        }

        private Project Project
        {
            get { return mActiveData.Project; }
        }

        private CTEdit.Persistence.Library Library
        {
            get { return mActiveData.Library; }
        }

        private Skin Skin
        {
            get { return mActiveData.Project.ActiveSkin; }
        }

        public void Generate(GenerationMode mode)
        {
            Generate(null, mode);
        }

        /// <summary>
        /// Preview draws the pictures of the layer (of all layers without one); Output and
        /// MemoryCalculate generate the whole project, whatever the layer.
        /// </summary>
        public void Generate(Layer layer, GenerationMode mode)
        {
            _log.LogByLine(TraceLevel.Info, "Generate: mode={0} layer={1}", mode, layer == null ? "" : layer.Key);
            mMode = mode;
            mUpdatedDrives.Clear();
            IsDataCopiedToSDcard = false;
            IsFirmwareCopiedToSDcard = false;

            string workDir;
            switch (mode)
            {
                case GenerationMode.Output:
                    workDir = Path.Combine(OutputPath, "bin");
                    break;
                case GenerationMode.MemoryCalculate:
                    workDir = Path.Combine(OutputPath, "Temp", "Memory");
                    break;
                default:
                    workDir = Path.Combine(OutputPath, "Temp", "Preview");
                    break;
            }
            mInputDir = Path.Combine(workDir, "input");
            mBitmapDir = Path.Combine(mInputDir, "bitmaps");
            mCardDir = Path.Combine(workDir, "sd-card");
            string converterDir = Path.Combine(workDir, "output");
            RecreateDir(workDir);
            Directory.CreateDirectory(mBitmapDir);

            mLanguages = GetUsedLanguages();
            mTexts = new MappingItemHandler { IsMultiLanguage = mLanguages.Count > 1, Languages = mLanguages };
            mPictures = new MappingItemHandler { IsMultiLanguage = mLanguages.Count > 1, Languages = mLanguages };
            mPictureIDs = new MappingPictureIDs();

            List<Layer> layers = GetOutputLayers();
            mLayerIDs = new Dictionary<Layer, int>();
            for (int i = 0; i < layers.Count; i++)
            {
                mLayerIDs.Add(layers[i], i);
            }

            if (mode == GenerationMode.Preview)
            {
                foreach (Layer l in layer == null ? layers : new List<Layer> { layer })
                {
                    AddLayerPictures(l);
                }
                return;
            }

            // The menu and the alarms take their texts and pictures first; the tables of texts,
            // pictures and languages are written once all are known.
            Save("Menu.xml", WriteMenu(layers));
            Save("Alarm.xml", WriteAlarms());
            Save("Szenarios.xml", WriteScenes());
            Save("Timing.xml", WriteTiming());
            Save("WirelessChannels.xml", WriteChannels());
            Save("CommunicationObjects.xml", WriteCommunicationObjects());
            Save("GlobalData.xml", WriteGlobalData());
            Save("Texts.xml", WriteTexts());
            Save("PictureMapping.xml", WritePictureMapping());
            Save("UsedLanguages.xml", WriteUsedLanguages());
            RoomControllerPath path = WriteRoomControllers(converterDir);

            Directory.CreateDirectory(converterDir);
            RunConverter(path);
            FillCardFolder(converterDir);

            if (mode == GenerationMode.Output)
            {
                bool firmware = Library.DefaultFirmware != null && Library.DefaultFirmware.UnpackToDir(mCardDir);
                CopyToMemoryCards();
                IsDataCopiedToSDcard = mUpdatedDrives.Count > 0;
                IsFirmwareCopiedToSDcard = IsDataCopiedToSDcard && firmware;
            }
        }

        /// <summary>
        /// Full path of the bitmap drawn for the item's picture state (0 default, 1 selected, 2
        /// clicked long, 3 disabled) in the first used language; null for another index.
        /// </summary>
        public string GetPictureFileName(LayerItem item, int stateIndex)
        {
            if (mPictureIDs == null || stateIndex < 0 || stateIndex > (int)PictureType.Disabled)
            {
                return null;
            }
            bool useBaseOffset;
            int id = mPictureIDs.GetId(item, (PictureType)stateIndex, out useBaseOffset);
            string file = useBaseOffset ? mPictures.GetValue(id, mLanguages[0]) : mPictures.GetValue(id);
            return file == null ? null : Path.Combine(mBitmapDir, file);
        }

        /// <summary>
        /// Bytes the last Output or MemoryCalculate generation puts on the memory card, without
        /// the files the library ignores for the calculation. The card's limit is checked by the
        /// converter's packer, which throws SectorSizeExceededException above it.
        /// </summary>
        public long GetUsedOutputMemory()
        {
            if (mCardDir == null || !Directory.Exists(mCardDir))
            {
                return 0;
            }
            List<string> ignored = Library.ProjectOutputOptions.IgnoreOnMemoryCalc;
            long used = 0;
            foreach (FileInfo file in new DirectoryInfo(mCardDir).GetFiles())
            {
                if (!ignored.Contains(file.Name, StringComparer.OrdinalIgnoreCase))
                {
                    used += file.Length;
                }
            }
            _log.LogByLine(TraceLevel.Info, "GetUsedOutputMemory: {0} bytes", used);
            return used;
        }

        /// <summary>
        /// Root folders of the memory cards to write: the removable drives that are ready.
        /// </summary>
        protected virtual IEnumerable<string> GetMemoryCardDrives()
        {
            return DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady).Select(d => d.RootDirectory.FullName);
        }

        /// <summary>
        /// The converter's step for comobj.bin, which reads its definition file as a WPF resource.
        /// </summary>
        protected virtual void WriteCommunicationObjectsBinary(Converter converter, RoomControllerPath path)
        {
            converter.WriteCommunicationObjectsBinary(path);
        }

        #region layers, items and pictures

        /// <summary>
        /// The project's layers in the order of their IDs: top layers (the home layer first), the
        /// other layers, then the generated ones, each by position.
        /// </summary>
        private List<Layer> GetOutputLayers()
        {
            return Project.Layers.OrderBy(l => (int)l.Type).ThenBy(l => l.LayerGuiPosition).ToList();
        }

        private List<string> GetUsedLanguages()
        {
            if (mMode == GenerationMode.Preview || !Library.ProjectOutputOptions.MultiLanguage)
            {
                return new List<string> { Project.ActiveLanguage };
            }
            return Project.Languages.Where(l => l.IsActive).OrderBy(l => l.Index).Select(l => l.Id).ToList();
        }

        private string LayerID(Layer layer)
        {
            int id;
            return layer != null && mLayerIDs.TryGetValue(layer, out id) ? id.ToString(CultureInfo.InvariantCulture) : null;
        }

        private void AddLayerPictures(Layer layer)
        {
            for (int i = 0; i < layer.Childs.Count; i++)
            {
                LayerItem item = layer.Childs[i];
                // Ignored items take no memory; the preview still shows their place.
                if (!item.Ignore || mMode == GenerationMode.Preview)
                {
                    AddItemPictures(layer, item, string.Format(CultureInfo.InvariantCulture, "{0}_{1}", LayerID(layer), i));
                }
            }
        }

        private SkinDisplaySetting GetDisplaySetting(Layer layer)
        {
            return Skin.GetDisplaySetting(layer.DisplaySize) ?? Skin.DisplaySettings.FirstOrDefault();
        }

        /// <summary>
        /// The skin's settings for the item: a custom setup of its function, else the setup of its
        /// type and style, else the default button.
        /// </summary>
        private SkinItemSetting GetItemSetting(Layer layer, LayerItem item)
        {
            SkinDisplaySetting display = GetDisplaySetting(layer);
            if (display != null)
            {
                SkinItemSetting custom = display.GetCustomSettings(item.Type, item.Function);
                if (custom != null)
                {
                    return custom;
                }
                ItemStyle style = item.ControlType != null ? item.ControlType.Style : ItemStyle.Button;
                if (display.Items.Any(s => s.Type == item.Type && s.Style == style))
                {
                    return display.GetSettings(item.Type, style);
                }
            }
            return new SkinItemSetting("", ItemStyle.Button);
        }

        private static bool GetSetting(Function f, ControlTypeFunctionSetting key)
        {
            ControlTypeSettings settings = f == null ? null : (f.Settings ?? (f.FunctionType == null ? null : f.FunctionType.Settings));
            return settings != null && settings.ControlGetSetting(key);
        }

        /// <summary>
        /// Whether the item shows a text at all: not for "no text" slots, picture-only controls or
        /// item types the library renders without text.
        /// </summary>
        private bool ShowsText(LayerItem item)
        {
            bool display;
            return !item.NoText && !GetSetting(item.Function, ControlTypeFunctionSetting.PictureOnly)
                   && !(Library.DisplayButtonText(item.Type, out display) && !display);
        }

        /// <summary>
        /// The preview has no panel to draw the texts, so it always draws them into the pictures.
        /// </summary>
        private bool TextInBitmap(LayerItem item)
        {
            return (Library.RenderTextInBitmap || mMode == GenerationMode.Preview) && ShowsText(item);
        }

        private string GetItemText(LayerItem item, string language)
        {
            string text = item.Texts.GetString(language);
            if (string.IsNullOrEmpty(text) && mMode == GenerationMode.Preview)
            {
                text = Library.GetDynamicTextForPreview(item.Function);
            }
            return text;
        }

        /// <summary>
        /// Draws the four picture states of the item and maps them. Selected is drawn inverted for
        /// selectable controls; clicked long looks like selected where the control knows it;
        /// states the control has no own picture for share the default one.
        /// </summary>
        private void AddItemPictures(Layer layer, LayerItem item, string baseName)
        {
            Function f = item.Function;
            SkinItemSetting setting = GetItemSetting(layer, item);
            bool textInBitmap = TextInBitmap(item);
            bool dependent = textInBitmap && mLanguages.Any(lang => !string.IsNullOrEmpty(GetItemText(item, lang)));

            AddItemPicture(item, setting, PictureType.Default, GetSetting(f, ControlTypeFunctionSetting.GenerateEmptyPicture) ? Look.Empty : Look.Normal, dependent, baseName);
            if (GetSetting(f, ControlTypeFunctionSetting.Selectable))
            {
                AddItemPicture(item, setting, PictureType.Selected, GetSetting(f, ControlTypeFunctionSetting.GenerateEmptyPictureForSelected) ? Look.Empty : Look.Inverted, dependent, baseName);
            }
            else
            {
                mPictureIDs.SetLike(item, PictureType.Default, PictureType.Selected);
            }
            mPictureIDs.SetLike(item, GetSetting(f, ControlTypeFunctionSetting.ClickedLong) ? PictureType.Selected : PictureType.Default, PictureType.ClickedLong);
            if (GetSetting(f, ControlTypeFunctionSetting.GenerateEmptyPictureForDisabled))
            {
                AddItemPicture(item, setting, PictureType.Disabled, Look.Empty, dependent, baseName);
            }
            else
            {
                mPictureIDs.SetLike(item, PictureType.Default, PictureType.Disabled);
            }
        }

        private void AddItemPicture(LayerItem item, SkinItemSetting setting, PictureType type, Look look, bool dependent, string baseName)
        {
            int width = item.Width > 0 ? item.Width : setting.ButtonWidth;
            int height = item.Height > 0 ? item.Height : setting.ButtonHeight;
            string name = baseName + "_" + (int)type;
            if (!dependent)
            {
                string file = DrawPicture(name, width, height, look, item.Symbol, setting, null);
                mPictureIDs.Set(item, type, mPictures.AddItemToMapping(file), false);
                return;
            }
            LocalizedResource files = new LocalizedResource();
            foreach (string lang in mLanguages)
            {
                files.SetString(lang, DrawPicture(name + "_" + lang, width, height, look, item.Symbol, setting, GetItemText(item, lang)));
            }
            mPictureIDs.Set(item, type, mPictures.AddItemToMapping(files), true);
        }

        /// <summary>
        /// Draws one picture: the background colour of the skin's background image, the item's
        /// symbol centred below the frame top, and the text at the text offsets in the item's
        /// font. Inverted swaps text and background colour; Empty draws the background only.
        /// Returns the file name in the bitmap folder.
        /// </summary>
        private string DrawPicture(string name, int width, int height, Look look, Symbol symbol, SkinItemSetting setting, string text)
        {
            SkinBackgroundImage background = Skin.BackgroundImages.FirstOrDefault();
            Color back = background != null ? background.BackColor : Skin.BackColor;
            Color fore = background != null ? background.TextColor : Color.White;
            if (look == Look.Inverted)
            {
                Color swap = back;
                back = fore;
                fore = swap;
            }
            string file = name + ".bmp";
            using (Bitmap bitmap = new Bitmap(Math.Max(width, 1), Math.Max(height, 1), PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(back);
                    if (look != Look.Empty)
                    {
                        if (symbol != null)
                        {
                            DrawSymbol(g, symbol, setting, bitmap.Width);
                        }
                        if (!string.IsNullOrEmpty(text))
                        {
                            DrawText(g, text, fore, setting, bitmap.Width, bitmap.Height);
                        }
                    }
                }
                SaveBitmap24(bitmap, Path.Combine(mBitmapDir, file));
            }
            return file;
        }

        /// <summary>
        /// Kept apart, because the symbol class holds a WPF picture (a symbol is never touched
        /// where there is none): the drawing reads the symbol's file with System.Drawing.
        /// </summary>
        private static void DrawSymbol(Graphics g, Symbol symbol, SkinItemSetting setting, int width)
        {
            using (Image image = Image.FromFile(symbol.FullPath))
            {
                int w = Math.Min(setting.SymbolWidth, width);
                g.DrawImage(image, new Rectangle((width - w) / 2, setting.FrameTop, w, setting.SymbolHeight));
            }
        }

        private void DrawText(Graphics g, string text, Color color, SkinItemSetting setting, int width, int height)
        {
            using (Font font = Skin.CreateFont(setting.Font))
            using (Brush brush = new SolidBrush(color))
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = setting.TextAlign == SkinTextAlign.Left ? StringAlignment.Near : setting.TextAlign == SkinTextAlign.Right ? StringAlignment.Far : StringAlignment.Center;
                g.DrawString(text, font, brush, new RectangleF(setting.TextXOffset, setting.TextYOffset, width - setting.TextXOffset, height - setting.TextYOffset), format);
            }
        }

        /// <summary>
        /// Writes an uncompressed bottom-up 24-bit BMP, the only form the converter reads.
        /// </summary>
        private static void SaveBitmap24(Bitmap bitmap, string file)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            int stride = (width * 3 + 3) & ~3;
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
                {
                    writer.Write((ushort)0x4D42);
                    writer.Write(54 + stride * height);
                    writer.Write(0);
                    writer.Write(54);
                    writer.Write(40);
                    writer.Write(width);
                    writer.Write(height);
                    writer.Write((ushort)1);
                    writer.Write((ushort)24);
                    writer.Write(0);
                    writer.Write(stride * height);
                    writer.Write(2835);
                    writer.Write(2835);
                    writer.Write(0);
                    writer.Write(0);
                    byte[] row = new byte[stride];
                    for (int y = height - 1; y >= 0; y--)
                    {
                        Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), row, 0, width * 3);
                        writer.Write(row);
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }

        /// <summary>
        /// A language-free picture of a skin symbol in its own size (alarm symbols, list
        /// entries); "65535" without symbol.
        /// </summary>
        private string AddSymbolPicture(Symbol symbol, string name)
        {
            if (symbol == null)
            {
                return NO_ID;
            }
            return mPictures.AddItemToMapping(DrawSymbolPicture(symbol, name)).ToString(CultureInfo.InvariantCulture);
        }

        private string DrawSymbolPicture(Symbol symbol, string name)
        {
            Size size;
            using (Image image = Image.FromFile(symbol.FullPath))
            {
                size = image.Size;
            }
            SkinItemSetting setting = new SkinItemSetting("", ItemStyle.Button) { SymbolWidth = size.Width, SymbolHeight = size.Height, FrameTop = 0 };
            return DrawPicture(name, size.Width, size.Height, Look.Normal, symbol, setting, null);
        }

        #endregion

        #region converter inputs

        /// <summary>
        /// One MenuItemCollection per layer, one MenuItem per item that is not ignored.
        /// </summary>
        private XElement WriteMenu(List<Layer> layers)
        {
            XElement menu = new XElement("MenuStructure");
            foreach (Layer layer in layers)
            {
                AddLayerPictures(layer);
                XElement collection = new XElement("MenuItemCollection");
                collection.SetAttributeValue("LayerID", LayerID(layer));
                collection.SetAttributeValue("ClearScreen", layer.ClearScreen ? 1 : 0);
                SkinDisplaySetting display = GetDisplaySetting(layer);
                foreach (LayerItem item in layer.Childs.Where(i => !i.Ignore))
                {
                    collection.Add(WriteMenuItem(layer, item, display));
                }
                collection.SetAttributeValue("Count", collection.Elements().Count());
                menu.Add(collection);
            }
            return menu;
        }

        private XElement WriteMenuItem(Layer layer, LayerItem item, SkinDisplaySetting display)
        {
            Function f = item.Function;
            SkinItemSetting setting = GetItemSetting(layer, item);
            XElement e = new XElement("MenuItem");
            if (!TextInBitmap(item) && ShowsText(item) && item.Texts.Count > 0)
            {
                e.SetAttributeValue("TextID", mTexts.AddItemToMapping(item.Texts));
                e.SetAttributeValue("XT", item.X + setting.TextXOffset);
                e.SetAttributeValue("YT", item.Y + setting.TextYOffset);
            }
            bool useBaseOffset;
            e.SetAttributeValue("IconID", mPictureIDs.GetId(item, PictureType.Default, out useBaseOffset));
            e.SetAttributeValue("BitmapBaseOffset", useBaseOffset);
            bool dummy;
            e.SetAttributeValue("IconClickedID", mPictureIDs.GetId(item, PictureType.Selected, out dummy));
            e.SetAttributeValue("IconClickedLongID", mPictureIDs.GetId(item, PictureType.ClickedLong, out dummy));
            e.SetAttributeValue("IconDisabledID", mPictureIDs.GetId(item, PictureType.Disabled, out dummy));
            e.SetAttributeValue("X", item.X);
            e.SetAttributeValue("Y", item.Y);
            e.SetAttributeValue("Width", item.Width);
            e.SetAttributeValue("Height", item.Height);
            e.SetAttributeValue("FontID", setting.Font.FontID);
            e.SetAttributeValue("AccessLevel", (int)(item.AdminOnly ? AccessLevel.Admin : AccessLevel.User));
            CTEdit.Core.ControlType controlType = item.ControlType;
            e.SetAttributeValue("ControlType", (int)(controlType != null ? controlType.ID : f == null ? IconConverter.ControlType.StaticText : IconConverter.ControlType.Button));
            e.SetAttributeValue("FunctionID", f == null || f.FunctionType == null ? 0 : (int)f.FunctionType.ID);
            e.SetAttributeValue("FunctionParam", LayerID(item.TargetLayer));
            if (f == null)
            {
                return e;
            }

            Channel channel = item.FunctionDataReference as Channel ?? (item.FunctionDataReference == null ? Project.GetFunctionDataReference(item.FunctionKey) : null);
            if (channel != null)
            {
                e.SetAttributeValue("ChannelID", ChannelNumber(channel));
            }
            SkinProgress progress = display == null ? null : display.GetProgress(f, item.Type);
            if (progress != null)
            {
                e.SetAttributeValue("ProgressX", item.X + progress.XOffset);
                e.SetAttributeValue("ProgressY", item.Y + progress.YOffset);
                e.SetAttributeValue("ProgressWidth", progress.ProgressWidth);
                e.SetAttributeValue("ProgressHeight", progress.ProgressHeight);
            }
            // The communication objects under their type (ReadComObj, WriteComObj, ReadSwitch,
            // ...) and the function's constants (SzeneID0, ...) are the converter's attributes.
            foreach (BCUCommunicationObject comObject in f.BCUComObjects)
            {
                e.SetAttributeValue(comObject.ComObjectType, comObject.Number);
            }
            foreach (Parameter parameter in f.Parameters)
            {
                e.SetAttributeValue(parameter.Name, parameter.Value);
            }
            WriteOutputParameters(e, f, channel);
            if (f.ControlList != null && f.ControlList.Items.Count > 0)
            {
                WriteControlList(e, f.ControlList, item);
            }
            if (f.FunctionType != null && f.FunctionType.ID == FunctionIDs.Weather)
            {
                e.SetAttributeValue("NumberOfIconsInIconList", Library.WeatherSettings.GetDisplayedInfo().Count);
            }
            return e;
        }

        /// <summary>
        /// The library's output parameters of the function type: a constant or the value of the
        /// device parameter named by Source (of the channel, else of the device). One with a
        /// length goes into the next RCPn as "name|length|value|basetype".
        /// </summary>
        private void WriteOutputParameters(XElement e, Function f, Channel channel)
        {
            List<OutputParameter> parameters;
            if (!Library.OutputParameters.TryGetValue(f.TypeKey, out parameters))
            {
                return;
            }
            int rcp = 0;
            foreach (OutputParameter parameter in parameters)
            {
                string value = parameter.Value;
                ParameterBaseType type = ParameterBaseType.BTNone;
                if (parameter.ComputeValue)
                {
                    value = channel != null ? channel.GetDevParameterValue(parameter.Source, null, true, out type)
                                            : Project.GetEtsParamValueByName(parameter.Source, false);
                }
                if (value == null)
                {
                    continue;
                }
                if (parameter.MaxLength > 0)
                {
                    e.SetAttributeValue("RCP" + rcp++, string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}", parameter.Name, parameter.MaxLength, value, (int)type));
                }
                else
                {
                    e.SetAttributeValue(parameter.Name, value);
                }
                if (parameter.IsSecondName)
                {
                    e.SetAttributeValue(parameter.SecondName, value);
                }
            }
        }

        /// <summary>
        /// The entries of a list control become pictures of their symbol and text (one per
        /// language when the text is drawn), at most eight; the entries keep their mapping.
        /// </summary>
        private void WriteControlList(XElement e, ControlList list, LayerItem item)
        {
            int count = 0;
            foreach (ControlListItem entry in list.Items.Take(8))
            {
                string name = string.Format(CultureInfo.InvariantCulture, "list_{0}_{1}", item.Key, count);
                Symbol symbol = entry.Symbol;
                entry.IsLanguageDependent = Library.RenderTextInBitmap && !string.IsNullOrEmpty(entry.Text) && mLanguages.Count > 1;
                entry.FileNames = new LocalizedResource();
                string text = Library.RenderTextInBitmap ? entry.Text : null;
                foreach (string lang in entry.IsLanguageDependent ? mLanguages : new List<string> { null })
                {
                    string file = symbol != null ? DrawSymbolPicture(symbol, lang == null ? name : name + "_" + lang)
                                                 : DrawPicture(lang == null ? name : name + "_" + lang, item.Width, item.Height, Look.Normal, null, new SkinItemSetting("", ItemStyle.Button), text);
                    entry.FileNames.SetString(lang ?? MappingItemHandler.NoLanguage, file);
                }
                entry.IconID = entry.IsLanguageDependent ? mPictures.AddItemToMapping(entry.FileNames) : mPictures.AddItemToMapping(entry.FileNames[0].Value);
                e.SetAttributeValue("ItemIconId" + ++count, entry.IconID);
            }
            e.SetAttributeValue("Count", count);
        }

        private int ChannelNumber(Channel channel)
        {
            return channel.Definition != null ? channel.Definition.Number : Project.Channels.IndexOf(channel);
        }

        /// <summary>
        /// The alarm and message channels by priority, with their detail pages, texts and
        /// symbols, and the pages of the alarm and message lists.
        /// </summary>
        private XElement WriteAlarms()
        {
            XElement alarms = new XElement("Alarms");
            List<Channel> channels = Project.GetAlarmChannels().ToList();
            Func<Channel, Layer> detail = ch => AlarmOutputHandler.OutputElements.Where(o => o.Channel == ch).Select(o => o.DetailLayer).FirstOrDefault();
            alarms.SetAttributeValue("FirstAlarmViewID", LayerID(channels.Where(AlarmOutputHandler.IsAlarmFunction).Select(detail).FirstOrDefault()));
            alarms.SetAttributeValue("FirstMessageViewID", LayerID(channels.Where(ch => !AlarmOutputHandler.IsAlarmFunction(ch)).Select(detail).FirstOrDefault()));
            alarms.SetAttributeValue("NoActiveAlarmID", LayerID(Project.GetLayerByTemplateKey(AlarmLayerType.NoAlarm.ToString())));
            alarms.SetAttributeValue("NoActiveMessageID", LayerID(Project.GetLayerByTemplateKey(AlarmLayerType.NoMessage.ToString())));
            AlarmSettings settings = Library.AlarmSettings;
            alarms.SetAttributeValue("ExternalAckIconID", AddSymbolPicture(Skin.FindSymbol(settings.ExternalAckIconPath), "alarm_ack"));
            alarms.SetAttributeValue("UndefinedMessageIconID", AddSymbolPicture(Skin.FindSymbol(settings.UndefinedMessageIconPath), "alarm_undefined"));
            if (settings.UndefinedMessageTexts != null && settings.UndefinedMessageTexts.Count > 0)
            {
                LocalizedResource texts = new LocalizedResource();
                foreach (KeyValuePair<string, string> text in settings.UndefinedMessageTexts)
                {
                    texts.SetString(text.Key, text.Value);
                }
                alarms.SetAttributeValue("UndefinedMessageTextID", mTexts.AddItemToMapping(texts));
            }

            for (int i = 0; i < channels.Count; i++)
            {
                Channel ch = channels[i];
                bool isAlarm = AlarmOutputHandler.IsAlarmFunction(ch);
                XElement alarm = new XElement("Alarm");
                alarm.SetAttributeValue("ID", i);
                alarm.SetAttributeValue("ChannelID", ChannelNumber(ch));
                alarm.SetAttributeValue("LayerRef", LayerID(detail(ch)));
                alarm.SetAttributeValue("Alarmfunktion", isAlarm);
                alarm.SetAttributeValue("AlarmPriority", AlarmOutputHandler.GetAlarmPriority(ch));
                foreach (KeyValuePair<string, AlarmParamType> parameter in AlarmParameters)
                {
                    alarm.SetAttributeValue(parameter.Key, GetAlarmValue(ch, parameter.Key, parameter.Value, isAlarm, i));
                }
                alarms.Add(alarm);
            }
            return alarms;
        }

        private string GetAlarmValue(Channel ch, string name, AlarmParamType type, bool isAlarm, int index)
        {
            string value = AlarmOutputHandler.GetAlarmParameter(ch, name);
            switch (type)
            {
                case AlarmParamType.Text:
                    LocalizedResource texts = ch.GetDevParameterLocalizedValue(name);
                    return texts == null ? NO_ID : mTexts.AddItemToMapping(texts).ToString(CultureInfo.InvariantCulture);
                case AlarmParamType.SymbolOnlyForAlarm:
                case AlarmParamType.SymbolOnlyForMessage:
                    if (value == null || isAlarm != (type == AlarmParamType.SymbolOnlyForAlarm))
                    {
                        return NO_ID;
                    }
                    return AddSymbolPicture(Skin.FindAlarmSymbol(value), string.Format(CultureInfo.InvariantCulture, "alarm_{0}_{1}", index, name));
                case AlarmParamType.Boolean:
                    return (value != null && Convert.ToInt32(value, CultureInfo.InvariantCulture) != 0).ToString().ToLowerInvariant();
                case AlarmParamType.Enum:
                    KeyValuePair<Type, string> enumType = AlarmEnums[name];
                    int number;
                    return value != null && int.TryParse(value, out number) && Enum.IsDefined(enumType.Key, number) ? Enum.GetName(enumType.Key, number) : enumType.Value;
                default:
                    return value ?? "0";
            }
        }

        /// <summary>
        /// The scenes with used channels: per channel function value the scene's communication
        /// object and the value in the converter's type of the function.
        /// </summary>
        private XElement WriteScenes()
        {
            XElement scenes = new XElement("Szenarios");
            foreach (Scene scene in Project.GetScenesWithUsedChannels())
            {
                XElement element = new XElement("Szenario");
                element.SetAttributeValue("ID", scene.Key);
                foreach (ChannelValue channelValue in scene.Channels.Where(c => c.IsUsed))
                {
                    Channel channel = Project.GetChannel(channelValue.ChannelKey);
                    foreach (ChannelFunctionValue value in channelValue.FunctionValuesInUse.Where(v => v.Val != null))
                    {
                        Function f = Library.GetFunction(value.FunctionKey);
                        BCUCommunicationObject write = f.BCUComObjects.FirstOrDefault(o => o.UsedInScene);
                        if (write == null)
                        {
                            continue;
                        }
                        BCUCommunicationObject read = f.GetBCUComObject("ReadComObj") ?? write;
                        XElement entry = new XElement("SzenarioEntry");
                        entry.SetAttributeValue("ReadComID", read.Number);
                        entry.SetAttributeValue("WriteComID", write.Number);
                        entry.SetAttributeValue("Data", value.Val);
                        entry.SetAttributeValue("TypeForGenerator", GetConversionType(f, channel));
                        element.Add(entry);
                    }
                }
                scenes.Add(element);
            }
            return scenes;
        }

        /// <summary>
        /// The converter's value type of the function: the library's TypeForGenerator, or the
        /// one its DependencyTypeValues give for the channel's value of the device parameter
        /// named by DependencyType; without either, the type that fits the conversion.
        /// </summary>
        private ConversionType GetConversionType(Function f, Channel channel)
        {
            FunctionValueFormat format = Library.GetFunctionValueFormat(f.TypeKey);
            if (format == null)
            {
                return ConversionType.dataType_8_bit_unsigned;
            }
            string type = format.TypeForGenerator;
            string dependency;
            if (format.DependencyTypeValues != null && channel != null && !string.IsNullOrEmpty(format.DependencyType)
                && (dependency = channel.GetDevParameterValue(format.DependencyType)) != null)
            {
                format.DependencyTypeValues.TryGetValue(dependency, out type);
            }
            if (!string.IsNullOrEmpty(type))
            {
                return (ConversionType)Enum.Parse(typeof(ConversionType), type);
            }
            switch (format.ConversionType)
            {
                case FunctionValueConversionType.Boolean:
                    return ConversionType.dataType_1_bit;
                case FunctionValueConversionType.Percent:
                    return ConversionType.dataType_8_bit_percentage;
                default:
                    return ConversionType.dataType_8_bit_unsigned;
            }
        }

        /// <summary>
        /// One week profile per active scheduler scenario; the category gives the time switch
        /// (its values are those of TimeSwitchModes). A channel scenario switches the scene
        /// objects of its channel's first two scene functions.
        /// </summary>
        private XElement WriteTiming()
        {
            XElement profiles = new XElement("WeekProfiles");
            DayOfWeek[] week = { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday };
            foreach (SchedulerDataCategory category in Enum.GetValues(typeof(SchedulerDataCategory)))
            {
                foreach (SchedulerScenario scenario in Project.SchedulerData.GetScenarios(category))
                {
                    XElement profile = new XElement("WeekProfile");
                    profile.SetAttributeValue("Type", ((TimeSwitchModes)(int)category).ToString());
                    List<Function> functions = new List<Function>();
                    Channel channel = scenario.Reference as Channel;
                    if (category == SchedulerDataCategory.Channel)
                    {
                        functions = channel == null ? functions : (channel.GetFunctionsUsedInScene() ?? functions).Take(2).ToList();
                        if (functions.Count == 0)
                        {
                            continue;
                        }
                        foreach (Function f in functions)
                        {
                            profile.Add(new XElement("ComObject", new XAttribute("ID", f.BCUComObjects.First(o => o.UsedInScene).Number), new XAttribute("Type", GetConversionType(f, channel))));
                        }
                    }
                    foreach (DayOfWeek day in week.Where(d => scenario.Period.GetDayStatus(d)))
                    {
                        XElement dayProfile = new XElement("DayProfile", new XAttribute("Day", day.ToString()));
                        foreach (SchedulerInterval interval in scenario.Intervals.Where(i => i.Value != null && !i.IgnoreValue).OrderBy(i => i.Start))
                        {
                            XElement entry = new XElement("TimeSwitchPointEntry", new XAttribute("Time", interval.Start.ToString(@"hh\:mm")));
                            ChannelValue channelValue = interval.Value as ChannelValue;
                            if (channelValue != null)
                            {
                                foreach (Function f in functions)
                                {
                                    ChannelFunctionValue value = channelValue.FunctionValues.FirstOrDefault(v => v.FunctionKey == f.Key);
                                    entry.Add(new XElement("ComValue", new XAttribute("Value", value == null || value.Val == null ? "0" : value.Val)));
                                }
                            }
                            else if (interval.Value is Temperature)
                            {
                                entry.SetAttributeValue("Value", ((HeaterModes)(int)((Temperature)interval.Value).Value).ToString());
                            }
                            else if (interval.Value is Scene)
                            {
                                entry.SetAttributeValue("Value", ((Scene)interval.Value).Key);
                            }
                            dayProfile.Add(entry);
                        }
                        profile.Add(dayProfile);
                    }
                    profiles.Add(profile);
                }
            }
            return profiles;
        }

        /// <summary>
        /// Per project channel its kind on the bus: a communication object channel with the
        /// channel's type as parameter (0 for an unused channel).
        /// </summary>
        private XElement WriteChannels()
        {
            XElement channels = new XElement("Channels");
            foreach (Channel channel in Project.Channels)
            {
                channels.Add(new XElement("Channel", new XAttribute("Function", WirelessFunctions.ComObj.ToString()),
                                          new XAttribute("Param", channel.IsActive.GetValueOrDefault() ? channel.Value : "0")));
            }
            return channels;
        }

        /// <summary>
        /// The panel's communication objects by number (the converter takes them by position),
        /// from every function of the library; a number no function uses becomes an emulated
        /// 1-byte object. An object without an ETS object behind its function is emulated.
        /// </summary>
        private XElement WriteCommunicationObjects()
        {
            Dictionary<int, KeyValuePair<BCUCommunicationObject, Function>> objects = new Dictionary<int, KeyValuePair<BCUCommunicationObject, Function>>();
            IEnumerable<Function> functions = Library.Functions.Concat(Library.SceneGenericFunctions).Concat(Library.Channels.SelectMany(c => c.Functions));
            foreach (Function f in functions)
            {
                foreach (BCUCommunicationObject o in f.BCUComObjects.Where(o => !objects.ContainsKey(o.Number)))
                {
                    objects.Add(o.Number, new KeyValuePair<BCUCommunicationObject, Function>(o, f));
                }
            }
            XElement root = new XElement("CommunicationObjects");
            int count = objects.Count == 0 ? 0 : objects.Keys.Max() + 1;
            for (int number = 0; number < count; number++)
            {
                KeyValuePair<BCUCommunicationObject, Function> o;
                bool known = objects.TryGetValue(number, out o);
                ConversionType type = known ? GetConversionType(o.Value, null) : ConversionType.dataType_8_bit_unsigned;
                root.Add(new XElement("CommunicationObject",
                    new XAttribute("Length", ConversionLength(type)),
                    new XAttribute("Type", type.ToString()),
                    new XAttribute("IsEmulated", !known || o.Value.DeviceComObjects.Count == 0),
                    new XAttribute("IsSwitchReadComObj", known && "ReadSwitch".Equals(o.Key.ComObjectType))));
            }
            return root;
        }

        private static int ConversionLength(ConversionType type)
        {
            switch (type)
            {
                case ConversionType.dataType_2_byte_unsigned:
                case ConversionType.dataType_2_byte_signed:
                case ConversionType.dataType_2_byte_float:
                    return 2;
                case ConversionType.dataType_Time:
                case ConversionType.dataType_Date:
                    return 3;
                case ConversionType.dataType_4_byte_unsigned:
                case ConversionType.dataType_4_byte_signed:
                case ConversionType.dataType_4_byte_float:
                    return 4;
                case ConversionType.dataType_Character_string:
                    return 14;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// The text colours of the skin's background picture as RGB565 and the progress bar in
        /// them. The editor has no gamma setting: the registers are written as 0, and the heating
        /// and system pages are left to the panel (0xFF).
        /// </summary>
        private XElement WriteGlobalData()
        {
            SkinBackgroundImage background = Skin.BackgroundImages.FirstOrDefault();
            Color back = background != null ? background.BackColor : Skin.BackColor;
            Color text = background != null ? background.TextColor : Color.White;
            Color inactive = Color.FromArgb((back.R + text.R) / 2, (back.G + text.G) / 2, (back.B + text.B) / 2);
            XElement gamma = new XElement("Gamma");
            foreach (string register in new[] { "GAMMA_TOP_BOTTOM_CONTROL_R", "GAMMA_TOP_BOTTOM_CONTROL_G", "GAMMA_TOP_BOTTOM_CONTROL_B", "GAMMA_CONTROL_R_12", "GAMMA_CONTROL_R_34", "GAMMA_CONTROL_G_12", "GAMMA_CONTROL_G_34", "GAMMA_CONTROL_B_12", "GAMMA_CONTROL_B_34" })
            {
                gamma.SetAttributeValue(register, "0");
            }
            return new XElement("GlobalData",
                new XElement("TextColor", new XAttribute("Body", Rgb565(text)), new XAttribute("Footer", Rgb565(text)), new XAttribute("Header", Rgb565(text))),
                new XElement("ProgressBar", new XAttribute("ActiveForeColor", Rgb565(text)), new XAttribute("InactiveForeColor", Rgb565(inactive)), new XAttribute("BackColor", Rgb565(back))),
                gamma);
        }

        /// <summary>
        /// The colour in RGB565 as 0x and four hex digits, as the converter reads it.
        /// </summary>
        private static string Rgb565(Color c)
        {
            return string.Format(CultureInfo.InvariantCulture, "0x{0:X4}", ((c.R & 0xF8) << 8) | ((c.G & 0xFC) << 3) | (c.B >> 3));
        }

        /// <summary>
        /// The language-free texts, then those of every used language in its order.
        /// </summary>
        private XElement WriteTexts()
        {
            XElement texts = new XElement("Texts");
            foreach (MappingItem item in mTexts.GetMappingNoLanguage().Values.Concat(mLanguages.SelectMany(l => mTexts.GetMappingForLanguage(l).Values)))
            {
                texts.Add(new XElement("Text", new XAttribute("value", item.Info)));
            }
            return texts;
        }

        private XElement WritePictureMapping()
        {
            XElement pictures = new XElement("Pictures");
            foreach (MappingItem item in mPictures.GetMappingNoLanguage().Values)
            {
                pictures.Add(new XElement("Picture", new XAttribute("name", item.Info), new XAttribute("id", item.ID)));
            }
            foreach (string lang in mLanguages)
            {
                int offset = int.Parse(mPictures.GetBaseOffset(lang), CultureInfo.InvariantCulture);
                foreach (MappingItem item in mPictures.GetMappingForLanguage(lang).Values)
                {
                    pictures.Add(new XElement("Picture", new XAttribute("name", item.Info), new XAttribute("id", offset + item.ID)));
                }
            }
            return pictures;
        }

        private XElement WriteUsedLanguages()
        {
            XElement languages = new XElement("UsedLanguages");
            for (int i = 0; i < mLanguages.Count; i++)
            {
                string lang = mLanguages[i];
                languages.Add(new XElement("Language", new XAttribute("ID", i), new XAttribute("Name", lang.Length > 2 ? lang.Substring(0, 2) : lang),
                    new XAttribute("BitmapBaseOffset", mPictures.GetBaseOffset(lang)), new XAttribute("TextBaseOffset", mTexts.GetBaseOffset(lang))));
            }
            return languages;
        }

        /// <summary>
        /// The converter's controller entry naming the input files and the output folder.
        /// </summary>
        private RoomControllerPath WriteRoomControllers(string outputDir)
        {
            XElement controller = new XElement("RoomController",
                new XAttribute("Output", outputDir), new XAttribute("Bitmaps", mBitmapDir),
                new XAttribute("UsedLanguages", Path.Combine(mInputDir, "UsedLanguages.xml")),
                new XAttribute("Szenarios", Path.Combine(mInputDir, "Szenarios.xml")),
                new XAttribute("Menues", Path.Combine(mInputDir, "Menu.xml")));
            foreach (string folder in new[] { "GlobalData", "Alarms", "Channels", "Timing", "Texts", "PictureMapping", "ComObjs" })
            {
                controller.SetAttributeValue(folder, mInputDir);
            }
            Save("RoomControllers.xml", new XElement("RoomControllers", controller));
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Path.Combine(mInputDir, "RoomControllers.xml"));
            return new RoomControllerPath(doc.SelectSingleNode("/RoomControllers/RoomController"));
        }

        private void Save(string fileName, XElement root)
        {
            new XDocument(root).Save(Path.Combine(mInputDir, fileName));
        }

        #endregion

        #region converter and memory card

        /// <summary>
        /// The converter's steps in the order of its "Generate Bin", without those whose file the
        /// library skips, then the packer.
        /// </summary>
        private void RunConverter(RoomControllerPath path)
        {
            List<string> skip = Library.ProjectOutputOptions.SkipInputBinFiles;
            using (Converter converter = new Converter())
            {
                converter.ProcessPictures(path);
                List<KeyValuePair<string, Action<RoomControllerPath>>> steps = new List<KeyValuePair<string, Action<RoomControllerPath>>>
                {
                    new KeyValuePair<string, Action<RoomControllerPath>>("pictures.bin", converter.WriteIconBinary),
                    new KeyValuePair<string, Action<RoomControllerPath>>(null, converter.ProcessCommunicationObjectsBinary),
                    new KeyValuePair<string, Action<RoomControllerPath>>("config.bin", converter.WriteMenuBinary),
                    new KeyValuePair<string, Action<RoomControllerPath>>("texts.bin", converter.WriteTextBinary),
                    new KeyValuePair<string, Action<RoomControllerPath>>("comobj.bin", p => WriteCommunicationObjectsBinary(converter, p)),
                    new KeyValuePair<string, Action<RoomControllerPath>>("szene.bin", converter.WriteSzenarios),
                    new KeyValuePair<string, Action<RoomControllerPath>>("global.bin", converter.WriteGlobalData),
                    new KeyValuePair<string, Action<RoomControllerPath>>("channels.bin", converter.WriteWirelessChannelsBinary),
                    new KeyValuePair<string, Action<RoomControllerPath>>("timing.bin", converter.WriteTimingBinary),
                    new KeyValuePair<string, Action<RoomControllerPath>>("alarms.bin", converter.WriteAlarmsBinary),
                };
                foreach (KeyValuePair<string, Action<RoomControllerPath>> step in steps)
                {
                    if (step.Key == null || !skip.Contains(step.Key, StringComparer.OrdinalIgnoreCase))
                    {
                        step.Value(path);
                    }
                }
                converter.BinFilePacker.AddFromDir(path.Output);
                converter.BinFilePacker.PackToFile(Path.Combine(path.Output, PACKED_FILE));
            }
        }

        /// <summary>
        /// The card gets rcconfig.bin, or the single files where the library does not pack them,
        /// and the configuration ID the ETS parameter carries (ASCII, then the editor version).
        /// </summary>
        private void FillCardFolder(string converterDir)
        {
            Directory.CreateDirectory(mCardDir);
            foreach (string file in Directory.GetFiles(converterDir, "*.bin"))
            {
                if (Library.ProjectOutputOptions.PackBinFiles == (Path.GetFileName(file) == PACKED_FILE))
                {
                    File.Copy(file, Path.Combine(mCardDir, Path.GetFileName(file)), true);
                }
            }
            ConfigEncoder encoder = Project.ConfigEncoder;
            using (FileStream stream = File.Create(Path.Combine(mCardDir, CONFIG_ID_FILE)))
            {
                byte[] id = encoder.ToByteArray();
                byte[] version = System.Text.Encoding.ASCII.GetBytes(encoder.GetVersionIdString());
                stream.Write(id, 0, id.Length);
                stream.Write(version, 0, version.Length);
            }
        }

        private void CopyToMemoryCards()
        {
            foreach (string drive in GetMemoryCardDrives())
            {
                foreach (string file in Directory.GetFiles(mCardDir))
                {
                    File.Copy(file, Path.Combine(drive, Path.GetFileName(file)), true);
                }
                mUpdatedDrives.Add(drive);
                _log.LogByLine(TraceLevel.Info, "CopyToMemoryCards: {0}", drive);
            }
        }

        private static void RecreateDir(string dir)
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
        }

        #endregion
    }
}
