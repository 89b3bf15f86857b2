/*
 * Typed attribute classes on XmlAttribBase, each keeping a default and a current value that starts
 * equal to it. Text is converted both ways with XmlConvert, so reading and writing do not depend
 * on the current culture. The Value setter, and ReadText in the base, mark the value as set. After
 * that, GetText returns the current value instead of the default, and an Optional attribute is
 * written. The numeric and boolean types parse their default text in the constructor, so a
 * malformed default throws there; the string types keep it as given.
 */
using System.Xml;

namespace XmlLib
{
    /// <summary>
    /// xs:string attribute; also used for the text content of elements.
    /// </summary>
    public class XmlAttribString : XmlAttribBase
    {
        /// <summary>
        /// Returned by GetText while the value was neither set nor read; when it is null,
        /// ElementBase writes no attribute.
        /// </summary>
        private readonly string _default;
        /// <summary>
        /// Starts as the default, so Value reads the default before any set or load, while
        /// ValueHasValue is still false.
        /// </summary>
        private string _value;

        public XmlAttribString(ElementBase parent, string sName, string sDefaultValue, XmlElementUsage usage, string sSchemaTypeString)
            : base(parent, sName, sDefaultValue, XmlType.xtString, usage, sSchemaTypeString)
        {
            _default = sDefaultValue;
            _value = sDefaultValue;
        }

        protected override void ConvertToValue(string value) { _value = value; }

        protected override string ConvertValueToString() { return _value; }

        protected override string ConvertDefaultValueToString() { return _default; }

        public string Value
        {
            get { return _value; }
            set
            {
                // Marked as set even when the new value equals the default, so an Optional
                // attribute set to its default is still written; setting null makes GetText null,
                // and the attribute is then left out.
                ValueGetsValue();
                _value = value;
            }
        }
    }

    /// <summary>
    /// xs:boolean attribute: written as true/false, read also as 1/0.
    /// </summary>
    public class XmlAttribBoolean : XmlAttribBase
    {
        private readonly bool _default;
        private bool _value;

        public XmlAttribBoolean(ElementBase parent, string sName, string sDefaultValue, XmlElementUsage usage, string sSchemaTypeString)
            : base(parent, sName, sDefaultValue, XmlType.xtBoolean, usage, sSchemaTypeString)
        {
            // An empty default leaves false.
            if (!string.IsNullOrEmpty(sDefaultValue))
            {
                // XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws FormatException on
                // other text, so a bad default fails at construction.
                _default = XmlConvert.ToBoolean(sDefaultValue);
                _value = _default;
            }
        }

        /// <summary>
        /// A loaded "1" becomes true and is written back as "true", so the text does not round-trip
        /// unchanged.
        /// </summary>
        protected override void ConvertToValue(string value) { _value = XmlConvert.ToBoolean(value); }

        protected override string ConvertValueToString() { return XmlConvert.ToString(_value); }

        protected override string ConvertDefaultValueToString() { return XmlConvert.ToString(_default); }

        public bool Value
        {
            get { return _value; }
            set
            {
                ValueGetsValue();
                _value = value;
            }
        }
    }

    /// <summary>
    /// xs:int attribute, culture independent.
    /// </summary>
    public class XmlAttribInteger : XmlAttribBase
    {
        private readonly int _default;
        private int _value;

        public XmlAttribInteger(ElementBase parent, string sName, string sDefaultValue, XmlElementUsage usage, string sSchemaTypeString)
            : base(parent, sName, sDefaultValue, XmlType.xtInteger, usage, sSchemaTypeString)
        {
            // With a null or empty default, _default and _value stay 0, and an unset required
            // attribute is written as "0".
            if (!string.IsNullOrEmpty(sDefaultValue))
            {
                _default = XmlConvert.ToInt32(sDefaultValue);
                _value = _default;
            }
        }

        /// <summary>
        /// Throws on text outside the int range, e.g. "2147483648", or with a group separator such
        /// as "1,000". ReadText then leaves the value and the set flag unchanged.
        /// </summary>
        protected override void ConvertToValue(string value) { _value = XmlConvert.ToInt32(value); }

        protected override string ConvertValueToString() { return XmlConvert.ToString(_value); }

        protected override string ConvertDefaultValueToString() { return XmlConvert.ToString(_default); }

        public int Value
        {
            get { return _value; }
            set
            {
                ValueGetsValue();
                _value = value;
            }
        }
    }

    /// <summary>
    /// xs:short attribute, culture independent.
    /// </summary>
    public class XmlAttribShort : XmlAttribBase
    {
        private readonly short _default;
        private short _value;

        public XmlAttribShort(ElementBase parent, string sName, string sDefaultValue, XmlElementUsage usage, string sSchemaTypeString)
            : base(parent, sName, sDefaultValue, XmlType.xtShort, usage, sSchemaTypeString)
        {
            if (!string.IsNullOrEmpty(sDefaultValue))
            {
                _default = XmlConvert.ToInt16(sDefaultValue);
                _value = _default;
            }
        }

        /// <summary>
        /// Text outside -32768..32767, e.g. "40000", throws OverflowException before ReadText marks
        /// the value as set.
        /// </summary>
        protected override void ConvertToValue(string value) { _value = XmlConvert.ToInt16(value); }

        protected override string ConvertValueToString() { return XmlConvert.ToString(_value); }

        protected override string ConvertDefaultValueToString() { return XmlConvert.ToString(_default); }

        public short Value
        {
            get { return _value; }
            set
            {
                ValueGetsValue();
                _value = value;
            }
        }
    }

    /// <summary>
    /// xs:float attribute, culture independent.
    /// </summary>
    public class XmlAttribFloat : XmlAttribBase
    {
        private readonly float _default;
        private float _value;

        public XmlAttribFloat(ElementBase parent, string sName, string sDefaultValue, XmlElementUsage usage, string sSchemaTypeString)
            : base(parent, sName, sDefaultValue, XmlType.xtFloat, usage, sSchemaTypeString)
        {
            if (!string.IsNullOrEmpty(sDefaultValue))
            {
                _default = XmlConvert.ToSingle(sDefaultValue);
                _value = _default;
            }
        }

        /// <summary>
        /// Reads "0.5", ".5", "1E3", INF, -INF and NaN; a comma decimal such as "0,5" throws
        /// FormatException.
        /// </summary>
        protected override void ConvertToValue(string value) { _value = XmlConvert.ToSingle(value); }

        /// <summary>
        /// Writes a point as the decimal separator and INF or -INF for infinities, so the text
        /// reads back through ToSingle.
        /// </summary>
        protected override string ConvertValueToString() { return XmlConvert.ToString(_value); }

        protected override string ConvertDefaultValueToString() { return XmlConvert.ToString(_default); }

        public float Value
        {
            get { return _value; }
            set
            {
                ValueGetsValue();
                _value = value;
            }
        }
    }

    /// <summary>
    /// A string attribute in a namespace, such as the xmlns:xsd declaration or
    /// xsi:noNamespaceSchemaLocation.
    /// </summary>
    public class XmlAttribNamespaceString : XmlAttribBase
    {
        private readonly string _prefix;
        private readonly string _namespaceURI;
        private readonly string _default;
        private string _value;

        public XmlAttribNamespaceString(ElementBase parent, string sPrefix, string sNamespaceURI, string sName, string sDefaultValue,
                                        XmlElementUsage usage, string sSchemaTypeString)
            : base(parent, sName, sDefaultValue, XmlType.xtString, usage, sSchemaTypeString)
        {
            _prefix = sPrefix;
            _namespaceURI = sNamespaceURI;
            _default = sDefaultValue;
            _value = sDefaultValue;
        }

        internal override string QualifiedName
        {
            // Prefix xsi and name noNamespaceSchemaLocation give "xsi:noNamespaceSchemaLocation".
            // ElementBase uses this name both to look the attribute up on load and to create it on
            // save. An empty prefix gives the bare name.
            get { return _prefix.Length > 0 ? _prefix + ":" + base.QualifiedName : base.QualifiedName; }
        }

        internal override string NamespaceURI
        {
            // A non-empty URI makes ElementBase call CreateAttribute(qualifiedName, namespaceURI),
            // which binds the prefix to this namespace in the written XML.
            get { return _namespaceURI; }
        }

        /// <summary>
        /// Loading replaces the text and ReadText marks it as set, so the loaded text, not the
        /// default, is written back.
        /// </summary>
        protected override void ConvertToValue(string value) { _value = value; }

        protected override string ConvertValueToString() { return _value; }

        protected override string ConvertDefaultValueToString() { return _default; }
    }
}
