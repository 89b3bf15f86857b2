/*
 * Typed collection of ChannelFunctionValueType elements. The constructor registers a
 * CustomListElementInfos that ties the given element name to
 * ClassNameEnumeration.ChannelFunctionValueType with a range of 1 to Int32.MaxValue; the minOccurs
 * and maxOccurs arguments go only to the base constructor. AddNewChannelFunctionValue and
 * NewChannelFunctionValue pass the registered name to the base and cast what comes back.
 */
using System;
using XmlLib;

namespace CTEdit.ProjectData
{
   public class ChannelFunctionValueTypeList : CustomListBase
    {
        #region private members
        private CustomListElementInfos _listElementInfo = null;
        #endregion

		public ChannelFunctionValueTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue,
			XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs) 
		{
			_listElementInfo = new CustomListElementInfos(
				ClassNameEnumeration.ChannelFunctionValueType, sPrefix, sElementName, sNamespaceURI, typeof(ChannelFunctionValueType),
				sDefaultValue, elementUsage, 1, System.Int32.MaxValue);
			this.AddElementInfo(_listElementInfo);
		}
        public ChannelFunctionValueType First
        {
            get
            {
                // First reads index 0 directly, so it needs at least one stored entry.
                return (ChannelFunctionValueType)_list[0];
            }
        }
        public ChannelFunctionValueType this[int i]
        {
            get
            {
                return (ChannelFunctionValueType)_list[i];
            }
        }
        // Create new items with life time control
        public ChannelFunctionValueType AddNewChannelFunctionValue()
        {
            // The cast relies on the registered infos naming ChannelFunctionValueType, which
            // CustomListBase.CreateObject maps to this class.
            ChannelFunctionValueType newObject = (ChannelFunctionValueType)base.AddNewObject(_listElementInfo.ElementName);
            return (newObject);
        }
        public ChannelFunctionValueType NewChannelFunctionValue()
        {
            return ((ChannelFunctionValueType)base.NewObject(_listElementInfo.ElementName));
        }

    }
}
