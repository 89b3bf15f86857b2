/*
 * Typed collection for the Associations container element. Its constructor registers a
 * CustomListElementInfos that binds the supplied element name to
 * ClassNameEnumeration.AssociationsType with an occurrence range of 1 to 1. The accessors cast
 * stored entries back to AssociationsType.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
   public class AssociationsTypeList : CustomListBase
    {
        #region private members
        private CustomListElementInfos _listElementInfo = null;
        #endregion

        public AssociationsTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue,
                                      XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            _listElementInfo = new CustomListElementInfos(
                                          ClassNameEnumeration.AssociationsType, sPrefix, sElementName, sNamespaceURI, typeof(AssociationsType),
                                          sDefaultValue, elementUsage, 1, 1);
            this.AddElementInfo(_listElementInfo);
        }

        public AssociationsType First
        {
            get
            {
                // Index 0 is read directly, with no check that an entry exists.
                return (AssociationsType)_list[0];
            }
        }
        public AssociationsType this[int i]
        {
            get
            {
                return (AssociationsType)_list[i];
            }
        }

        // Create new items with life time control
        public AssociationsType AddNewAssociations()
        {
            // Creation goes through the base with the registered element name. The cast holds
            // because that name's infos select AssociationsType in CustomListBase.CreateObject.
            AssociationsType newObject = (AssociationsType)base.AddNewObject(_listElementInfo.ElementName);
            return (newObject);
        }

        public AssociationsType NewAssociations()
        {
            return ((AssociationsType)base.NewObject(_listElementInfo.ElementName));
        }

    }
}
