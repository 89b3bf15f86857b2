/*
 * Wraps a single child list of LocalizedItem2Type entries under an element with the literal name
 * "LocalizedValue". Each constructor builds that list with itself as parent and registers it as
 * the only entry of _alElementList. The ListElementInfos constructor also creates the element's
 * string value first. AddNewLocalizedItem and the LocalizedItem property both reach the same list.
 */
using System.Collections.Generic;

using XmlLib;

namespace CTEdit.ProjectData
{
    /// <summary>
    /// Complextype to store for different languages.
    /// </summary>
	public class LocalizedValueType : CustomElementBase
    {
		protected LocalizedItem2TypeList		_listLocalizedItem2Type;


        public LocalizedValueType ()
            :base("",
                    "LocalizedValue",
                    "",
                    ClassNameEnumeration.LocalizedValueType) 
		{
			// The list is created before it is added, so _alElementList never receives this field
			// while it is still null.
			_listLocalizedItem2Type = new  LocalizedItem2TypeList("", "LocalizedItem", "", "", XmlElementUsage.Required, this, 1, 1);

			_alElementList = new List<ListBase> (1); 

			_alElementList.Add (_listLocalizedItem2Type);

		}

        public  LocalizedValueType (ListElementInfos elementInfos) : 
            base (elementInfos, ClassNameEnumeration.LocalizedValueType) 
        {
            _value = new XmlLib.XmlAttribString ( this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
			// This is the same child list as in the parameterless constructor: element name
			// "LocalizedItem", usage Required and bounds 1 and 1.
			_listLocalizedItem2Type = new  LocalizedItem2TypeList("", "LocalizedItem", "", "", XmlElementUsage.Required, this, 1, 1);

			_alElementList = new List<ListBase> (1); 

			_alElementList.Add (_listLocalizedItem2Type);

        }
        

		public LocalizedItem2Type AddNewLocalizedItem()
		{

			// Delegation means the cast in LocalizedItem2TypeList.AddNewLocalizedItem applies here
			// as well.
			return 	_listLocalizedItem2Type.AddNewLocalizedItem();
		}



	
		/// <summary>
		/// List of Localized's with the full range of languages.
		/// </summary>
		public LocalizedItem2TypeList LocalizedItem 
		{
			get
			{
				return _listLocalizedItem2Type;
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
