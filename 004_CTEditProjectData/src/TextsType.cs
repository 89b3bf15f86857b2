/*
 * Models a Texts element whose child is one required LocalizedItem element. That child is kept in
 * a LocalizedItem1TypeList registered in _alElementList. Unlike the scheduler classes, it assigns
 * no attribute list and has no Attributes property. The constructor taking ListElementInfos also
 * creates the string value attribute from the given default and usage. AddNewLocalizedItem
 * forwards to the same list that LocalizedItem returns.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class TextsType : CustomElementBase
    {
        protected LocalizedItem1TypeList _listLocalizedItem1Type;

        public TextsType()
            : base("", "Texts", "", ClassNameEnumeration.TextsType)
        {
            // minOccurs and maxOccurs are both 1, so a Texts element holds a single LocalizedItem
            // child.
            _listLocalizedItem1Type = new LocalizedItem1TypeList("", "LocalizedItem", "", "",
                                                                                    XmlElementUsage.required, this, 1, 1);

            _alElementList = new List<ListBase>(1);
            _alElementList.Add(_listLocalizedItem1Type);
        }

        public TextsType(ListElementInfos elementInfos)
            : base(elementInfos, ClassNameEnumeration.TextsType)
        {
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
            _listLocalizedItem1Type = new LocalizedItem1TypeList("", "LocalizedItem", "", "",
                                                                                    XmlElementUsage.required, this, 1, 1);

            _alElementList = new List<ListBase>(1);
            _alElementList.Add(_listLocalizedItem1Type);
        }


        public LocalizedItem1Type AddNewLocalizedItem()
        {
            return _listLocalizedItem1Type.AddNewLocalizedItem();
        }

        public LocalizedItem1TypeList LocalizedItem
        {
            get
            {
                return _listLocalizedItem1Type;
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
