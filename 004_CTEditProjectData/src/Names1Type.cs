/*
 * Element with the literal name "Names" that holds one child list of ChannelLocalizedItemType
 * entries as the sole member of _alElementList. The ListElementInfos constructor also creates a
 * string value before the list. AddNewLocalizedItem and the LocalizedItem property both work on
 * that same list.
 */
using System.Collections.Generic;

using XmlLib;

namespace CTEdit.ProjectData
{
	public class Names1Type : CustomElementBase
    {
		protected ChannelLocalizedItemTypeList		_listChannelLocalizedItemType;


        public Names1Type ()
            :base("",
                    "Names",
                    "",
                    ClassNameEnumeration.Names1Type) 
		{
			// The child list gets the element name "LocalizedItem", usage Required, bounds 1 and
			// 1, and this element as parent.
			_listChannelLocalizedItemType = new  ChannelLocalizedItemTypeList("", "LocalizedItem", "", "", XmlElementUsage.Required, this, 1, 1);

			_alElementList = new List<ListBase> (1); 

			_alElementList.Add (_listChannelLocalizedItemType);

		}

        public  Names1Type (ListElementInfos elementInfos) : 
            base (elementInfos, ClassNameEnumeration.Names1Type) 
        {
            _value = new XmlLib.XmlAttribString ( this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
			// The list is created before it is added below, so _alElementList never holds a null
			// entry from this field.
			_listChannelLocalizedItemType = new  ChannelLocalizedItemTypeList("", "LocalizedItem", "", "", XmlElementUsage.Required, this, 1, 1);

			_alElementList = new List<ListBase> (1); 

			_alElementList.Add (_listChannelLocalizedItemType);

        }
        

		public ChannelLocalizedItemType AddNewLocalizedItem()
		{

			// This only forwards to the child list; any cast failure comes from
			// ChannelLocalizedItemTypeList.
			return 	_listChannelLocalizedItemType.AddNewLocalizedItem();
		}



	
		/// <summary>
		/// List of Localized's with the full range of languages.
		/// </summary>
		public ChannelLocalizedItemTypeList LocalizedItem 
		{
			get
			{
				return _listChannelLocalizedItemType;
			}
		}

		/// <summary>
		/// Keyword for the Localized's
		/// Content type "xs:string"
		/// </summary>
		public XmlLib.XmlAttribString Value
		{
			get
			{
				return (XmlLib.XmlAttribString)_value;
			}
		}

    } // Class
}
