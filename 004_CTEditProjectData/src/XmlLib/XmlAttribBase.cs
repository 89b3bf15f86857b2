namespace XmlLib
{
    /// <summary>
    /// One XML attribute (or the text content of an element) with a typed value in the derived
    /// class. An attribute that was neither set nor read keeps its default and has no value.
    /// </summary>
    public abstract class XmlAttribBase
    {
        private readonly string _name;
        private readonly XmlElementUsage _usage;
        private bool _hasValue;

        protected XmlAttribBase(ElementBase parent, string sName, string sDefaultValue, XmlType type, XmlElementUsage usage,
                                string sSchemaTypeString)
        {
            _name = sName;
            _usage = usage;
        }

        /// <summary>
        /// The allowed texts of an enumeration attribute; null for other attributes.
        /// </summary>
        public virtual string[] GetEnumeration()
        {
            return null;
        }

        protected abstract void ConvertToValue(string value);

        protected abstract string ConvertValueToString();

        protected abstract string ConvertDefaultValueToString();

        /// <summary>
        /// Called by the enumeration attributes; nothing here depends on it.
        /// </summary>
        protected void SetIsEnum()
        {
        }

        protected void ValueGetsValue()
        {
            _hasValue = true;
        }

        /// <summary>
        /// True once the value was set or read from XML.
        /// </summary>
        public bool ValueHasValue
        {
            get { return _hasValue; }
        }

        /// <summary>
        /// The attribute name as written in XML, with its prefix if any.
        /// </summary>
        internal virtual string QualifiedName
        {
            get { return _name; }
        }

        internal virtual string NamespaceURI
        {
            get { return ""; }
        }

        /// <summary>
        /// Unset optional attributes are left out of the XML.
        /// </summary>
        internal bool IsWritten
        {
            get { return _hasValue || _usage != XmlElementUsage.Optional; }
        }

        internal void ReadText(string text)
        {
            ConvertToValue(text);
            ValueGetsValue();
        }

        /// <summary>
        /// The text to write; null (a null string value) writes nothing.
        /// </summary>
        internal string GetText()
        {
            return _hasValue ? ConvertValueToString() : ConvertDefaultValueToString();
        }
    }
}
