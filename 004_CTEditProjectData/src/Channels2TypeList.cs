/*
 * Typed collection of Channels2Type elements. The constructor registers a CustomListElementInfos
 * that maps the given element name to ClassNameEnumeration.Channels2Type with a range of 1 to 1.
 * AddNewChannels and NewChannels pass that name to the base and cast the result to Channels2Type.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
   public class Channels2TypeList : CustomListBase
    {
        #region private members
        private CustomListElementInfos _listElementInfo = null;
        #endregion

		public Channels2TypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue,
			XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs) 
		{
			_listElementInfo = new CustomListElementInfos(
				ClassNameEnumeration.Channels2Type, sPrefix, sElementName, sNamespaceURI, typeof(Channels2Type),
				sDefaultValue, elementUsage, 1, 1);
			this.AddElementInfo(_listElementInfo);
		}

        public Channels2Type First
        {
            get
            {
                // Reads index 0 directly, with no count check first.
                return (Channels2Type)_list[0];
            }
        }
        public Channels2Type this[int i]
        {
            get
            {
                return (Channels2Type)_list[i];
            }
        }

        // Create new items with life time control
        public Channels2Type AddNewChannels()
        {
            // The same element name keys both creation calls, and CustomListBase.CreateObject maps
            // its infos to Channels2Type.
            Channels2Type newObject = (Channels2Type)base.AddNewObject(_listElementInfo.ElementName);
            return (newObject);
        }

        public Channels2Type NewChannels()
        {
            return ((Channels2Type)base.NewObject(_listElementInfo.ElementName));
        }

    }
}
