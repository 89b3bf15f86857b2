/*
 * Wraps several project-file elements in typed classes over the XmlLib element model: channel
 * values in two shapes, a Children container, communication objects and the ConTouch element. Each
 * element with attributes has a matching attribute-list class, and each element is paired with a
 * list class. Each element class builds its attribute list and its child lists in its constructor
 * and registers the child lists in _alElementList. Each list class registers one
 * CustomListElementInfos with the item type, element name and occurrence bounds, so the base list
 * can create items by element name. Attribute-list classes create one typed attribute per XML
 * attribute, bound to the owning element, and add them to ListOfAttributes in a fixed order. The
 * two channel-value classes also serve IChannelValue: they create their single FunctionValues
 * child on demand and cache a flat list of its ChannelFunctionValueType items.
 */
namespace CTEdit.ProjectData {
using System;
using System.Collections.Generic;

using XmlLib;

    /// <summary>
    /// Attribute set of a ChannelValue element in its second shape: an optional string Key and a
    /// required boolean IsUsed.
    /// </summary>
    public class ChannelValue2TypeAttributeList : XmlLib.AttributeList {
        private XmlLib.XmlAttribString _attrKey;
        private XmlLib.XmlAttribBoolean _attrIsUsed;
        
        /// <summary>
        /// parent is the element that owns these attributes, and each attribute is created against
        /// it. ListOfAttributes is sized for exactly two and filled Key first, then IsUsed.
        /// </summary>
        public ChannelValue2TypeAttributeList(XmlLib.ElementBase parent) : base(parent) {
            this._attrKey = new XmlLib.XmlAttribString(parent, "Key", "", XmlLib.XmlElementUsage.Optional, "xs:string");
            // IsUsed is the required attribute here and Key is optional. Both start from an empty
            // default string.
            this._attrIsUsed = new XmlLib.XmlAttribBoolean(parent, "IsUsed", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this.ListOfAttributes = new System.Collections.Generic.List<XmlLib.XmlAttribBase>(2);
            this.ListOfAttributes.Add(this._attrKey);
            this.ListOfAttributes.Add(this._attrIsUsed);
        }
        /// <summary>
        /// Returns the attribute object itself, not its text. The element's own Key property reads
        /// and writes its Value.
        /// </summary>
        public XmlLib.XmlAttribString Key {
            get {
                return this._attrKey;
            }
            set {
                this._attrKey = value;
            }
        }
        public XmlLib.XmlAttribBoolean IsUsed {
            get {
                return this._attrIsUsed;
            }
            set {
                this._attrIsUsed = value;
            }
        }
    }
    /// <summary>
    /// ChannelValue element whose only child list is FunctionValues, bounded to one entry. It reads
    /// Key and IsUsed through its attribute list and presents the ChannelFunctionValue items of
    /// that one entry as IFunctionValue objects.
    /// </summary>
    public class ChannelValue2Type : CTEdit.ProjectData.CustomElementBase, CTEdit.ProjectData.interfaces.IChannelValue {
        
        /// <summary>
        /// Child list for FunctionValues, created with minimum and maximum occurrence 1. Values and
        /// AddNewFunctionValue always work on its entry at index 0.
        /// </summary>
        protected CTEdit.ProjectData.FunctionValuesTypeList _listFunctionValuesType;
        
        /// <summary>
        /// Uses element name ChannelValue with an empty prefix and namespace. Unlike the other
        /// constructor, it does not assign _value here.
        /// </summary>
        public ChannelValue2Type() : base("", "ChannelValue", "", CTEdit.ProjectData.ClassNameEnumeration.ChannelValue2Type) {
            this._attributeList = new ChannelValue2TypeAttributeList(this);
            // The FunctionValues list gets this element as parent and bounds of one. It is then
            // the only entry in _alElementList, which is sized for one.
            this._listFunctionValuesType = new CTEdit.ProjectData.FunctionValuesTypeList("", "FunctionValues", "", "", XmlLib.XmlElementUsage.Required, this, 1, 1);
            this._alElementList = new List<XmlLib.ListBase>(1);
            this._alElementList.Add(this._listFunctionValuesType);
        }
        /// <summary>
        /// Builds the element from list element infos. The text value is an XmlAttribString named
        /// value, seeded with the infos' DefaultValue and usage and typed ChannelValue_t.
        /// Attributes and the FunctionValues child are set up as in the parameterless constructor.
        /// </summary>
        public ChannelValue2Type(XmlLib.ListElementInfos elementInfos) : base(elementInfos, CTEdit.ProjectData.ClassNameEnumeration.ChannelValue2Type) {
            this._attributeList = new ChannelValue2TypeAttributeList(this);
            this._value = new XmlLib.XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "ChannelValue_t");
            this._listFunctionValuesType = new CTEdit.ProjectData.FunctionValuesTypeList("", "FunctionValues", "", "", XmlLib.XmlElementUsage.Required, this, 1, 1);
            this._alElementList = new List<XmlLib.ListBase>(1);
            this._alElementList.Add(this._listFunctionValuesType);
        }
        /// <summary>
        /// Delegates to the FunctionValues list. Values and AddNewFunctionValue call it only when
        /// that list is empty, which keeps to its bound of one entry.
        /// </summary>
        public CTEdit.ProjectData.FunctionValuesType AddNewFunctionValues() {
            return this._listFunctionValuesType.AddNewFunctionValues();
        }
        public CTEdit.ProjectData.FunctionValuesTypeList FunctionValues {
            get {
                return this._listFunctionValuesType;
            }
        }
        /// <summary>
        /// Casts the base _value. If _value is null the cast yields null, which matters after the
        /// parameterless constructor, since that constructor does not set it.
        /// </summary>
        public XmlLib.XmlAttribString Value {
            get {
                return ((XmlLib.XmlAttribString)(this._value));
            }
        }
        /// <summary>
        /// The setter only accepts this concrete attribute-list type, which keeps the getter's cast
        /// valid.
        /// </summary>
        public ChannelValue2TypeAttributeList Attributes {
            get {
                return ((ChannelValue2TypeAttributeList)(this._attributeList));
            }
            set {
                this._attributeList = value;
            }
        }

        /// <summary>
        /// Forwards to the Value inside the Key attribute, so reads and writes go straight into the
        /// attribute list.
        /// </summary>
        public string Key {
            get { return Attributes.Key.Value; }
            set { Attributes.Key.Value = value; }
        }
        /// <summary>
        /// Reads and writes the typed boolean of the required IsUsed attribute.
        /// </summary>
        public bool IsUsed {
            get {
                return Attributes.IsUsed.Value;
            }
            set {
                Attributes.IsUsed.Value = value;
            }
        }
        /// <summary>
        /// Cache behind Values. It stays null until Values is first read and, once built, holds the
        /// items of FunctionValues[0].ChannelFunctionValue.
        /// </summary>
        private List<CTEdit.ProjectData.interfaces.IFunctionValue> _fv;
        /// <summary>
        /// Builds the list once and returns that same instance afterwards. Reading it can change
        /// the document: if there is no FunctionValues entry, one is added first. Items added
        /// directly to FunctionValues[0] after the first read do not show up here.
        /// AddNewFunctionValue is the path that keeps the cache in step.
        /// </summary>
        public List<CTEdit.ProjectData.interfaces.IFunctionValue> Values
        {
            get
            {
                if (_fv != null) return _fv;
                // Ensures index 0 exists before FunctionValues[0] is read below.
                if (this.FunctionValues.Count == 0)
                    this.AddNewFunctionValues();
                _fv = new List<interfaces.IFunctionValue>();
                // The declared loop variable type makes foreach cast each element of ElementList
                // to ChannelFunctionValueType before adding it.
                foreach (ChannelFunctionValueType csv in this.FunctionValues[0].ChannelFunctionValue.ElementList)
                {
                    _fv.Add(csv);
                }
                return _fv;
            }
        }
        /// <summary>
        /// Appends a new ChannelFunctionValue to the single FunctionValues entry, creating that
        /// entry first if the list is empty.
        /// </summary>
        public CTEdit.ProjectData.interfaces.IFunctionValue AddNewFunctionValue()
        {
            if (this.FunctionValues.Count == 0)
                this.AddNewFunctionValues();
            ChannelFunctionValueType v = this.FunctionValues[0].AddNewChannelFunctionValue();
            // Updates the cached list only if Values was already read. If it was not, the next
            // Values read picks the new item up from the document. Example: Values is read with 2
            // items, then one call here, and Values returns the same list with 3.
            if (_fv != null) _fv.Add(v);
            return v;
        }
    }
    /// <summary>
    /// List of ChannelValue3Type items. The element info registered in the constructor fixes the
    /// item type and the element name passed in.
    /// </summary>
    public class ChannelValue3TypeList : CTEdit.ProjectData.CustomListBase {
        
        private readonly CTEdit.ProjectData.CustomListElementInfos _listElementInfo;
        
        public ChannelValue3TypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlLib.XmlElementUsage elementUsage, XmlLib.ElementBase parent, int minOccurs, int maxOccurs) : 
                base(parent, minOccurs, maxOccurs) {
            // A ChannelValue list needs at least one entry and has no practical upper bound.
            this._listElementInfo = new CTEdit.ProjectData.CustomListElementInfos(CTEdit.ProjectData.ClassNameEnumeration.ChannelValue3Type, sPrefix, sElementName, sNamespaceURI, typeof(CTEdit.ProjectData.ChannelValue3Type), sDefaultValue, elementUsage, 1, int.MaxValue);
            // The bounds in this element info are fixed and do not follow the minOccurs and
            // maxOccurs parameters, which go only to the base constructor.
            this.AddElementInfo(this._listElementInfo);
        }
        /// <summary>
        /// Item at index 0; only valid when the list holds at least one element.
        /// </summary>
        public ChannelValue3Type First {
            get {
                return ((ChannelValue3Type)(this._list[0]));
            }
        }
        public ChannelValue3Type this[int i] {
            get {
                return ((ChannelValue3Type)(this._list[i]));
            }
        }
        /// <summary>
        /// Asks the base to create an item for the registered element name, then casts the result
        /// to ChannelValue3Type.
        /// </summary>
        public ChannelValue3Type AddNewChannelValue() {
            ChannelValue3Type obj = ((ChannelValue3Type)(base.AddNewObject(this._listElementInfo.ElementName)));
            return obj;
        }
        /// <summary>
        /// Counterpart of AddNewChannelValue that calls the base NewObject instead of AddNewObject,
        /// with the same element name.
        /// </summary>
        public ChannelValue3Type NewChannelValue() {
            return ((ChannelValue3Type)(base.NewObject(this._listElementInfo.ElementName)));
        }
    }
    /// <summary>
    /// Same layout as the ChannelValue2Type attributes: optional string Key, then required boolean
    /// IsUsed.
    /// </summary>
    public class ChannelValue3TypeAttributeList : XmlLib.AttributeList {
        private XmlLib.XmlAttribString _attrKey;
        private XmlLib.XmlAttribBoolean _attrIsUsed;
        
        public ChannelValue3TypeAttributeList(XmlLib.ElementBase parent) : base(parent) {
            this._attrKey = new XmlLib.XmlAttribString(parent, "Key", "", XmlLib.XmlElementUsage.Optional, "xs:string");
            this._attrIsUsed = new XmlLib.XmlAttribBoolean(parent, "IsUsed", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this.ListOfAttributes = new System.Collections.Generic.List<XmlLib.XmlAttribBase>(2);
            this.ListOfAttributes.Add(this._attrKey);
            this.ListOfAttributes.Add(this._attrIsUsed);
        }
        public XmlLib.XmlAttribString Key {
            get {
                return this._attrKey;
            }
            set {
                this._attrKey = value;
            }
        }
        public XmlLib.XmlAttribBoolean IsUsed {
            get {
                return this._attrIsUsed;
            }
            set {
                this._attrIsUsed = value;
            }
        }
    }
    /// <summary>
    /// Same structure and behaviour as ChannelValue2Type, registered under the ChannelValue3Type
    /// class name. Both use the element name ChannelValue and implement IChannelValue, so callers
    /// can treat them alike.
    /// </summary>
    public class ChannelValue3Type : CTEdit.ProjectData.CustomElementBase, CTEdit.ProjectData.interfaces.IChannelValue {
        
        protected CTEdit.ProjectData.FunctionValuesTypeList _listFunctionValuesType;
        
        public ChannelValue3Type() : base("", "ChannelValue", "", CTEdit.ProjectData.ClassNameEnumeration.ChannelValue3Type) {
            this._attributeList = new ChannelValue3TypeAttributeList(this);
            this._listFunctionValuesType = new CTEdit.ProjectData.FunctionValuesTypeList("", "FunctionValues", "", "", XmlLib.XmlElementUsage.Required, this, 1, 1);
            this._alElementList = new List<XmlLib.ListBase>(1);
            this._alElementList.Add(this._listFunctionValuesType);
        }
        /// <summary>
        /// Same setup as the parameterless constructor, plus a value attribute seeded from the
        /// infos' DefaultValue and usage and typed ChannelValue_t.
        /// </summary>
        public ChannelValue3Type(XmlLib.ListElementInfos elementInfos) : base(elementInfos, CTEdit.ProjectData.ClassNameEnumeration.ChannelValue3Type) {
            this._attributeList = new ChannelValue3TypeAttributeList(this);
            this._value = new XmlLib.XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "ChannelValue_t");
            this._listFunctionValuesType = new CTEdit.ProjectData.FunctionValuesTypeList("", "FunctionValues", "", "", XmlLib.XmlElementUsage.Required, this, 1, 1);
            this._alElementList = new List<XmlLib.ListBase>(1);
            this._alElementList.Add(this._listFunctionValuesType);
        }
        public CTEdit.ProjectData.FunctionValuesType AddNewFunctionValues() {
            return this._listFunctionValuesType.AddNewFunctionValues();
        }
        public CTEdit.ProjectData.FunctionValuesTypeList FunctionValues {
            get {
                return this._listFunctionValuesType;
            }
        }
        public XmlLib.XmlAttribString Value {
            get {
                return ((XmlLib.XmlAttribString)(this._value));
            }
        }
        public ChannelValue3TypeAttributeList Attributes {
            get {
                return ((ChannelValue3TypeAttributeList)(this._attributeList));
            }
            set {
                this._attributeList = value;
            }
        }

        public string Key
        {
            get { return Attributes.Key.Value; }
            set { Attributes.Key.Value = value; }
        }
        public bool IsUsed
        {
            get
            {
                return Attributes.IsUsed.Value;
            }
            set
            {
                Attributes.IsUsed.Value = value;
            }
        }
        /// <summary>
        /// Cache behind Values, null until the first read.
        /// </summary>
        private List<CTEdit.ProjectData.interfaces.IFunctionValue> _fv;
        /// <summary>
        /// Same lazy, cached construction as in ChannelValue2Type. The first read may add the
        /// FunctionValues entry and fixes which list instance is returned from then on.
        /// </summary>
        public List<CTEdit.ProjectData.interfaces.IFunctionValue> Values
        {
            get
            {
                if (_fv != null) return _fv;
                if (this.FunctionValues.Count == 0)
                    this.AddNewFunctionValues();
                _fv = new List<interfaces.IFunctionValue>();
                // FunctionValues[0] is guaranteed to exist here by the Count check above. Each
                // element is cast to ChannelFunctionValueType.
                foreach (ChannelFunctionValueType csv in this.FunctionValues[0].ChannelFunctionValue.ElementList)
                {
                    _fv.Add(csv);
                }
                return _fv;
            }
        }
        /// <summary>
        /// Creates the FunctionValues entry if needed, then adds one ChannelFunctionValue to it.
        /// </summary>
        public CTEdit.ProjectData.interfaces.IFunctionValue AddNewFunctionValue()
        {
            if (this.FunctionValues.Count == 0)
                this.AddNewFunctionValues();
            ChannelFunctionValueType v = this.FunctionValues[0].AddNewChannelFunctionValue();
            // Appends to the cache only if Values has already built it.
            if (_fv != null) _fv.Add(v);
            return v;
        }
    }
    /// <summary>
    /// List of Children elements, keyed by the element name passed in.
    /// </summary>
    public class ChildrenTypeList : CTEdit.ProjectData.CustomListBase {
        
        private readonly CTEdit.ProjectData.CustomListElementInfos _listElementInfo;
        
        public ChildrenTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlLib.XmlElementUsage elementUsage, XmlLib.ElementBase parent, int minOccurs, int maxOccurs) : 
                base(parent, minOccurs, maxOccurs) {
            // The element info allows exactly one item. The minOccurs and maxOccurs parameters
            // reach only the base constructor.
            this._listElementInfo = new CTEdit.ProjectData.CustomListElementInfos(CTEdit.ProjectData.ClassNameEnumeration.ChildrenType, sPrefix, sElementName, sNamespaceURI, typeof(CTEdit.ProjectData.ChildrenType), sDefaultValue, elementUsage, 1, 1);
            this.AddElementInfo(this._listElementInfo);
        }
        public ChildrenType First {
            get {
                return ((ChildrenType)(this._list[0]));
            }
        }
        public ChildrenType this[int i] {
            get {
                return ((ChildrenType)(this._list[i]));
            }
        }
        public ChildrenType AddNewChildren() {
            ChildrenType obj = ((ChildrenType)(base.AddNewObject(this._listElementInfo.ElementName)));
            return obj;
        }
        public ChildrenType NewChildren() {
            return ((ChildrenType)(base.NewObject(this._listElementInfo.ElementName)));
        }
    }
    /// <summary>
    /// Children element with no attribute list of its own. Its single child list holds LayerItem
    /// entries.
    /// </summary>
    public class ChildrenType : CTEdit.ProjectData.CustomElementBase {
        
        protected CTEdit.ProjectData.LayerItemTypeList _listLayerItemType;
        
        public ChildrenType() : base("", "Children", "", CTEdit.ProjectData.ClassNameEnumeration.ChildrenType) {
            // LayerItem list bounded to one entry, with this element as parent, and the only entry
            // in _alElementList.
            this._listLayerItemType = new CTEdit.ProjectData.LayerItemTypeList("", "LayerItem", "", "", XmlLib.XmlElementUsage.Required, this, 1, 1);
            this._alElementList = new List<XmlLib.ListBase>(1);
            this._alElementList.Add(this._listLayerItemType);
        }
        public ChildrenType(XmlLib.ListElementInfos elementInfos) : base(elementInfos, CTEdit.ProjectData.ClassNameEnumeration.ChildrenType) {
            // The value attribute is given an empty type name, unlike the ChannelValue_t and
            // CommunicationObject_t names used by the other element classes here.
            this._value = new XmlLib.XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "");
            this._listLayerItemType = new CTEdit.ProjectData.LayerItemTypeList("", "LayerItem", "", "", XmlLib.XmlElementUsage.Required, this, 1, 1);
            this._alElementList = new List<XmlLib.ListBase>(1);
            this._alElementList.Add(this._listLayerItemType);
        }
        /// <summary>
        /// Delegates to the LayerItem list, whose bounds allow a single entry.
        /// </summary>
        public CTEdit.ProjectData.LayerItemType AddNewLayerItem() {
            return this._listLayerItemType.AddNewLayerItem();
        }
        public CTEdit.ProjectData.LayerItemTypeList LayerItem {
            get {
                return this._listLayerItemType;
            }
        }
        public XmlLib.XmlAttribString Value {
            get {
                return ((XmlLib.XmlAttribString)(this._value));
            }
        }
    }
    /// <summary>
    /// List of CommunicationObject items, keyed by the element name passed in.
    /// </summary>
    public class CommunicationObjectTypeList : CTEdit.ProjectData.CustomListBase {
        
        private readonly CTEdit.ProjectData.CustomListElementInfos _listElementInfo;
        
        public CommunicationObjectTypeList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlLib.XmlElementUsage elementUsage, XmlLib.ElementBase parent, int minOccurs, int maxOccurs) : 
                base(parent, minOccurs, maxOccurs) {
            // The element info allows zero to int.MaxValue items, so an empty list is valid and
            // First needs a prior Count check.
            this._listElementInfo = new CTEdit.ProjectData.CustomListElementInfos(CTEdit.ProjectData.ClassNameEnumeration.CommunicationObjectType, sPrefix, sElementName, sNamespaceURI, typeof(CTEdit.ProjectData.CommunicationObjectType), sDefaultValue, elementUsage, 0, int.MaxValue);
            this.AddElementInfo(this._listElementInfo);
        }
        public CommunicationObjectType First {
            get {
                return ((CommunicationObjectType)(this._list[0]));
            }
        }
        public CommunicationObjectType this[int i] {
            get {
                return ((CommunicationObjectType)(this._list[i]));
            }
        }
        public CommunicationObjectType AddNewCommunicationObject() {
            CommunicationObjectType obj = ((CommunicationObjectType)(base.AddNewObject(this._listElementInfo.ElementName)));
            return obj;
        }
        public CommunicationObjectType NewCommunicationObject() {
            return ((CommunicationObjectType)(base.NewObject(this._listElementInfo.ElementName)));
        }
    }
    /// <summary>
    /// Twelve attributes of a CommunicationObject. Key and the seven boolean flags from
    /// CommunicationEnabled to TransmissionEnabled are required; Description, Name,
    /// TransmissionPriority and Function are optional.
    /// </summary>
    public class CommunicationObjectTypeAttributeList : XmlLib.AttributeList {
        private XmlLib.XmlAttribString _attrKey;
        private XmlLib.XmlAttribString _attrDescription;
        private XmlLib.XmlAttribString _attrName;
        private XmlLib.XmlAttribBoolean _attrCommunicationEnabled;
        private XmlLib.XmlAttribBoolean _attrConfigurationValid;
        private XmlLib.XmlAttribBoolean _attrReadEnabled;
        private XmlLib.XmlAttribBoolean _attrWriteEnabled;
        private XmlLib.XmlAttribBoolean _attrUpdateEnabled;
        private XmlLib.XmlAttribBoolean _attrReadOnInitEnabled;
        private XmlLib.XmlAttribBoolean _attrTransmissionEnabled;
        /// <summary>
        /// Project-specific attribute type for the TransmissionPriority_t schema type, where all
        /// other attributes here use XmlLib types.
        /// </summary>
        private CTEdit.ProjectData.XmlAttribTransmissionPriority_tEnum _attrTransmissionPriority;
        private XmlLib.XmlAttribString _attrFunction;
        public CommunicationObjectTypeAttributeList(XmlLib.ElementBase parent) : base(parent) {
            // Key is required here, whereas the ChannelValue attribute lists mark their Key
            // optional.
            this._attrKey = new XmlLib.XmlAttribString(parent, "Key", "", XmlLib.XmlElementUsage.Required, "xs:string");
            this._attrDescription = new XmlLib.XmlAttribString(parent, "Description", "", XmlLib.XmlElementUsage.Optional, "xs:string");
            this._attrName = new XmlLib.XmlAttribString(parent, "Name", "", XmlLib.XmlElementUsage.Optional, "xs:string");
            this._attrCommunicationEnabled = new XmlLib.XmlAttribBoolean(parent, "CommunicationEnabled", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this._attrConfigurationValid = new XmlLib.XmlAttribBoolean(parent, "ConfigurationValid", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this._attrReadEnabled = new XmlLib.XmlAttribBoolean(parent, "ReadEnabled", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this._attrWriteEnabled = new XmlLib.XmlAttribBoolean(parent, "WriteEnabled", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this._attrUpdateEnabled = new XmlLib.XmlAttribBoolean(parent, "UpdateEnabled", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this._attrReadOnInitEnabled = new XmlLib.XmlAttribBoolean(parent, "ReadOnInitEnabled", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this._attrTransmissionEnabled = new XmlLib.XmlAttribBoolean(parent, "TransmissionEnabled", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this._attrTransmissionPriority = new CTEdit.ProjectData.XmlAttribTransmissionPriority_tEnum(parent, "TransmissionPriority", "", XmlLib.XmlElementUsage.Optional, "TransmissionPriority_t");
            this._attrFunction = new XmlLib.XmlAttribString(parent, "Function", "", XmlLib.XmlElementUsage.Optional, "xs:string");
            // Capacity 12 matches the number of attributes added, and they go in the same order as
            // the fields are declared.
            this.ListOfAttributes = new System.Collections.Generic.List<XmlLib.XmlAttribBase>(12);
            this.ListOfAttributes.Add(this._attrKey);
            this.ListOfAttributes.Add(this._attrDescription);
            this.ListOfAttributes.Add(this._attrName);
            this.ListOfAttributes.Add(this._attrCommunicationEnabled);
            this.ListOfAttributes.Add(this._attrConfigurationValid);
            this.ListOfAttributes.Add(this._attrReadEnabled);
            this.ListOfAttributes.Add(this._attrWriteEnabled);
            this.ListOfAttributes.Add(this._attrUpdateEnabled);
            this.ListOfAttributes.Add(this._attrReadOnInitEnabled);
            this.ListOfAttributes.Add(this._attrTransmissionEnabled);
            this.ListOfAttributes.Add(this._attrTransmissionPriority);
            this.ListOfAttributes.Add(this._attrFunction);
        }
        public XmlLib.XmlAttribString Key {
            get {
                return this._attrKey;
            }
            set {
                this._attrKey = value;
            }
        }
        public XmlLib.XmlAttribString Description {
            get {
                return this._attrDescription;
            }
            set {
                this._attrDescription = value;
            }
        }
        public XmlLib.XmlAttribString Name {
            get {
                return this._attrName;
            }
            set {
                this._attrName = value;
            }
        }
        public XmlLib.XmlAttribBoolean CommunicationEnabled {
            get {
                return this._attrCommunicationEnabled;
            }
            set {
                this._attrCommunicationEnabled = value;
            }
        }
        public XmlLib.XmlAttribBoolean ConfigurationValid {
            get {
                return this._attrConfigurationValid;
            }
            set {
                this._attrConfigurationValid = value;
            }
        }
        public XmlLib.XmlAttribBoolean ReadEnabled {
            get {
                return this._attrReadEnabled;
            }
            set {
                this._attrReadEnabled = value;
            }
        }
        public XmlLib.XmlAttribBoolean WriteEnabled {
            get {
                return this._attrWriteEnabled;
            }
            set {
                this._attrWriteEnabled = value;
            }
        }
        public XmlLib.XmlAttribBoolean UpdateEnabled {
            get {
                return this._attrUpdateEnabled;
            }
            set {
                this._attrUpdateEnabled = value;
            }
        }
        public XmlLib.XmlAttribBoolean ReadOnInitEnabled {
            get {
                return this._attrReadOnInitEnabled;
            }
            set {
                this._attrReadOnInitEnabled = value;
            }
        }
        public XmlLib.XmlAttribBoolean TransmissionEnabled {
            get {
                return this._attrTransmissionEnabled;
            }
            set {
                this._attrTransmissionEnabled = value;
            }
        }
        public CTEdit.ProjectData.XmlAttribTransmissionPriority_tEnum TransmissionPriority {
            get {
                return this._attrTransmissionPriority;
            }
            set {
                this._attrTransmissionPriority = value;
            }
        }
        public XmlLib.XmlAttribString Function {
            get {
                return this._attrFunction;
            }
            set {
                this._attrFunction = value;
            }
        }
    }
    /// <summary>
    /// CommunicationObject element: its attributes come from CommunicationObjectTypeAttributeList
    /// and its one child list holds Associations.
    /// </summary>
    public class CommunicationObjectType : CTEdit.ProjectData.CustomElementBase {
        
        protected CTEdit.ProjectData.AssociationsTypeList _listAssociationsType;
        
        public CommunicationObjectType() : base("", "CommunicationObject", "", CTEdit.ProjectData.ClassNameEnumeration.CommunicationObjectType) {
            this._attributeList = new CommunicationObjectTypeAttributeList(this);
            // Associations list bounded to one entry and the only member of _alElementList.
            this._listAssociationsType = new CTEdit.ProjectData.AssociationsTypeList("", "Associations", "", "", XmlLib.XmlElementUsage.Required, this, 1, 1);
            this._alElementList = new List<XmlLib.ListBase>(1);
            this._alElementList.Add(this._listAssociationsType);
        }
        public CommunicationObjectType(XmlLib.ListElementInfos elementInfos) : base(elementInfos, CTEdit.ProjectData.ClassNameEnumeration.CommunicationObjectType) {
            this._attributeList = new CommunicationObjectTypeAttributeList(this);
            // The value attribute is typed CommunicationObject_t and seeded from the infos'
            // DefaultValue and usage.
            this._value = new XmlLib.XmlAttribString(this, "value", elementInfos.DefaultValue, elementInfos.XmlElementUsage, "CommunicationObject_t");
            this._listAssociationsType = new CTEdit.ProjectData.AssociationsTypeList("", "Associations", "", "", XmlLib.XmlElementUsage.Required, this, 1, 1);
            this._alElementList = new List<XmlLib.ListBase>(1);
            this._alElementList.Add(this._listAssociationsType);
        }
        /// <summary>
        /// Delegates to the Associations list; its bounds of one mean a single entry is expected.
        /// </summary>
        public CTEdit.ProjectData.AssociationsType AddNewAssociations() {
            return this._listAssociationsType.AddNewAssociations();
        }
        public CTEdit.ProjectData.AssociationsTypeList Associations {
            get {
                return this._listAssociationsType;
            }
        }
        public XmlLib.XmlAttribString Value {
            get {
                return ((XmlLib.XmlAttribString)(this._value));
            }
        }
        /// <summary>
        /// The setter stores only this concrete type, so the cast in the getter holds.
        /// </summary>
        public CommunicationObjectTypeAttributeList Attributes {
            get {
                return ((CommunicationObjectTypeAttributeList)(this._attributeList));
            }
            set {
                this._attributeList = value;
            }
        }
    }
    /// <summary>
    /// List for the ConTouch element, keyed by the element name passed in.
    /// </summary>
    public class ConTouchList : CTEdit.ProjectData.CustomListBase {
        
        private readonly CTEdit.ProjectData.CustomListElementInfos _listElementInfo;
        
        public ConTouchList(string sPrefix, string sElementName, string sNamespaceURI, string sDefaultValue, XmlLib.XmlElementUsage elementUsage, XmlLib.ElementBase parent, int minOccurs, int maxOccurs) : 
                base(parent, minOccurs, maxOccurs) {
            // The element info allows exactly one ConTouch item, independent of the bounds given
            // to the base.
            this._listElementInfo = new CTEdit.ProjectData.CustomListElementInfos(CTEdit.ProjectData.ClassNameEnumeration.ConTouch, sPrefix, sElementName, sNamespaceURI, typeof(CTEdit.ProjectData.ConTouch), sDefaultValue, elementUsage, 1, 1);
            this.AddElementInfo(this._listElementInfo);
        }
        public ConTouch First {
            get {
                return ((ConTouch)(this._list[0]));
            }
        }
        public ConTouch this[int i] {
            get {
                return ((ConTouch)(this._list[i]));
            }
        }
        public ConTouch AddNewConTouch() {
            ConTouch obj = ((ConTouch)(base.AddNewObject(this._listElementInfo.ElementName)));
            return obj;
        }
        public ConTouch NewConTouch() {
            return ((ConTouch)(base.NewObject(this._listElementInfo.ElementName)));
        }
    }
    /// <summary>
    /// Attributes of the ConTouch element: four namespace declarations and six data attributes.
    /// ActiveSkinName, DeviceKey, DeviceName, the integer Version and the boolean
    /// SDcardProgrammingRequired are required; DeviceDescription and all namespace attributes are
    /// optional.
    /// </summary>
    public class ConTouchAttributeList : XmlLib.AttributeList {
        private XmlLib.XmlAttribNamespaceString _attrxmlns;
        private XmlLib.XmlAttribNamespaceString _attrxsi;
        private XmlLib.XmlAttribNamespaceString _attrxsd;
        private XmlLib.XmlAttribNamespaceString _attrnoNamespaceSchemaLocation;
        private XmlLib.XmlAttribString _attrActiveSkinName;
        private XmlLib.XmlAttribString _attrDeviceKey;
        private XmlLib.XmlAttribString _attrDeviceName;
        private XmlLib.XmlAttribInteger _attrVersion;
        private XmlLib.XmlAttribBoolean _attrSDcardProgrammingRequired;
        private XmlLib.XmlAttribString _attrDeviceDescription;
        public ConTouchAttributeList(XmlLib.ElementBase parent) : base(parent) {
            // Default namespace declaration: empty prefix and namespace, local name xmlns, empty
            // value.
            this._attrxmlns = new XmlLib.XmlAttribNamespaceString(parent, "", "", "xmlns", "", XmlLib.XmlElementUsage.Optional, "xs:string");
            // xsd and then xsi are declared with the xmlns prefix and the xmlns namespace, with
            // the XML Schema and XML Schema instance namespace URIs as their values. Creating xsd
            // before xsi differs from the field order but has no effect, because each goes to its
            // own field.
            this._attrxsd = new XmlLib.XmlAttribNamespaceString(parent, "xmlns", "http://www.w3.org/2000/xmlns/", "xsd", "http://www.w3.org/2001/XMLSchema", XmlLib.XmlElementUsage.Optional, "xs:string");
            this._attrxsi = new XmlLib.XmlAttribNamespaceString(parent, "xmlns", "http://www.w3.org/2000/xmlns/", "xsi", "http://www.w3.org/2001/XMLSchema-instance", XmlLib.XmlElementUsage.Optional, "xs:string");
            // Lives in the xsi namespace, so it goes with the xsi declaration above. Its value
            // starts empty.
            this._attrnoNamespaceSchemaLocation = new XmlLib.XmlAttribNamespaceString(parent, "xsi", "http://www.w3.org/2001/XMLSchema-instance", "noNamespaceSchemaLocation", "", XmlLib.XmlElementUsage.Optional, "xs:string");
            this._attrActiveSkinName = new XmlLib.XmlAttribString(parent, "ActiveSkinName", "", XmlLib.XmlElementUsage.Required, "xs:string");
            this._attrDeviceKey = new XmlLib.XmlAttribString(parent, "DeviceKey", "", XmlLib.XmlElementUsage.Required, "xs:string");
            this._attrDeviceName = new XmlLib.XmlAttribString(parent, "DeviceName", "", XmlLib.XmlElementUsage.Required, "xs:string");
            // The only integer attribute in this file, typed xs:int.
            this._attrVersion = new XmlLib.XmlAttribInteger(parent, "Version", "", XmlLib.XmlElementUsage.Required, "xs:int");
            this._attrSDcardProgrammingRequired = new XmlLib.XmlAttribBoolean(parent, "SDcardProgrammingRequired", "", XmlLib.XmlElementUsage.Required, "xs:boolean");
            this._attrDeviceDescription = new XmlLib.XmlAttribString(parent, "DeviceDescription", "", XmlLib.XmlElementUsage.Optional, "xs:string");
            // The six data attributes are added first and the four namespace attributes last, so
            // code that walks ListOfAttributes meets them in that order. Capacity 10 matches the
            // count.
            this.ListOfAttributes = new System.Collections.Generic.List<XmlLib.XmlAttribBase>(10);
            this.ListOfAttributes.Add(this._attrActiveSkinName);
            this.ListOfAttributes.Add(this._attrDeviceKey);
            this.ListOfAttributes.Add(this._attrDeviceName);
            this.ListOfAttributes.Add(this._attrVersion);
            this.ListOfAttributes.Add(this._attrSDcardProgrammingRequired);
            this.ListOfAttributes.Add(this._attrDeviceDescription);
            this.ListOfAttributes.Add(this._attrxmlns);
            this.ListOfAttributes.Add(this._attrxsd);
            this.ListOfAttributes.Add(this._attrxsi);
            this.ListOfAttributes.Add(this._attrnoNamespaceSchemaLocation);
        }
        /// <summary>
        /// Property names follow the XML local names, hence the lowercase xmlns, xsi and xsd.
        /// </summary>
        public XmlLib.XmlAttribNamespaceString xmlns {
            get {
                return this._attrxmlns;
            }
            set {
                this._attrxmlns = value;
            }
        }
        public XmlLib.XmlAttribNamespaceString xsi {
            get {
                return this._attrxsi;
            }
            set {
                this._attrxsi = value;
            }
        }
        public XmlLib.XmlAttribNamespaceString xsd {
            get {
                return this._attrxsd;
            }
            set {
                this._attrxsd = value;
            }
        }
        public XmlLib.XmlAttribNamespaceString noNamespaceSchemaLocation {
            get {
                return this._attrnoNamespaceSchemaLocation;
            }
            set {
                this._attrnoNamespaceSchemaLocation = value;
            }
        }
        public XmlLib.XmlAttribString ActiveSkinName {
            get {
                return this._attrActiveSkinName;
            }
            set {
                this._attrActiveSkinName = value;
            }
        }
        public XmlLib.XmlAttribString DeviceKey {
            get {
                return this._attrDeviceKey;
            }
            set {
                this._attrDeviceKey = value;
            }
        }
        public XmlLib.XmlAttribString DeviceName {
            get {
                return this._attrDeviceName;
            }
            set {
                this._attrDeviceName = value;
            }
        }
        /// <summary>
        /// Exposes the XmlAttribInteger object; its typed value is read through that object.
        /// </summary>
        public XmlLib.XmlAttribInteger Version {
            get {
                return this._attrVersion;
            }
            set {
                this._attrVersion = value;
            }
        }
        public XmlLib.XmlAttribBoolean SDcardProgrammingRequired {
            get {
                return this._attrSDcardProgrammingRequired;
            }
            set {
                this._attrSDcardProgrammingRequired = value;
            }
        }
        public XmlLib.XmlAttribString DeviceDescription {
            get {
                return this._attrDeviceDescription;
            }
            set {
                this._attrDeviceDescription = value;
            }
        }
    }
}
