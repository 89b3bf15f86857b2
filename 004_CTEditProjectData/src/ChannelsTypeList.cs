/*
 * Typed collection of ChannelsType elements. The constructor registers a CustomListElementInfos
 * that maps the given element name to ClassNameEnumeration.ChannelsType with a range of 1 to 1,
 * separate from the minOccurs and maxOccurs handed to the base. AddNewChannels and NewChannels
 * create through the base with that name and cast to ChannelsType.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
   public class ChannelsTypeList : CustomListBase
    {
        #region private members
        private CustomListElementInfos _listElementInfo = null;
        #endregion

		public ChannelsTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue,
			XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs) 
		{
			_listElementInfo = new CustomListElementInfos(
				ClassNameEnumeration.ChannelsType, sPrefix, sElementName, sNamespaceURI, typeof(ChannelsType),
				sDefaultValue, elementUsage, 1, 1);
			this.AddElementInfo(_listElementInfo);
		}

        public ChannelsType First
        {
            get
            {
                // Index 0 is read with no count check.
                return (ChannelsType)_list[0];
            }
        }
        public ChannelsType this[int i]
        {
            get
            {
                return (ChannelsType)_list[i];
            }
        }

        // Create new items with life time control
        public ChannelsType AddNewChannels()
        {
            ChannelsType newObject = (ChannelsType)base.AddNewObject(_listElementInfo.ElementName);
            return (newObject);
        }

        public ChannelsType NewChannels()
        {
            return ((ChannelsType)base.NewObject(_listElementInfo.ElementName));
        }

    }
}
