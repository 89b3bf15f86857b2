/*
 * Holds the editor's reference data: function types, functions, control types, layer templates,
 * control layers, parameter types, skins, fonts, heating modes and feature switches, all kept in
 * observable collections and dictionaries that are filled from outside and emptied by Clear.
 * Lookup methods search these collections by key, and several of them throw when a key matches no
 * entry, or matches more than one. Some answers depend on the live project. Feature switches,
 * heating modes and alarm or message layers read ETS parameter values through the shared
 * DataCollection or the ETS device adapter. Setting IsLoaded to false wipes every collection, so
 * callers must refill the library before querying it again.
 */
using CTEdit.Core;
using Ets.Plugin.Helper;
using Ets.Plugin.Helper.Project;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
// ReSharper disable once RedundantUsingDirective
using System.Windows;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using Log;

namespace CTEdit.Persistence
{
    [Dump]
    public class Library
    {
        /// <summary>
        /// One logger shared by all Library instances; only FindSmallestButtonWidth writes to it.
        /// </summary>
        private static Logger _log = new Logger("Library");
        /// <summary>
        /// The shared editor state this library belongs to; it supplies workspace options, the
        /// project used for ETS parameter lookups and alarm channels, and the library reached
        /// through it in GetSymbolCategory.
        /// </summary>
        private Core.DataCollection mActiveData;
        [NonSerialized]
        private bool _IsLoaded;
        /// <summary>
        /// Key-to-function index filled through AddToAllFunction and read by GetFunction; it is
        /// kept apart from the Functions collection, so an entry in one need not appear in the
        /// other.
        /// </summary>
        private Dictionary<string, Function> _AllFunctions = new Dictionary<string, Function>();

        public Library(Core.DataCollection activeData)
        {
            // activeData must be non-null, because WeatherSetup below reads its WorkspaceOptions.
            mActiveData = activeData;
            FunctionTypes = new ObservableCollection<FunctionType>();
            Functions = new ObservableCollection<Function>();
            SceneGenericFunctions = new ObservableCollection<Function>();
            FunctionValues = new ObservableCollection<FunctionValueFormat>();
            ControlTypes = new ObservableCollection<ControlType>();
            LayerTemplates = new ObservableCollection<Layer>();
            Channels = new ObservableCollection<ChannelDefinition>();
            ParameterTypes = new ObservableCollection<ParameterType>();
            ControlLayers =new ObservableCollection<ControlLayer>();
            ETSDevice = new RCEditDeviceAdapter();
            OutputParameters = new Dictionary<string,List<OutputParameter>>();
            SymbolCategories = new ObservableCollection<SymbolCategory>();
            SkinNames = new ObservableCollection<string>();
            FontMapping = new ObservableCollection<SkinFont>();
            AlarmSymbolMapping = new Dictionary<string, string>();
            AlarmSettings = new AlarmSettings();
            RenderItems = new Dictionary<ItemType, bool>();
            WeatherSettings = new WeatherSetup(mActiveData.WorkspaceOptions);
            HeatingModes=new ObservableCollection<HeatingModeSetup>();
            ProjectOutputOptions=new OutputOptions();
            FeatureDependencies=new List<Dependency>();
            PreviewDynamicText=new List<Dependency>();
            // Going through the property setter with false also runs Clear on the new, empty
            // collections.
            IsLoaded = false;
    }

        public void Clear()
        {
            // Collections are emptied in place rather than replaced, so bindings to these
            // observable collections stay attached.
            _AllFunctions.Clear();
            FunctionTypes.Clear();
            Functions.Clear();
            SceneGenericFunctions.Clear();
            FunctionValues.Clear();
            ControlTypes.Clear();
            LayerTemplates.Clear();
            Channels.Clear();
            ParameterTypes.Clear();
            ControlLayers.Clear();
            OutputParameters.Clear();
            SymbolCategories.Clear();
            SkinNames.Clear();
            FontMapping.Clear();
            AlarmSymbolMapping.Clear();
            RenderItems.Clear();
            WeatherSettings.Clear();
            HeatingModes.Clear();
            // Output options are replaced with a fresh object, so any code still holding the old
            // instance keeps its old values.
            ProjectOutputOptions = new OutputOptions();
            FeatureDependencies.Clear();
            PreviewDynamicText.Clear();
            // Writes the field directly; setting IsLoaded to false here would call Clear again and
            // recurse without end.
            _IsLoaded = false;
        }

        public bool IsLoaded 
        {
            get { return _IsLoaded; }
            set
            {
                // Setting true only raises the flag; setting false also discards all loaded data
                // through Clear.
                _IsLoaded = value;
                if (!value)
                    Clear();
            }
        }
        public string Version { get; set; }
        public ObservableCollection<Layer> LayerTemplates { get; private set; }
        public ObservableCollection<ControlLayer> ControlLayers { get; private set; }
        public ObservableCollection<FunctionType> FunctionTypes { get; private set; }
        public ObservableCollection<Function> Functions { get; private set; }
        public ObservableCollection<FunctionValueFormat> FunctionValues { get; private set; }
        public ObservableCollection<ControlType> ControlTypes { get; private set; }
        public ObservableCollection<string> SkinNames { get; private set; }
        public string SkinsPath { get; set; }
        public RCEditDeviceAdapter ETSDevice { get; set; }
        public ObservableCollection<ParameterType> ParameterTypes { get; private set; }
        public ObservableCollection<ChannelDefinition> Channels { get; private set; }
        public Dictionary<string, List<OutputParameter>> OutputParameters { get; private set; }
        public Dependency HeatingModesDependency { get;set; }
        public ObservableCollection<HeatingModeSetup> HeatingModes { get; private set; }
        /// <summary>
        /// Heating modes allowed by the current value of the ETS parameter named in
        /// HeatingModesDependency.
        /// </summary>
        public ObservableCollection<HeatingModeSetup> ActiveHeatingModes
        {
            get
            {
                // May throw when the dependency's parameter key matches no value parameter, or
                // matches several.
                DeviceParameter paramVal = GetHeatingDeviceParameter();
                // With no dependency, or with no readable top parameter, the full HeatingModes
                // collection itself is returned, not a copy.
                if (paramVal == null) return HeatingModes;
                var modes = new ObservableCollection<HeatingModeSetup>();
                foreach (var mode in HeatingModes)
                {
                    // Modes with no Dependencies are left out once a parameter value exists to
                    // filter on.
                    if ((mode.Dependencies != null)&&(mode.Dependencies.Contains(paramVal.Value)))
                    {
                        modes.Add(mode);
                    }
                }
                return modes;
            }
        }

        /// <summary>
        /// Resolves the dependency in two steps: Value names the top ETS parameter, and
        /// ParameterKey names one of its value parameters. Returns null when there is no
        /// dependency, the top parameter is missing, or it has no value parameters. Throws when the
        /// key matches zero or several value parameters.
        /// </summary>
        public DeviceParameter GetHeatingDeviceParameter()
        {
            if (HeatingModesDependency==null) return null;
                var topParam = HeatingModesDependency.Value;
                string paramKey = HeatingModesDependency.ParameterKey;
                DeviceParameter modeParam = null;
                var top = ETSDevice.GetParameter(topParam);
                if ((top != null) && (top.ValueParameters != null))
                {
                    var list = from p in top.ValueParameters
                               where p.Name.Equals(paramKey)
                               select p;
                    if (list.Count() == 1)
                    {
                        modeParam = list.First();
                    }
                    else
                        throw new Exception(CTEdit.Properties.Resources.Library_GetHeatingDeviceParameter_Ets_Parameter_not_found__ + paramKey + CTEdit.Properties.Resources.Library_GetHeatingDeviceParameter_TopParam + topParam);
                }
            
            return modeParam;
        }

        /// <summary>
        /// Returns whether the value parameter paramKey under topParam currently equals value;
        /// throws when the top parameter or a unique value parameter cannot be found.
        /// </summary>
        private bool CheckEtsParam(string topParam, string paramKey, string value)
        {

            var top = ETSDevice.GetParameter(topParam);
            if ((top != null) && (top.ValueParameters != null))
            {
                var list = from p in top.ValueParameters
                           where p.Name.Equals(paramKey)
                           select p;
                DeviceParameter modeParam = GetHeatingDeviceParameter();
                if (list.Count() == 1)
                {
                    modeParam = list.First();
                }
                else
                    throw new Exception("Ets Parameter not found:" + paramKey);

                // Equals is called on the parameter's value, so a null value there raises
                // NullReferenceException rather than returning false.
                if (modeParam.Value.Equals(value))
                    return true;
                else
                    return false;
            }
            else
                throw new Exception("Top Parameter not found:" + topParam);
        }


        /// <summary>
        /// Snaps a requested heating mode to an active mode. An exact match is kept. Otherwise the
        /// highest active mode below the request is returned, and if none lies below, the request
        /// comes back unchanged. Example: active values 1, 3 and 5 with request 4 give 3; request
        /// 0.5 gives 0.5.
        /// </summary>
        public float CheckMode(float modeId)
        {
            var modes = ActiveHeatingModes;
            // With no active modes there is nothing to snap to.
            if (modes.Count() == 0) return modeId; 
            var exists = modes.FirstOrDefault(p => p.Value == modeId);
            if (exists != null)
            {
                return exists.Value;
            }
            var search = modes.OrderByDescending(p => p.Value);
            exists = search.FirstOrDefault(p => p.Value < modeId);
            if (exists == null) exists = search.FirstOrDefault(p => p.Value < modeId);
            if (exists != null)
            {
                return exists.Value;
            }
            return modeId;
        }

        /// <summary>
        /// Entries that pair a function type key or a function key with sample text for previews.
        /// </summary>
        public List<Dependency> PreviewDynamicText { get; private set; }
        public string GetDynamicTextForPreview(Function f)
        {
            if ((f != null) && (this.PreviewDynamicText != null))
            {
                // && binds tighter than ||, so an entry matches either as a FunctionType entry
                // keyed by f's type key or as a Function entry keyed by f's own key; the first
                // match in list order wins.
                var dyn = PreviewDynamicText.Where(elem => "FunctionType".Equals(elem.Type) && elem.ParameterKey.Equals(f.FunctionType.Key) || "Function".Equals(elem.Type) && elem.ParameterKey.Equals(f.Key));
                if (dyn.Count() > 0)
                {
                    Dependency dep = dyn.First();
                    return dep.Value;
                }
            }
            return null;
        }
        public OutputOptions ProjectOutputOptions { get; private set; }
        /// <summary>
        /// Always reports the same fixed device type, regardless of project data.
        /// </summary>
        public IconConverter.DeviceType CurrentDeviceType { get { return IconConverter.DeviceType.SelsatiaF1; } }
        public Firmware DefaultFirmware { get; set; }
        public string VersioningETSParamName { get; set; }
        public bool RenderTextInBitmap { get; set; }
        public Dictionary<ItemType, bool> RenderItems { get; private set; }
        public ObservableCollection<SkinFont> FontMapping { get; private set; }
        public Dictionary<string, string> AlarmSymbolMapping { get; private set; }
        public AlarmSettings AlarmSettings { get; private set; }
        public ObservableCollection<SymbolCategory> SymbolCategories { get; set; }
        public WeatherSetup WeatherSettings { get; private set; }
        public ObservableCollection<Function> SceneGenericFunctions { get; private set; }
        // Methods
        public ParameterType GetParameterType(string typeID)
        {
            IEnumerable<ParameterType> PT = ParameterTypes.Where(parameterType => parameterType.Name.Equals(typeID));
            if (PT.Count() == 1)
            {
                return PT.First();
            }
            throw new Exception(CTEdit.Properties.Resources.Library_GetParameterType_ParameterType_assignment_not_possible_ );
        }

        /// <summary>
        /// Returns the parameter type's value entry whose Value equals value, or null for a null
        /// value or no match. A type name that is missing or not unique throws from
        /// GetParameterType.
        /// </summary>
        public ParameterValue GetParameterValue(string parameterType, string value)
        {
            if (value != null)
            {
                ParameterType pt = GetParameterType(parameterType);
                if (pt != null && pt.Values != null)
                {
                    var valueList = from parVal in pt.Values
                                    where value.Equals(parVal.Value)
                                    select parVal;
                    if (valueList.Count() > 0)
                        return valueList.First();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first template whose Key equals name, or null.
        /// </summary>
        public Layer GetTemplateLayer(string name)
        {
            IEnumerable<Layer> LT = LayerTemplates.Where(layer => layer.Key.Equals(name));
            if (LT.Count() > 0)
                return LT.First();
            return null;
        }

        public IEnumerable<Layer> GetVisibleTemplates()
        {
            // The query is lazy, so IsFeatureActive runs each time the result is enumerated, and
            // it can show a message box and throw at that point.
            IEnumerable<Layer> LT = LayerTemplates.Where(layer => layer.VisibleToUser && this.IsFeatureActive("ControlLayer", layer.Key)); ;
            return LT;
        }

        /// <summary>
        /// Builds a fresh list for menus. Layers without a dependency are always included. A
        /// dependent layer is included only if it is dynamic, its key is Alarm or Message, its
        /// dependency type is ETSParameter, and at least one alarm channel's device parameter
        /// equals the dependency value.
        /// </summary>
        public ObservableCollection<ControlLayer> GetControlLayersForMenus()
        {
            ObservableCollection<ControlLayer> layers = new ObservableCollection<ControlLayer>();
            if (ControlLayers != null)
            {
                foreach (ControlLayer layer in ControlLayers)
                {
                    if (!layer.IsDependency())
                    {
                        layers.Add(layer);
                    }
                    else
                    {
                        if (layer.Dynamic)
                        {
                            if (ControlLayerKey.Alarm.ToString().Equals(layer.Key) || ControlLayerKey.Message.ToString().Equals(layer.Key))
                            {

                                if ("ETSParameter".Equals(layer.Dependency.Type))
                                {
                                    var chList = mActiveData.Project.GetAlarmChannels();
                                    foreach (Channel ch in chList)
                                    {
                                        if (layer.Dependency.Value.Equals(ch.GetDevParameterValue(layer.Dependency.ParameterKey)))
                                        {
                                            layers.Add(layer);
                                            // Stops at the first matching channel so the layer is
                                            // added once.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return layers;
        }

        /// <summary>
        /// Collects dependent layers whose dependency type, parameter key and value all equal the
        /// arguments; layers without a dependency never match. The three strings must be non-null,
        /// since Equals is called on them.
        /// </summary>
        public List<ControlLayer> GetControlLayers(string dependencyType, string key, string value, Channel channel)
        {
            List<ControlLayer> list = new List<ControlLayer>();
            if (ControlLayers != null)
            {
                foreach (ControlLayer layer in ControlLayers)
                {
                    if (layer.IsDependency())
                    {
                        if (dependencyType.Equals(layer.Dependency.Type) && key.Equals(layer.Dependency.ParameterKey) && value.Equals(layer.Dependency.Value))
                        {
                            list.Add(layer);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Throws when ControlLayers is null or when the key matches zero or several layers.
        /// </summary>
        public ControlLayer GetControlLayer(string key)
        {
            if (ControlLayers != null)
            {
                var layerList = from element in ControlLayers where element.Key.Equals(key) select element;
                if (layerList.Count() == 1)
                {
                    return layerList.First();
                }
            }
            throw new Exception(CTEdit.Properties.Resources.Library_ControlLayerNotFoundPart1 + key + CTEdit.Properties.Resources.Library_ControlLayerNotFoundPart2);
        }

        /// <summary>
        /// A null ignore list is treated as empty. Returns null only when ControlLayers is null;
        /// otherwise returns a lazy query over dynamic layers whose keys are not ignored.
        /// </summary>
        public IEnumerable<ControlLayer> GetDynamicControlLayers(List<string> ignoredKeys)
        {
            if (ControlLayers != null)
            {
                List<string> igKeys;
                if (ignoredKeys == null)
                    igKeys = new List<string>();
                else
                    igKeys = ignoredKeys;

                IEnumerable<ControlLayer> layerList = from ControlLayer element in ControlLayers
                                                      where !igKeys.Contains(element.Key) &&
                                                      element.Dynamic
                                                      select element;
                return layerList;
            }
            return null;
        }


        /// <summary>
        /// An explicit control in the function's settings wins. Otherwise the first control type in
        /// ControlTypes order that allows the function's type is chosen. A null function, or no
        /// allowing type, yields null.
        /// </summary>
        public ControlType GetControlType(Function f)
        {
            if (f != null)
            {
                if(f.Settings!=null && f.Settings.Control!=null)
                {
                    return f.Settings.Control;
                }
                FunctionType type = f.FunctionType;
                
                foreach (ControlType controlType in ControlTypes)
                {
                    if (controlType.AllowedFunctionTypes.Contains(type))
                        return controlType;
                }
            }
            return null;
        }

        /// <summary>
        /// Switches tying a feature, given as type plus key, to an ETS parameter whose value must
        /// be "1" or "0".
        /// </summary>
        public List<Dependency> FeatureDependencies { get; set; }
        /// <summary>
        /// Features are on by default: a null list, or no dependency matching type and key, returns
        /// true. The first matching dependency decides: its ETS parameter reads "1" for on and "0"
        /// for off. Any other value shows a message box and then throws.
        /// </summary>
        public bool IsFeatureActive(string type, string key)
        {
            if (FeatureDependencies==null)
                return true;
           
            foreach (Dependency dependency in FeatureDependencies)
            {
                if (dependency.Type.Equals(type) && dependency.Value.Equals(key))
                {
                    string value = mActiveData.Project.GetEtsParamValueByName(dependency.ParameterKey, false);
                    if ("1".Equals(value))
                        return true;
                    else if ("0".Equals(value))
                        return false;
                    else
                    {
                        MessageBox.Show(string.Format(CTEdit.Properties.Resources.FeaturesValueError, dependency.ParameterKey, value, "0", "1"), CTEdit.Properties.Resources.FeaturesValueError_Title);
                        throw new Exception(string.Format(CTEdit.Properties.Resources.FeaturesValueError, dependency.ParameterKey, value, "0", "1"));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Looks up the function index; a null or unknown key returns null.
        /// </summary>
        public Function GetFunction(string key)
        {
            if (key != null)
            {
                Function f = null;
                if (_AllFunctions.TryGetValue(key, out f))
                {
                    return f;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds or replaces by Key, so a later function with a duplicate key overwrites the earlier
        /// one; a null function is ignored.
        /// </summary>
        public void AddToAllFunction(Function f)
        {
            if (f != null)
            {
                if (_AllFunctions.ContainsKey(f.Key))
                    _AllFunctions[f.Key] = f;
                else
                    _AllFunctions.Add(f.Key, f);
            }
        }


        /// <summary>
        /// Lazy filter over Functions; returns null only if the collection is null.
        /// </summary>
        public IEnumerable<Function> GetFunctionsUsedInMenu()
        {
            if (Functions != null)
            {
                IEnumerable<Function> result = Functions.Where(fct => fct.UsedInMenu);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Returns every function type with this key; throws only when there is none.
        /// </summary>
        public IEnumerable<FunctionType> GetFunctionTypes(string type)
        {
            IEnumerable<FunctionType> FunctionType = FunctionTypes.Where(functionType => functionType.Key.Equals(type));
            if (FunctionType.Count() == 0)
            {
                string key = CTEdit.Properties.Resources.Library_GetFunctionTypes_ErrorKey + type;
                throw new Exception(CTEdit.Properties.Resources.Library_GetFunctionTypes_FunctionType_assignment_not_possible__ + key + CTEdit.Properties.Resources.Library_GetFunctionTypes_ErrorMessageClosingBracket);
            }
            return FunctionType;
        }

        /// <summary>
        /// Stricter than GetFunctionTypes: throws unless exactly one function type has this key.
        /// </summary>
        public FunctionType GetFunctionType(string type)
        {
            IEnumerable<FunctionType> FunctionType = FunctionTypes.Where(functionType => functionType.Key.Equals(type));
            if (FunctionType.Count() == 1)
                return FunctionType.First();
            string key = CTEdit.Properties.Resources.Library_GetFunctionTypes_ErrorKey + type;
            throw new Exception(CTEdit.Properties.Resources.Library_GetFunctionTypes_FunctionType_assignment_not_possible__ + key + CTEdit.Properties.Resources.Library_GetFunctionType_ClosingBracket);
        }

        /// <summary>
        /// First format whose FunctionKey matches, or null for an empty key or no match.
        /// </summary>
        public FunctionValueFormat GetFunctionValueFormat(string functionKey)
        {
            if (string.IsNullOrEmpty(functionKey))
                return null;
            IEnumerable<FunctionValueFormat> format = FunctionValues.Where(elem => elem.FunctionKey.Equals(functionKey));
            if (format.Count() > 0)
                return format.First();
            return null;
        }

        public SymbolCategory GetSymbolCategory(string category)
        {
            if (SymbolCategories != null)
            {
                // Queries the symbol categories of the library held by mActiveData, while the null
                // check above tests this instance's collection.
                var SCateg = from elem in mActiveData.Library.SymbolCategories
                             where elem.Key.Equals(category)
                             select elem;
                if (SCateg.Count() > 0)
                    return SCateg.First();
            }
            return null;
        }

        /// <summary>
        /// Unknown categories, or a null collection, report false; otherwise the first matching
        /// category's flag is returned.
        /// </summary>
        public bool DoNotInvert(string category)
        {
            if (SymbolCategories != null)
            {
                var SCateg = from elem in SymbolCategories
                             where elem.Key.Equals(category)
                             select elem;
                if (SCateg.Count() > 0)
                {
                    SymbolCategory sym = SCateg.First();
                    return sym.DoNotInvert;
                }
            }
            return false;
        }

        /// <summary>
        /// Falls back in order: the requested name, then the workspace's configured skin, then the
        /// first entry in SkinNames. Throws when no skins are listed.
        /// </summary>
        public string CheckSkinName(string name)
        {
            if ((SkinNames == null) || (SkinNames.Count() < 1))
                throw new Exception(CTEdit.Properties.Resources.Library_CheckSkinName_No_skin_avaiable_);
            if (SkinNames.Contains(name))
                return name;
            string skinName = mActiveData.WorkspaceOptions.SkinName;
            if (SkinNames.Contains(skinName))
                return skinName;
            // Returns the first skin name, if any remain to try.
            foreach (string n in SkinNames)
                return n;
            throw new Exception(string.Format(CTEdit.Properties.Resources.Library_CheckSkinName_No_skin_avaiable_at, SkinsPath));
        }

        /// <summary>
        /// Lets the skin attach its symbols to both the layer templates and the control layers; a
        /// null skin throws.
        /// </summary>
        public void AttachSymbols(Skin activeSkin)
        {
            if (activeSkin == null)
                throw new Exception(CTEdit.Properties.Resources.Library_AttachSymbols_Skin_not_avaiable_to_attach_symbols_);
            activeSkin.AttachSymbols(LayerTemplates);
            activeSkin.AttachSymbols(ControlLayers);
        }

        public int SmallestButtonWidth { get; private set; }
        /// <summary>
        /// Takes the smallest width among layer template children that have no control type or need
        /// text; for example, such children of width 80 and 60 give 60. With no qualifying child
        /// the result stays 0.
        /// </summary>
        public void FindSmallestButtonWidth()
        {
            // int.MaxValue marks "none found yet" and is checked after the loop.
            int width = int.MaxValue;
            SmallestButtonWidth = 0;
            foreach (Layer element in LayerTemplates)
            {
                foreach (LayerItem child in element.Childs)
                {
                    if ((child.ControlType == null) || (child.ControlType.TextRequired))
                    {
                        if (child.Width < width)
                            width = child.Width;
                    }
                }
            }
            if (width != int.MaxValue) SmallestButtonWidth = width;
            _log.LogByLine(TraceLevel.Info, "FindSmallestButtonWidth: width=" + SmallestButtonWidth);
        }

        /// <summary>
        /// Returns the mapped font whose Key equals key. Otherwise returns inherit, or a new
        /// default SkinFont when inherit is null. An empty key skips the lookup.
        /// </summary>
        public SkinFont GetFont(string key, SkinFont inherit)
        {
            SkinFont font = inherit;
            if (font == null)
                font = new SkinFont();
            if (string.IsNullOrEmpty(key))
                return font;

            foreach (SkinFont f in FontMapping)
            {
                if (key.Equals(f.Key))
                    return f;
            }
            return font;
        }

        /// <summary>
        /// Returns whether RenderItems has an entry for the type; display carries that entry's
        /// flag, or false when there is no entry.
        /// </summary>
        public bool DisplayButtonText(ItemType type, out bool display)
        {
            return RenderItems.TryGetValue(type, out display);
        }
    }
}
