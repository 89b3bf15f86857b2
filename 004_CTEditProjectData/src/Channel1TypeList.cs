/*
 * Typed collection of Channel1Type elements. The constructor registers a CustomListElementInfos
 * that ties the given element name to ClassNameEnumeration.Channel1Type with a range of 1 to 1,
 * separate from the minOccurs and maxOccurs passed to the base. AddNewChannel and NewChannel hand
 * that name to the base and cast the result to Channel1Type.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
   public class Channel1TypeList : CustomListBase
    {
        #region private members
        private CustomListElementInfos _listElementInfo = null;
        #endregion

		public Channel1TypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue,
			XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs) 
		{
			_listElementInfo = new CustomListElementInfos(
				ClassNameEnumeration.Channel1Type, sPrefix, sElementName, sNamespaceURI, typeof(Channel1Type),
				sDefaultValue, elementUsage, 1, 1);
			this.AddElementInfo(_listElementInfo);
		}

        public Channel1Type First
        {
            get
            {
                // Reads index 0 with no emptiness check.
                return (Channel1Type)_list[0];
            }
        }
        public Channel1Type this[int i]
        {
            get
            {
                return (Channel1Type)_list[i];
            }
        }

        // Create new items with life time control
        public Channel1Type AddNewChannel()
        {
            Channel1Type newObject = (Channel1Type)base.AddNewObject(_listElementInfo.ElementName);
            return (newObject);
        }

        public Channel1Type NewChannel()
        {
            return ((Channel1Type)base.NewObject(_listElementInfo.ElementName));
        }

    }
}
