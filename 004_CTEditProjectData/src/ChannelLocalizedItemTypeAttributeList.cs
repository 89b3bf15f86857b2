/*
 * Holds the LanguageKey and Value attributes of a LocalizedItem element, both created empty with
 * usage minOccursMaxOccurs1 and an empty schema type string, and registers them in
 * ListOfAttributes in that order. The property setters replace only the backing fields, so
 * ListOfAttributes keeps the objects built here.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class ChannelLocalizedItemTypeAttributeList : AttributeList
    {
        // declaration of attributes
        private XmlAttribString _attrLanguageKey;
		private XmlAttribString _attrValue;
        

        public ChannelLocalizedItemTypeAttributeList(ElementBase parent) : base(parent)
        {
			_attrLanguageKey = new XmlAttribString(parent, "LanguageKey", "", XmlElementUsage.minOccursMaxOccurs1, "");
			_attrValue = new XmlAttribString(parent, "Value", "", XmlElementUsage.minOccursMaxOccurs1, "");

            ListOfAttributes = new List<XmlAttribBase>(2);
            ListOfAttributes.Add(_attrLanguageKey);
			ListOfAttributes.Add(_attrValue);
        }

        // define attribute list and some helper methods
        public XmlAttribString LanguageKey
        {
            get { return _attrLanguageKey; }
            set { _attrLanguageKey = value; }
        }
		public XmlAttribString Value
		{
			get { return _attrValue; }
			set { _attrValue = value; }
		}
    }
}
