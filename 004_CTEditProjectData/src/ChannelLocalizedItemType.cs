/*
 * Models a LocalizedItem element that holds a LanguageKey and a Value attribute, and implements
 * ILocalizedItem. The LanguageKey and LanguageValue string properties read and write the Value of
 * those attribute objects through Attributes. LanguageValue maps to the attribute named Value, not
 * to the element's own "value" attribute that the Value property returns.
 */
using XmlLib;
using CTEdit.ProjectData.interfaces;

namespace CTEdit.ProjectData
{
    public class ChannelLocalizedItemType : CustomElementBase, ILocalizedItem
    {
        public ChannelLocalizedItemType() : base ("", "LocalizedItem", "", ClassNameEnumeration.ChannelLocalizedItemType) 
        {
			_attributeList = new ChannelLocalizedItemTypeAttributeList(this);
        }

        public ChannelLocalizedItemType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.ChannelLocalizedItemType)
        {
			_attributeList = new ChannelLocalizedItemTypeAttributeList(this);
			// The schema type string is LocalizedItem_t, with the default value and usage taken
			// from elementInfos.
			_value = new XmlAttribString((ElementBase)this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "LocalizedItem_t");
		}
		public XmlAttribString Value{ get { return (XmlAttribString)_value; }}
		public ChannelLocalizedItemTypeAttributeList Attributes
		{
			get { return (ChannelLocalizedItemTypeAttributeList)_attributeList; }
			set { _attributeList = value; }
		}
		/* * * * *
		* part that is simply a refernce to the attributes
		* 
		*/
		public string LanguageKey
		{
			get { return Attributes.LanguageKey.Value; }
			set { Attributes.LanguageKey.Value = value; }
		}
		public string LanguageValue
		{
			get { return Attributes.Value.Value; }
			set { Attributes.Value.Value = value; }
		}


    }
}
