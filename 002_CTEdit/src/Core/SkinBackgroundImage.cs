/*
 * Describes one skin background: back and text colors, icon inversion flags, horizontal lines,
 * per-function marks and icons. DrawGraphics paints the back color and then the lines into a
 * Graphics. GetMark and GetIcon first look for an exact match and then fall back to a more general
 * entry: the mark whose TargetKey is empty, or any icon of the requested type regardless of style.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CTEdit.Core
{
    public class SkinBackgroundImage
    {
        public SkinBackgroundImage(string key)
        {
            this.Key = key;
            // Icons are inverted unless a caller turns this off.
            this.InvertIcons = true;
            // Lines and Marks start empty here, while Icons stays null until the first AddIcon
            // call.
            this.Lines = new List<SkinLine>();
            this.Marks = new List<SkinMarkSettings>();
        }

        public string Key { get; set; }

        public Color BackColor { get; set; }

        public Color TextColor { get; set; }

        public bool InvertIcons { get; set; }

        public bool InvertPictureOnly { get; set; }

        public bool UseBackColor { get; set; }

        public List<SkinMarkSettings> Marks { get; private set; }

        public SkinMarkSettings GetMark(string functionKey)
        {
            // A null key is treated as the empty key, which is the key of the default mark.
            string searchKey = functionKey == null ? "" : functionKey;

            // If several marks share a key, the first in list order wins.
            var markElem = Marks.Where(elem => elem.TargetKey.Equals(searchKey));
            if (markElem.Count() > 0)
            {
                return markElem.First();
            }
            // fall back to default if found            
            if(!"".Equals(searchKey))
            {
                markElem = Marks.Where(elem => elem.TargetKey.Equals(""));
                if (markElem.Count() > 0)
                {
                    return markElem.First();
                }
            }
            return null;
        }

        /// <summary>
        /// list of horizontal lines drawn over background picture
        /// </summary>
        /// <value>The lines.</value>
        public List<SkinLine> Lines { get; private set; }

        public List<SkinIcon> Icons { get; private set; }

        public void AddIcon(string type, string iconStyle, string path, bool invert)
        {
            if (this.Icons == null)
            {
                this.Icons = new List<SkinIcon>();
            }
            // Duplicates are not checked; GetIcon returns the earliest match.
            Icons.Add(new SkinIcon(type,iconStyle,path, invert));
        }

        public string GetIconPath(string type, string iconStyle)
        {
            SkinIcon  s = GetIcon(type,iconStyle);
            if (s != null)
            {
                return s.Path;
            }
            return null;
        }

        public SkinIcon GetIcon(string type, string iconStyle)
        {
            if (Icons != null)
            {
                // Equals is called on type and iconStyle, so both must be non-null. Example:
                // asking for ("X","Dark") with only ("X","Light") stored misses here and returns
                // the Light icon from the type-only query below.
                var icons = Icons.Where(symbol => type.Equals(symbol.Type) &&
                                                    iconStyle.Equals(symbol.Style));
                if (icons.Count() > 0)
                {
                    return icons.First();
                }
                icons = Icons.Where(symbol => type.Equals(symbol.Type));
                if (icons.Count() > 0)
                {
                    return icons.First();
                }
            }

            return null;
        }


        public int LinesTopOffset
        {
            get 
            {
                // Counts the top lines rather than summing their offsets; three lines with two on
                // top give 2.
                int count = 0;
                foreach (SkinLine line in Lines)
                {
                    if (line.IsOnTop)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public void DrawGraphics(Graphics g, int width, int height)
        {
            Brush b = new SolidBrush(BackColor);
            // The fill comes first because painting it after the lines would cover them.
            g.FillRectangle(b, 0, 0, width, height);
            DrawLines(g, width, height);
        }

        /// <summary>
        /// Draw lines over background image
        /// </summary>
        /// <param name="g"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void DrawLines(Graphics g, int width, int height)
        {
            foreach (SkinLine line in Lines)
            {
                if (line.IsOnTop)
                {
                    // Top lines are drawn at OffsetY from the top edge.
                    g.DrawLine(new Pen(line.LineColor), 0, line.OffsetY, width, line.OffsetY);
                }
                else
                {
                    // Bottom lines are measured up from the bottom edge; with height 100 and
                    // OffsetY 10 the line is drawn at y = 90.
                    g.DrawLine(new Pen(line.LineColor), 0, height - line.OffsetY, width, height - line.OffsetY);
                }
            }
        }
    }
}
