/*
 * Builds an in-memory tree of XML elements and their attributes for period, reference, scenario,
 * scene and scheduler data. Each XML element kind is paired with a list class that registers how
 * to create it, and most also have an attribute-list class that holds their typed attributes.
 * Element classes create their attribute list first, then their child lists, and put those lists
 * into _alElementList. A SchedulerDataType therefore owns a ScenariosTypeList that creates
 * ScenariosType elements, and each of these owns a SchedulerScenario list. List classes create
 * elements through the base AddNewObject or NewObject calls, keyed by the registered info's
 * element name, and cast the result back to the registered class. Elements built from
 * ListElementInfos also get a "value" attribute from the info's default text and usage.
 */
namespace CTEdit.ProjectData
{
    using System;
    using XmlLib;

    #region PeriodType
    /// <summary>Definition of a long list element, usually an XML element with multiple attributes</summary>
    public class PeriodType : CustomElementBase
    {
        /// <summary>PeriodType constructor</summary>
        public PeriodType() : base("", "Period", "", ClassNameEnumeration.PeriodType)
        {
            // The parameterless constructor passes an empty prefix and namespace with the literal
            // element name "Period". Unlike the constructor below, it does not assign _value.
            _attributeList = new PeriodTypeAttributeList(this);
        }
        /// <summary>PeriodType constructor</summary>
        /// <param name="elementInfos">ListElementInfos</param>
        public PeriodType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.PeriodType)
        {
            // The attribute list receives this element as its parent, in both constructors.
            _attributeList = new PeriodTypeAttributeList(this);
            // The "value" attribute takes its default text and its usage from the info record that
            // the creating list registered. Every Period made from one info therefore starts with
            // the same default. The schema type name argument is empty here.
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
        }

        /// <summary>Value getter</summary>
        public XmlAttribString Value
        {
            // Only the ListElementInfos constructor assigns _value in this class, and what it
            // stores is an XmlAttribString, which this cast expects.
            get { return (XmlAttribString)_value; }
        }
        /// <summary>Attributes setter/getter</summary>
        public PeriodTypeAttributeList Attributes
        {
            // The getter downcasts _attributeList to PeriodTypeAttributeList. The setter only
            // accepts that type, so the cast holds unless other code assigns the field a different
            // AttributeList.
            get { return (PeriodTypeAttributeList)_attributeList; }
            set { _attributeList = value; }
        }
    }
    #endregion

    #region RCEditCoreChannelTypeList
    /// <summary>RCEditCoreChannelTypeList List</summary>
    public class RCEditCoreChannelTypeList : CustomListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly CustomListElementInfos _listElementInfo;

        /// <summary>RCEditCoreChannelTypeList constructor</summary>
        public RCEditCoreChannelTypeList(string sPrefix, string sElementName,
            string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // The info record fixes the element's own bounds at 1 and int.MaxValue whatever
            // minOccurs and maxOccurs are; those two arguments go only to the base list. The
            // record also stores typeof(RCEditCoreChannelType), the class that the casts in the
            // add methods expect back.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.RCEditCoreChannelType, sPrefix, sElementName, sNamespaceURI,
                typeof(RCEditCoreChannelType), sDefaultValue, elementUsage, 1, int.MaxValue);
            // Registering in the constructor lets AddNewRCEditCoreChannel and NewRCEditCoreChannel
            // pass this info's element name to the base straight after construction.
            AddElementInfo(_listElementInfo);
        }

        /// <summary>RCEditCoreChannelType getter</summary>
        public RCEditCoreChannelType First
        {
            // Reads index 0 with no count check, so First is only meaningful once at least one
            // channel has been added or loaded.
            get { return (RCEditCoreChannelType)_list[0]; }
        }
        /// <summary>RCEditCoreChannelType getter</summary>
        /// <param name="i">Index in the List</param>
        public RCEditCoreChannelType this[int i]
        {
            // The index is passed straight to _list with no range check here. The cast matches the
            // single class registered in the constructor.
            get { return (RCEditCoreChannelType)_list[i]; }
        }

        /// <summary>AddNewRCEditCoreChannel</summary>
        /// <returns>New RCEditCoreChannelType element</returns>
        public RCEditCoreChannelType AddNewRCEditCoreChannel()
        {
            // The registered element name is the key handed to AddNewObject. The cast throws
            // InvalidCastException if a non-null object of another class comes back.
            RCEditCoreChannelType addedElement = (RCEditCoreChannelType)AddNewObject(_listElementInfo.ElementName);
            return addedElement;
        }
        /// <summary>AddNewElement</summary>
        /// <returns>New RCEditCoreChannelType element</returns>
        /// <remarks>This function doesn't update the counter of the ListBase</remarks>
        public RCEditCoreChannelType NewRCEditCoreChannel()
        {
            // Uses the same element-name lookup as AddNewRCEditCoreChannel. The two methods differ
            // only in calling NewObject instead of AddNewObject.
            return (RCEditCoreChannelType)NewObject(_listElementInfo.ElementName);
        }
    }
    #endregion

    #region RCEditCoreChannelTypeAttributeList
    /// <summary>
    /// RCEditCoreChannelTypeAttributeList RCEditCoreChannelType_t element attributes list
    /// </summary>
    public class RCEditCoreChannelTypeAttributeList : AttributeList
    {
        /// <summary>Key XmlAttribString attribute</summary>
        private XmlAttribString _attrKey;
        /// <summary>IsActive XmlAttribBoolean attribute</summary>
        private XmlAttribBoolean _attrIsActive;
        /// <summary>Value XmlAttribString attribute</summary>
        private XmlAttribString _attrValue;

        /// <summary>RCEditCoreChannelTypeAttributeList constructor</summary>
        public RCEditCoreChannelTypeAttributeList(ElementBase parent) : base(parent)
        {
            // Each attribute gets the owning element as parent, an empty default, required usage
            // and a schema type name. Key and Value are strings, and IsActive is the only boolean.
            _attrKey = new XmlAttribString(parent, "Key", "", XmlElementUsage.ELEMENT_REQUIRED, "xs:string");
            _attrIsActive = new XmlAttribBoolean(parent, "IsActive", "", XmlElementUsage.ELEMENT_REQUIRED, "xs:boolean");
            _attrValue = new XmlAttribString(parent, "Value", "", XmlElementUsage.ELEMENT_REQUIRED, "xs:string");
            // The capacity of 3 matches the attributes added next. ListOfAttributes holds them in
            // the order Key, IsActive, Value.
            ListOfAttributes = new System.Collections.Generic.List<XmlAttribBase>(3);
            ListOfAttributes.Add(_attrKey);
            ListOfAttributes.Add(_attrIsActive);
            ListOfAttributes.Add(_attrValue);
        }

        /// <summary>Attribute Key accessor</summary>
        public XmlAttribString Key
        {
            // Key, IsActive and Value return the fields created in the constructor unless a setter
            // has replaced them.
            get { return _attrKey; }
            set { _attrKey = value; }
        }
        /// <summary>Attribute IsActive accessor</summary>
        public XmlAttribBoolean IsActive
        {
            get { return _attrIsActive; }
            set { _attrIsActive = value; }
        }
        /// <summary>Attribute Value accessor</summary>
        public XmlAttribString Value
        {
            get { return _attrValue; }
            set { _attrValue = value; }
        }
    }
    #endregion

    #region RCEditCoreChannelType
    /// <summary>RCEditCoreChannelType element class</summary>
    public class RCEditCoreChannelType : CustomElementBase
    {
        /// <summary>Names Names1TypeList</summary>
        protected Names1TypeList _listNames1Type;

        /// <summary>RCEditCoreChannelType constructor</summary>
        public RCEditCoreChannelType() : base("", "RCEditCoreChannel", "", ClassNameEnumeration.RCEditCoreChannelType)
        {
            // Steps in order: attribute list, then the required Names child list with bounds 1 and
            // 1, then _alElementList sized for exactly that one list. The ListElementInfos
            // constructor repeats the same steps.
            _attributeList = new RCEditCoreChannelTypeAttributeList(this);
            // The Names list gets this element as parent, an empty prefix, namespace and default,
            // required usage, and exactly one occurrence.
            _listNames1Type = new Names1TypeList("", "Names", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            // _alElementList holds the element's child lists. Names is reachable through it as
            // well as through the _listNames1Type field.
            _alElementList.Add(_listNames1Type);
        }
        /// <summary>RCEditCoreChannelType constructor</summary>
        /// <param name="elementInfos">ListElementInfos</param>
        public RCEditCoreChannelType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.RCEditCoreChannelType)
        {
            _attributeList = new RCEditCoreChannelTypeAttributeList(this);
            // Here the "value" attribute carries RCEditCoreChannel_t as its schema type name,
            // whereas PeriodType passes an empty one. The default text and usage still come from
            // the info record.
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "RCEditCoreChannel_t");
            _listNames1Type = new Names1TypeList("", "Names", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            _alElementList.Add(_listNames1Type);
        }

        /// <summary>
        /// AddNewNames
        /// </summary>
        public Names1Type AddNewNames()
        {
            // Delegates to the owned Names list, so the new Names1Type is created by that list's
            // AddNewNames rather than by this element.
            return _listNames1Type.AddNewNames();
        }
        /// <summary>Names Names1TypeList getter</summary>
        public Names1TypeList Names
        {
            // Returns the list object, not a Names element; use Names.First or the indexer to
            // reach a Names1Type.
            get { return _listNames1Type; }
        }

        /// <summary>Value getter</summary>
        public XmlAttribString Value
        {
            // Only the ListElementInfos constructor assigns _value in this class, so that is the
            // path where this cast applies to a value set here.
            get { return (XmlAttribString)_value; }
        }
        /// <summary>Attributes setter/getter</summary>
        public RCEditCoreChannelTypeAttributeList Attributes
        {
            // The setter only accepts RCEditCoreChannelTypeAttributeList, so the getter's downcast
            // holds unless _attributeList is set elsewhere to another type.
            get { return (RCEditCoreChannelTypeAttributeList)_attributeList; }
            set { _attributeList = value; }
        }
    }
    #endregion

    #region ReferenceChoiceTypeList
    /// <summary>ReferenceChoiceTypeList class</summary>
    public class ReferenceChoiceTypeList : ListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly ListElementInfos _listScenarioNameTypeInfo;
        /// <summary>ListElementInfos object</summary>
        private readonly ListElementInfos _listChannel1TypeInfo;

        /// <summary>ReferenceChoiceTypeList constructor</summary>
        public ReferenceChoiceTypeList(string sPrefix, string sNamespaceURI,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // Both alternatives share the prefix, namespace, empty default, required usage and the
            // caller's minOccurs and maxOccurs. Only the element name and class differ:
            // ScenarioName maps to ScenarioNameType.
            _listScenarioNameTypeInfo = new ListElementInfos(sPrefix, "ScenarioName", sNamespaceURI,
                typeof(ScenarioNameType), "", XmlElementUsage.ELEMENT_REQUIRED, minOccurs, maxOccurs);

            // The Channel alternative maps to Channel1Type and carries the same occurrence bounds
            // as ScenarioName. Both infos therefore get 1 and 1 when ReferenceType builds this
            // list.
            _listChannel1TypeInfo = new ListElementInfos(sPrefix, "Channel", sNamespaceURI,
                typeof(Channel1Type), "", XmlElementUsage.ELEMENT_REQUIRED, minOccurs, maxOccurs);

            // Registering both infos in one ListBase lets this single list hold either kind.
            // ScenarioName is registered before Channel.
            AddElementInfo(_listScenarioNameTypeInfo);
            AddElementInfo(_listChannel1TypeInfo);
        }

        /// <summary>CustomElementBase getter</summary>
        public CustomElementBase this[int i]
        {
            // Items can be ScenarioNameType or Channel1Type, so the indexer returns their common
            // base CustomElementBase. A caller must check the runtime type before casting to
            // either concrete class.
            get { return (CustomElementBase)_list[i]; }
        }

        /// <summary>AddNewScenarioName</summary>
        /// <returns>New ScenarioNameType element</returns>
        public ScenarioNameType AddNewScenarioName()
        {
            // Passes the ScenarioName info's element name, which is what separates this call from
            // AddNewChannel on the same base list.
            return (ScenarioNameType)AddNewObject(_listScenarioNameTypeInfo.ElementName);
        }
        /// <summary>
        /// Creates the Channel alternative; the cast to Channel1Type matches the class registered
        /// for the Channel info.
        /// </summary>
        public Channel1Type AddNewChannel()
        {
            // Passes the Channel info's element name to AddNewObject. It differs from
            // AddNewScenarioName only in that name and the cast.
            return (Channel1Type)AddNewObject(_listChannel1TypeInfo.ElementName);
        }
    }
    #endregion

    #region ReferenceTypeList
    /// <summary>ReferenceTypeList List</summary>
    public class ReferenceTypeList : CustomListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly CustomListElementInfos _listElementInfo;

        /// <summary>ReferenceTypeList constructor</summary>
        public ReferenceTypeList(string sPrefix, string sElementName,
            string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // Unlike RCEditCoreChannelTypeList, this info bounds the element to exactly one
            // occurrence (1, 1), whatever minOccurs and maxOccurs are passed to the base list.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.ReferenceType, sPrefix, sElementName, sNamespaceURI,
                typeof(ReferenceType), sDefaultValue, elementUsage, 1, 1);
            AddElementInfo(_listElementInfo);
        }

        /// <summary>ReferenceType getter</summary>
        public ReferenceType First
        {
            // Reads index 0 with no count check, so a Reference must exist before First is used.
            get { return (ReferenceType)_list[0]; }
        }
        /// <summary>ReferenceType getter</summary>
        /// <param name="i">Index in the List</param>
        public ReferenceType this[int i]
        {
            // No range check here; the index goes straight to _list.
            get { return (ReferenceType)_list[i]; }
        }

        /// <summary>AddNewReference</summary>
        /// <returns>New ReferenceType element</returns>
        public ReferenceType AddNewReference()
        {
            // Looks up the creation info by its element name. The cast expects the ReferenceType
            // registered in the constructor.
            ReferenceType addedElement = (ReferenceType)AddNewObject(_listElementInfo.ElementName);
            return addedElement;
        }
        /// <summary>AddNewElement</summary>
        /// <returns>New ReferenceType element</returns>
        /// <remarks>This function doesn't update the counter of the ListBase</remarks>
        public ReferenceType NewReference()
        {
            // Same lookup as AddNewReference, but through NewObject instead of AddNewObject.
            return (ReferenceType)NewObject(_listElementInfo.ElementName);
        }
    }
    #endregion

    #region ReferenceType
    /// <summary>ReferenceType element class</summary>
    public class ReferenceType : CustomElementBase
    {
        /// <summary>Choice ReferenceChoiceTypeList</summary>
        private readonly ReferenceChoiceTypeList _listReferenceChoiceType;

        /// <summary>ReferenceType constructor</summary>
        public ReferenceType() : base("", "Reference", "", ClassNameEnumeration.ReferenceType)
        {
            // ReferenceType has no attribute list. Its only child list is the choice list, built
            // with empty prefix and namespace and bounds 1 and 1, which also become the bounds of
            // both alternative infos.
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            _listReferenceChoiceType = new ReferenceChoiceTypeList("", "", this, 1, 1);
            // The choice list becomes the single entry of _alElementList. Which alternative it
            // holds depends on whether Choice.AddNewScenarioName or Choice.AddNewChannel is
            // called.
            _alElementList.Add(_listReferenceChoiceType);
        }
        /// <summary>ReferenceType constructor</summary>
        /// <param name="elementInfos">ListElementInfos</param>
        public ReferenceType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.ReferenceType)
        {
            // Only this constructor assigns _value, using the info's default and usage and an
            // empty schema type name.
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            _listReferenceChoiceType = new ReferenceChoiceTypeList("", "", this, 1, 1);
            _alElementList.Add(_listReferenceChoiceType);
        }

        /// <summary>Choice ReferenceChoiceTypeList getter</summary>
        public ReferenceChoiceTypeList Choice
        {
            // Returns the choice list. Add a child through its AddNew methods and read it back
            // through its CustomElementBase indexer.
            get { return _listReferenceChoiceType; }
        }

        /// <summary>Value getter</summary>
        public XmlAttribString Value
        {
            // The cast expects the XmlAttribString stored by the ListElementInfos constructor.
            get { return (XmlAttribString)_value; }
        }
    }
    #endregion

    #region ScenarioNameTypeList
    /// <summary>ScenarioNameTypeList List</summary>
    public class ScenarioNameTypeList : CustomListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly CustomListElementInfos _listElementInfo;

        /// <summary>ScenarioNameTypeList constructor</summary>
        public ScenarioNameTypeList(string sPrefix, string sElementName,
            string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // The info bounds a ScenarioName to exactly one occurrence (1, 1), independent of the
            // base-list bounds passed in.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.ScenarioNameType, sPrefix, sElementName, sNamespaceURI,
                typeof(ScenarioNameType), sDefaultValue, elementUsage, 1, 1);
            AddElementInfo(_listElementInfo);
        }

        /// <summary>ScenarioNameType getter</summary>
        public ScenarioNameType First
        {
            // Reads index 0 without checking the count, so a ScenarioName must already exist.
            get { return (ScenarioNameType)_list[0]; }
        }
        /// <summary>ScenarioNameType getter</summary>
        /// <param name="i">Index in the List</param>
        public ScenarioNameType this[int i]
        {
            // The index is not range-checked here.
            get { return (ScenarioNameType)_list[i]; }
        }

        /// <summary>AddNewScenarioName</summary>
        /// <returns>New ScenarioNameType element</returns>
        public ScenarioNameType AddNewScenarioName()
        {
            // Creates through AddNewObject using the registered element name, then casts to
            // ScenarioNameType.
            ScenarioNameType addedElement = (ScenarioNameType)AddNewObject(_listElementInfo.ElementName);
            return addedElement;
        }
        /// <summary>AddNewElement</summary>
        /// <returns>New ScenarioNameType element</returns>
        /// <remarks>This function doesn't update the counter of the ListBase</remarks>
        public ScenarioNameType NewScenarioName()
        {
            // Same lookup as AddNewScenarioName, but through NewObject.
            return (ScenarioNameType)NewObject(_listElementInfo.ElementName);
        }
    }
    #endregion

    #region ScenarioNameTypeAttributeList
    /// <summary>
    /// ScenarioNameTypeAttributeList ScenarioName_t element attributes list
    /// </summary>
    public class ScenarioNameTypeAttributeList : AttributeList
    {
        /// <summary>Name XmlAttribString attribute</summary>
        private XmlAttribString _attrName;

        /// <summary>ScenarioNameTypeAttributeList constructor</summary>
        public ScenarioNameTypeAttributeList(ElementBase parent) : base(parent)
        {
            // Name is created with an empty schema type name, whereas Scene1TypeAttributeList
            // declares its Name attribute as xs:string.
            _attrName = new XmlAttribString(parent, "Name", "", XmlElementUsage.ELEMENT_REQUIRED, "");
            // Capacity 1 matches the single Name attribute added next.
            ListOfAttributes = new System.Collections.Generic.List<XmlAttribBase>(1);
            ListOfAttributes.Add(_attrName);
        }

        /// <summary>Attribute Name accessor</summary>
        public XmlAttribString Name
        {
            get { return _attrName; }
            set { _attrName = value; }
        }
    }
    #endregion

    #region ScenarioNameType
    /// <summary>ScenarioNameType element class</summary>
    public class ScenarioNameType : CustomElementBase
    {
        /// <summary>ScenarioNameType constructor</summary>
        public ScenarioNameType() : base("", "ScenarioName", "", ClassNameEnumeration.ScenarioNameType)
        {
            // ScenarioNameType has no child lists. Its content is the Name attribute plus, when
            // built from ListElementInfos, the "value" attribute.
            _attributeList = new ScenarioNameTypeAttributeList(this);
        }
        /// <summary>ScenarioNameType constructor</summary>
        /// <param name="elementInfos">ListElementInfos</param>
        public ScenarioNameType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.ScenarioNameType)
        {
            _attributeList = new ScenarioNameTypeAttributeList(this);
            // The attribute list is created before _value; both receive this element as parent.
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
        }

        /// <summary>Value getter</summary>
        public XmlAttribString Value
        {
            // Only the ListElementInfos constructor stores the XmlAttribString this getter casts
            // to.
            get { return (XmlAttribString)_value; }
        }
        /// <summary>Attributes setter/getter</summary>
        public ScenarioNameTypeAttributeList Attributes
        {
            // The setter's parameter type keeps the getter's downcast valid unless _attributeList
            // is replaced elsewhere.
            get { return (ScenarioNameTypeAttributeList)_attributeList; }
            set { _attributeList = value; }
        }
    }
    #endregion

    #region ScenariosTypeList
    /// <summary>ScenariosTypeList List</summary>
    public class ScenariosTypeList : CustomListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly CustomListElementInfos _listElementInfo;

        /// <summary>ScenariosTypeList constructor</summary>
        public ScenariosTypeList(string sPrefix, string sElementName,
            string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // The element info allows up to int.MaxValue Scenarios per info record.
            // SchedulerDataType, however, builds this list with base bounds 1 and 1.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.ScenariosType, sPrefix, sElementName, sNamespaceURI,
                typeof(ScenariosType), sDefaultValue, elementUsage, 1, int.MaxValue);
            AddElementInfo(_listElementInfo);
        }

        /// <summary>ScenariosType getter</summary>
        public ScenariosType First
        {
            // Reads index 0 without a count check.
            get { return (ScenariosType)_list[0]; }
        }
        /// <summary>ScenariosType getter</summary>
        /// <param name="i">Index in the List</param>
        public ScenariosType this[int i]
        {
            // The index goes straight to _list.
            get { return (ScenariosType)_list[i]; }
        }

        /// <summary>AddNewScenarios</summary>
        /// <returns>New ScenariosType element</returns>
        public ScenariosType AddNewScenarios()
        {
            // The registered element name selects what AddNewObject creates; the result is cast to
            // ScenariosType.
            ScenariosType addedElement = (ScenariosType)AddNewObject(_listElementInfo.ElementName);
            return addedElement;
        }
        /// <summary>AddNewElement</summary>
        /// <returns>New ScenariosType element</returns>
        /// <remarks>This function doesn't update the counter of the ListBase</remarks>
        public ScenariosType NewScenarios()
        {
            // Same lookup as AddNewScenarios, but through NewObject.
            return (ScenariosType)NewObject(_listElementInfo.ElementName);
        }
    }
    #endregion

    #region ScenariosType
    /// <summary>ScenariosType element class</summary>
    public class ScenariosType : CustomElementBase
    {
        /// <summary>SchedulerScenario SchedulerScenarioTypeList</summary>
        protected SchedulerScenarioTypeList _listSchedulerScenarioType;

        /// <summary>ScenariosType constructor</summary>
        public ScenariosType() : base("", "Scenarios", "", ClassNameEnumeration.ScenariosType)
        {
            // ScenariosType owns no attribute list. Its only child is the required
            // SchedulerScenario list with base bounds 1 and 1, created before _alElementList so it
            // can be added to it.
            _listSchedulerScenarioType = new SchedulerScenarioTypeList("", "SchedulerScenario", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            _alElementList.Add(_listSchedulerScenarioType);
        }
        /// <summary>ScenariosType constructor</summary>
        /// <param name="elementInfos">ListElementInfos</param>
        public ScenariosType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.ScenariosType)
        {
            // Only this constructor creates "value", with an empty schema type name. It then
            // builds the same child list as the parameterless constructor.
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
            _listSchedulerScenarioType = new SchedulerScenarioTypeList("", "SchedulerScenario", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            _alElementList.Add(_listSchedulerScenarioType);
        }

        /// <summary>
        /// AddNewSchedulerScenario
        /// </summary>
        public SchedulerScenarioType AddNewSchedulerScenario()
        {
            // Delegates to the owned SchedulerScenarioTypeList, so that list creates the new
            // SchedulerScenarioType.
            return _listSchedulerScenarioType.AddNewSchedulerScenario();
        }
        /// <summary>SchedulerScenario SchedulerScenarioTypeList getter</summary>
        public SchedulerScenarioTypeList SchedulerScenario
        {
            // Returns the list object itself rather than a scenario.
            get { return _listSchedulerScenarioType; }
        }

        /// <summary>Value getter</summary>
        public XmlAttribString Value
        {
            get { return (XmlAttribString)_value; }
        }
    }
    #endregion

    #region Scene1TypeList
    /// <summary>Scene1TypeList List</summary>
    public class Scene1TypeList : CustomListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly CustomListElementInfos _listElementInfo;

        /// <summary>Scene1TypeList constructor</summary>
        public Scene1TypeList(string sPrefix, string sElementName,
            string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // The info bounds a Scene1Type to exactly one occurrence (1, 1), while the base-list
            // bounds come from the caller.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.Scene1Type, sPrefix, sElementName, sNamespaceURI,
                typeof(Scene1Type), sDefaultValue, elementUsage, 1, 1);
            AddElementInfo(_listElementInfo);
        }

        /// <summary>Scene1Type getter</summary>
        public Scene1Type First
        {
            // Reads index 0 with no count check, so a Scene must be present first.
            get { return (Scene1Type)_list[0]; }
        }
        /// <summary>Scene1Type getter</summary>
        /// <param name="i">Index in the List</param>
        public Scene1Type this[int i]
        {
            // The index is not checked here.
            get { return (Scene1Type)_list[i]; }
        }

        /// <summary>AddNewScene</summary>
        /// <returns>New Scene1Type element</returns>
        public Scene1Type AddNewScene()
        {
            // Passes the registered element name to AddNewObject and casts the result to
            // Scene1Type.
            Scene1Type addedElement = (Scene1Type)AddNewObject(_listElementInfo.ElementName);
            return addedElement;
        }
        /// <summary>AddNewElement</summary>
        /// <returns>New Scene1Type element</returns>
        /// <remarks>This function doesn't update the counter of the ListBase</remarks>
        public Scene1Type NewScene()
        {
            // Same lookup as AddNewScene, but through NewObject.
            return (Scene1Type)NewObject(_listElementInfo.ElementName);
        }
    }
    #endregion

    #region Scene1TypeAttributeList
    /// <summary>
    /// Scene1TypeAttributeList Scene element attributes list
    /// </summary>
    public class Scene1TypeAttributeList : AttributeList
    {
        /// <summary>Name XmlAttribString attribute</summary>
        private XmlAttribString _attrName;

        /// <summary>Scene1TypeAttributeList constructor</summary>
        public Scene1TypeAttributeList(ElementBase parent) : base(parent)
        {
            // The Name attribute is required, has an empty default and is typed xs:string.
            _attrName = new XmlAttribString(parent, "Name", "", XmlElementUsage.ELEMENT_REQUIRED, "xs:string");
            ListOfAttributes = new System.Collections.Generic.List<XmlAttribBase>(1);
            ListOfAttributes.Add(_attrName);
        }

        /// <summary>Attribute Name accessor</summary>
        public XmlAttribString Name
        {
            get { return _attrName; }
            set { _attrName = value; }
        }
    }
    #endregion

    #region Scene1Type
    /// <summary>Scene1Type element class</summary>
    public class Scene1Type : CustomElementBase
    {
        /// <summary>Scene1Type constructor</summary>
        public Scene1Type() : base("", "Scene", "", ClassNameEnumeration.Scene1Type)
        {
            // Scene1Type uses the element name "Scene", as SceneType does, but has only a Name
            // attribute and no child lists. The two are told apart by their ClassNameEnumeration
            // tag and by the list that creates them.
            _attributeList = new Scene1TypeAttributeList(this);
        }
        /// <summary>Scene1Type constructor</summary>
        /// <param name="elementInfos">ListElementInfos</param>
        public Scene1Type(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.Scene1Type)
        {
            // In this constructor the attribute list is built before _value, and both take this
            // element as parent.
            _attributeList = new Scene1TypeAttributeList(this);
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
        }

        /// <summary>Value getter</summary>
        public XmlAttribString Value
        {
            // Only the ListElementInfos constructor assigns the XmlAttribString this getter casts
            // to.
            get { return (XmlAttribString)_value; }
        }
        /// <summary>Attributes setter/getter</summary>
        public Scene1TypeAttributeList Attributes
        {
            // The setter's parameter type keeps this downcast valid unless _attributeList is
            // replaced elsewhere.
            get { return (Scene1TypeAttributeList)_attributeList; }
            set { _attributeList = value; }
        }
    }
    #endregion

    #region ScenesTypeList
    /// <summary>ScenesTypeList List</summary>
    public class ScenesTypeList : CustomListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly CustomListElementInfos _listElementInfo;

        /// <summary>ScenesTypeList constructor</summary>
        public ScenesTypeList(string sPrefix, string sElementName,
            string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // The info bounds ScenesType to exactly one occurrence (1, 1).
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.ScenesType, sPrefix, sElementName, sNamespaceURI,
                typeof(ScenesType), sDefaultValue, elementUsage, 1, 1);
            AddElementInfo(_listElementInfo);
        }

        /// <summary>ScenesType getter</summary>
        public ScenesType First
        {
            // Reads index 0 without checking the count.
            get { return (ScenesType)_list[0]; }
        }
        /// <summary>ScenesType getter</summary>
        /// <param name="i">Index in the List</param>
        public ScenesType this[int i]
        {
            // No range check on the index here.
            get { return (ScenesType)_list[i]; }
        }

        /// <summary>AddNewScenes</summary>
        /// <returns>New ScenesType element</returns>
        public ScenesType AddNewScenes()
        {
            // Creates through AddNewObject by element name, then casts to ScenesType.
            ScenesType addedElement = (ScenesType)AddNewObject(_listElementInfo.ElementName);
            return addedElement;
        }
        /// <summary>AddNewElement</summary>
        /// <returns>New ScenesType element</returns>
        /// <remarks>This function doesn't update the counter of the ListBase</remarks>
        public ScenesType NewScenes()
        {
            // Same lookup as AddNewScenes, but through NewObject.
            return (ScenesType)NewObject(_listElementInfo.ElementName);
        }
    }
    #endregion

    #region ScenesType
    /// <summary>ScenesType element class</summary>
    public class ScenesType : CustomElementBase
    {
        /// <summary>Scene SceneTypeList</summary>
        protected SceneTypeList _listSceneType;

        /// <summary>ScenesType constructor</summary>
        public ScenesType() : base("", "Scenes", "", ClassNameEnumeration.ScenesType)
        {
            // ScenesType holds one required SceneTypeList, named "Scene", with base bounds 1 and
            // 1. That list's info allows up to int.MaxValue SceneType entries, so all scenes sit
            // in this single list.
            _listSceneType = new SceneTypeList("", "Scene", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            _alElementList.Add(_listSceneType);
        }
        /// <summary>ScenesType constructor</summary>
        /// <param name="elementInfos">ListElementInfos</param>
        public ScenesType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.ScenesType)
        {
            // Only this constructor creates "value", with an empty schema type name, before
            // building the same Scene list as the parameterless constructor.
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
            _listSceneType = new SceneTypeList("", "Scene", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            _alElementList.Add(_listSceneType);
        }

        /// <summary>
        /// AddNewScene
        /// </summary>
        public SceneType AddNewScene()
        {
            // Delegates to SceneTypeList.AddNewScene, so each call adds one more SceneType to the
            // shared Scene list.
            return _listSceneType.AddNewScene();
        }
        /// <summary>Scene SceneTypeList getter</summary>
        public SceneTypeList Scene
        {
            // Returns the list; use First or the indexer to reach individual SceneType elements.
            get { return _listSceneType; }
        }

        /// <summary>Value getter</summary>
        public XmlAttribString Value
        {
            get { return (XmlAttribString)_value; }
        }
    }
    #endregion

    #region SceneTypeList
    /// <summary>SceneTypeList List</summary>
    public class SceneTypeList : CustomListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly CustomListElementInfos _listElementInfo;

        /// <summary>SceneTypeList constructor</summary>
        public SceneTypeList(string sPrefix, string sElementName,
            string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // Unlike Scene1TypeList, the info's upper bound is int.MaxValue, so one ScenesType can
            // collect many Scene entries.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.SceneType, sPrefix, sElementName, sNamespaceURI,
                typeof(SceneType), sDefaultValue, elementUsage, 1, int.MaxValue);
            AddElementInfo(_listElementInfo);
        }

        /// <summary>SceneType getter</summary>
        public SceneType First
        {
            // Reads index 0 with no count check.
            get { return (SceneType)_list[0]; }
        }
        /// <summary>SceneType getter</summary>
        /// <param name="i">Index in the List</param>
        public SceneType this[int i]
        {
            // The index is passed straight to _list.
            get { return (SceneType)_list[i]; }
        }

        /// <summary>AddNewScene</summary>
        /// <returns>New SceneType element</returns>
        public SceneType AddNewScene()
        {
            // AddNewObject is keyed by the registered element name "Scene" when ScenesType built
            // the list; the result is cast to SceneType.
            SceneType addedElement = (SceneType)AddNewObject(_listElementInfo.ElementName);
            return addedElement;
        }
        /// <summary>AddNewElement</summary>
        /// <returns>New SceneType element</returns>
        /// <remarks>This function doesn't update the counter of the ListBase</remarks>
        public SceneType NewScene()
        {
            // Same lookup as AddNewScene, but through NewObject.
            return (SceneType)NewObject(_listElementInfo.ElementName);
        }
    }
    #endregion

    #region SceneTypeAttributeList
    /// <summary>
    /// SceneTypeAttributeList Scene_t element attributes list
    /// </summary>
    public class SceneTypeAttributeList : AttributeList
    {
        /// <summary>Key XmlAttribString attribute</summary>
        private XmlAttribString _attrKey;

        /// <summary>SceneTypeAttributeList constructor</summary>
        public SceneTypeAttributeList(ElementBase parent) : base(parent)
        {
            // Key is the only attribute of SceneType: a required xs:string with an empty default.
            _attrKey = new XmlAttribString(parent, "Key", "", XmlElementUsage.ELEMENT_REQUIRED, "xs:string");
            ListOfAttributes = new System.Collections.Generic.List<XmlAttribBase>(1);
            ListOfAttributes.Add(_attrKey);
        }

        /// <summary>Attribute Key accessor</summary>
        public XmlAttribString Key
        {
            get { return _attrKey; }
            set { _attrKey = value; }
        }
    }
    #endregion

    #region SceneType
    /// <summary>SceneType element class</summary>
    public class SceneType : CustomElementBase
    {
        /// <summary>Names Names2TypeList</summary>
        protected Names2TypeList _listNames2Type;
        /// <summary>Channels Channels2TypeList</summary>
        protected Channels2TypeList _listChannels2Type;

        /// <summary>SceneType constructor</summary>
        public SceneType() : base("", "Scene", "", ClassNameEnumeration.SceneType)
        {
            // Steps in order: attribute list, Names list, Channels list, then _alElementList with
            // capacity 2. Names is added before Channels, and both constructors keep that order.
            _attributeList = new SceneTypeAttributeList(this);
            // Names and Channels are each required, with bounds 1 and 1, and take this element as
            // parent.
            _listNames2Type = new Names2TypeList("", "Names", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _listChannels2Type = new Channels2TypeList("", "Channels", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(2);
            _alElementList.Add(_listNames2Type);
            _alElementList.Add(_listChannels2Type);
        }
        /// <summary>SceneType constructor</summary>
        /// <param name="elementInfos">ListElementInfos</param>
        public SceneType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.SceneType)
        {
            _attributeList = new SceneTypeAttributeList(this);
            // The "value" attribute is typed Scene_t here, like RCEditCoreChannelType's
            // RCEditCoreChannel_t; its default and usage come from the info.
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "Scene_t");
            _listNames2Type = new Names2TypeList("", "Names", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _listChannels2Type = new Channels2TypeList("", "Channels", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(2);
            _alElementList.Add(_listNames2Type);
            _alElementList.Add(_listChannels2Type);
        }

        /// <summary>
        /// AddNewNames
        /// </summary>
        public Names2Type AddNewNames()
        {
            // Delegates to Names2TypeList.AddNewNames; the new element belongs to that list.
            return _listNames2Type.AddNewNames();
        }
        /// <summary>
        /// AddNewChannels
        /// </summary>
        public Channels2Type AddNewChannels()
        {
            // Delegates to Channels2TypeList.AddNewChannels, mirroring AddNewNames for the second
            // child list.
            return _listChannels2Type.AddNewChannels();
        }
        /// <summary>Names Names2TypeList getter</summary>
        public Names2TypeList Names
        {
            // Names and Channels return the list objects, not their first elements.
            get { return _listNames2Type; }
        }
        /// <summary>Channels Channels2TypeList getter</summary>
        public Channels2TypeList Channels
        {
            get { return _listChannels2Type; }
        }

        /// <summary>Value getter</summary>
        public XmlAttribString Value
        {
            // Only the ListElementInfos constructor assigns the XmlAttribString cast here.
            get { return (XmlAttribString)_value; }
        }
        /// <summary>Attributes setter/getter</summary>
        public SceneTypeAttributeList Attributes
        {
            // The setter accepts only SceneTypeAttributeList, keeping this downcast valid unless
            // the field is replaced elsewhere.
            get { return (SceneTypeAttributeList)_attributeList; }
            set { _attributeList = value; }
        }
    }
    #endregion

    #region SchedulerDataTypeList
    /// <summary>SchedulerDataTypeList List</summary>
    public class SchedulerDataTypeList : CustomListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly CustomListElementInfos _listElementInfo;

        /// <summary>SchedulerDataTypeList constructor</summary>
        public SchedulerDataTypeList(string sPrefix, string sElementName,
            string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // The info bounds SchedulerDataType to exactly one occurrence (1, 1).
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.SchedulerDataType, sPrefix, sElementName, sNamespaceURI,
                typeof(SchedulerDataType), sDefaultValue, elementUsage, 1, 1);
            AddElementInfo(_listElementInfo);
        }

        /// <summary>SchedulerDataType getter</summary>
        public SchedulerDataType First
        {
            // Reads index 0 with no count check.
            get { return (SchedulerDataType)_list[0]; }
        }
        /// <summary>SchedulerDataType getter</summary>
        /// <param name="i">Index in the List</param>
        public SchedulerDataType this[int i]
        {
            // No range check on the index here.
            get { return (SchedulerDataType)_list[i]; }
        }

        /// <summary>AddNewSchedulerData</summary>
        /// <returns>New SchedulerDataType element</returns>
        public SchedulerDataType AddNewSchedulerData()
        {
            // Creates by element name through AddNewObject and casts to SchedulerDataType.
            SchedulerDataType addedElement = (SchedulerDataType)AddNewObject(_listElementInfo.ElementName);
            return addedElement;
        }
        /// <summary>AddNewElement</summary>
        /// <returns>New SchedulerDataType element</returns>
        /// <remarks>This function doesn't update the counter of the ListBase</remarks>
        public SchedulerDataType NewSchedulerData()
        {
            // Same lookup as AddNewSchedulerData, but through NewObject.
            return (SchedulerDataType)NewObject(_listElementInfo.ElementName);
        }
    }
    #endregion

    #region SchedulerDataType
    /// <summary>SchedulerDataType element class</summary>
    public class SchedulerDataType : CustomElementBase
    {
        /// <summary>Scenarios ScenariosTypeList</summary>
        protected ScenariosTypeList _listScenariosType;

        /// <summary>SchedulerDataType constructor</summary>
        public SchedulerDataType() : base("", "SchedulerData", "", ClassNameEnumeration.SchedulerDataType)
        {
            // SchedulerDataType is the top of the scheduler chain shown here. For example, new
            // SchedulerDataType() followed by AddNewScenarios() yields a ScenariosType from this
            // list. Calling AddNewSchedulerScenario() on that result adds a scenario to its own
            // list.
            _listScenariosType = new ScenariosTypeList("", "Scenarios", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            _alElementList.Add(_listScenariosType);
        }
        /// <summary>SchedulerDataType constructor</summary>
        /// <param name="elementInfos">ListElementInfos</param>
        public SchedulerDataType(ListElementInfos elementInfos) : base(elementInfos, ClassNameEnumeration.SchedulerDataType)
        {
            // Only this constructor creates "value", with an empty schema type name, and then
            // builds the same Scenarios list.
            _value = new XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
            _listScenariosType = new ScenariosTypeList("", "Scenarios", "", "", XmlElementUsage.ELEMENT_REQUIRED, this, 1, 1);
            _alElementList = new System.Collections.Generic.List<ListBase>(1);
            _alElementList.Add(_listScenariosType);
        }

        /// <summary>
        /// AddNewScenarios
        /// </summary>
        public ScenariosType AddNewScenarios()
        {
            // Delegates to ScenariosTypeList.AddNewScenarios, so repeated calls add further
            // ScenariosType entries, since that list's info allows up to int.MaxValue.
            return _listScenariosType.AddNewScenarios();
        }
        /// <summary>Scenarios ScenariosTypeList getter</summary>
        public ScenariosTypeList Scenarios
        {
            // Returns the list object; use First or the indexer for a ScenariosType.
            get { return _listScenariosType; }
        }

        /// <summary>Value getter</summary>
        public XmlAttribString Value
        {
            get { return (XmlAttribString)_value; }
        }
    }
    #endregion

    #region SchedulerIntervalTypeList
    /// <summary>SchedulerIntervalTypeList List</summary>
    public class SchedulerIntervalTypeList : CustomListBase
    {
        /// <summary>ListElementInfos object</summary>
        private readonly CustomListElementInfos _listElementInfo;

        /// <summary>SchedulerIntervalTypeList constructor</summary>
        public SchedulerIntervalTypeList(string sPrefix, string sElementName,
            string sNamespaceURI, string sDefaultValue, XmlElementUsage elementUsage,
            ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs)
        {
            // The info allows up to int.MaxValue SchedulerIntervalType entries, while the
            // base-list bounds come from the caller.
            _listElementInfo = new CustomListElementInfos(ClassNameEnumeration.SchedulerIntervalType, sPrefix, sElementName, sNamespaceURI,
                typeof(SchedulerIntervalType), sDefaultValue, elementUsage, 1, int.MaxValue);
            AddElementInfo(_listElementInfo);
        }

        /// <summary>SchedulerIntervalType getter</summary>
        public SchedulerIntervalType First
        {
            // Reads index 0 with no count check.
            get { return (SchedulerIntervalType)_list[0]; }
        }
        /// <summary>SchedulerIntervalType getter</summary>
        /// <param name="i">Index in the List</param>
        public SchedulerIntervalType this[int i]
        {
            // The index goes straight to _list.
            get { return (SchedulerIntervalType)_list[i]; }
        }

        /// <summary>AddNewSchedulerInterval</summary>
        /// <returns>New SchedulerIntervalType element</returns>
        public SchedulerIntervalType AddNewSchedulerInterval()
        {
            // Creates by element name through AddNewObject and casts to SchedulerIntervalType.
            SchedulerIntervalType addedElement = (SchedulerIntervalType)AddNewObject(_listElementInfo.ElementName);
            return addedElement;
        }
        /// <summary>AddNewElement</summary>
        /// <returns>New SchedulerIntervalType element</returns>
        /// <remarks>This function doesn't update the counter of the ListBase</remarks>
        public SchedulerIntervalType NewSchedulerInterval()
        {
            // Same lookup as AddNewSchedulerInterval, but through NewObject.
            return (SchedulerIntervalType)NewObject(_listElementInfo.ElementName);
        }
    }
    #endregion

    #region SchedulerIntervalTypeAttributeList
    /// <summary>
    /// SchedulerIntervalTypeAttributeList SchedulerInterval_t element attributes list
    /// </summary>
    public class SchedulerIntervalTypeAttributeList : AttributeList
    {
        /// <summary>End XmlAttribString attribute</summary>
        private XmlAttribString _attrEnd;
        /// <summary>IgnoreValue XmlAttribBoolean attribute</summary>
        private XmlAttribBoolean _attrIgnoreValue;
        /// <summary>Start XmlAttribString attribute</summary>
        private XmlAttribString _attrStart;

        /// <summary>SchedulerIntervalTypeAttributeList constructor</summary>
        public SchedulerIntervalTypeAttributeList(ElementBase parent) : base(parent)
        {
            // All three attributes are required with empty defaults. End is typed xs:string,
            // IgnoreValue xs:boolean, and Start xs:anySimpleType, so Start and End carry different
            // schema type names.
            _attrEnd = new XmlAttribString(parent, "End", "", XmlElementUsage.ELEMENT_REQUIRED, "xs:string");
            _attrIgnoreValue = new XmlAttribBoolean(parent, "IgnoreValue", "", XmlElementUsage.ELEMENT_REQUIRED, "xs:boolean");
            _attrStart = new XmlAttribString(parent, "Start", "", XmlElementUsage.ELEMENT_REQUIRED, "xs:anySimpleType");
            // Capacity 3 matches the attributes added next. ListOfAttributes holds them in the
            // order End, IgnoreValue, Start, not Start before End.
            ListOfAttributes = new System.Collections.Generic.List<XmlAttribBase>(3);
            ListOfAttributes.Add(_attrEnd);
            ListOfAttributes.Add(_attrIgnoreValue);
            ListOfAttributes.Add(_attrStart);
        }

        /// <summary>Attribute End accessor</summary>
        public XmlAttribString End
        {
            // End, IgnoreValue and Start return the fields built in the constructor unless a
            // setter has replaced them.
            get { return _attrEnd; }
            set { _attrEnd = value; }
        }
        /// <summary>Attribute IgnoreValue accessor</summary>
        public XmlAttribBoolean IgnoreValue
        {
            get { return _attrIgnoreValue; }
            set { _attrIgnoreValue = value; }
        }
        /// <summary>Attribute Start accessor</summary>
        public XmlAttribString Start
        {
            get { return _attrStart; }
            set { _attrStart = value; }
        }
    }
    #endregion
}
