/*
 * Models a SchedulerScenario element with three required children, Intervals, Period and
 * Reference, each limited to one occurrence by its own list. The three lists are registered in
 * _alElementList in that order. The AddNew methods act on the same list objects that the
 * Intervals, Period and Reference properties return. The Category and PresenceFlag attributes live
 * in the SchedulerScenarioTypeAttributeList that both constructors attach.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class SchedulerScenarioType : CustomElementBase
    {
        protected IntervalsTypeList _listIntervalsType;

        protected PeriodTypeList _listPeriodType;

        protected ReferenceTypeList _listReferenceType;


        /// <summary>
        /// The element name is fixed to SchedulerScenario with an empty prefix and namespace; this
        /// constructor leaves _value to the base.
        /// </summary>
        public SchedulerScenarioType()
            : base("", "SchedulerScenario", "", ClassNameEnumeration.SchedulerScenarioType)
        {
            _attributeList = new SchedulerScenarioTypeAttributeList(this);
            _listIntervalsType = new IntervalsTypeList("", "Intervals", "", "", XmlElementUsage.required, this, 1, 1);
            _listPeriodType = new PeriodTypeList("", "Period", "", "", XmlElementUsage.required, this, 1, 1);
            _listReferenceType = new ReferenceTypeList("", "Reference", "", "", XmlElementUsage.required, this, 1, 1);

            // Capacity 3 matches the three child lists, and the order of the Add calls is the
            // order in which the base holds the children.
            _alElementList = new List<ListBase>(3);
            _alElementList.Add(_listIntervalsType);
            _alElementList.Add(_listPeriodType);
            _alElementList.Add(_listReferenceType);
        }

        public SchedulerScenarioType(ListElementInfos elementInfos)
            : base(elementInfos, ClassNameEnumeration.SchedulerScenarioType)
        {
            _attributeList = new SchedulerScenarioTypeAttributeList(this);
            // Unlike the other element classes here, this value attribute gets the schema type
            // string SchedulerScenario_t rather than an empty one.
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "SchedulerScenario_t");
            _listIntervalsType = new IntervalsTypeList("", "Intervals", "", "", XmlElementUsage.required, this, 1, 1);
            _listPeriodType = new PeriodTypeList("", "Period", "", "", XmlElementUsage.required, this, 1, 1);
            _listReferenceType = new ReferenceTypeList("", "Reference", "", "", XmlElementUsage.required, this, 1, 1);

            _alElementList = new List<ListBase>(3);
            _alElementList.Add(_listIntervalsType);
            _alElementList.Add(_listPeriodType);
            _alElementList.Add(_listReferenceType);
        }


        /// <summary>
        /// Each AddNew method only forwards to its matching child list and returns the item that
        /// list creates.
        /// </summary>
        public IntervalsType AddNewIntervals()
        {
            return _listIntervalsType.AddNewIntervals();
        }

        public PeriodType AddNewPeriod()
        {
            return _listPeriodType.AddNewPeriod();
        }

        public ReferenceType AddNewReference()
        {
            return _listReferenceType.AddNewReference();
        }

        public IntervalsTypeList Intervals
        {
            get
            {
                return _listIntervalsType;
            }
        }

        public PeriodTypeList Period
        {
            get
            {
                return _listPeriodType;
            }
        }

        public ReferenceTypeList Reference
        {
            get
            {
                return _listReferenceType;
            }
        }

        public XmlAttribString Value
        {
            get
            {
                return (XmlAttribString)_value;
            }
        }

        public SchedulerScenarioTypeAttributeList Attributes
        {
            get
            {
                return (SchedulerScenarioTypeAttributeList)_attributeList;
            }
            set
            {
                _attributeList = value;
            }
        }

    }
}
