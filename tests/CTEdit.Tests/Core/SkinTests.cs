#if CTEDIT2
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using CTEdit.Core;
using Xunit;

namespace CTEdit.Tests.Core
{
    /// <summary>
    /// The skin packages shipped as resources of the editor, loaded as WorkspaceOptions.AttachSkin
    /// does. Mono has no WPF: Load reads the settings and then stops where it builds the pictures
    /// and symbols (SkinImage, Symbol), so the tests check everything up to them.
    /// </summary>
    public class SkinTests : IDisposable
    {
        private readonly string mDir;
        private readonly WorkspaceOptions mWorkspace;

        public SkinTests()
        {
            mDir = Path.Combine(Path.GetTempPath(), "SkinTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDir);
            mWorkspace = new WorkspaceOptions();
            mWorkspace.InitFromUnitTests(false, mDir, mDir, mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        private string ExtractDir(string name)
        {
            return Path.Combine(mWorkspace.GetSkinWorkingBaseDir(), name);
        }

        private Skin LoadSkin(string name)
        {
            // The same resource lookup as AttachSkin (Properties.Resources.ResourceManager).
            byte[] package = (byte[])new ResourceManager("CTEdit.Properties.Resources", typeof(Skin).Assembly).GetObject(name);
            Skin skin = new Skin(null, mWorkspace, name, new MemoryStream(package, false), ExtractDir(name));
            try
            {
                skin.Load();
            }
            catch (Exception ex) when (NeedsWpf(ex))
            {
                // Under Mono Load ends at the first picture; everything before it has run.
            }
            return skin;
        }

        private static bool NeedsWpf(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e.Message.Contains("PresentationCore") || e.Message.Contains("PresentationFramework"))
                {
                    return true;
                }
            }
            return false;
        }

        [Fact]
        public void Load_UnpacksThePackageAndReadsItsSettings_UpToSymbolsAndImagesWhichNeedWpf()
        {
            Skin skin = LoadSkin("classic");
            string dir = ExtractDir("classic");

            Assert.Equal("classic", skin.Name);
            // The symbol files of the package are unpacked into the skin's folder.
            Assert.True(File.Exists(Path.Combine(dir, "Light.png")));
            Assert.True(File.Exists(Path.Combine(dir, "Alarm.png")));
            Assert.Equal(Color.FromArgb(0, 0, 0).ToArgb(), skin.BackColor.ToArgb());
            Assert.Equal(Color.FromArgb(0x40, 0x40, 0x40).ToArgb(), skin.WorkingAreaBackground.ToArgb());
            Assert.True(skin.HasBackgroundImage);
            Assert.Equal(Path.Combine(dir, "Background.png"), skin.Background);
            Assert.True(File.Exists(skin.Background));

            SkinDisplaySetting display = skin.GetDisplaySetting(3.5f);
            Assert.NotNull(display);
            SkinItemSetting button = display.GetSettings(ItemType.Body, ItemStyle.Button);
            Assert.Equal(76, button.ButtonWidth);   // not in the file: the setting's default
            Assert.Equal(58, button.TextYOffset);
            SkinItemSetting text = display.GetSettings(ItemType.Body, ItemStyle.Text);
            Assert.Equal(SkinTextAlign.Left, text.TextAlign);
            Assert.Equal(152, text.ButtonWidth);
            Assert.Equal(ItemType.Header, display.GetSettings("Header", ItemType.Header).Type);
            Assert.Equal(68, display.GetStatusIndicator(ItemType.Body).ProgressWidth);
        }

        [Fact]
        public void CheckTextLength_TextMustFitTheButtonWidth()
        {
            Skin skin = LoadSkin("classic");

            Assert.True(skin.CheckTextLength("Light"));
            Assert.False(skin.CheckTextLength("Living room ceiling light"));
            Assert.True(skin.CheckTextLength(""));
        }
    }
}
#endif
