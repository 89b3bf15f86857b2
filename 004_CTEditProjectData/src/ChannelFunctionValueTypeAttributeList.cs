/*
 * Holds the FunctionKey and Val string attributes of a ChannelFunctionValue element, both created
 * empty with usage minOccursMaxOccurs1 and schema type xs:string. The constructor registers them
 * in ListOfAttributes in that order. The setters change only the backing field and leave
 * ListOfAttributes as it was built.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class ChannelFunctionValueTypeAttributeList : AttributeList
    {
        // declaration of attributes
        private XmlAttribString _attrFunctionKey;
        private XmlAttribString _attrVal;
        

        public ChannelFunctionValueTypeAttributeList(ElementBase parent) : base(parent)
        {
			_attrFunctionKey = new XmlAttribString(parent, "FunctionKey", "", XmlElementUsage.minOccursMaxOccurs1, "xs:string");
			_attrVal = new XmlAttribString(parent, "Val", "", XmlElementUsage.minOccursMaxOccurs1, "xs:string");

            ListOfAttributes = new List<XmlAttribBase>(2);
            ListOfAttributes.Add(_attrFunctionKey);
			ListOfAttributes.Add(_attrVal);
        }

        // define attribute list and some helper methods
        public XmlAttribString FunctionKey
        {
            get { return _attrFunctionKey; }
            set { _attrFunctionKey = value; }
        }
		public XmlAttribString Val
		{
			get { return _attrVal; }
			set { _attrVal = value; }
		}
    }
}
