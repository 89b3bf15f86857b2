/*
 * Models a Temperature element that has no child elements. Its data sits in
 * Temperature1TypeAttributeList, whose required float attribute is named Value. Both constructors
 * attach that list, and the one taking ListElementInfos also creates a separate string value
 * attribute from the supplied default.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
    public class Temperature1Type : CustomElementBase
    {
        public Temperature1Type()
            : base("", "Temperature", "", ClassNameEnumeration.Temperature1Type)
        {
            _attributeList = new Temperature1TypeAttributeList(this);
        }

        public Temperature1Type(ListElementInfos elementInfos)
            : base(elementInfos, ClassNameEnumeration.Temperature1Type)
        {
            _attributeList = new Temperature1TypeAttributeList(this);
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
        }

        /// <summary>
        /// Returns the string value attribute, not the float attribute, which is reached as
        /// Attributes.Value.
        /// </summary>
        public XmlAttribString Value
        {
            get
            {
                return (XmlAttribString)_value;
            }
        }

        public Temperature1TypeAttributeList Attributes
        {
            get
            {
                return (Temperature1TypeAttributeList)_attributeList;
            }
            set
            {
                _attributeList = value;
            }
        }

    }
}
