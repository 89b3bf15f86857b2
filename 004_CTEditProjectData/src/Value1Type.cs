/*
 * Models a Value element that holds one child chosen among ChannelValue, Temperature and Scene.
 * The choice is kept in a ValueChoiceTypeList registered in _alElementList. The class assigns no
 * attribute list. Its constructor taking ListElementInfos also creates the string value attribute
 * from the given default.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class Value1Type : CustomElementBase
    {
        private readonly ValueChoiceTypeList _listValueChoiceType;

        public Value1Type()
            : base("", "Value", "", ClassNameEnumeration.Value1Type)
        {
            _alElementList = new List<ListBase>(1);
            // Empty prefix and namespace, with min and max of 1, which ValueChoiceTypeList hands
            // to all three alternatives.
            _listValueChoiceType = new ValueChoiceTypeList("", "", this, 1, 1);
            _alElementList.Add(_listValueChoiceType);

        }

        public Value1Type(ListElementInfos elementInfos)
            : base(elementInfos, ClassNameEnumeration.Value1Type)
        {
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
            _alElementList = new List<ListBase>(1);
            _listValueChoiceType = new ValueChoiceTypeList("", "", this, 1, 1);
            _alElementList.Add(_listValueChoiceType);
        }

        public ValueChoiceTypeList Choice
        {
            get
            {
                return _listValueChoiceType;
            }
        }

        public XmlAttribString Value
        {
            get
            {
                return (XmlAttribString)_value;
            }
        }
    }
}
