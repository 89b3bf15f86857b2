/*
 * Typed collection of AssociationType elements. The constructor registers one
 * CustomListElementInfos that binds the given element name to
 * ClassNameEnumeration.AssociationType, with an occurrence range of 1 to Int32.MaxValue.
 * CustomListBase.CreateObject looks up that registered name to build an AssociationType.
 * AddNewAssociation and NewAssociation pass the same name to the base.
 */
using System;
using XmlLib;

namespace CTEdit.ProjectData
{
   public class AssociationTypeList : CustomListBase
    {
        #region private members
        private CustomListElementInfos _listElementInfo = null;
        #endregion

		public AssociationTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue,
			XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs) 
		{
			_listElementInfo = new CustomListElementInfos(
				ClassNameEnumeration.AssociationType, sPrefix, sElementName, sNamespaceURI, typeof(AssociationType),
				sDefaultValue, elementUsage, 1, System.Int32.MaxValue);
			this.AddElementInfo(_listElementInfo);
		}
        public AssociationType First
        {
            get
            {
                // No count check is made; First reads index 0 of _list directly.
                return (AssociationType)_list[0];
            }
        }
        public AssociationType this[int i]
        {
            get
            {
                return (AssociationType)_list[i];
            }
        }
        // Create new items with life time control
        public AssociationType AddNewAssociation()
        {
            // The cast matches the registered infos, which name AssociationType as the class to
            // build.
            AssociationType newObject = (AssociationType)base.AddNewObject(_listElementInfo.ElementName);
            return (newObject);
        }
        public AssociationType NewAssociation()
        {
            return ((AssociationType)base.NewObject(_listElementInfo.ElementName));
        }

    }
}
