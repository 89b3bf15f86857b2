/*
 * Models a ChannelFunctionValue element, a pair of FunctionKey and Val attributes, and implements
 * IFunctionValue. The string properties FunctionKey and Val read and write the Value of the
 * attribute objects held by the current Attributes list. Assigning a different Attributes list
 * therefore changes what those properties reach.
 */
using XmlLib;
using CTEdit.ProjectData.interfaces;

namespace CTEdit.ProjectData
{
    public class ChannelFunctionValueType : CustomElementBase, IFunctionValue
    {
        public ChannelFunctionValueType() : base ("", "ChannelFunctionValue", "", ClassNameEnumeration.ChannelFunctionValueType) 
        {
			_attributeList = new ChannelFunctionValueTypeAttributeList(this);
        }

        public ChannelFunctionValueType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.ChannelFunctionValueType)
        {
			_attributeList = new ChannelFunctionValueTypeAttributeList(this);
			// The schema type string is ChannelFunctionValue_t; the default value and usage come
			// from elementInfos.
			_value = new XmlAttribString((ElementBase)this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "ChannelFunctionValue_t");
		}
		public XmlAttribString Value{ get { return (XmlAttribString)_value; }}
		public ChannelFunctionValueTypeAttributeList Attributes
		{
			get { return (ChannelFunctionValueTypeAttributeList)_attributeList; }
			set { _attributeList = value; }
		}
		/* * * * *
		* part that is simply a refernce to the attributes
		* 
		*/
		public string FunctionKey
		{
			get { return Attributes.FunctionKey.Value; }
			set { Attributes.FunctionKey.Value = value; }
		}
		public string Val
		{
			get { return Attributes.Val.Value; }
			set { Attributes.Val.Value = value; }
		}


    }
}
