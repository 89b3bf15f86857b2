/*
 * Typed collection of ChannelValue2Type elements. The constructor registers a
 * CustomListElementInfos that ties the given element name to
 * ClassNameEnumeration.ChannelValue2Type with a range of 1 to 1. The accessors, AddNewChannelValue
 * and NewChannelValue cast stored or newly created entries to ChannelValue2Type.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
   public class ChannelValue2TypeList : CustomListBase
    {
        #region private members
        private CustomListElementInfos _listElementInfo = null;
        #endregion

		public ChannelValue2TypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue,
			XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs) 
		{
			_listElementInfo = new CustomListElementInfos(
				ClassNameEnumeration.ChannelValue2Type, sPrefix, sElementName, sNamespaceURI, typeof(ChannelValue2Type),
				sDefaultValue, elementUsage, 1, 1);
			this.AddElementInfo(_listElementInfo);
		}

        public ChannelValue2Type First
        {
            get
            {
                // There is no emptiness check, so First needs an entry at index 0.
                return (ChannelValue2Type)_list[0];
            }
        }
        public ChannelValue2Type this[int i]
        {
            get
            {
                return (ChannelValue2Type)_list[i];
            }
        }

        // Create new items with life time control
        public ChannelValue2Type AddNewChannelValue()
        {
            // The element name passed to the base is the one registered in the constructor, and
            // CustomListBase.CreateObject maps its infos to ChannelValue2Type.
            ChannelValue2Type newObject = (ChannelValue2Type)base.AddNewObject(_listElementInfo.ElementName);
            return (newObject);
        }

        public ChannelValue2Type NewChannelValue()
        {
            return ((ChannelValue2Type)base.NewObject(_listElementInfo.ElementName));
        }

    }
}
