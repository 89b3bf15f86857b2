using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using XmlLib;

namespace CTEdit.ProjectData
{
	 /*   Liste der LanguageType-Elemente    */
	public class LanguageTypeList : CustomListBase
	{
		/// <summary>
		/// The element info describing which type this list creates; AddNewLanguage and NewLanguage
		/// both look items up by its ElementName.
		/// </summary>
		private readonly CustomListElementInfos _listElementInfo;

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
		public LanguageTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs)
				: base(parent, minOccurs, maxOccurs)
		{
			// Each entry is created as a LanguageType; the per-entry bounds are fixed at 1 to
			// int.MaxValue here, independent of the minOccurs/maxOccurs passed to the base.
			_listElementInfo = new CustomListElementInfos(ClassNameEnumeration.LanguageType, sPrefix, sElementName, sNamespaceURI, typeof (LanguageType), sDefaultValue, elementUsage, 1, int.MaxValue);
			AddElementInfo(_listElementInfo);
		}

		/// <summary>   
		/// Das erste Element in der Liste. 
		/// </summary>   
		public LanguageType First
		{
			// Throws when the list is empty; callers must ensure at least one entry exists.
			get { return (LanguageType) _list[0]; }
		}

		/// <summary>   
		/// Das i-te Element in der Liste.
		/// </summary>   
		public LanguageType this[int i]
		{
			// No bounds check here; an index outside 0..Count-1 throws from the underlying list.
			get { return (LanguageType) _list[i]; }
		}

		/// <summary>   
		/// Hinzufügen eines neuen LanguageType - Elements zur Liste.   
		/// </summary>   
		public LanguageType AddNewLanguage()
		{
			// The cast relies on the element info registering typeof(LanguageType) for this
			// element name.
			var element = (LanguageType) AddNewObject(_listElementInfo.ElementName);
			return element;
		}

		/// <summary>   
		/// Erstellen des neuen LanguageType - Elements.   
		/// </summary>   
		public LanguageType NewLanguage()
		{
			// Unlike AddNewLanguage, the result is only created, not added to the list.
			return (LanguageType) NewObject(_listElementInfo.ElementName);
		}
	}


	/// <summary>   
	/// Attribute des LanguageType-Typs.  
	/// </summary>   
	public class LanguageTypeAttributeList : AttributeList
	{
		/// <summary>   
		/// Attribut Id.  
		/// </summary>   
		private XmlAttribString _attrId;

		/// <summary>   
		/// Attribut IsActive.  
		/// </summary>   
		private XmlAttribBoolean _attrIsActive;

		/// <summary>   
		/// Attribut NumericIndex.  
		/// </summary>   
		private XmlAttribInteger _attrNumericIndex;

		/// <summary>  
		/// Konstruktor.  
		/// </summary>  
		public LanguageTypeAttributeList(ElementBase parent) : base(parent)
		{
			// All three attributes are Required and start with an empty default, so a default
			// value is only set when one is given.
			_attrId = new XmlAttribString(parent, "Id", "", XmlElementUsage.Required, "xs:string");
			_attrIsActive = new XmlAttribBoolean(parent, "IsActive", "", XmlElementUsage.Required, "xs:boolean");
			_attrNumericIndex = new XmlAttribInteger(parent, "NumericIndex", "", XmlElementUsage.Required, "xs:int");

			// The order of this list is the order in which the attributes are handled as a
			// collection; keep it in step with the fields above.
			ListOfAttributes = new List<XmlAttribBase>(3);
			ListOfAttributes.Add(_attrId);
			ListOfAttributes.Add(_attrIsActive);
			ListOfAttributes.Add(_attrNumericIndex);
		}

		/// <summary>  
		/// Zugriff auf das Id-Attribut.  
		/// </summary>  
		public XmlAttribString Id
		{
			get { return _attrId; }
			set { _attrId = value; }
		}

		/// <summary>  
		/// Zugriff auf das IsActive-Attribut.  
		/// </summary>  
		public XmlAttribBoolean IsActive
		{
			get { return _attrIsActive; }
			set { _attrIsActive = value; }
		}

		/// <summary>  
		/// Zugriff auf das NumericIndex-Attribut.  
		/// </summary>  
		public XmlAttribInteger NumericIndex
		{
			get { return _attrNumericIndex; }
			set { _attrNumericIndex = value; }
		}
	}


	/// <summary>   
	/// Dieser Strukturtyp beschreibt eine Sprache der Datenstruktur mit Id, Aktiv-Kennzeichen und numerischem Index.   
	/// </summary>   
	public class LanguageType : CustomElementBase
	{
		/// <summary>
		/// Default Ctor.
		/// </summary>
		/// <remarks>Ist für die automatische De-Serialisierung notwendig.</remarks>
		public LanguageType() : base("", "Language", "", ClassNameEnumeration.LanguageType)
		{
			// The default constructor sets no _value, so Value is only backed when the
			// ElementInfos constructor is used.
			_attributeList = new LanguageTypeAttributeList(this);
		}

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="elementInfos">Die Vorgabeinformationen</param>
		public LanguageType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.LanguageType)
		{
			_attributeList = new LanguageTypeAttributeList(this);

			// The element's main value takes its default and usage from the list element info,
			// with schema type Language_t.
			_value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage,
					"Language_t");
		}

		/// <summary>
		/// Das Hauptattribut
		/// </summary>
		public XmlAttribString Value
		{
			get { return (XmlAttribString) _value; }
		}

		/// <summary>
		/// Die XmlAttribut-Sammlung.
		/// </summary>
		public LanguageTypeAttributeList Attributes
		{
			// The cast assumes the attribute list is always a LanguageTypeAttributeList; assigning
			// another AttributeList subtype makes the getter throw.
			get { return (LanguageTypeAttributeList) _attributeList; }
			set { _attributeList = value; }
		}
	}
}
