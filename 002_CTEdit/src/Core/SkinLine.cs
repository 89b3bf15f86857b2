/*
 * One horizontal line; OffsetY is measured from the top when IsOnTop is set, otherwise from the
 * bottom.
 */
using System.Drawing;

namespace CTEdit.Core
{
    public class SkinLine
    {
        public Color LineColor { get; set; }
        public int OffsetY { get; set; }
        public bool IsOnTop { get; set; }
    }
}
