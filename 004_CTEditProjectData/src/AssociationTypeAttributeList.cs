/*
 * Holds the four attributes of an Association element: Send, a boolean defaulting to "false", plus
 * the strings Description, Key and Name. The constructor creates each one against the parent
 * element and registers them in ListOfAttributes in that order. The property setters change only
 * the backing field and leave ListOfAttributes as it was built.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class AssociationTypeAttributeList : AttributeList
    {
        // declaration of attributes
        private XmlAttribBoolean _attrSend;
        private XmlAttribString _attrDescription;
        private XmlAttribString _attrKey;
        private XmlAttribString _attrName;

        public AssociationTypeAttributeList(ElementBase parent)
            : base(parent)
        {
            // Send is the one optional attribute here (minOccurs0maxOccurs1). Key is the only one
            // created with an empty schema type string.
            _attrSend = new XmlAttribBoolean(parent, "Send", "false", XmlElementUsage.minOccurs0maxOccurs1, "xs:boolean");
			_attrDescription = new XmlAttribString(parent, "Description", "", XmlElementUsage.minOccursMaxOccurs0, "xs:string");
			_attrKey = new XmlAttribString(parent, "Key", "", XmlElementUsage.minOccursMaxOccurs0, "");
			_attrName = new XmlAttribString(parent, "Name", "", XmlElementUsage.minOccursMaxOccurs1, "xs:string");

            // The capacity of 4 matches the four Add calls below, and the order of those calls
            // fixes the order of entries in ListOfAttributes.
            ListOfAttributes = new List<XmlAttribBase>(4);
            ListOfAttributes.Add(_attrSend);
            ListOfAttributes.Add(_attrDescription);
            ListOfAttributes.Add(_attrKey);
            ListOfAttributes.Add(_attrName);
        }

        // define attribute list and some helper methods
        public XmlAttribBoolean Send
        {
            get { return _attrSend; }
            set { _attrSend = value; }
        }
        public XmlAttribString Description
        {
            get { return _attrDescription; }
            set { _attrDescription = value; }
        }
        public XmlAttribString Key
        {
            get { return _attrKey; }
            set { _attrKey = value; }
        }
        public XmlAttribString Name
        {
            get { return _attrName; }
            set { _attrName = value; }
        }
    }
}
