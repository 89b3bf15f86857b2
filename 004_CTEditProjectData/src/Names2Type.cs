/*
 * Element with the literal name "Names" whose only child list holds LocalizedItem3Type entries and
 * is registered in _alElementList. The ListElementInfos constructor adds a string value before
 * building that list. AddNewLocalizedItem forwards to the list, and LocalizedItem returns it.
 */
using System.Collections.Generic;

using XmlLib;

namespace CTEdit.ProjectData
{
	public class Names2Type : CustomElementBase
    {
		protected LocalizedItem3TypeList		_listLocalizedItem3Type;


        public Names2Type ()
            :base("",
                    "Names",
                    "",
                    ClassNameEnumeration.Names2Type) 
		{
			// The child list uses the element name "LocalizedItem", usage Required and bounds 1
			// and 1.
			_listLocalizedItem3Type = new  LocalizedItem3TypeList("", "LocalizedItem", "", "", XmlElementUsage.Required, this, 1, 1);

			_alElementList = new List<ListBase> (1); 

			_alElementList.Add (_listLocalizedItem3Type);

		}

        public  Names2Type (ListElementInfos elementInfos) : 
            base (elementInfos, ClassNameEnumeration.Names2Type) 
        {
            _value = new XmlLib.XmlAttribString ( this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
			// The list is created first so that a non-null list is what gets added to
			// _alElementList.
			_listLocalizedItem3Type = new  LocalizedItem3TypeList("", "LocalizedItem", "", "", XmlElementUsage.Required, this, 1, 1);

			_alElementList = new List<ListBase> (1); 

			_alElementList.Add (_listLocalizedItem3Type);

        }
        

		public LocalizedItem3Type AddNewLocalizedItem()
		{

			// Delegation means the cast in LocalizedItem3TypeList.AddNewLocalizedItem applies here
			// too.
			return 	_listLocalizedItem3Type.AddNewLocalizedItem();
		}



	
		/// <summary>
		/// List of Localized's with the full range of languages.
		/// </summary>
		public LocalizedItem3TypeList LocalizedItem 
		{
			get
			{
				return _listLocalizedItem3Type;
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
