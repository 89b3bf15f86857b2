using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using CTEdit.GUI.ParameterDialog.Utils;
using CTEdit.Persistence;
using Ets.Plugin.Helper.Archive;
using Log;

namespace CTEdit.Core
{
    /// <summary>
    /// One skin: the look of the device pages. Its package (a zip held as a resource named after
    /// the skin) carries the settings file Skin.xml and the pictures it names; Load unpacks it and
    /// reads the settings into display settings, background images, pictures and symbols.
    /// </summary>
    /// <remarks>
    /// Skin.xml: a root element Skin with the attributes BackColor, WorkingAreaBackground (colours
    /// as "#RRGGBB") and Background (picture file), holding Image, BackgroundImage (with Line, Mark
    /// and Icon), DisplaySetting (with Item, which may hold a Mark, and Progress) and Symbol
    /// elements. File paths are relative to the package root; fonts are keys of the library's font
    /// mapping.
    /// </remarks>
    public class Skin
    {
        public const string SETTINGS_FILE = "Skin.xml";

        private static Logger _log = new Logger("Skin");

        private Library mLibrary;
        private WorkspaceOptions mWorkspaceOptions;
        private Stream mPackage;
        private string mExtractDir;
        // A dictionary, not a list: it can be created without loading the picture types.
        private Dictionary<string, Symbol> mSymbols = new Dictionary<string, Symbol>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// An empty skin without package, name or settings; the library may be null.
        /// </summary>
        public Skin(Library library, WorkspaceOptions workspaceOptions)
        {
            mLibrary = library;
            mWorkspaceOptions = workspaceOptions;
            BackColor = Color.Black;
            WorkingAreaBackground = Color.White;
            DisplaySettings = new List<SkinDisplaySetting>();
            BackgroundImages = new List<SkinBackgroundImage>();
        }

        /// <summary>
        /// A skin to be loaded from the package stream into the folder extractDir.
        /// </summary>
        public Skin(Library library, WorkspaceOptions workspaceOptions, string skinName, Stream package, string extractDir)
            : this(library, workspaceOptions)
        {
            Name = skinName;
            mPackage = package;
            mExtractDir = extractDir;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Background of the device preview when the skin has no background picture.
        /// </summary>
        public Color BackColor { get; private set; }

        /// <summary>
        /// Fill of the item frames in the page editor.
        /// </summary>
        public Color WorkingAreaBackground { get; private set; }

        public bool HasBackgroundImage
        {
            get { return !string.IsNullOrEmpty(Background); }
        }

        /// <summary>
        /// Full path of the unpacked background picture, or null.
        /// </summary>
        public string Background { get; private set; }

        public List<SkinDisplaySetting> DisplaySettings { get; private set; }

        public List<SkinBackgroundImage> BackgroundImages { get; private set; }

        /// <summary>
        /// Symbols in the order of the settings file.
        /// </summary>
        public ICollection<Symbol> Symbols
        {
            get { return mSymbols.Values; }
        }

        /// <summary>
        /// The font resource together with the installed fonts; null until Load.
        /// </summary>
        public ResourceFont Fonts { get; private set; }

        /// <summary>
        /// Unpacks the package into the skin's folder and reads its settings. The settings are read
        /// before the pictures, which need WPF.
        /// </summary>
        public void Load()
        {
            _log.LogByLine(TraceLevel.Info, "Load: skin={0} dir={1}", Name, mExtractDir);
            // Each skin has its own temporary folder, so files of another package are not copied along.
            string tempDir = Path.Combine(mWorkspaceOptions.GetSkinTempExtractDir(), Name);
            DataArchiving.UnzipAndDecryptStream(mPackage, tempDir, mExtractDir, Keys.SKIN_ENCRYPT_KEY);

            XmlDocument doc = new XmlDocument();
            using (Stream settings = File.OpenRead(Path.Combine(mExtractDir, SETTINGS_FILE)))
            {
                doc.Load(settings);
            }
            XmlElement root = doc.DocumentElement;

            Fonts = new ResourceFont(CTEdit.Input.Bin.Font.sisan03);
            ReadSettings(root);
            LoadPictures(root);
        }

        private void ReadSettings(XmlElement root)
        {
            BackColor = GetColor(root, "BackColor", BackColor);
            WorkingAreaBackground = GetColor(root, "WorkingAreaBackground", WorkingAreaBackground);
            string background = GetString(root, "Background", null);
            Background = background == null ? null : GetFullPath(background);

            DisplaySettings.Clear();
            BackgroundImages.Clear();
            foreach (XmlElement node in root.SelectNodes("BackgroundImage"))
            {
                BackgroundImages.Add(ReadBackgroundImage(node));
            }
            foreach (XmlElement node in root.SelectNodes("DisplaySetting"))
            {
                SkinDisplaySetting display = new SkinDisplaySetting();
                display.Name = GetString(node, "Name", null);
                display.DisplaySize = float.Parse(node.GetAttribute("DisplaySize"), CultureInfo.InvariantCulture);
                foreach (XmlElement item in node.SelectNodes("Item"))
                {
                    display.Items.Add(ReadItemSetting(item));
                }
                foreach (XmlElement progress in node.SelectNodes("Progress"))
                {
                    display.Progress.Add(ReadProgress(progress));
                }
                DisplaySettings.Add(display);
            }
        }

        private SkinBackgroundImage ReadBackgroundImage(XmlElement node)
        {
            SkinBackgroundImage image = new SkinBackgroundImage(node.GetAttribute("Key"));
            image.BackColor = GetColor(node, "BackColor", image.BackColor);
            image.TextColor = GetColor(node, "TextColor", image.TextColor);
            image.InvertIcons = GetBool(node, "InvertIcons", image.InvertIcons);
            image.InvertPictureOnly = GetBool(node, "InvertPictureOnly", false);
            image.UseBackColor = GetBool(node, "UseBackColor", false);
            foreach (XmlElement line in node.SelectNodes("Line"))
            {
                image.Lines.Add(new SkinLine
                {
                    LineColor = GetColor(line, "Color", Color.Black),
                    OffsetY = GetInt(line, "OffsetY", 0),
                    IsOnTop = GetBool(line, "IsOnTop", false)
                });
            }
            foreach (XmlElement mark in node.SelectNodes("Mark"))
            {
                image.Marks.Add(ReadMark(mark, new SkinMarkSettings()));
            }
            foreach (XmlElement icon in node.SelectNodes("Icon"))
            {
                image.AddIcon(icon.GetAttribute("Type"), icon.GetAttribute("Style"),
                              GetFullPath(icon.GetAttribute("Path")), GetBool(icon, "Invert", image.InvertIcons));
            }
            return image;
        }

        private SkinItemSetting ReadItemSetting(XmlElement node)
        {
            SkinItemSetting setting = new SkinItemSetting(node.GetAttribute("Name"), GetEnum(node, "Style", ItemStyle.Button));
            setting.Type = GetEnum(node, "Type", ItemType.Body);
            setting.TargetType = GetString(node, "TargetType", setting.TargetType);
            setting.TargetKey = GetString(node, "TargetKey", setting.TargetKey);
            setting.Font = GetFont(node, setting.Font);
            setting.TextAlign = GetEnum(node, "TextAlign", setting.TextAlign);
            setting.FrameTop = GetInt(node, "FrameTop", setting.FrameTop);
            setting.TextXOffset = GetInt(node, "TextXOffset", setting.TextXOffset);
            setting.TextYOffset = GetInt(node, "TextYOffset", setting.TextYOffset);
            setting.SymbolWidth = GetInt(node, "SymbolWidth", setting.SymbolWidth);
            setting.SymbolHeight = GetInt(node, "SymbolHeight", setting.SymbolHeight);
            setting.ButtonWidth = GetInt(node, "ButtonWidth", setting.ButtonWidth);
            setting.ButtonHeight = GetInt(node, "ButtonHeight", setting.ButtonHeight);
            XmlElement mark = node.SelectSingleNode("Mark") as XmlElement;
            if (mark != null)
            {
                setting.Mark = ReadMark(mark, new SkinMarkSettings());
            }
            return setting;
        }

        private SkinProgress ReadProgress(XmlElement node)
        {
            SkinProgress progress = (SkinProgress)ReadMark(node, new SkinProgress());
            progress.RenderType = GetString(node, "RenderType", "");
            progress.ItemType = GetString(node, "ItemType", "");
            progress.PreviewInfo = GetString(node, "PreviewInfo", null);
            progress.ProgressWidth = GetInt(node, "ProgressWidth", 0);
            progress.ProgressHeight = GetInt(node, "ProgressHeight", 0);
            progress.Font = GetFont(node, progress.Font);
            return progress;
        }

        /// <summary>
        /// SymbolPath stays the symbol's key, to be found with FindSymbol.
        /// </summary>
        private SkinMarkSettings ReadMark(XmlElement node, SkinMarkSettings mark)
        {
            mark.TargetType = GetString(node, "TargetType", mark.TargetType);
            // The lookups compare TargetKey, so it is never null.
            mark.TargetKey = GetString(node, "TargetKey", "");
            mark.SymbolPath = GetString(node, "SymbolPath", null);
            mark.XOffset = GetInt(node, "XOffset", 0);
            mark.YOffset = GetInt(node, "YOffset", 0);
            return mark;
        }

        /// <summary>
        /// Builds the symbols; they load their bitmaps through WPF.
        /// </summary>
        private void LoadPictures(XmlElement root)
        {
            mSymbols.Clear();
            foreach (XmlElement node in root.SelectNodes("Symbol"))
            {
                string fileName = node.GetAttribute("Path");
                string name = GetString(node, "Name", Path.GetFileNameWithoutExtension(fileName));
                Symbol symbol = new Symbol(mLibrary, GetFullPath(fileName), name, fileName);
                symbol.Category = GetString(node, "Category", null);
                symbol.ID = GetInt(node, "ID", 0);
                mSymbols.Add(fileName, symbol);
            }
        }

        /// <summary>
        /// Gives the items of the layers the skin's symbols named by their SymbolFileName. Items
        /// whose symbol the skin lacks keep what they have.
        /// </summary>
        public void AttachSymbols(ObservableCollection<Layer> layers)
        {
            // The project sets its skin before it has layers. The items are handled apart, so
            // that this check runs without loading the item classes, which hold WPF pictures.
            if (layers != null)
            {
                AttachItemSymbols(layers);
            }
        }

        private void AttachItemSymbols(ObservableCollection<Layer> layers)
        {
            foreach (Layer layer in layers)
            {
                foreach (LayerItem item in layer.Childs)
                {
                    Symbol symbol = FindSymbol(item.SymbolFileName);
                    if (symbol != null)
                    {
                        item.Symbol = symbol;
                    }
                }
            }
        }

        public void AttachSymbols(ObservableCollection<ControlLayer> controlLayers)
        {
            if (controlLayers != null)
            {
                AttachControlLayerSymbols(controlLayers);
            }
        }

        private void AttachControlLayerSymbols(ObservableCollection<ControlLayer> controlLayers)
        {
            foreach (ControlLayer controlLayer in controlLayers)
            {
                Symbol symbol = FindSymbol(controlLayer.SymbolFileName);
                if (symbol != null)
                {
                    controlLayer.Symbol = symbol;
                }
            }
        }

        /// <summary>
        /// The symbol with the given file name (as in the settings and the library), or null.
        /// </summary>
        public Symbol FindSymbol(string path)
        {
            Symbol symbol;
            if (string.IsNullOrEmpty(path) || !mSymbols.TryGetValue(path, out symbol))
            {
                return null;
            }
            return symbol;
        }

        /// <summary>
        /// The symbol the library's alarm symbol mapping names for the key (an alarm parameter
        /// value), or null.
        /// </summary>
        public Symbol FindAlarmSymbol(string key)
        {
            string path;
            if (mLibrary == null || key == null || !mLibrary.AlarmSymbolMapping.TryGetValue(key, out path))
            {
                return null;
            }
            return FindSymbol(path);
        }

        /// <summary>
        /// Offers the alarm symbols as the default choice of symbol parameters: each value of the
        /// library's mapping with the picture of its symbol.
        /// </summary>
        public void AlarmSymbolMapping(SymbolMapping mapping)
        {
            List<ParameterSymbol> symbols = new List<ParameterSymbol>();
            if (mLibrary != null)
            {
                foreach (KeyValuePair<string, string> entry in mLibrary.AlarmSymbolMapping)
                {
                    Symbol symbol = FindSymbol(entry.Value);
                    if (symbol != null)
                    {
                        symbols.Add(new ParameterSymbol(long.Parse(entry.Key, CultureInfo.InvariantCulture), symbol.FullPath));
                    }
                }
            }
            mapping.DefaultSymbols = symbols;
        }

        /// <summary>
        /// Whether the text fits on one line of the narrowest button in every display setting,
        /// measured with the button font. Without settings every text fits.
        /// </summary>
        public bool CheckTextLength(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                foreach (SkinDisplaySetting display in DisplaySettings)
                {
                    SkinItemSetting button = display.GetSettings(ItemType.Body, ItemStyle.Button);
                    int width = button.ButtonWidth;
                    // The library's templates may hold narrower buttons than the skin's default.
                    if (mLibrary != null && mLibrary.SmallestButtonWidth > 0 && mLibrary.SmallestButtonWidth < width)
                    {
                        width = mLibrary.SmallestButtonWidth;
                    }
                    using (System.Drawing.Font font = CreateFont(button.Font))
                    {
                        SizeF size = g.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic);
                        if (size.Width > width)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A drawing font for the skin font, sized in pixels; an unknown family falls back to the
        /// generic sans serif one.
        /// </summary>
        internal System.Drawing.Font CreateFont(SkinFont skinFont)
        {
            FontFamily family = FontFamily.GenericSansSerif;
            FontFamily[] families = Fonts != null ? Fonts.FontFamilies : new FontFamily[0];
            foreach (FontFamily f in families)
            {
                if (string.Equals(f.Name, skinFont.FontFamily, StringComparison.OrdinalIgnoreCase))
                {
                    family = f;
                    break;
                }
            }
            FontStyle style = family.IsStyleAvailable(skinFont.FontStyle) ? skinFont.FontStyle : FontStyle.Regular;
            return new System.Drawing.Font(family, skinFont.FontSize, style, GraphicsUnit.Pixel);
        }

        public SkinDisplaySetting GetDisplaySetting(float displaySize)
        {
            foreach (SkinDisplaySetting display in DisplaySettings)
            {
                if (display.DisplaySize == displaySize)
                {
                    return display;
                }
            }
            return null;
        }

        #region settings helpers

        private string GetFullPath(string relativePath)
        {
            return Path.Combine(mExtractDir, relativePath.Replace('/', Path.DirectorySeparatorChar));
        }

        private SkinFont GetFont(XmlElement node, SkinFont inherit)
        {
            if (mLibrary == null)
            {
                return inherit;
            }
            return mLibrary.GetFont(node.GetAttribute("Font"), inherit);
        }

        private static string GetString(XmlElement node, string name, string defaultValue)
        {
            return node.HasAttribute(name) ? node.GetAttribute(name) : defaultValue;
        }

        private static int GetInt(XmlElement node, string name, int defaultValue)
        {
            return node.HasAttribute(name) ? int.Parse(node.GetAttribute(name), CultureInfo.InvariantCulture) : defaultValue;
        }

        private static bool GetBool(XmlElement node, string name, bool defaultValue)
        {
            return node.HasAttribute(name) ? bool.Parse(node.GetAttribute(name)) : defaultValue;
        }

        private static Color GetColor(XmlElement node, string name, Color defaultValue)
        {
            return node.HasAttribute(name) ? ColorTranslator.FromHtml(node.GetAttribute(name)) : defaultValue;
        }

        private static T GetEnum<T>(XmlElement node, string name, T defaultValue)
        {
            return node.HasAttribute(name) ? (T)Enum.Parse(typeof(T), node.GetAttribute(name)) : defaultValue;
        }

        #endregion
    }
}
