/*
 * Data-contract font description for skin items. Instances built in code start as 14-point regular
 * Arial with key "Arial14" and FontID 0, while deserialized instances skip this constructor.
 */
using System.Runtime.Serialization;
using System.Drawing;

namespace CTEdit.Core
{
    [DataContract]
    public class SkinFont
    {
        public SkinFont()
        {
            // The key is not derived from family or size, so changing FontSize leaves Key as
            // "Arial14".
            this.Key = "Arial14";
            this.FontSize = 14;
            this.FontFamily = "Arial";
            this.FontID = 0;
            this.FontStyle = FontStyle.Regular;
        }

        [DataMember]
        public string Key { get; set; }
       
        [DataMember]
        public int FontSize { get; set; }        
        
        [DataMember]
        public string FontFamily { get; set; }
        
        [DataMember]
        public int FontID { get; set; }

        [DataMember]
        public FontStyle FontStyle { get; set; }        
    }
}
