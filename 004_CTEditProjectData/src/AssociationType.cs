/*
 * Models one Association XML element that holds a single GroupAddress child list plus the
 * attributes in AssociationTypeAttributeList. Both constructors build the attribute list and
 * register the group-address list as the only entry of _alElementList. Only the ListElementInfos
 * constructor, which CustomListBase.CreateObject calls, also builds the "value" attribute from the
 * infos' default value and usage.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class AssociationType : CustomElementBase
    {
		protected GroupAddressTypeList _listGroupAddressType = null;
        	

        public AssociationType() : base ("", "Association", "", ClassNameEnumeration.AssociationType) 
        {
			_attributeList = new AssociationTypeAttributeList(this);
			_listGroupAddressType = new GroupAddressTypeList("", "GroupAddress", "", "", XmlElementUsage.minOccursMaxOccurs1, this, 1, 1);
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listGroupAddressType);
        }

        public AssociationType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.AssociationType)
        {
			_attributeList = new AssociationTypeAttributeList(this);
			// The value attribute takes its initial text and occurrence rule from elementInfos, so
			// the owning list decides them; its schema type string is Association_t.
			_value = new XmlAttribString((ElementBase)this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "Association_t");
			_listGroupAddressType = new GroupAddressTypeList("", "GroupAddress", "", "", XmlElementUsage.minOccursMaxOccurs1, this, 1, 1);
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listGroupAddressType);
		}

		public GroupAddressType AddNewGroupAddress()
		{
			return (_listGroupAddressType.AddNewGroupAddress());
		}
		public GroupAddressTypeList GroupAddress{ get { return _listGroupAddressType; }}
		public XmlAttribString Value{ get { return (XmlAttribString)_value; }}
		public AssociationTypeAttributeList Attributes
		{
			get { return (AssociationTypeAttributeList)_attributeList; }
			set { _attributeList = value; }
		}
    }
}
