using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;
using IconConverter;

namespace CTEdit.Core
{
    /// <summary>
    /// A button slot of a page. Position, size and default texts come from the page's template;
    /// the user sets function, symbol and texts. References into the library (function, symbol)
    /// and to other pages are saved by key and resolved again after loading.
    /// </summary>
    [Serializable]
    [DataContract]
    [Checksum]
    public class LayerItem : INotifyPropertyChanged
    {
        [NonSerialized]
        private DataCollection mActiveData;
        [NonSerialized]
        private Function _Function;
        [NonSerialized]
        private Symbol _Symbol;
        [NonSerialized]
        private Layer _TargetLayer;
        [NonSerialized]
        private object _FunctionDataReference;
        private LocalizedResource _Texts;
        private bool _AdminOnly;

        public LayerItem(DataCollection activeData)
        {
            mActiveData = activeData;
            _Texts = new LocalizedResource();
            DefaultTexts = new Dictionary<string, string>();
        }

        private Project Project
        {
            get { return mActiveData == null ? null : mActiveData.Project; }
        }

        [DataMember]
        [Checksum]
        public string Key { get; set; }

        [DataMember]
        [Checksum]
        public ItemType Type { get; set; }

        [DataMember]
        [Checksum]
        public int X { get; set; }

        [DataMember]
        [Checksum]
        public int Y { get; set; }

        [DataMember]
        [Checksum]
        public int Width { get; set; }

        [DataMember]
        [Checksum]
        public int Height { get; set; }

        [DataMember]
        [Checksum]
        public bool EditByCustomer { get; set; }

        [DataMember]
        [Checksum]
        public bool ReverseInvertFlag { get; set; }

        [DataMember]
        [Checksum]
        public bool AdminOnly
        {
            get { return _AdminOnly; }
            set { _AdminOnly = value; OnPropertyChanged("AdminOnly"); }
        }

        /// <summary>
        /// Template setting: the slot shows no text.
        /// </summary>
        public bool NoText { get; set; }

        /// <summary>
        /// Set when the slot has nothing to do (a "next" button on the last page); such slots are
        /// not drawn and not checked.
        /// </summary>
        public bool Ignore { get; set; }

        /// <summary>
        /// Template setting: a function of the channel is taken by this sub type (see
        /// Channel.GetFunctionBySubtype).
        /// </summary>
        public string SubFunctionType { get; set; }

        /// <summary>
        /// Template setting: where the text comes from on generated pages.
        /// </summary>
        public Dependency TextDependency { get; set; }

        /// <summary>
        /// Template texts by language id.
        /// </summary>
        public Dictionary<string, string> DefaultTexts { get; set; }

        /// <summary>
        /// The texts of all languages. May be shared with the object it was taken from (the names
        /// of a channel), so edits there show here.
        /// </summary>
        [DataMember]
        [Checksum]
        public LocalizedResource Texts
        {
            get { return _Texts; }
            set { _Texts = value; OnPropertyChanged("Text"); }
        }

        /// <summary>
        /// The text in the project's active language; "" when there is none.
        /// </summary>
        public string Text
        {
            get
            {
                string text = Project == null ? null : _Texts.GetString(Project.ActiveLanguage);
                return text ?? "";
            }
            set
            {
                _Texts.SetString(Project.ActiveLanguage, value, true);
                OnPropertyChanged("Text");
            }
        }

        public string DisplayName
        {
            get
            {
                string text = Text;
                if (string.IsNullOrEmpty(text))
                {
                    return Key;
                }
                return text;
            }
        }

        [DataMember]
        [Checksum]
        public string FunctionKey { get; set; }

        /// <summary>
        /// Setting a function also sets FunctionKey. A slot without symbol takes the function's
        /// own symbol, unless its control type shows none.
        /// </summary>
        public Function Function
        {
            get { return _Function; }
            set
            {
                _Function = value;
                FunctionKey = value == null ? null : value.Key;
                if (value != null && _Symbol == null && string.IsNullOrEmpty(SymbolFileName) && !string.IsNullOrEmpty(value.SymbolFileName)
                    && (ControlType == null || ControlType.SymbolRequired))
                {
                    SymbolFileName = value.SymbolFileName;
                    if (Project != null && Project.ActiveSkin != null)
                    {
                        _Symbol = Project.ActiveSkin.FindSymbol(SymbolFileName);
                    }
                }
                OnPropertyChanged("Function");
            }
        }

        /// <summary>
        /// The channel or scene the function belongs to.
        /// </summary>
        public object FunctionDataReference
        {
            get { return _FunctionDataReference; }
            set { _FunctionDataReference = value; }
        }

        [DataMember]
        [Checksum]
        public string SymbolFileName { get; set; }

        /// <summary>
        /// Setting a symbol also sets SymbolFileName; null removes both.
        /// </summary>
        public Symbol Symbol
        {
            get { return _Symbol; }
            set
            {
                _Symbol = value;
                SymbolFileName = value == null ? null : value.FileName;
                OnPropertyChanged("Symbol");
            }
        }

        [DataMember]
        [Checksum]
        public string TargetLayerKey { get; set; }

        /// <summary>
        /// The page a page switch leads to. Setting it also sets TargetLayerKey.
        /// </summary>
        public Layer TargetLayer
        {
            get { return _TargetLayer; }
            set
            {
                _TargetLayer = value;
                TargetLayerKey = value == null ? null : value.Key;
                OnPropertyChanged("TargetLayer");
            }
        }

        /// <summary>
        /// Key of the control layer dropped on this slot.
        /// </summary>
        [DataMember]
        [Checksum]
        public string ControlLayerKey { get; set; }

        /// <summary>
        /// Group key of the pages generated for this slot's control layer.
        /// </summary>
        [DataMember]
        [Checksum]
        public string LinkedLayerGroupKey { get; set; }

        public ControlType ControlType
        {
            get
            {
                if (mActiveData == null || mActiveData.Library == null)
                {
                    return null;
                }
                return mActiveData.Library.GetControlType(Function);
            }
        }

        /// <summary>
        /// A navigation slot: its target page is set by the project (next, previous, home) or by
        /// the generated page chain, not by the user.
        /// </summary>
        public bool IsMenuItem
        {
            get
            {
                if (Function == null)
                {
                    return false;
                }
                switch (Function.Key)
                {
                    case Function.GOTO_PREVIOUS:
                    case Function.GOTO_HOME:
                    case Function.GOTO_NEXT:
                    case Function.GOTO_LAYER:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// A slot needs a text unless the template says no text or its control type shows none;
        /// a slot without control type counts as a text button.
        /// </summary>
        public bool IsTextRequired
        {
            get
            {
                ControlType controlType = ControlType;
                return !NoText && (controlType == null || controlType.TextRequired);
            }
        }

        /// <summary>
        /// Unlinks the slot from its control layer. The pages generated for it are removed when
        /// no other slot uses them, or always when all is set (they are generated again right
        /// after).
        /// </summary>
        public void ClearControlLayer(bool all)
        {
            string groupKey = LinkedLayerGroupKey;
            if (string.IsNullOrEmpty(ControlLayerKey) && groupKey == null)
            {
                return;
            }
            if (groupKey != null && Project != null && (all || !Project.OtherLayerItemsAreUsingGroup(groupKey, this)))
            {
                Project.DeleteLayers(Project.GetLayersByGroup(groupKey));
            }
            ControlLayerKey = null;
            LinkedLayerGroupKey = null;
            TargetLayer = null;
        }

        /// <summary>
        /// Fills the texts of the project languages from the template's default texts. A language
        /// that has a text keeps it unless overwrite is set; a language without its own default
        /// text takes the default text at position fallbackIndex (none when it is out of range).
        /// </summary>
        public void SyncText(int fallbackIndex, bool overwrite)
        {
            if (Project == null || DefaultTexts == null || DefaultTexts.Count == 0)
            {
                return;
            }
            foreach (Language lang in Project.Languages)
            {
                if (!overwrite && !string.IsNullOrEmpty(_Texts.GetString(lang.Id)))
                {
                    continue;
                }
                string text;
                if (!DefaultTexts.TryGetValue(lang.Id, out text))
                {
                    if (fallbackIndex < 0 || fallbackIndex >= DefaultTexts.Count)
                    {
                        continue;
                    }
                    text = DefaultTexts.Values.ElementAt(fallbackIndex);
                }
                _Texts.SetString(lang.Id, text, true);
            }
            OnPropertyChanged("Text");
        }

        /// <summary>
        /// Empties the slot in place: control layer, function, symbol, target and texts.
        /// </summary>
        public void Clear()
        {
            ClearControlLayer(false);
            Function = null;
            Symbol = null;
            TargetLayer = null;
            FunctionDataReference = null;
            _Texts.Clear();
            OnPropertyChanged("Text");
        }

        /// <summary>
        /// Problems of this slot for the output: a missing or too long text in an active language
        /// and a missing symbol are warnings; a page switch chosen by the user without a target
        /// page is an error. Ignored slots have none. The skin's text check covers every display
        /// size, so displaySize is not needed for it.
        /// </summary>
        public GenerationErrorHandler GetContentErrors(float displaySize, string layerName)
        {
            GenerationErrorHandler errors = new GenerationErrorHandler();
            if (Ignore || Project == null)
            {
                return errors;
            }
            foreach (Language lang in Project.Languages)
            {
                if (!lang.IsActive)
                {
                    continue;
                }
                string text = _Texts.GetString(lang.Id);
                if (string.IsNullOrEmpty(text))
                {
                    if (Function != null && IsTextRequired)
                    {
                        errors.Add(new GenerationError(layerName, DisplayName, false, lang.DisplayName + Properties.Resources.LayerItem_NoText));
                    }
                }
                else if (Project.ActiveSkin != null && !Project.ActiveSkin.CheckTextLength(text))
                {
                    errors.Add(new GenerationError(layerName, DisplayName, false, lang.DisplayName + Properties.Resources.LayerItem_TextTooLong));
                }
            }
            if (Function == null)
            {
                return errors;
            }
            ControlType controlType = ControlType;
            if (_Symbol == null && controlType != null && controlType.SymbolRequired)
            {
                errors.Add(new GenerationError(layerName, DisplayName, false, Properties.Resources.LayerItem_NoSymbol));
            }
            if (_TargetLayer == null && string.IsNullOrEmpty(ControlLayerKey) && !IsMenuItem
                && Function.FunctionType != null && Function.FunctionType.ID == FunctionIDs.SwitchLayer)
            {
                errors.Add(new GenerationError(layerName, DisplayName, true, Properties.Resources.LayerItem_NoTargetLayer));
            }
            return errors;
        }

        /// <summary>
        /// Copy for a page cloned from a template: own texts, same library references, no
        /// subscribers.
        /// </summary>
        internal LayerItem Clone()
        {
            LayerItem item = (LayerItem)MemberwiseClone();
            item._PropertyChanged = null;
            item._Texts = new LocalizedResource();
            foreach (LocalizedItem text in _Texts)
            {
                item._Texts.SetString(text.LanguageKey, text.Value, true);
            }
            return item;
        }

        #region INotifyPropertyChanged
        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _PropertyChanged += value; }
            remove { _PropertyChanged -= value; }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (_PropertyChanged != null)
                _PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
