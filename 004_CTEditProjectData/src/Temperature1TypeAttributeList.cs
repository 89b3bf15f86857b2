/*
 * Holds the single required attribute of a Temperature element, Value, an xs:float with an empty
 * default. It is the only entry of ListOfAttributes and is exposed through the Value property.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class Temperature1TypeAttributeList : AttributeList
    {
        private XmlAttribFloat _attrValue;

        public Temperature1TypeAttributeList(ElementBase parent)
            : base(parent)
        {
            _attrValue = new XmlAttribFloat(parent, "Value", "", XmlElementUsage.required, "xs:float");

            ListOfAttributes = new List<XmlAttribBase>(1);
            ListOfAttributes.Add(_attrValue);
        }

        public XmlAttribFloat Value
        {
            get
            {
                return _attrValue;
            }
            set
            {
                _attrValue = value;
            }
        }
    }
}
