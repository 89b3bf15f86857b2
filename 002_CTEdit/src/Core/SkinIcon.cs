using System;
using System.IO;
using System.Windows;

namespace CTEdit.Core
{
    /// <summary>
    /// Plain value holder describing one icon for a skin.
    /// </summary>
    public class SkinIcon
    {
        public SkinIcon(string type, string iconStyle, string path, bool invert)
        {
            Type = type;
            Style = iconStyle;
            Path = path;
            // Invert is stored as given; this class does not apply it to the image.
            Invert = invert;
        }
        /// <summary>
        /// gets or sets the icon type
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// gets or sets the icon style
        /// </summary>
        public string Style { get; set; }
        /// <summary>
        /// gets or sets the icon path
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// gets or sets the invert flag
        /// </summary>
        public bool Invert { get; set; }
    }
}
