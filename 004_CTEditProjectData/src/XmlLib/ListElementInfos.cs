using System;

namespace XmlLib
{
    /// <summary>
    /// Describes one element name a list accepts and the class that is built for it.
    /// </summary>
    public class ListElementInfos
    {
        private readonly string _prefix;
        private readonly string _elementName;
        private readonly string _namespaceURI;
        private readonly Type _sysType;
        private readonly string _defaultValue;
        private readonly XmlElementUsage _usage;

        /// <summary>
        /// minOccurs and maxOccurs are not enforced: lists declared with one occurrence hold many
        /// items in ordinary projects.
        /// </summary>
        public ListElementInfos(string sPrefix, string sElementName, string sNamespaceURI, Type sysType, string sDefaultValue,
                                XmlElementUsage useElement, int minOccurs, int maxOccurs)
        {
            _prefix = sPrefix;
            _elementName = sElementName;
            _namespaceURI = sNamespaceURI;
            _sysType = sysType;
            _defaultValue = sDefaultValue;
            _usage = useElement;
        }

        public string ElementName { get { return _elementName; } }

        public string DefaultValue { get { return _defaultValue; } }

        public XmlElementUsage XmlElementUsage { get { return _usage; } }

        internal string Prefix { get { return _prefix; } }

        internal string NamespaceURI { get { return _namespaceURI; } }

        /// <summary>
        /// The element class; it needs a constructor taking the ListElementInfos.
        /// </summary>
        internal Type SystemType { get { return _sysType; } }
    }
}
