/*
 * Data contract settings placing a symbol image at an X/Y offset for a target identified by type
 * and key.
 */
using System;
using System.Runtime.Serialization;

namespace CTEdit.Core
{
    [DataContractAttribute]
    public class SkinMarkSettings
    {
        public SkinMarkSettings()
        {
            // New instances default TargetType to "FunctionType"; data contract deserialization
            // does not run this constructor.
            TargetType = "FunctionType";
        }

        [DataMember]
        public String TargetType { get; set; }
        [DataMember]
        public string TargetKey { get; set; }
        [DataMember]
        public String SymbolPath { get; set; }
        [DataMember]
        public int XOffset { get; set; }
        [DataMember]
        public int YOffset { get; set; }

        public override string ToString()
        {
            // For example, TargetKey k, XOffset 3 and YOffset 4 give "k X=3 Y=4".
            return TargetKey + " X=" + this.XOffset + " Y=" + this.YOffset;
        }
    }
}
