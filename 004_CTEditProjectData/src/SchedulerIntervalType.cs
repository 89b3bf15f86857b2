/*
 * Models a SchedulerInterval element whose only child element is one Value element. That child is
 * held in a Value1TypeList, which is registered in the inherited _alElementList. Both constructors
 * attach a SchedulerIntervalTypeAttributeList and build the child list. Only the constructor
 * taking ListElementInfos also creates the string value attribute, from the default and usage it
 * supplies. AddNewValue forwards to the same list that ValueElement returns.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class SchedulerIntervalType : CustomElementBase
    {
        /// <summary>
        /// Built with required usage and with minOccurs and maxOccurs of 1, so an interval carries
        /// a single Value child.
        /// </summary>
        protected Value1TypeList _listValue1Type;

        /// <summary>
        /// Uses the fixed element name SchedulerInterval with an empty prefix and namespace, and
        /// does not assign _value here, unlike the other constructor.
        /// </summary>
        public SchedulerIntervalType()
            : base("", "SchedulerInterval", "", ClassNameEnumeration.SchedulerIntervalType)
        {
            _attributeList = new SchedulerIntervalTypeAttributeList(this);
            _listValue1Type = new Value1TypeList("", "Value", "", "", XmlElementUsage.required, this, 1, 1);
            _alElementList = new List<ListBase>(1);
            _alElementList.Add(_listValue1Type);
        }

        public SchedulerIntervalType(ListElementInfos elementInfos)
            : base(elementInfos, ClassNameEnumeration.SchedulerIntervalType)
        {
            _attributeList = new SchedulerIntervalTypeAttributeList(this);
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
            _listValue1Type = new Value1TypeList("", "Value", "", "", XmlElementUsage.required, this, 1, 1);
            _alElementList = new List<ListBase>(1);
            _alElementList.Add(_listValue1Type);
        }


        public Value1Type AddNewValue()
        {
            return _listValue1Type.AddNewValue();
        }

        public Value1TypeList ValueElement
        {
            get
            {
                return _listValue1Type;
            }
        }

        public XmlAttribString Value
        {
            get
            {
                return (XmlAttribString)_value;
            }
        }

        public SchedulerIntervalTypeAttributeList Attributes
        {
            get
            {
                return (SchedulerIntervalTypeAttributeList)_attributeList;
            }
            set
            {
                _attributeList = value;
            }
        }

    }
}
