/*
 * Models a Channel element whose content is a single Key attribute from Channel1TypeAttributeList.
 * Unlike the parameterless constructor, the ListElementInfos constructor also builds a "value"
 * attribute from the infos' default value and usage.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    public class Channel1Type : CustomElementBase
    {
        public Channel1Type() : base ("", "Channel", "", ClassNameEnumeration.Channel1Type) 
        {
			_attributeList = new Channel1TypeAttributeList(this);
        }

        public Channel1Type(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.Channel1Type)
        {
			_attributeList = new Channel1TypeAttributeList(this);
			_value = new XmlAttribString((ElementBase)this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
		}
		public XmlAttribString Value{ get { return (XmlAttribString)_value; }}
		public Channel1TypeAttributeList Attributes
		{
			get { return (Channel1TypeAttributeList)_attributeList; }
			set { _attributeList = value; }
		}
    }
}
