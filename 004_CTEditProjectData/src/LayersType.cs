using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using XmlLib;

namespace CTEdit.ProjectData
{
	 /*   Liste der LayersType-Elemente    */
	public class LayersTypeList : CustomListBase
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
		public LayersTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage, ElementBase parent, int minOccurs, int maxOccurs)
				: base(parent, minOccurs, maxOccurs)
		{
			// Bounds 1 to 1: the list holds exactly one Layers container.
			_listElementInfo = new CustomListElementInfos(ClassNameEnumeration.LayersType, sPrefix, sElementName, sNamespaceURI, typeof (LayersType), sDefaultValue, elementUsage, 1, 1);
			AddElementInfo(_listElementInfo);
		}

		/// <summary>   
		/// Das erste Element in der Liste. 
		/// </summary>   
		public LayersType First
		{
			// Throws when the list is empty.
			get { return (LayersType) _list[0]; }
		}

		/// <summary>   
		/// Das i-te Element in der Liste.
		/// </summary>   
		public LayersType this[int i]
		{
			// An index outside 0..Count-1 throws from the underlying list.
			get { return (LayersType) _list[i]; }
		}

		/// <summary>   
		/// Hinzufügen eines neuen LayersType - Elements zur Liste.   
		/// </summary>   
		public LayersType AddNewLayers()
		{
			// The cast relies on typeof(LayersType) being registered for this element name.
			var element = (LayersType) AddNewObject(_listElementInfo.ElementName);
			return element;
		}

		/// <summary>   
		/// Erstellen des neuen LayersType - Elements.   
		/// </summary>   
		public LayersType NewLayers()
		{
			// Creates the element without adding it to the list.
			return (LayersType) NewObject(_listElementInfo.ElementName);
		}

		#endregion //public Properties
	}


	/// <summary>   
	/// Container für die Layer-Elemente der Datenstruktur. 
	/// </summary>   
	public class LayersType : CustomElementBase
	{
		/// <summary>   
		/// Liste der Layer-Elemente.      
		/// </summary>   
		protected LayerTypeList _listLayerType;

		/// <summary>
		/// Default Ctor.
		/// </summary>
		/// <remarks>Ist für die automatische De-Serialisierung notwendig.</remarks>
		public LayersType() : base("", "Layers", "", ClassNameEnumeration.LayersType)
		{
			// The container has no attribute list; its only content is the single Required Layer
			// list, bounded 1 to 1 here.
			_listLayerType = new LayerTypeList("", "Layer", "", "", XmlElementUsage.Required, this,
					1, 1);

			// Registering the Layer list here makes it part of the container's child lists.
			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listLayerType);
		}

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="elementInfos">Die Vorgabeinformationen</param>
		public LayersType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.LayersType)
		{
			// Main value with default and usage from the list element info.
			_value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage,
					"");

			// Same Layer list setup as in the default constructor; keep both in step.
			_listLayerType = new LayerTypeList("", "Layer", "", "", XmlElementUsage.Required, this,
					1, 1);

			_alElementList = new List<ListBase>(1);
			_alElementList.Add(_listLayerType);
		}

		/// <summary>
		/// Hinzufügen eines neuen LayerType-Elements.
		/// </summary>
		public LayerType AddNewLayer()
		{
			// Delegates to the Layer list, which adds the new entry to that list.
			return _listLayerType.AddNewLayer();
		}


		#region Properties

		/// <summary>
		/// Die Liste der LayerType-Elemente
		/// </summary>
		public LayerTypeList Layer
		{
			get { return _listLayerType; }
		}

		/// <summary>
		/// Das Hauptattribut
		/// </summary>
		public XmlAttribString Value
		{
			get { return (XmlAttribString) _value; }
		}

		#endregion //Properties
	}
}
