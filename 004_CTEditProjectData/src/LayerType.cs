using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using XmlLib;

namespace CTEdit.ProjectData
{
	 /*   Liste der LayerType-Elemente    */
	public class LayerTypeList : CustomListBase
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
		public LayerTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs)
				: base(parent, minOccurs, maxOccurs)
		{
			// Per-entry bounds are fixed at 1 to 1 for layer entries.
			_listElementInfo = new CustomListElementInfos(ClassNameEnumeration.LayerType, sPrefix, sElementName, sNamespaceURI, typeof (LayerType), sDefaultValue, elementUsage, 1, 1);
			AddElementInfo(_listElementInfo);
		}

		/// <summary>   
		/// Das erste Element in der Liste. 
		/// </summary>   
		public LayerType First
		{
			// Throws when the list is empty.
			get { return (LayerType) _list[0]; }
		}

		/// <summary>   
		/// Das i-te Element in der Liste.
		/// </summary>   
		public LayerType this[int i]
		{
			// An index outside 0..Count-1 throws from the underlying list.
			get { return (LayerType) _list[i]; }
		}

		/// <summary>   
		/// Hinzufügen eines neuen LayerType - Elements zur Liste.   
		/// </summary>   
		public LayerType AddNewLayer()
		{
			// The cast relies on typeof(LayerType) being registered for this element name.
			var element = (LayerType) AddNewObject(_listElementInfo.ElementName);
			return element;
		}

		/// <summary>   
		/// Erstellen des neuen LayerType - Elements.   
		/// </summary>   
		public LayerType NewLayer()
		{
			// Creates the element without adding it to the list.
			return (LayerType) NewObject(_listElementInfo.ElementName);
		}

		#endregion //public Properties
	}


	/// <summary>   
	/// Attribute des LayerType-Typs.  
	/// </summary>   
	public class LayerTypeAttributeList : AttributeList
	{
		/// <summary>   
		/// Attribut ClearScreen.  
		/// </summary>   
		private XmlAttribBoolean _attrClearScreen;

		/// <summary>   
		/// Attribut DisplaySize.  
		/// </summary>   
		private XmlAttribFloat _attrDisplaySize;

		/// <summary>   
		/// Attribut GroupKey.  
		/// </summary>   
		private XmlAttribString _attrGroupKey;

		/// <summary>   
		/// Attribut Height.  
		/// </summary>   
		private XmlAttribInteger _attrHeight;

		/// <summary>   
		/// Attribut Key.  
		/// </summary>   
		private XmlAttribString _attrKey;

		/// <summary>   
		/// Attribut LayerGuiPosition.  
		/// </summary>   
		private XmlAttribInteger _attrLayerGuiPosition;

		/// <summary>   
		/// Attribut LayerTemplate.  
		/// </summary>   
		private XmlAttribString _attrLayerTemplate;

		/// <summary>   
		/// Attribut Name.  
		/// </summary>   
		private XmlAttribString _attrName;

		/// <summary>   
		/// Attribut Type.  
		/// </summary>   
		private XmlAttribLayerType_tEnum _attrType;

		/// <summary>   
		/// Attribut Width.  
		/// </summary>   
		private XmlAttribInteger _attrWidth;

        /// <summary>
        /// Attribut IsInEditMode.
        /// </summary>
        private XmlAttribBoolean _attrIsInEditMode;
		/// <summary>  
		/// Konstruktor.  
		/// </summary>  
		public LayerTypeAttributeList(ElementBase parent) : base(parent)
		{
			// GroupKey is the only Optional attribute; all others are Required with an empty
			// default.
			_attrClearScreen = new XmlAttribBoolean(parent, "ClearScreen", "", XmlElementUsage.Required, "xs:boolean");
			// DisplaySize is the only floating point attribute, with schema type xs:float.
			_attrDisplaySize = new XmlAttribFloat(parent, "DisplaySize", "", XmlElementUsage.Required, "xs:float");
			_attrGroupKey = new XmlAttribString(parent, "GroupKey", "", XmlElementUsage.Optional, "xs:string");
			_attrHeight = new XmlAttribInteger(parent, "Height", "", XmlElementUsage.Required, "xs:int");
			_attrKey = new XmlAttribString(parent, "Key", "", XmlElementUsage.Required, "xs:string");
			_attrLayerGuiPosition = new XmlAttribInteger(parent, "LayerGuiPosition", "", XmlElementUsage.Required, "xs:int");
			_attrLayerTemplate = new XmlAttribString(parent, "LayerTemplate", "", XmlElementUsage.Required, "xs:string");
			_attrName = new XmlAttribString(parent, "Name", "", XmlElementUsage.Required, "xs:string");
			// Values outside the four layer kinds are read back as TopLayer by the enumeration
			// wrapper.
			_attrType = new XmlAttribLayerType_tEnum(parent, "Type", "", XmlElementUsage.Required, "LayerType_t");
			_attrWidth = new XmlAttribInteger(parent, "Width", "", XmlElementUsage.Required, "xs:int");
            _attrIsInEditMode = new XmlAttribBoolean(parent, "IsInEditMode", "", XmlElementUsage.Required, "xs:boolean");
			// Capacity 11 matches the eleven attributes added below; IsInEditMode comes last.
			ListOfAttributes = new List<XmlAttribBase>(11);
			ListOfAttributes.Add(_attrClearScreen);
			ListOfAttributes.Add(_attrDisplaySize);
			ListOfAttributes.Add(_attrGroupKey);
			ListOfAttributes.Add(_attrHeight);
			ListOfAttributes.Add(_attrKey);
			ListOfAttributes.Add(_attrLayerGuiPosition);
			ListOfAttributes.Add(_attrLayerTemplate);
			ListOfAttributes.Add(_attrName);
			ListOfAttributes.Add(_attrType);
			ListOfAttributes.Add(_attrWidth);
			ListOfAttributes.Add(_attrIsInEditMode);
		}

		/// <summary>  
		/// Zugriff auf das ClearScreen-Attribut.  
		/// </summary>  
		public XmlAttribBoolean ClearScreen
		{
			get { return _attrClearScreen; }
			set { _attrClearScreen = value; }
		}

		/// <summary>  
		/// Zugriff auf das DisplaySize-Attribut.  
		/// </summary>  
		public XmlAttribFloat DisplaySize
		{
			get { return _attrDisplaySize; }
			set { _attrDisplaySize = value; }
		}

		/// <summary>  
		/// Zugriff auf das GroupKey-Attribut.  
		/// </summary>  
		public XmlAttribString GroupKey
		{
			get { return _attrGroupKey; }
			set { _attrGroupKey = value; }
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
		/// Zugriff auf das LayerGuiPosition-Attribut.  
		/// </summary>  
		public XmlAttribInteger LayerGuiPosition
		{
			get { return _attrLayerGuiPosition; }
			set { _attrLayerGuiPosition = value; }
		}

		/// <summary>  
		/// Zugriff auf das LayerTemplate-Attribut.  
		/// </summary>  
		public XmlAttribString LayerTemplate
		{
			get { return _attrLayerTemplate; }
			set { _attrLayerTemplate = value; }
		}

		/// <summary>  
		/// Zugriff auf das Name-Attribut.  
		/// </summary>  
		public XmlAttribString Name
		{
			get { return _attrName; }
			set { _attrName = value; }
		}

		/// <summary>  
		/// Zugriff auf das Type-Attribut.  
		/// </summary>  
		public XmlAttribLayerType_tEnum Type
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
		/// Zugriff auf das IsInEditMode-Attribut.  
		/// </summary>  
		public XmlAttribBoolean IsInEditMode
		{
			get { return _attrIsInEditMode; }
			set { _attrIsInEditMode = value; }
		}
	}


	/// <summary>   
	/// Der Layertyp kennzeichnet unterschiedliche Layerarten. Hierbei ist die Unterscheidung zwischen TopLayer, OtherLayer(generic Layertyp)  
	/// HiddenLayer(ausgeblendete Layertypen) und dem WithDependency-Layer(Abhängigkeit von anderen Layertypen) unterschieden. 
	/// </summary>   
	public class LayerType : CustomElementBase
	{
		/// <summary>   
		/// Liste der Children-Elemente.      
		/// </summary>   
		protected ChildrenTypeList _listChildrenType;

		/// <summary>
		/// Default Ctor.
		/// </summary>
		/// <remarks>Ist für die automatische De-Serialisierung notwendig.</remarks>
		public LayerType() : base("", "Layer", "", ClassNameEnumeration.LayerType)
		{
			// Each layer always owns exactly one Children list, created as Required with bounds 1
			// to 1.
			_attributeList = new LayerTypeAttributeList(this);

			_listChildrenType = new ChildrenTypeList("", "Children", "", "", XmlElementUsage.Required, this,
					1, 1);

			// The Children list must be registered here to be part of the element's child lists.
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listChildrenType);
		}

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="elementInfos">Die Vorgabeinformationen</param>
		public LayerType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.LayerType)
		{
			_attributeList = new LayerTypeAttributeList(this);

			// Main value with default and usage from the list element info, schema type Layer_t.
			_value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage,
					"Layer_t");

			// Same Children list setup as in the default constructor; keep both in step.
			_listChildrenType = new ChildrenTypeList("", "Children", "", "", XmlElementUsage.Required, this,
					1, 1);

			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listChildrenType);
		}

		/// <summary>
		/// Hinzufügen eines neuen ChildrenType-Elements.
		/// </summary>
		public ChildrenType AddNewChildren()
		{
			// Delegates to the Children list, which adds the new entry to that list.
			return _listChildrenType.AddNewChildren();
		}


		#region Properties

		/// <summary>
		/// Die Liste der ChildrenType-Elemente
		/// </summary>
		public ChildrenTypeList Children
		{
			get { return _listChildrenType; }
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
		public LayerTypeAttributeList Attributes
		{
			// The cast assumes the attribute list is a LayerTypeAttributeList.
			get { return (LayerTypeAttributeList) _attributeList; }
			set { _attributeList = value; }
		}

		#endregion //Properties
	}
}
