/*
 * Data-contract skin settings for one item type and style: font, text alignment and offsets,
 * symbol and button sizes, and an optional mark. Entries with Custom style also carry a TargetType
 * and TargetKey that name the function or function type they apply to.
 */
using System.Runtime.Serialization;

namespace CTEdit.Core
{
    [DataContract]
    public class SkinItemSetting
    {
        private SkinItemSetting()        
        {
        }

        public SkinItemSetting(string name, ItemStyle style)
        {
            Name = name;
            Style = style;
            // Empty strings rather than null, because SkinDisplaySetting calls Equals on these
            // fields during lookups.
            TargetKey = "";
            TargetType = "";          
            TextAlign = SkinTextAlign.Center;
            Font = new SkinFont();
            // Defaults to a 76×76 button holding a 50×50 symbol.
            ButtonHeight = 76;
            ButtonWidth = 76;
            SymbolHeight = 50;
            SymbolWidth = 50;
        }

        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// usage of skin 
        /// </summary>
        [DataMember]
        public ItemType Type { get; set; }
        
        [DataMember]
        public ItemStyle Style { get; set; }

        [DataMember]
        public string TargetType { get; set; }

        [DataMember]
        public string TargetKey { get; set; }

        [DataMember]
        public int FrameTop { get; set; }

        [DataMember]
        public SkinFont Font { get; set; }

        [DataMember]
        public SkinTextAlign TextAlign { get; set; }

        [DataMember]
        public int TextYOffset { get; set; }

        [DataMember]
        public int TextXOffset { get; set; }
        
        [DataMember]
        public int SymbolWidth { get; set; }

        [DataMember]
        public int SymbolHeight { get; set; }

        [DataMember]
        public int ButtonWidth { get; set; }

        [DataMember]
        public int ButtonHeight { get; set; }

        [DataMember]
        public SkinMarkSettings Mark { get; set; }
        
        public bool IsCustom
        {
            get 
            {
                return ItemStyle.Custom == Style;
            }
        }

        public override string ToString()
        {
            // The target appears only for Custom entries, e.g. "Name: Type Function=F1 (Arial14
            // Center)"; Font must be non-null here.
            string target = ItemStyle.Custom == Style?this.TargetType+"="+this.TargetKey:"";
            return Name + ": " + Type +" "+target+" ("+Font.Key+" "+TextAlign+")";
        }
    }
}
