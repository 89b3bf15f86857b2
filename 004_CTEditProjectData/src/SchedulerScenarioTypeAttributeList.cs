/*
 * Holds the two required attributes of a SchedulerScenario element: Category as a string and
 * PresenceFlag as a boolean. Both have an empty default and carry an XML Schema type name. The
 * constructor registers them in ListOfAttributes in that order, bound to the parent element it
 * receives. The properties expose those same attribute objects.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class SchedulerScenarioTypeAttributeList : AttributeList
    {
        private XmlAttribString _attrCategory;
        private XmlAttribBoolean _attrPresenceFlag;

        public SchedulerScenarioTypeAttributeList(ElementBase parent)
            : base(parent)
        {
            _attrCategory = new XmlAttribString(parent, "Category", "", XmlElementUsage.required, "xs:string");
            _attrPresenceFlag = new XmlAttribBoolean(parent, "PresenceFlag", "", XmlElementUsage.required, "xs:boolean");

            ListOfAttributes = new List<XmlAttribBase>(2);
            ListOfAttributes.Add(_attrCategory);
            ListOfAttributes.Add(_attrPresenceFlag);
        }

        public XmlAttribString Category
        {
            get
            {
                return _attrCategory;
            }
            set
            {
                _attrCategory = value;
            }
        }

        public XmlAttribBoolean PresenceFlag
        {
            get
            {
                return _attrPresenceFlag;
            }
            set
            {
                _attrPresenceFlag = value;
            }
        }
    }
}
