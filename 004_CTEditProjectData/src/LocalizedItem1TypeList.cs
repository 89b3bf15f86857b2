using System;
using System.Collections.Generic;
using System.Xml;
using XmlLib;

namespace CTEdit.ProjectData
{
	 /*   Liste der LocalizedItem1Type-Elemente    */
	public class LocalizedItem1TypeList : CustomListBase
	{
		/// <summary>
		/// The element info describing which type this list creates.
		/// </summary>
		private readonly CustomListElementInfos _listElementInfo;

		#region public Properties	 /*   Zugriffsfunktionen der Liste    */

		/// <summary>   
		/// Konstruktor   
		/// </summary>   
		/// <param name="sPrefix">Das Präfix für das Xml Element</param>
		/// <param name="sElementName">Der Name des Listenelementes</param>
		/// <param name="sNamespaceURI">Der NamespaceURI für das Xml Element</param>
		/// <param name="sDefaultValue">Der Default für das Element</param>
		/// <param name="elementUsage">Required/Optional etc... Vorgabe für dieses Restriktion.</param>
		/// <param name="parent">Das Parentelement, in dem die Liste enthalten ist</param>
		/// <param name="minOccurs">Die minimale Anzahl des Elements in der Liste</param>
		/// <param name="maxOccurs">Die maximale Anzahl des Elements in der Liste</param>
		public LocalizedItem1TypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs)
				: base(parent, minOccurs, maxOccurs)
		{
			// Per-entry bounds are fixed at 1 to int.MaxValue, so any number of localized entries
			// is allowed.
			_listElementInfo = new CustomListElementInfos(ClassNameEnumeration.LocalizedItem1Type, sPrefix, sElementName, sNamespaceURI, typeof (LocalizedItem1Type), sDefaultValue, elementUsage, 1, int.MaxValue);
			AddElementInfo(_listElementInfo);
		}

		/// <summary>   
		/// Das erste Element in der Liste. 
		/// </summary>   
		public LocalizedItem1Type First
		{
			// Throws when the list is empty.
			get { return (LocalizedItem1Type) _list[0]; }
		}

		/// <summary>   
		/// Das i-te Element in der Liste.
		/// </summary>   
		public LocalizedItem1Type this[int i]
		{
			// An index outside 0..Count-1 throws from the underlying list.
			get { return (LocalizedItem1Type) _list[i]; }
		}

		/// <summary>   
		/// Hinzufügen eines neuen LocalizedItem1Type - Elements zur Liste.   
		/// </summary>   
		public LocalizedItem1Type AddNewLocalizedItem()
		{
			// The cast relies on typeof(LocalizedItem1Type) being registered for this element
			// name.
			var element = (LocalizedItem1Type) AddNewObject(_listElementInfo.ElementName);
			return element;
		}

		/// <summary>   
		/// Erstellen des neuen LocalizedItem1Type - Elements.   
		/// </summary>   
		public LocalizedItem1Type NewLocalizedItem()
		{
			// Creates the element without adding it to the list.
			return (LocalizedItem1Type) NewObject(_listElementInfo.ElementName);
		}

		#endregion //public Properties
	}


	/// <summary>   
	/// Attribute des LocalizedItem1Type-Typs.  
	/// </summary>   
	public class LocalizedItem1TypeAttributeList : AttributeList
	{
		/// <summary>   
		/// Attribut LanguageKey.  
		/// </summary>   
		private XmlAttribString _attrLanguageKey;

		/// <summary>   
		/// Attribut Value.  
		/// </summary>   
		private XmlAttribString _attrValue;

		/// <summary>  
		/// Konstruktor.  
		/// </summary>  
		public LocalizedItem1TypeAttributeList(ElementBase parent) : base(parent)
		{
			// Both attributes are Required and, unlike the other attribute lists, have an empty
			// schema type string.
			_attrLanguageKey = new XmlAttribString(parent, "LanguageKey", "", XmlElementUsage.Required, "");
			_attrValue = new XmlAttribString(parent, "Value", "", XmlElementUsage.Required, "");

			// Capacity 2 matches the two attributes added below.
			ListOfAttributes = new List<XmlAttribBase>(2);
			ListOfAttributes.Add(_attrLanguageKey);
			ListOfAttributes.Add(_attrValue);
		}

		/// <summary>  
		/// Zugriff auf das LanguageKey-Attribut.  
		/// </summary>  
		public XmlAttribString LanguageKey
		{
			get { return _attrLanguageKey; }
			set { _attrLanguageKey = value; }
		}

		/// <summary>  
		/// Zugriff auf das Value-Attribut.  
		/// </summary>  
		public XmlAttribString Value
		{
			get { return _attrValue; }
			set { _attrValue = value; }
		}
	}
}
