/*
 * Stores an enumerated XML attribute whose text is one of four priority names and maps that text
 * to TransmissionPriority_tEnumeration. The protected overrides, reachable from the base class,
 * translate in both directions through the string table. Both the current value and the default
 * are kept as enum fields.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    public class XmlAttribTransmissionPriority_tEnum : XmlAttribBase
    {
        /// <summary>
        /// Numeric values 0 to 3, in this order, are the indexes into TransmissionPriority_tString,
        /// so any new member needs a matching string at the same position.
        /// </summary>
        public enum TransmissionPriority_tEnumeration
        {
            etecTPSystem,
            etecTPHigh,
            etecTPAlarm,
            etecTPLow,
        };

        private TransmissionPriority_tEnumeration _eTransmissionPriority_t;
        private readonly TransmissionPriority_tEnumeration _eTransmissionPriority_tDefault;

        private readonly string[] TransmissionPriority_tString = new string[] { "etecTPSystem", "etecTPHigh",
                                                                            "etecTPAlarm", "etecTPLow"};

        public override string[] GetEnumeration()
        {
            return TransmissionPriority_tString;
        }

        private string ConvertToString(TransmissionPriority_tEnumeration e)
        {
            return TransmissionPriority_tString[(int)e];
        }

        /// <summary>
        /// Uses a linear, case-sensitive comparison. Unmatched text, including null, falls back to
        /// etecTPSystem: etecTPAlarm gives 2, but etectpalarm gives etecTPSystem.
        /// </summary>
        private TransmissionPriority_tEnumeration ConvertToEnum(string s)
        {
            for (int i = 0; i < TransmissionPriority_tString.GetLength(0); i++)
            {
                if (s == TransmissionPriority_tString[i])
                {
                    return (TransmissionPriority_tEnumeration)i;
                }
            }
            return TransmissionPriority_tEnumeration.etecTPSystem;
        }


        public XmlAttribTransmissionPriority_tEnum(ElementBase parent, string sName, string sDefaultValue,
                                XmlElementUsage tUsage, string sSchemaTypeString)
            : base(parent, sName, sDefaultValue, XmlType.xtEnum, tUsage, sSchemaTypeString)
        {
            // With an empty default, both fields keep their zero value, etecTPSystem, so
            // ConvertDefaultValueToString then reports etecTPSystem.
            if (sDefaultValue != "")
            {
                _eTransmissionPriority_tDefault = ConvertToEnum(sDefaultValue);
                _eTransmissionPriority_t = _eTransmissionPriority_tDefault;
            }
            SetIsEnum();
        }

        protected override void ConvertToValue(string value)
        {
            // Writes the field directly; only the Value setter calls ValueGetsValue before
            // storing.
            _eTransmissionPriority_t = ConvertToEnum(value);
        }

        protected override string ConvertValueToString()
        {
            return ConvertToString(_eTransmissionPriority_t);
        }

        protected override string ConvertDefaultValueToString()
        {
            return ConvertToString(_eTransmissionPriority_tDefault);
        }

        public TransmissionPriority_tEnumeration Value
        {
            get
            {
                return _eTransmissionPriority_t;
            }
            set
            {
                ValueGetsValue();
                _eTransmissionPriority_t = value;
            }
        }

        public TransmissionPriority_tEnumeration DefaultValue
        {
            get
            {
                return _eTransmissionPriority_tDefault;
            }
        }
    }
}
