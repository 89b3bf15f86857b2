/*
 * Progress or status rendering setup, extending SkinMarkSettings with a render type, an item type
 * string, size and its own font. SkinDisplaySetting selects entries by TargetType, TargetKey,
 * ItemType and RenderType.
 */
namespace CTEdit.Core
{
    public class SkinProgress: SkinMarkSettings
    {
        public SkinProgress()
        {
            Font = new SkinFont();
        }

        public string RenderType { get; set; }


        /// <summary>
        /// Kept as a string so that an empty value can mean "any item type" in SkinDisplaySetting
        /// lookups.
        /// </summary>
        public string ItemType { get; set; }

        /// <summary>
        /// Location of preview data within screen bounds
        /// </summary>
        public string PreviewInfo { get; set; }

        public int ProgressWidth { get; set; }

        public int ProgressHeight { get; set; }

        public SkinFont Font { get; set; }

        public override string ToString()
        {
            return this.RenderType + "-" + this.ItemType + ": " + this.TargetKey + " ProgressX=" + this.XOffset + " ProgressY=" + this.YOffset + " Font=" + this.Font.Key;
        }
    }
}
