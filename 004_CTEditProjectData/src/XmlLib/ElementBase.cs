using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace XmlLib
{
    /// <summary>
    /// An XML element bound to a class: its attributes (_attributeList), its text content
    /// (_value) and its child lists (_alElementList, in schema sequence order). Each of the three
    /// may be null.
    /// </summary>
    public class ElementBase
    {
        private readonly string _prefix;
        private readonly string _elementName;
        private readonly string _namespaceURI;

        protected AttributeList _attributeList;
        protected XmlAttribBase _value;
        protected List<ListBase> _alElementList;

        protected ElementBase(string sPrefix, string sElementName, string sNamespaceURI)
        {
            _prefix = sPrefix;
            _elementName = sElementName;
            _namespaceURI = sNamespaceURI;
        }

        protected ElementBase(ListElementInfos elementInfos)
            : this(elementInfos.Prefix, elementInfos.ElementName, elementInfos.NamespaceURI)
        {
        }

        /// <summary>
        /// Fills this element from XML: attributes present in the XML are read, absent ones keep
        /// their default; each child element is built by the first of this element's lists that
        /// registers its name (children no list takes are skipped); text content goes to _value.
        /// </summary>
        public void Load(XmlElement element)
        {
            if (_attributeList != null && _attributeList.ListOfAttributes != null)
            {
                foreach (XmlAttribBase attribute in _attributeList.ListOfAttributes)
                {
                    XmlAttribute xmlAttribute = element.GetAttributeNode(attribute.QualifiedName);
                    if (xmlAttribute != null)
                        attribute.ReadText(xmlAttribute.Value);
                }
            }

            StringBuilder text = null;
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement child)
                {
                    LoadChild(child);
                }
                else if (node is XmlText || node is XmlCDataSection)
                {
                    text = text ?? new StringBuilder();
                    text.Append(node.Value);
                }
            }
            if (text != null && _value != null)
                _value.ReadText(text.ToString());
        }

        /// <summary>
        /// Fills this element from the element the reader is on or before; the reader stops after
        /// its end tag, so anything behind the document (such as a terminating 0) is not read.
        /// </summary>
        public void Load(XmlReader reader)
        {
            var doc = new XmlDocument();
            reader.MoveToContent();
            Load((XmlElement)doc.ReadNode(reader));
        }

        /// <summary>
        /// Writes this element as the document element of doc.
        /// </summary>
        public void Save(XmlDocument doc)
        {
            doc.AppendChild(CreateXmlElement(doc));
        }

        private void LoadChild(XmlElement child)
        {
            if (_alElementList == null)
                return;
            foreach (ListBase list in _alElementList)
            {
                if (list.GetElementInfo(child.LocalName) != null)
                {
                    ElementBase element = list.CreateObject(child.LocalName);
                    list._list.Add(element);
                    element.Load(child);
                    return;
                }
            }
        }

        private XmlElement CreateXmlElement(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(_prefix, _elementName, _namespaceURI);

            if (_attributeList != null && _attributeList.ListOfAttributes != null)
            {
                foreach (XmlAttribBase attribute in _attributeList.ListOfAttributes)
                {
                    string text = attribute.IsWritten ? attribute.GetText() : null;
                    if (text == null)
                        continue;
                    XmlAttribute xmlAttribute = attribute.NamespaceURI.Length > 0
                        ? doc.CreateAttribute(attribute.QualifiedName, attribute.NamespaceURI)
                        : doc.CreateAttribute(attribute.QualifiedName);
                    xmlAttribute.Value = text;
                    element.Attributes.Append(xmlAttribute);
                }
            }

            // The content is written only when it was set or read.
            if (_value != null && _value.ValueHasValue && _value.GetText() != null)
                element.AppendChild(doc.CreateTextNode(_value.GetText()));

            if (_alElementList != null)
            {
                foreach (ListBase list in _alElementList)
                {
                    foreach (ElementBase child in list._list)
                        element.AppendChild(child.CreateXmlElement(doc));
                }
            }
            return element;
        }
    }
}
