using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using XmlLib;

namespace CTEdit.ProjectData
{
	 /*   Liste der LayerItemType-Elemente    */
	public class LayerItemTypeList : CustomListBase
	{
		/// <summary>
		/// The element info describing which type this list creates; the add and create methods
		/// look items up by its ElementName.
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
		public LayerItemTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs)
				: base(parent, minOccurs, maxOccurs)
		{
			// Per-entry bounds are fixed at 1 to int.MaxValue, so a layer item may hold any number
			// of entries.
			_listElementInfo = new CustomListElementInfos(ClassNameEnumeration.LayerItemType, sPrefix, sElementName, sNamespaceURI, typeof (LayerItemType), sDefaultValue, elementUsage, 1, int.MaxValue);
			AddElementInfo(_listElementInfo);
		}

		/// <summary>   
		/// Das erste Element in der Liste. 
		/// </summary>   
		public LayerItemType First
		{
			// Throws when the list is empty.
			get { return (LayerItemType) _list[0]; }
		}

		/// <summary>   
		/// Das i-te Element in der Liste.
		/// </summary>   
		public LayerItemType this[int i]
		{
			// An index outside 0..Count-1 throws from the underlying list.
			get { return (LayerItemType) _list[i]; }
		}

		/// <summary>   
		/// Hinzufügen eines neuen LayerItemType - Elements zur Liste.   
		/// </summary>   
		public LayerItemType AddNewLayerItem()
		{
			// The cast relies on typeof(LayerItemType) being registered for this element name.
			var element = (LayerItemType) AddNewObject(_listElementInfo.ElementName);
			return element;
		}

		/// <summary>   
		/// Erstellen des neuen LayerItemType - Elements.   
		/// </summary>   
		public LayerItemType NewLayerItem()
		{
			// Creates the element without adding it to the list.
			return (LayerItemType) NewObject(_listElementInfo.ElementName);
		}

		#endregion //public Properties
	}


	/// <summary>   
	/// Attribute des LayerItemType-Typs.  
	/// </summary>   
	public class LayerItemTypeAttributeList : AttributeList
	{
		/// <summary>   
		/// Attribut AdminOnly.  
		/// </summary>   
		private XmlAttribBoolean _attrAdminOnly;

		/// <summary>   
		/// Attribut ControlLayerKey.  
		/// </summary>   
		private XmlAttribString _attrControlLayerKey;

		/// <summary>   
		/// Attribut EditByCustomer.  
		/// </summary>   
		private XmlAttribBoolean _attrEditByCustomer;

		/// <summary>   
		/// Attribut FunctionKey.  
		/// </summary>   
		private XmlAttribString _attrFunctionKey;

		/// <summary>   
		/// Attribut Height.  
		/// </summary>   
		private XmlAttribInteger _attrHeight;

		/// <summary>   
		/// Attribut Key.  
		/// </summary>   
		private XmlAttribString _attrKey;

		/// <summary>   
		/// Attribut LinkedLayerGroupKey.  
		/// </summary>   
		private XmlAttribString _attrLinkedLayerGroupKey;

		/// <summary>   
		/// Attribut ReverseInvertFlag.  
		/// </summary>   
		private XmlAttribBoolean _attrReverseInvertFlag;

		/// <summary>   
		/// Attribut SymbolFileName.  
		/// </summary>   
		private XmlAttribString _attrSymbolFileName;

		/// <summary>   
		/// Attribut TargetLayerKey.  
		/// </summary>   
		private XmlAttribString _attrTargetLayerKey;

		/// <summary>   
		/// Attribut Type.  
		/// </summary>   
		private XmlAttribLayerItemType_tEnum _attrType;

		/// <summary>   
		/// Attribut Width.  
		/// </summary>   
		private XmlAttribInteger _attrWidth;

		/// <summary>   
		/// Attribut X.  
		/// </summary>   
		private XmlAttribInteger _attrX;

		/// <summary>   
		/// Attribut Y.  
		/// </summary>   
		private XmlAttribInteger _attrY;

		/// <summary>  
		/// Konstruktor.  
		/// </summary>  
		public LayerItemTypeAttributeList(ElementBase parent) : base(parent)
		{
			// Required attributes are AdminOnly, EditByCustomer, Height, Key, ReverseInvertFlag,
			// Type, Width, X and Y; the five key and file name attributes are Optional.
			_attrAdminOnly = new XmlAttribBoolean(parent, "AdminOnly", "", XmlElementUsage.Required, "xs:boolean");
			_attrControlLayerKey = new XmlAttribString(parent, "ControlLayerKey", "", XmlElementUsage.Optional, "xs:string");
			_attrEditByCustomer = new XmlAttribBoolean(parent, "EditByCustomer", "", XmlElementUsage.Required, "xs:boolean");
			_attrFunctionKey = new XmlAttribString(parent, "FunctionKey", "", XmlElementUsage.Optional, "xs:string");
			_attrHeight = new XmlAttribInteger(parent, "Height", "", XmlElementUsage.Required, "xs:int");
			_attrKey = new XmlAttribString(parent, "Key", "", XmlElementUsage.Required, "xs:string");
			_attrLinkedLayerGroupKey = new XmlAttribString(parent, "LinkedLayerGroupKey", "", XmlElementUsage.Optional, "xs:string");
			_attrReverseInvertFlag = new XmlAttribBoolean(parent, "ReverseInvertFlag", "", XmlElementUsage.Required, "xs:boolean");
			_attrSymbolFileName = new XmlAttribString(parent, "SymbolFileName", "", XmlElementUsage.Optional, "xs:string");
			_attrTargetLayerKey = new XmlAttribString(parent, "TargetLayerKey", "", XmlElementUsage.Optional, "xs:string");
			// The type attribute uses the enumeration wrapper, so values outside Body, Footer and
			// Header are read back as Body.
			_attrType = new XmlAttribLayerItemType_tEnum(parent, "Type", "", XmlElementUsage.Required, "LayerItemType_t");
			_attrWidth = new XmlAttribInteger(parent, "Width", "", XmlElementUsage.Required, "xs:int");
			_attrX = new XmlAttribInteger(parent, "X", "", XmlElementUsage.Required, "xs:int");
			_attrY = new XmlAttribInteger(parent, "Y", "", XmlElementUsage.Required, "xs:int");

			// Capacity 14 matches the fourteen attributes added below; adding an attribute means
			// adding a field, a construction line and an Add here.
			ListOfAttributes = new List<XmlAttribBase>(14);
			ListOfAttributes.Add(_attrAdminOnly);
			ListOfAttributes.Add(_attrControlLayerKey);
			ListOfAttributes.Add(_attrEditByCustomer);
			ListOfAttributes.Add(_attrFunctionKey);
			ListOfAttributes.Add(_attrHeight);
			ListOfAttributes.Add(_attrKey);
			ListOfAttributes.Add(_attrLinkedLayerGroupKey);
			ListOfAttributes.Add(_attrReverseInvertFlag);
			ListOfAttributes.Add(_attrSymbolFileName);
			ListOfAttributes.Add(_attrTargetLayerKey);
			ListOfAttributes.Add(_attrType);
			ListOfAttributes.Add(_attrWidth);
			ListOfAttributes.Add(_attrX);
			ListOfAttributes.Add(_attrY);
		}

		/// <summary>  
		/// Zugriff auf das AdminOnly-Attribut.  
		/// </summary>  
		public XmlAttribBoolean AdminOnly
		{
			get { return _attrAdminOnly; }
			set { _attrAdminOnly = value; }
		}

		/// <summary>  
		/// Zugriff auf das ControlLayerKey-Attribut.  
		/// </summary>  
		public XmlAttribString ControlLayerKey
		{
			get { return _attrControlLayerKey; }
			set { _attrControlLayerKey = value; }
		}

		/// <summary>  
		/// Zugriff auf das EditByCustomer-Attribut.  
		/// </summary>  
		public XmlAttribBoolean EditByCustomer
		{
			get { return _attrEditByCustomer; }
			set { _attrEditByCustomer = value; }
		}

		/// <summary>  
		/// Zugriff auf das FunctionKey-Attribut.  
		/// </summary>  
		public XmlAttribString FunctionKey
		{
			get { return _attrFunctionKey; }
			set { _attrFunctionKey = value; }
		}

		/// <summary>  
		/// Zugriff auf das Height-Attribut.  
		/// </summary>  
		public XmlAttribInteger Height
		{
			get { return _attrHeight; }
			set { _attrHeight = value; }
		}

		/// <summary>  
		/// Zugriff auf das Key-Attribut.  
		/// </summary>  
		public XmlAttribString Key
		{
			get { return _attrKey; }
			set { _attrKey = value; }
		}

		/// <summary>  
		/// Zugriff auf das LinkedLayerGroupKey-Attribut.  
		/// </summary>  
		public XmlAttribString LinkedLayerGroupKey
		{
			get { return _attrLinkedLayerGroupKey; }
			set { _attrLinkedLayerGroupKey = value; }
		}

		/// <summary>  
		/// Zugriff auf das ReverseInvertFlag-Attribut.  
		/// </summary>  
		public XmlAttribBoolean ReverseInvertFlag
		{
			get { return _attrReverseInvertFlag; }
			set { _attrReverseInvertFlag = value; }
		}

		/// <summary>  
		/// Zugriff auf das SymbolFileName-Attribut.  
		/// </summary>  
		public XmlAttribString SymbolFileName
		{
			get { return _attrSymbolFileName; }
			set { _attrSymbolFileName = value; }
		}

		/// <summary>  
		/// Zugriff auf das TargetLayerKey-Attribut.  
		/// </summary>  
		public XmlAttribString TargetLayerKey
		{
			get { return _attrTargetLayerKey; }
			set { _attrTargetLayerKey = value; }
		}

		/// <summary>  
		/// Zugriff auf das Type-Attribut.  
		/// </summary>  
		public XmlAttribLayerItemType_tEnum Type
		{
			get { return _attrType; }
			set { _attrType = value; }
		}

		/// <summary>  
		/// Zugriff auf das Width-Attribut.  
		/// </summary>  
		public XmlAttribInteger Width
		{
			get { return _attrWidth; }
			set { _attrWidth = value; }
		}

		/// <summary>  
		/// Zugriff auf das X-Attribut.  
		/// </summary>  
		public XmlAttribInteger X
		{
			get { return _attrX; }
			set { _attrX = value; }
		}

		/// <summary>  
		/// Zugriff auf das Y-Attribut.  
		/// </summary>  
		public XmlAttribInteger Y
		{
			get { return _attrY; }
			set { _attrY = value; }
		}
	}


	/// <summary>   
	/// Ein Element innerhalb eines Layers mit Position, Größe, Typ (Body, Footer, Header) und seinen Texten. 
	/// </summary>   
	public class LayerItemType : CustomElementBase
	{
		/// <summary>   
		/// Liste der Texts-Elemente.      
		/// </summary>   
		protected TextsTypeList _listTextsType;

		/// <summary>
		/// Default Ctor.
		/// </summary>
		/// <remarks>Ist für die automatische De-Serialisierung notwendig.</remarks>
		public LayerItemType() : base("", "LayerItem", "", ClassNameEnumeration.LayerItemType)
		{
			// Each layer item always owns exactly one Texts list, created as Required with bounds
			// 1 to 1.
			_attributeList = new LayerItemTypeAttributeList(this);

			_listTextsType = new TextsTypeList("", "Texts", "", "", XmlElementUsage.Required, this,
					1, 1);

			// The Texts list must be registered in _alElementList; otherwise it is not part of the
			// element's child lists.
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listTextsType);
		}

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="elementInfos">Die Vorgabeinformationen</param>
		public LayerItemType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.LayerItemType)
		{
			_attributeList = new LayerItemTypeAttributeList(this);

			// Main value with default and usage from the list element info and an empty schema
			// type string.
			_value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage,
					"");

			// Same Texts list setup as in the default constructor; both constructors must stay in
			// step.
			_listTextsType = new TextsTypeList("", "Texts", "", "", XmlElementUsage.Required, this,
					1, 1);

			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listTextsType);
		}

		/// <summary>
		/// Hinzufügen eines neuen TextsType-Elements.
		/// </summary>
		public TextsType AddNewTexts()
		{
			// Delegates to the Texts list, which adds the new entry to that list.
			return _listTextsType.AddNewTexts();
		}


		#region Properties

		/// <summary>
		/// Die Liste der TextsType-Elemente
		/// </summary>
		public TextsTypeList Texts
		{
			get { return _listTextsType; }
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
		public LayerItemTypeAttributeList Attributes
		{
			// The cast assumes the attribute list is a LayerItemTypeAttributeList.
			get { return (LayerItemTypeAttributeList) _attributeList; }
			set { _attributeList = value; }
		}

		#endregion //Properties
	}
}
