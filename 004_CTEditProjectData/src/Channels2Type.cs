/*
 * Models a Channels element whose only child list, named ChannelValue, holds ChannelValue3Type
 * entries. Both constructors create that list and make it the sole entry of _alElementList. The
 * ListElementInfos constructor also builds a "value" attribute from the infos. AddNewChannelValue
 * forwards to the list. ChannelsType uses the same element name "Channels" but holds a different
 * child list.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
    public class Channels2Type : CustomElementBase
    {
		protected ChannelValue3TypeList _listChannelValue3Type = null;
        	

        public Channels2Type() : base ("", "Channels", "", ClassNameEnumeration.Channels2Type) 
        {
			_listChannelValue3Type = new ChannelValue3TypeList("", "ChannelValue", "", "", XmlElementUsage.minOccursMaxOccurs1, this, 1, 1);
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listChannelValue3Type);
        }

        public Channels2Type(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.Channels2Type)
        {
			_value = new XmlAttribString((ElementBase)this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
			_listChannelValue3Type = new ChannelValue3TypeList("", "ChannelValue", "", "", XmlElementUsage.minOccursMaxOccurs1, this, 1, 1);
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listChannelValue3Type);
        }
		public ChannelValue3Type AddNewChannelValue()
		{
			return (_listChannelValue3Type.AddNewChannelValue());
		}
		public ChannelValue3TypeList ChannelValue{ get { return _listChannelValue3Type; }}
		public XmlAttribString Value{ get { return (XmlAttribString)_value; }}

    }
}
