/*
 * Typed collection of ChannelLocalizedItemType elements. Its constructor registers a
 * CustomListElementInfos that maps the given element name to
 * ClassNameEnumeration.ChannelLocalizedItemType with a range of 1 to Int32.MaxValue.
 * AddNewLocalizedItem and NewLocalizedItem pass that name to the base and cast the returned
 * element.
 */
using System;
using XmlLib;

namespace CTEdit.ProjectData
{
   public class ChannelLocalizedItemTypeList : CustomListBase
    {
        #region private members
        private CustomListElementInfos _listElementInfo = null;
        #endregion

		public ChannelLocalizedItemTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue,
			XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs) 
		{
			_listElementInfo = new CustomListElementInfos(
				ClassNameEnumeration.ChannelLocalizedItemType, sPrefix, sElementName, sNamespaceURI, typeof(ChannelLocalizedItemType),
				sDefaultValue, elementUsage, 1, System.Int32.MaxValue);
			this.AddElementInfo(_listElementInfo);
		}
        public ChannelLocalizedItemType First
        {
            get
            {
                // Index 0 is read without checking the count.
                return (ChannelLocalizedItemType)_list[0];
            }
        }
        public ChannelLocalizedItemType this[int i]
        {
            get
            {
                return (ChannelLocalizedItemType)_list[i];
            }
        }
        // Create new items with life time control
        public ChannelLocalizedItemType AddNewLocalizedItem()
        {
            // CustomListBase.CreateObject returns a ChannelLocalizedItemType for infos tagged
            // ChannelLocalizedItemType, which is the type this cast expects.
            ChannelLocalizedItemType newObject = (ChannelLocalizedItemType)base.AddNewObject(_listElementInfo.ElementName);
            return (newObject);
        }
        public ChannelLocalizedItemType NewLocalizedItem()
        {
            return ((ChannelLocalizedItemType)base.NewObject(_listElementInfo.ElementName));
        }

    }
}
