/*
 * Models a Channels element whose only child list, named RCEditCoreChannel, holds
 * RCEditCoreChannelType entries. Both constructors build that list and make it the sole entry of
 * _alElementList. The ListElementInfos constructor also adds a "value" attribute from the infos'
 * default value and usage. AddNewRCEditCoreChannel forwards to the list. Channels2Type shares the
 * "Channels" element name but holds ChannelValue entries instead.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class ChannelsType : CustomElementBase
    {
		protected RCEditCoreChannelTypeList _listRCEditCoreChannelType = null;
        	

        public ChannelsType() : base ("", "Channels", "", ClassNameEnumeration.ChannelsType) 
        {
			_listRCEditCoreChannelType = new RCEditCoreChannelTypeList("", "RCEditCoreChannel", "", "", XmlElementUsage.minOccursMaxOccurs1, this, 1, 1);
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listRCEditCoreChannelType);
        }

        public ChannelsType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.ChannelsType)
        {
			_value = new XmlAttribString((ElementBase)this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
			_listRCEditCoreChannelType = new RCEditCoreChannelTypeList("", "RCEditCoreChannel", "", "", XmlElementUsage.minOccursMaxOccurs1, this, 1, 1);
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listRCEditCoreChannelType);
        }
		public RCEditCoreChannelType AddNewRCEditCoreChannel()
		{
			return (_listRCEditCoreChannelType.AddNewRCEditCoreChannel());
		}
		public RCEditCoreChannelTypeList RCEditCoreChannel{ get { return _listRCEditCoreChannelType; }}
		public XmlAttribString Value{ get { return (XmlAttribString)_value; }}

    }
}
