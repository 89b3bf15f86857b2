/*
 * Models the Associations container element, whose only child list holds Association elements.
 * Both constructors create an AssociationTypeList named "Association" and make it the sole entry
 * of _alElementList. The ListElementInfos constructor also builds the "value" attribute from the
 * infos. AddNewAssociation forwards to that list, so the new Association is created inside it.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class AssociationsType : CustomElementBase
    {
		protected AssociationTypeList _listAssociationType = null;
        	

        public AssociationsType() : base ("", "Associations", "", ClassNameEnumeration.AssociationsType) 
        {
			_listAssociationType = new AssociationTypeList("", "Association", "", "", XmlElementUsage.minOccursMaxOccurs1, this, 1, 1);
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listAssociationType);
        }

        public AssociationsType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.AssociationsType)
        {
			_value = new XmlAttribString((ElementBase)this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
			_listAssociationType = new AssociationTypeList("", "Association", "", "", XmlElementUsage.minOccursMaxOccurs1, this, 1, 1);
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listAssociationType);
        }
		public AssociationType AddNewAssociation()
		{
			return (_listAssociationType.AddNewAssociation());
		}
		public AssociationTypeList Association{ get { return _listAssociationType; }}
		public XmlAttribString Value{ get { return (XmlAttribString)_value; }}
    }
}
