/*
 * Defines part of the in-memory model of a ConTouch project document. It contains a root ConTouch
 * element and, for several child elements, a pair of classes: a CustomListBase subclass that holds
 * occurrences of one element, and a CustomElementBase subclass that is the element itself. It also
 * has attribute-list classes for ETSParameter and GroupAddress. Each element constructor creates
 * one typed list per child element, passing itself as parent, and registers those lists in the
 * inherited _alElementList. Each list constructor builds a CustomListElementInfos for the element
 * it holds and registers it with AddElementInfo. An element's AddNew method forwards to its list,
 * which calls the inherited AddNewObject with the registered element name and casts the result to
 * the concrete type.
 */
using XmlLib;

namespace CTEdit.ProjectData
{
  /// <summary>
  /// Root element of the model. It holds one list for each of seven child elements plus a
  /// ConTouchAttributeList. Both constructors create every child list as Required with minOccurs
  /// and maxOccurs of 1, so each child is declared to occur exactly once.
  /// </summary>
  public class ConTouch : CustomElementBase      // CustomElementBase is derived from ElementBase
  {
      #region *** Element and Attribute vars ***

      /// <summary>
      /// Holds the Channels child list. The same object is also placed in _alElementList, so the
      /// field and that entry must keep referring to one instance; reassigning only the field would
      /// split them.
      /// </summary>
      protected ChannelsTypeList                         _listChannelsType;                      // ConTouch-1
      /// <summary>
      /// Holds the EtsDeviceCommunicationObjects child list. The element it holds declares its own
      /// CommunicationObject list as Optional, the only child list in this file not marked
      /// Required.
      /// </summary>
      protected EtsDeviceCommunicationObjectsTypeList    _listEtsDeviceCommunicationObjectsType; // ConTouch-1
      /// <summary>
      /// Holds the Languages child list. Reaching a single language goes through three levels:
      /// Languages, then First, which is a LanguagesType, then its Language list.
      /// </summary>
      protected LanguagesTypeList                        _listLanguagesType;                     // ConTouch-1
      protected LayersTypeList                           _listLayersType;                        // ConTouch-1
      protected ScenesTypeList                           _listScenesType;                        // ConTouch-1
      protected SchedulerDataTypeList                    _listSchedulerDataType;                 // ConTouch-1
      /// <summary>
      /// Holds the ETSParameters2Save child list. Its element holds the ETSParameter list, whose
      /// ETSParameterType entries carry the Name, UseLocalization and Value attributes.
      /// </summary>
      protected ETSParameters2SaveTypeList               _listETSParameters2SaveType;            // ConTouch-1
      #endregion

      #region *** Constructor ***
      /// <summary>
      /// Constructor that is used by the Parser.
      /// </summary>
      public ConTouch()
      : base("", "ConTouch", "", ClassNameEnumeration.ConTouch)
      {
          // The attribute list is created first and receives this element as its parent. The
          // parser constructor never assigns _value, unlike the overload constructor below.
          _attributeList                         = new ConTouchAttributeList(this);
                                                 
          // Each child list gets an empty prefix, namespace and default value, the XML element
          // name, Required usage, this element as parent, and bounds of 1 and 1. The list classes
          // shown below turn these values into the CustomListElementInfos they register.
          _listChannelsType                      = new ChannelsTypeList                         ("", "Channels",                      "", "", XmlElementUsage.Required, this, 1, 1);
          _listEtsDeviceCommunicationObjectsType = new EtsDeviceCommunicationObjectsTypeList    ("", "EtsDeviceCommunicationObjects", "", "", XmlElementUsage.Required, this, 1, 1);
          _listLanguagesType                     = new LanguagesTypeList                        ("", "Languages",                     "", "", XmlElementUsage.Required, this, 1, 1);
          _listLayersType                        = new LayersTypeList                           ("", "Layers",                        "", "", XmlElementUsage.Required, this, 1, 1);
          _listScenesType                        = new ScenesTypeList                           ("", "Scenes",                        "", "", XmlElementUsage.Required, this, 1, 1);
          _listSchedulerDataType                 = new SchedulerDataTypeList                    ("", "SchedulerData",                 "", "", XmlElementUsage.Required, this, 1, 1);
          _listETSParameters2SaveType            = new ETSParameters2SaveTypeList               ("", "ETSParameters2Save",            "", "", XmlElementUsage.Required, this, 1, 1);

          // The capacity of 7 matches the seven Add calls that follow. The Add order fixes the
          // order of the lists in _alElementList, so adding a child element needs a field, a list
          // construction above and an Add here.
          _alElementList = new System.Collections.Generic.List<ListBase>(7);
          _alElementList.Add((ListBase)_listChannelsType);
          _alElementList.Add((ListBase)_listEtsDeviceCommunicationObjectsType);
          _alElementList.Add((ListBase)_listLanguagesType);
          _alElementList.Add((ListBase)_listLayersType);
          _alElementList.Add((ListBase)_listScenesType);
          _alElementList.Add((ListBase)_listSchedulerDataType);
          _alElementList.Add((ListBase)_listETSParameters2SaveType);
      }  // end of constructor

      /// <summary>
      /// Overload constructor that is used for a list. It is called from a ListBase object.
      /// </summary>
      public ConTouch(ListElementInfos elementInfos)
      : base(elementInfos, ClassNameEnumeration.ConTouch)
      {
          // Builds the same structure as the parser constructor and additionally creates a value
          // attribute.
          _attributeList                         = new ConTouchAttributeList(this);
          // The value attribute takes its default value and usage from elementInfos rather than
          // from constants, so its defaults depend on the list that supplied the infos. The
          // type-name argument is empty here.
          _value                                 = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");

          // These lines repeat the parser constructor's list setup exactly. A change in one
          // constructor must be copied to the other, or the two creation paths produce different
          // child structures.
          _listChannelsType                      = new ChannelsTypeList                         ("", "Channels",                      "", "", XmlElementUsage.Required, this, 1, 1);
          _listEtsDeviceCommunicationObjectsType = new EtsDeviceCommunicationObjectsTypeList    ("", "EtsDeviceCommunicationObjects", "", "", XmlElementUsage.Required, this, 1, 1);
          _listLanguagesType                     = new LanguagesTypeList                        ("", "Languages",                     "", "", XmlElementUsage.Required, this, 1, 1);
          _listLayersType                        = new LayersTypeList                           ("", "Layers",                        "", "", XmlElementUsage.Required, this, 1, 1);
          _listScenesType                        = new ScenesTypeList                           ("", "Scenes",                        "", "", XmlElementUsage.Required, this, 1, 1);
          _listSchedulerDataType                 = new SchedulerDataTypeList                    ("", "SchedulerData",                 "", "", XmlElementUsage.Required, this, 1, 1);
          _listETSParameters2SaveType            = new ETSParameters2SaveTypeList               ("", "ETSParameters2Save",            "", "", XmlElementUsage.Required, this, 1, 1);

          // Rebuilds _alElementList in the same order as the parser constructor, so both paths
          // expose the lists identically.
          _alElementList = new System.Collections.Generic.List<ListBase>(7);
          _alElementList.Add((ListBase)_listChannelsType);
          _alElementList.Add((ListBase)_listEtsDeviceCommunicationObjectsType);
          _alElementList.Add((ListBase)_listLanguagesType);
          _alElementList.Add((ListBase)_listLayersType);
          _alElementList.Add((ListBase)_listScenesType);
          _alElementList.Add((ListBase)_listSchedulerDataType);
          _alElementList.Add((ListBase)_listETSParameters2SaveType);
      }  // end of overload constructor

      #endregion

      // Sub-Elements

      #region Methods for Channels

      public ChannelsType AddNewChannels()
      {
          // Each AddNew method on ConTouch only forwards to the matching list field. Calling it
          // here is equivalent to calling it on the list property, for example
          // Channels.AddNewChannels().
          return _listChannelsType.AddNewChannels();
      }
      #endregion

      #region Methods for EtsDeviceCommunicationObjects

      public EtsDeviceCommunicationObjectsType AddNewEtsDeviceCommunicationObjects()
      {
          // Reaches EtsDeviceCommunicationObjectsTypeList.AddNewEtsDeviceCommunicationObjects.
          // That method calls AddNewObject with "EtsDeviceCommunicationObjects", the element name
          // this constructor gave the list.
          return _listEtsDeviceCommunicationObjectsType.AddNewEtsDeviceCommunicationObjects();
      }
      #endregion

      #region Methods for Languages

      public LanguagesType AddNewLanguages()
      {
          // Reaches LanguagesTypeList.AddNewLanguages, which creates the element under the name
          // "Languages" set in the constructor.
          return _listLanguagesType.AddNewLanguages();
      }
      #endregion

      #region Methods for Layers

      public LayersType AddNewLayers()
      {
          return _listLayersType.AddNewLayers();
      }
      #endregion

      #region Methods for Scenes

      public ScenesType AddNewScenes()
      {
          return _listScenesType.AddNewScenes();
      }
      #endregion

      #region Methods for SchedulerData

      public SchedulerDataType AddNewSchedulerData()
      {
          return _listSchedulerDataType.AddNewSchedulerData();
      }
      #endregion

      #region Methods for ETSParameters2Save

      public ETSParameters2SaveType AddNewETSParameters2Save()
      {
          return _listETSParameters2SaveType.AddNewETSParameters2Save();
      }
      #endregion

      #region Properties
      /// <summary>
      /// These properties return the live list objects, not copies, so callers can add and index
      /// through them directly. They have no setters, which keeps the fields in step with
      /// _alElementList.
      /// </summary>
      public ChannelsTypeList Channels                                { get { return _listChannelsType; } }

      public EtsDeviceCommunicationObjectsTypeList EtsDeviceCommunicationObjects { get { return _listEtsDeviceCommunicationObjectsType; } }

      public LanguagesTypeList Languages                              { get { return _listLanguagesType; } }

      public LayersTypeList Layers                                    { get { return _listLayersType; } }

      public ScenesTypeList Scenes                                    { get { return _listScenesType; } }

      public SchedulerDataTypeList SchedulerData                      { get { return _listSchedulerDataType; } }

      public ETSParameters2SaveTypeList ETSParameters2Save            { get { return _listETSParameters2SaveType; } }

      /// <summary>
      /// Casts _value to XmlAttribString. After the parameterless constructor this class has not
      /// assigned _value, so the result is whatever the base class left in that field.
      /// </summary>
      public XmlAttribString Value                                    {  get { return (XmlAttribString)_value; } }

      /// <summary>
      /// The getter casts the inherited _attributeList back to ConTouchAttributeList. The setter
      /// stores the given list as it is, with no check of which element it was created for.
      /// </summary>
      public ConTouchAttributeList Attributes
      {
          get { return (ConTouchAttributeList)_attributeList; }
          set { _attributeList = value; }
      }
      #endregion
  }   // end of class ConTouch
 
  #region *** List for CustomListElementInfos ***
  /// <summary>
  /// This ListElementInfos class stores some additional data from an element
  /// </summary>
  public class CustomListElementInfos : ListElementInfos
  {
      /// <summary>
      /// Class identifier of the element that this info describes, kept alongside the data held by
      /// ListElementInfos.
      /// </summary>
      private ClassNameEnumeration _cneClass;

      /// <summary>
      /// Passes every argument except cneClass unchanged to ListElementInfos. For example,
      /// EtsDeviceCommunicationObjectsTypeList supplies EtsDeviceCommunicationObjectsType,
      /// typeof(EtsDeviceCommunicationObjectsType) and bounds of 1 and 1.
      /// </summary>
      public CustomListElementInfos(ClassNameEnumeration cneClass, string sPrefix, string sElementName, string sNamespaceURI, System.Type sysType, string sDefaultValue, XmlElementUsage useElement, int minOccurs, int maxOccurs)
      : base(sPrefix, sElementName, sNamespaceURI, sysType, sDefaultValue, useElement, minOccurs, maxOccurs)
      {
          _cneClass = cneClass;
      }  // end of constructor
      #region Property
      /// <summary>
      /// Read and write; the setter lets the class identifier be changed after construction.
      /// </summary>
      public ClassNameEnumeration ClassNameEnumeration
      {
          get { return _cneClass; }
          set{ _cneClass = value; }
      }  // end of ClassNameEnumeration
      #endregion
  } // end of class CustomListElementInfos

  #endregion

  #region *** EtsDeviceCommunicationObjectsTypeList ***

  /// <summary>
  /// List of EtsDeviceCommunicationObjects elements for one parent. Its typed members cast the
  /// objects stored by the base list to EtsDeviceCommunicationObjectsType.
  /// </summary>
  public class EtsDeviceCommunicationObjectsTypeList : CustomListBase
  {
      /// <summary>
      /// Describes the single element type this list accepts. It is assigned once in the
      /// constructor and supplies the element name to both creation methods.
      /// </summary>
      private readonly CustomListElementInfos _listElementInfo;

      #region *** Constructors ***
      public EtsDeviceCommunicationObjectsTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
        ElementBase parent, int minOccurs, int maxOccurs)
        : base(parent, minOccurs, maxOccurs)
      {
          // The minOccurs and maxOccurs given to this constructor go only to CustomListBase. The
          // element info is always built with fixed bounds of 1 and 1, whatever the caller passes.
          _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.EtsDeviceCommunicationObjectsType, sPrefix, sElementName, sNamespaceURI, typeof(EtsDeviceCommunicationObjectsType), sDefaultValue, elementUsage, 1, 1);
          // The element info is registered inside the constructor, so it exists before either
          // creation method can run.
          AddElementInfo(_listElementInfo);
      }
      #endregion

      #region *** Properties ***
      /// <summary>
      /// First makes no emptiness check. It indexes position 0 directly, so it is only meaningful
      /// once the list holds at least one element.
      /// </summary>
      public EtsDeviceCommunicationObjectsType First
      {
          get { return (EtsDeviceCommunicationObjectsType)_list[0]; }
      }  // end of First

      /// <summary>
      /// Applies the same unchecked index and cast as First, for any position i.
      /// </summary>
      public EtsDeviceCommunicationObjectsType this[int i]
      {
          get { return (EtsDeviceCommunicationObjectsType)_list[i]; }
      }    // end of Property
      #endregion
      #region *** Methods ***
      /// <summary>
      /// Asks the base for a new object under the stored element name; when ConTouch built this
      /// list, that name is "EtsDeviceCommunicationObjects".
      /// </summary>
      public EtsDeviceCommunicationObjectsType AddNewEtsDeviceCommunicationObjects()
      {
          // The direct cast throws InvalidCastException if the base returns an object of another
          // type. A null result passes through unchanged.
          EtsDeviceCommunicationObjectsType ele = (EtsDeviceCommunicationObjectsType) AddNewObject(_listElementInfo.ElementName);
          return ele;
      }  // end of method
      /// <summary>
      /// Differs from AddNewEtsDeviceCommunicationObjects only in calling NewObject instead of
      /// AddNewObject. The lookup name and the cast are the same.
      /// </summary>
      public EtsDeviceCommunicationObjectsType NewEtsDeviceCommunicationObjects()
      {
          return (EtsDeviceCommunicationObjectsType)NewObject(_listElementInfo.ElementName);
      }  // end of method 
      #endregion
  } // end of class EtsDeviceCommunicationObjectsTypeList


  #endregion

  #region *** EtsDeviceCommunicationObjectsType class ***
  
  /// <summary>
  /// Element whose only child is a CommunicationObject list. It creates no attribute list; only the
  /// overload constructor adds a value attribute.
  /// </summary>
  public class EtsDeviceCommunicationObjectsType : CustomElementBase      // CustomElementBase is derived from ElementBase
  {
      #region *** Element and Attribute vars ***
      protected CommunicationObjectTypeList                   _listCommunicationObjectType;
      #endregion

      #region *** Constructor ***
      /// <summary>
      /// Constructor that is used by the Parser.
      /// </summary>
      public EtsDeviceCommunicationObjectsType()
      : base("", "EtsDeviceCommunicationObjects", "", ClassNameEnumeration.EtsDeviceCommunicationObjectsType)
      {
          // The child list is marked Optional, the only child list in this file that is, but its
          // bounds are still 1 and 1.
          _listCommunicationObjectType = new CommunicationObjectTypeList("", "CommunicationObject", "", "", XmlElementUsage.Optional, this, 1, 1);

          // A single-entry _alElementList that holds the same object as the field.
          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listCommunicationObjectType);
      }  // end of constructor

      /// <summary>
      /// Overload constructor that is used for a list. It is called from a ListBase object.
      /// </summary>
      public EtsDeviceCommunicationObjectsType(ListElementInfos elementInfos)
      : base(elementInfos, ClassNameEnumeration.EtsDeviceCommunicationObjectsType)
      {
          // Seeds the value attribute from the infos the caller supplies, with an empty type name.
          _value                                 = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");

          _listCommunicationObjectType = new CommunicationObjectTypeList("", "CommunicationObject", "", "", XmlElementUsage.Optional, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listCommunicationObjectType);
      }  // end of overload constructor

      #endregion

      // Sub-Elements

      #region Methods for CommunicationObject

      public CommunicationObjectType AddNewCommunicationObject()
      {
          // Forwards to the CommunicationObject list and returns its result unchanged.
          return _listCommunicationObjectType.AddNewCommunicationObject();
      }
      #endregion
      #region Property
      /// <summary>
      /// Returns the live list, so callers reach individual communication objects through it.
      /// </summary>
      public CommunicationObjectTypeList CommunicationObject      { get { return _listCommunicationObjectType; } }
      
      public XmlAttribString Value            {  get { return (XmlAttribString)_value;   } }
      
      #endregion
  }   // end of class EtsDeviceCommunicationObjectsType  

  #endregion
  #region *** ETSParameters2SaveTypeList ***

  /// <summary>
  /// List of ETSParameters2Save elements. It follows the same pattern as the other list classes,
  /// with casts to ETSParameters2SaveType.
  /// </summary>
  public class ETSParameters2SaveTypeList : CustomListBase
  {
      private readonly CustomListElementInfos _listElementInfo;

      #region *** Constructors ***
      public ETSParameters2SaveTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
        ElementBase parent, int minOccurs, int maxOccurs)
        : base(parent, minOccurs, maxOccurs)
      {
          // The element info bounds are fixed at 1 and 1. The list-level bounds passed to the base
          // come from the caller; ConTouch passes 1 and 1.
          _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.ETSParameters2SaveType, sPrefix, sElementName, sNamespaceURI, typeof(ETSParameters2SaveType), sDefaultValue, elementUsage, 1, 1);
          // Registers the infos so that AddNewObject and NewObject can resolve
          // "ETSParameters2Save" later.
          AddElementInfo(_listElementInfo);
      }
      #endregion

      #region *** Properties ***
      public ETSParameters2SaveType First
      {
          // Index 0 is read without a count check, so calling this on an empty list is not guarded
          // here.
          get { return (ETSParameters2SaveType)_list[0]; }
      }  // end of First

      public ETSParameters2SaveType this[int i]
      {
          get { return (ETSParameters2SaveType)_list[i]; }
      }    // end of Property
      #endregion
      #region *** Methods ***
      /// <summary>
      /// When ConTouch built this list, the element name passed to AddNewObject is
      /// "ETSParameters2Save".
      /// </summary>
      public ETSParameters2SaveType AddNewETSParameters2Save()
      {
          ETSParameters2SaveType ele = (ETSParameters2SaveType) AddNewObject(_listElementInfo.ElementName);
          return ele;
      }  // end of method
      /// <summary>
      /// Calls NewObject instead of AddNewObject, using the same name and the same cast as the
      /// method above.
      /// </summary>
      public ETSParameters2SaveType NewETSParameters2Save()
      {
          return (ETSParameters2SaveType)NewObject(_listElementInfo.ElementName);
      }  // end of method 
      #endregion
  } // end of class ETSParameters2SaveTypeList


  #endregion

  #region *** ETSParameters2SaveType class ***
  
  /// <summary>
  /// Container element whose only child is the ETSParameter list.
  /// </summary>
  public class ETSParameters2SaveType : CustomElementBase      // CustomElementBase is derived from ElementBase
  {
      #region *** Element and Attribute vars ***
      protected ETSParameterTypeList                   _listETSParameterType;
      #endregion

      #region *** Constructor ***
      /// <summary>
      /// Constructor that is used by the Parser.
      /// </summary>
      public ETSParameters2SaveType()
      : base("", "ETSParameters2Save", "", ClassNameEnumeration.ETSParameters2SaveType)
      {
          // Passes Required and bounds of 1 and 1 to the list. ETSParameterTypeList, however,
          // builds its element info with a maximum of int.MaxValue rather than 1.
          _listETSParameterType = new ETSParameterTypeList("", "ETSParameter", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listETSParameterType);
      }  // end of constructor

      /// <summary>
      /// Overload constructor that is used for a list. It is called from a ListBase object.
      /// </summary>
      public ETSParameters2SaveType(ListElementInfos elementInfos)
      : base(elementInfos, ClassNameEnumeration.ETSParameters2SaveType)
      {
          // Seeds the value attribute from the caller's infos, with an empty type name.
          _value                                 = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");

          _listETSParameterType = new ETSParameterTypeList("", "ETSParameter", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listETSParameterType);
      }  // end of overload constructor

      #endregion

      // Sub-Elements

      #region Methods for ETSParameter

      public ETSParameterType AddNewETSParameter()
      {
          // Forwards to the ETSParameter list. ETSParameterTypeList.AddNewETSParameter then casts
          // the created object to ETSParameterType.
          return _listETSParameterType.AddNewETSParameter();
      }
      #endregion
      #region Property
      /// <summary>
      /// Returns the live ETSParameter list; First and the indexer on it give access to the
      /// individual parameters.
      /// </summary>
      public ETSParameterTypeList ETSParameter      { get { return _listETSParameterType; } }
      
      public XmlAttribString Value            {  get { return (XmlAttribString)_value;   } }
      
      #endregion
  }   // end of class ETSParameters2SaveType  

  #endregion
  #region *** ETSParameterTypeList ***

  /// <summary>
  /// List of ETSParameter elements, each an ETSParameterType that carries its own attribute list.
  /// </summary>
  public class ETSParameterTypeList : CustomListBase
  {
      private readonly CustomListElementInfos _listElementInfo;

      #region *** Constructors ***
      public ETSParameterTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
        ElementBase parent, int minOccurs, int maxOccurs)
        : base(parent, minOccurs, maxOccurs)
      {
          // The only list in this file whose element info uses int.MaxValue as the maximum instead
          // of 1; the minimum stays 1.
          _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.ETSParameterType, sPrefix, sElementName, sNamespaceURI, typeof(ETSParameterType), sDefaultValue, elementUsage, 1, int.MaxValue);
          AddElementInfo(_listElementInfo);
      }
      #endregion

      #region *** Properties ***
      /// <summary>
      /// Reads position 0 with no count check; the minimum of 1 in the element info is not enforced
      /// by this property.
      /// </summary>
      public ETSParameterType First
      {
          get { return (ETSParameterType)_list[0]; }
      }  // end of First

      public ETSParameterType this[int i]
      {
          get { return (ETSParameterType)_list[i]; }
      }    // end of Property
      #endregion
      #region *** Methods ***
      /// <summary>
      /// Creates the element under the stored name, "ETSParameter" when ETSParameters2SaveType
      /// built the list.
      /// </summary>
      public ETSParameterType AddNewETSParameter()
      {
          ETSParameterType ele = (ETSParameterType) AddNewObject(_listElementInfo.ElementName);
          return ele;
      }  // end of method
      /// <summary>
      /// Calls NewObject instead of AddNewObject, with the same name lookup and cast.
      /// </summary>
      public ETSParameterType NewETSParameter()
      {
          return (ETSParameterType)NewObject(_listElementInfo.ElementName);
      }  // end of method 
      #endregion
  } // end of class ETSParameterTypeList


  #endregion

  #region *** ETSParameterTypeAttributeList ***

  /// <summary>
  /// Attribute set for ETSParameterType. All three attributes are Required: Name and Value are
  /// strings and UseLocalization is a boolean.
  /// </summary>
  public class ETSParameterTypeAttributeList : AttributeList
  {
      #region *** Variables ***
      /// <summary>
      /// These fields are the objects placed in ListOfAttributes by the constructor.
      /// </summary>
      private XmlAttribString _attrName;
      private XmlAttribBoolean _attrUseLocalization;
      private XmlAttribString _attrValue;
      #endregion

      public ETSParameterTypeAttributeList(ElementBase parent)
      : base(parent)
      {
          // Each attribute is bound to parent, the owning element, with an empty default; the last
          // argument is the XML Schema type name.
          _attrName                = new XmlAttribString(parent, "Name", "", XmlElementUsage.Required, "xs:string");
          _attrUseLocalization     = new XmlAttribBoolean(parent, "UseLocalization", "", XmlElementUsage.Required, "xs:boolean");
          _attrValue               = new XmlAttribString(parent, "Value", "", XmlElementUsage.Required, "xs:string");

          // The capacity of 3 matches the three attributes. The list holds the same objects as the
          // fields at the moment of construction.
          ListOfAttributes = new System.Collections.Generic.List<XmlAttribBase>(3);
          ListOfAttributes.Add(_attrName);
          ListOfAttributes.Add(_attrUseLocalization);
          ListOfAttributes.Add(_attrValue);
      }

      #region *** Public Properties ***
      /// <summary>
      /// Each setter replaces only its backing field. The entry added to ListOfAttributes in the
      /// constructor stays the earlier object.
      /// </summary>
      public XmlAttribString Name                     { get { return _attrName; } 
                                                        set { _attrName = value; } }

      public XmlAttribBoolean UseLocalization         { get { return _attrUseLocalization; } 
                                                        set { _attrUseLocalization = value; } }

      public XmlAttribString Value                    { get { return _attrValue; } 
                                                        set { _attrValue = value; } }

      #endregion
  } // end of class ETSParameterTypeAttributeList

  #endregion

  #region *** ETSParameterType class ***
  
  /// <summary>
  /// Element that has an ETSParameterTypeAttributeList and one LocalizedValue child list.
  /// </summary>
  public class ETSParameterType : CustomElementBase      // CustomElementBase is derived from ElementBase
  {
      #region *** Element and Attribute vars ***
      protected LocalizedValueTypeList                   _listLocalizedValueType;
      #endregion

      #region *** Constructor ***
      /// <summary>
      /// Constructor that is used by the Parser.
      /// </summary>
      public ETSParameterType()
      : base("", "ETSParameter", "", ClassNameEnumeration.ETSParameterType)
      {
          // Both constructors create the attribute list before the child list and pass this
          // element as its parent.
          _attributeList = new ETSParameterTypeAttributeList(this);

          // LocalizedValue is Required with bounds of 1 and 1.
          _listLocalizedValueType = new LocalizedValueTypeList("", "LocalizedValue", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listLocalizedValueType);
      }  // end of constructor

      /// <summary>
      /// Overload constructor that is used for a list. It is called from a ListBase object.
      /// </summary>
      public ETSParameterType(ListElementInfos elementInfos)
      : base(elementInfos, ClassNameEnumeration.ETSParameterType)
      {
          _attributeList = new ETSParameterTypeAttributeList(this);
          // Unlike the container elements, whose type-name argument is empty, this value attribute
          // gets the type name "ETSParameter_t".
          _value                                 = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "ETSParameter_t");

          _listLocalizedValueType = new LocalizedValueTypeList("", "LocalizedValue", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listLocalizedValueType);
      }  // end of overload constructor

      #endregion

      // Sub-Elements

      #region Methods for LocalizedValue

      public LocalizedValueType AddNewLocalizedValue()
      {
          // Forwards to the LocalizedValue list and returns its result unchanged.
          return _listLocalizedValueType.AddNewLocalizedValue();
      }
      #endregion
      #region Property
      public LocalizedValueTypeList LocalizedValue      { get { return _listLocalizedValueType; } }
      
      public XmlAttribString Value            {  get { return (XmlAttribString)_value;   } }
      
      /// <summary>
      /// The getter casts the inherited _attributeList back to ETSParameterTypeAttributeList. The
      /// setter stores the replacement without touching the parent link it was built with.
      /// </summary>
      public ETSParameterTypeAttributeList Attributes
      {
          get { return (ETSParameterTypeAttributeList)_attributeList; }
          set { _attributeList = value; }
      }
      #endregion
  }   // end of class ETSParameterType  

  #endregion
  #region *** FunctionValuesTypeList ***

  /// <summary>
  /// List of FunctionValues elements, with casts to FunctionValuesType. It follows the same
  /// structure as the other list classes.
  /// </summary>
  public class FunctionValuesTypeList : CustomListBase
  {
      private readonly CustomListElementInfos _listElementInfo;

      #region *** Constructors ***
      public FunctionValuesTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
        ElementBase parent, int minOccurs, int maxOccurs)
        : base(parent, minOccurs, maxOccurs)
      {
          // The element info uses bounds of 1 and 1 regardless of the list-level bounds given to
          // the base.
          _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.FunctionValuesType, sPrefix, sElementName, sNamespaceURI, typeof(FunctionValuesType), sDefaultValue, elementUsage, 1, 1);
          AddElementInfo(_listElementInfo);
      }
      #endregion

      #region *** Properties ***
      /// <summary>
      /// Unchecked read of position 0; the caller must know the list is not empty.
      /// </summary>
      public FunctionValuesType First
      {
          get { return (FunctionValuesType)_list[0]; }
      }  // end of First

      public FunctionValuesType this[int i]
      {
          get { return (FunctionValuesType)_list[i]; }
      }    // end of Property
      #endregion
      #region *** Methods ***
      /// <summary>
      /// Creates the element under the element name stored in _listElementInfo.
      /// </summary>
      public FunctionValuesType AddNewFunctionValues()
      {
          FunctionValuesType ele = (FunctionValuesType) AddNewObject(_listElementInfo.ElementName);
          return ele;
      }  // end of method
      /// <summary>
      /// Calls NewObject instead of AddNewObject, with the same name lookup and cast.
      /// </summary>
      public FunctionValuesType NewFunctionValues()
      {
          return (FunctionValuesType)NewObject(_listElementInfo.ElementName);
      }  // end of method 
      #endregion
  } // end of class FunctionValuesTypeList


  #endregion

  #region *** FunctionValuesType class ***
  
  /// <summary>
  /// Container element whose only child is the ChannelFunctionValue list.
  /// </summary>
  public class FunctionValuesType : CustomElementBase      // CustomElementBase is derived from ElementBase
  {
      #region *** Element and Attribute vars ***
      protected ChannelFunctionValueTypeList                   _listChannelFunctionValueType;
      #endregion

      #region *** Constructor ***
      /// <summary>
      /// Constructor that is used by the Parser.
      /// </summary>
      public FunctionValuesType()
      : base("", "FunctionValues", "", ClassNameEnumeration.FunctionValuesType)
      {
          // The child list is Required with bounds of 1 and 1.
          _listChannelFunctionValueType = new ChannelFunctionValueTypeList("", "ChannelFunctionValue", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listChannelFunctionValueType);
      }  // end of constructor

      /// <summary>
      /// Overload constructor that is used for a list. It is called from a ListBase object.
      /// </summary>
      public FunctionValuesType(ListElementInfos elementInfos)
      : base(elementInfos, ClassNameEnumeration.FunctionValuesType)
      {
          // Seeds the value attribute from the caller's infos, with an empty type name.
          _value                                 = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");

          _listChannelFunctionValueType = new ChannelFunctionValueTypeList("", "ChannelFunctionValue", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listChannelFunctionValueType);
      }  // end of overload constructor

      #endregion

      // Sub-Elements

      #region Methods for ChannelFunctionValue

      public ChannelFunctionValueType AddNewChannelFunctionValue()
      {
          // Forwards to the ChannelFunctionValue list and returns its result unchanged.
          return _listChannelFunctionValueType.AddNewChannelFunctionValue();
      }
      #endregion
      #region Property
      public ChannelFunctionValueTypeList ChannelFunctionValue      { get { return _listChannelFunctionValueType; } }
      
      public XmlAttribString Value            {  get { return (XmlAttribString)_value;   } }
      
      #endregion
  }   // end of class FunctionValuesType  

  #endregion
  #region *** GroupAddressTypeList ***

  /// <summary>
  /// List of GroupAddress elements, each a GroupAddressType with its own attribute list.
  /// </summary>
  public class GroupAddressTypeList : CustomListBase
  {
      private readonly CustomListElementInfos _listElementInfo;

      #region *** Constructors ***
      public GroupAddressTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
        ElementBase parent, int minOccurs, int maxOccurs)
        : base(parent, minOccurs, maxOccurs)
      {
          // The element info uses bounds of 1 and 1; the minOccurs and maxOccurs arguments reach
          // only CustomListBase.
          _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.GroupAddressType, sPrefix, sElementName, sNamespaceURI, typeof(GroupAddressType), sDefaultValue, elementUsage, 1, 1);
          AddElementInfo(_listElementInfo);
      }
      #endregion

      #region *** Properties ***
      /// <summary>
      /// Reads position 0 without a count check.
      /// </summary>
      public GroupAddressType First
      {
          get { return (GroupAddressType)_list[0]; }
      }  // end of First

      public GroupAddressType this[int i]
      {
          get { return (GroupAddressType)_list[i]; }
      }    // end of Property
      #endregion
      #region *** Methods ***
      /// <summary>
      /// Creates the element under the stored element name and casts the result to
      /// GroupAddressType.
      /// </summary>
      public GroupAddressType AddNewGroupAddress()
      {
          GroupAddressType ele = (GroupAddressType) AddNewObject(_listElementInfo.ElementName);
          return ele;
      }  // end of method
      /// <summary>
      /// Calls NewObject instead of AddNewObject, with the same name lookup and cast.
      /// </summary>
      public GroupAddressType NewGroupAddress()
      {
          return (GroupAddressType)NewObject(_listElementInfo.ElementName);
      }  // end of method 
      #endregion
  } // end of class GroupAddressTypeList


  #endregion

  #region *** GroupAddressTypeAttributeList ***

  /// <summary>
  /// Attribute set for GroupAddressType. Description and Key are optional strings, Name is a
  /// required string and Address is a required short.
  /// </summary>
  public class GroupAddressTypeAttributeList : AttributeList
  {
      #region *** Variables ***
      private XmlAttribString _attrDescription;
      private XmlAttribString _attrKey;
      private XmlAttribString _attrName;
      /// <summary>
      /// Address uses XmlAttribShort with the schema type xs:short, whose value range is -32768 to
      /// 32767.
      /// </summary>
      private XmlAttribShort _attrAddress;
      #endregion

      public GroupAddressTypeAttributeList(ElementBase parent)
      : base(parent)
      {
          _attrDescription         = new XmlAttribString(parent, "Description", "", XmlElementUsage.Optional, "xs:string");
          _attrKey                 = new XmlAttribString(parent, "Key", "", XmlElementUsage.Optional, "xs:string");
          _attrName                = new XmlAttribString(parent, "Name", "", XmlElementUsage.Required, "xs:string");
          _attrAddress             = new XmlAttribShort(parent, "Address", "", XmlElementUsage.Required, "xs:short");

          // The list order is Description, Key, Name, Address, which is the order of the Add calls
          // below, not the order in which the properties are declared.
          ListOfAttributes = new System.Collections.Generic.List<XmlAttribBase>(4);
          ListOfAttributes.Add(_attrDescription);
          ListOfAttributes.Add(_attrKey);
          ListOfAttributes.Add(_attrName);
          ListOfAttributes.Add(_attrAddress);
      }

      #region *** Public Properties ***
      /// <summary>
      /// As with the other attribute lists, each setter swaps only its field and leaves the
      /// constructor's entry in ListOfAttributes in place.
      /// </summary>
      public XmlAttribString Description              { get { return _attrDescription; } 
                                                        set { _attrDescription = value; } }

      public XmlAttribString Key                      { get { return _attrKey; } 
                                                        set { _attrKey = value; } }

      public XmlAttribString Name                     { get { return _attrName; } 
                                                        set { _attrName = value; } }

      /// <summary>
      /// Assigning a new XmlAttribShort here leaves the Address entry in ListOfAttributes as the
      /// object created in the constructor.
      /// </summary>
      public XmlAttribShort Address                   { get { return _attrAddress; } 
                                                        set { _attrAddress = value; } }

      #endregion
  } // end of class GroupAddressTypeAttributeList

  #endregion

  #region *** GroupAddressType class ***
  
  /// <summary>
  /// Element that has a GroupAddressTypeAttributeList and a Required MiddleGroup child list.
  /// </summary>
  public class GroupAddressType : CustomElementBase      // CustomElementBase is derived from ElementBase
  {
      #region *** Element and Attribute vars ***
      protected MiddleGroupTypeList                   _listMiddleGroupType;
      #endregion

      #region *** Constructor ***
      /// <summary>
      /// Constructor that is used by the Parser.
      /// </summary>
      public GroupAddressType()
      : base("", "GroupAddress", "", ClassNameEnumeration.GroupAddressType)
      {
          // The attribute list is created before the child list, in the same order as in
          // ETSParameterType.
          _attributeList = new GroupAddressTypeAttributeList(this);

          // MiddleGroup is Required with bounds of 1 and 1.
          _listMiddleGroupType = new MiddleGroupTypeList("", "MiddleGroup", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listMiddleGroupType);
      }  // end of constructor

      /// <summary>
      /// Overload constructor that is used for a list. It is called from a ListBase object.
      /// </summary>
      public GroupAddressType(ListElementInfos elementInfos)
      : base(elementInfos, ClassNameEnumeration.GroupAddressType)
      {
          _attributeList = new GroupAddressTypeAttributeList(this);
          // The value attribute gets the type name "GroupAddress_t" rather than an empty one.
          _value                                 = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "GroupAddress_t");

          _listMiddleGroupType = new MiddleGroupTypeList("", "MiddleGroup", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listMiddleGroupType);
      }  // end of overload constructor

      #endregion

      // Sub-Elements

      #region Methods for MiddleGroup

      public MiddleGroupType AddNewMiddleGroup()
      {
          // Forwards to the MiddleGroup list and returns its result unchanged.
          return _listMiddleGroupType.AddNewMiddleGroup();
      }
      #endregion
      #region Property
      public MiddleGroupTypeList MiddleGroup      { get { return _listMiddleGroupType; } }
      
      public XmlAttribString Value            {  get { return (XmlAttribString)_value;   } }
      
      /// <summary>
      /// The getter casts the inherited field back to GroupAddressTypeAttributeList; the setter
      /// stores the replacement as given.
      /// </summary>
      public GroupAddressTypeAttributeList Attributes
      {
          get { return (GroupAddressTypeAttributeList)_attributeList; }
          set { _attributeList = value; }
      }
      #endregion
  }   // end of class GroupAddressType  

  #endregion
  #region *** IntervalsTypeList ***

  /// <summary>
  /// List of Intervals elements, with casts to IntervalsType.
  /// </summary>
  public class IntervalsTypeList : CustomListBase
  {
      private readonly CustomListElementInfos _listElementInfo;

      #region *** Constructors ***
      public IntervalsTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
        ElementBase parent, int minOccurs, int maxOccurs)
        : base(parent, minOccurs, maxOccurs)
      {
          // The element info uses fixed bounds of 1 and 1, independent of the list-level bounds.
          _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.IntervalsType, sPrefix, sElementName, sNamespaceURI, typeof(IntervalsType), sDefaultValue, elementUsage, 1, 1);
          AddElementInfo(_listElementInfo);
      }
      #endregion

      #region *** Properties ***
      /// <summary>
      /// Unchecked read of position 0.
      /// </summary>
      public IntervalsType First
      {
          get { return (IntervalsType)_list[0]; }
      }  // end of First

      public IntervalsType this[int i]
      {
          get { return (IntervalsType)_list[i]; }
      }    // end of Property
      #endregion
      #region *** Methods ***
      /// <summary>
      /// Creates the element under the stored element name and casts it to IntervalsType.
      /// </summary>
      public IntervalsType AddNewIntervals()
      {
          IntervalsType ele = (IntervalsType) AddNewObject(_listElementInfo.ElementName);
          return ele;
      }  // end of method
      /// <summary>
      /// Calls NewObject instead of AddNewObject, with the same name lookup and cast.
      /// </summary>
      public IntervalsType NewIntervals()
      {
          return (IntervalsType)NewObject(_listElementInfo.ElementName);
      }  // end of method 
      #endregion
  } // end of class IntervalsTypeList


  #endregion

  #region *** IntervalsType class ***
  
  /// <summary>
  /// Container element whose only child is the SchedulerInterval list.
  /// </summary>
  public class IntervalsType : CustomElementBase      // CustomElementBase is derived from ElementBase
  {
      #region *** Element and Attribute vars ***
      protected SchedulerIntervalTypeList                   _listSchedulerIntervalType;
      #endregion

      #region *** Constructor ***
      /// <summary>
      /// Constructor that is used by the Parser.
      /// </summary>
      public IntervalsType()
      : base("", "Intervals", "", ClassNameEnumeration.IntervalsType)
      {
          // SchedulerInterval is Required with bounds of 1 and 1.
          _listSchedulerIntervalType = new SchedulerIntervalTypeList("", "SchedulerInterval", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listSchedulerIntervalType);
      }  // end of constructor

      /// <summary>
      /// Overload constructor that is used for a list. It is called from a ListBase object.
      /// </summary>
      public IntervalsType(ListElementInfos elementInfos)
      : base(elementInfos, ClassNameEnumeration.IntervalsType)
      {
          // Seeds the value attribute from the caller's infos, with an empty type name.
          _value                                 = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");

          _listSchedulerIntervalType = new SchedulerIntervalTypeList("", "SchedulerInterval", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listSchedulerIntervalType);
      }  // end of overload constructor

      #endregion

      // Sub-Elements

      #region Methods for SchedulerInterval

      public SchedulerIntervalType AddNewSchedulerInterval()
      {
          // Forwards to the SchedulerInterval list and returns its result unchanged.
          return _listSchedulerIntervalType.AddNewSchedulerInterval();
      }
      #endregion
      #region Property
      public SchedulerIntervalTypeList SchedulerInterval      { get { return _listSchedulerIntervalType; } }
      
      public XmlAttribString Value            {  get { return (XmlAttribString)_value;   } }
      
      #endregion
  }   // end of class IntervalsType  

  #endregion
  #region *** LanguagesTypeList ***

  /// <summary>
  /// List of Languages elements; ConTouch creates one under the name "Languages".
  /// </summary>
  public class LanguagesTypeList : CustomListBase
  {
      private readonly CustomListElementInfos _listElementInfo;

      #region *** Constructors ***
      public LanguagesTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
        ElementBase parent, int minOccurs, int maxOccurs)
        : base(parent, minOccurs, maxOccurs)
      {
          // Builds the element info for LanguagesType with bounds of 1 and 1. With ConTouch as
          // caller, the name is "Languages", the default is empty and the usage is Required.
          _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.LanguagesType, sPrefix, sElementName, sNamespaceURI, typeof(LanguagesType), sDefaultValue, elementUsage, 1, 1);
          AddElementInfo(_listElementInfo);
      }
      #endregion

      #region *** Properties ***
      /// <summary>
      /// Reads position 0 with no count check, so it assumes a Languages element has been created
      /// or parsed.
      /// </summary>
      public LanguagesType First
      {
          get { return (LanguagesType)_list[0]; }
      }  // end of First

      public LanguagesType this[int i]
      {
          get { return (LanguagesType)_list[i]; }
      }    // end of Property
      #endregion
      #region *** Methods ***
      /// <summary>
      /// Passes "Languages" to AddNewObject when ConTouch built the list, and casts the result to
      /// LanguagesType.
      /// </summary>
      public LanguagesType AddNewLanguages()
      {
          LanguagesType ele = (LanguagesType) AddNewObject(_listElementInfo.ElementName);
          return ele;
      }  // end of method
      /// <summary>
      /// Calls NewObject instead of AddNewObject, with the same name lookup and cast.
      /// </summary>
      public LanguagesType NewLanguages()
      {
          return (LanguagesType)NewObject(_listElementInfo.ElementName);
      }  // end of method 
      #endregion
  } // end of class LanguagesTypeList


  #endregion

  #region *** LanguagesType class ***
  
  /// <summary>
  /// Container element whose only child is the Language list.
  /// </summary>
  public class LanguagesType : CustomElementBase      // CustomElementBase is derived from ElementBase
  {
      #region *** Element and Attribute vars ***
      protected LanguageTypeList                   _listLanguageType;
      #endregion

      #region *** Constructor ***
      /// <summary>
      /// Constructor that is used by the Parser.
      /// </summary>
      public LanguagesType()
      : base("", "Languages", "", ClassNameEnumeration.LanguagesType)
      {
          // Language is Required with bounds of 1 and 1.
          _listLanguageType = new LanguageTypeList("", "Language", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listLanguageType);
      }  // end of constructor

      /// <summary>
      /// Overload constructor that is used for a list. It is called from a ListBase object.
      /// </summary>
      public LanguagesType(ListElementInfos elementInfos)
      : base(elementInfos, ClassNameEnumeration.LanguagesType)
      {
          // Seeds the value attribute from the caller's infos, with an empty type name.
          _value                                 = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");

          _listLanguageType = new LanguageTypeList("", "Language", "", "", XmlElementUsage.Required, this, 1, 1);

          _alElementList = new System.Collections.Generic.List<ListBase>(1);
          _alElementList.Add((ListBase)_listLanguageType);
      }  // end of overload constructor

      #endregion

      // Sub-Elements

      #region Methods for Language

      public LanguageType AddNewLanguage()
      {
          // Forwards to the Language list and returns its result unchanged.
          return _listLanguageType.AddNewLanguage();
      }
      #endregion
      #region Property
      /// <summary>
      /// Returns the live Language list, the last step on the path from ConTouch to an individual
      /// language.
      /// </summary>
      public LanguageTypeList Language      { get { return _listLanguageType; } }
      
      public XmlAttribString Value            {  get { return (XmlAttribString)_value;   } }
      
      #endregion
  }   // end of class LanguagesType  

  #endregion
}  // end of namespace CTEdit.ProjectData
