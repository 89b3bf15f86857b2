using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;
using CTEdit.Persistence;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using Ets.Plugin.Helper.Project.eib;
using CTEdit.Controls;
using CTEdit.Core;
using Ets.Plugin.Helper.Interface;
using System.Globalization;

namespace CTEdit.Core {
  /// <summary>Represents a channel</summary>

  [Serializable()]
  [ChecksumAttribute("Channel")]
  [DataContract(Name="RCEditCoreChannel")]
  public class Channel : GenericElement
  {
    // ---- CONSTANTS ----
    const string ALARM_CHANNEL_VALUE = "7";

    // ---- FIELDS ----
    [DataMember(Name = "Value")]
    [Checksum("Value")]
    private string _Value;
    /// <summary>
    /// Not serialized; after deserialization the definition stays null until it is assigned again,
    /// and GetFunctions returns null until then.
    /// </summary>
    [NonSerialized]
    private ChannelDefinition _Definition;
    [DataMember(Name = "IsActive")]
    [Checksum("IsActive")]
    private bool? _IsActive = false;
    /// <summary>
    /// Cleared and refilled before each synchronization; IsParameterDependencyMatch reads only this
    /// snapshot, not the live parameters.
    /// </summary>
    [NonSerialized]
    private Dictionary<string, string> _ETSDependencyParams = new Dictionary <string, string>();


    // ---- CONSTRUCTORS ----
    public Channel(Project project, Library library)
      : base(project,library)
    {
      _IsActive = false;
    }

    // ---- PROPERTIES ----

    public string Value
    {
      get {
        // The getter writes "0" into the field without raising PropertyChanged, so an empty value
        // reads as "0" (unused) everywhere.
        if (string.IsNullOrEmpty(_Value))
        {
          _Value = "0";
        }
        return _Value; 
      }
      set
      {
        if (_Value != value)
        {
          _Value = value;
          OnPropertyChanged(this, new PropertyChangedEventArgs("Value"));
        }
      }
    }


    /// <summary>
    /// Gets or sets a value indicating whether this instance is active.
    /// Internal variable!
    /// After Synchronize ETS parameters, it is possibe to use GetETSparameter(..).Value == "Actived" to known if channel is defined.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is active; otherwise, <c>false</c>.
    /// </value>
    public bool? IsActive
    {
      get { return _IsActive; }
      set {
        _IsActive = value;
        OnPropertyChanged(this, new PropertyChangedEventArgs("IsActive"));
      }
    }

    /// <summary>Gets a value indicating whether this instance is alarm channel.</summary>
    /// <value><c>true</c> if this instance is alarm channel; otherwise, <c>false</c>.</value>
    public bool IsAlarmChannel
    {
      // Compares against the normalized Value, so an empty stored value is never an alarm channel.
      get { return ALARM_CHANNEL_VALUE.Equals(Value); }
    }

    /// <summary>
    /// When it is an alarm channel, check if all ETS alarm parameters are defined.
    /// </summary>
    /// <returns></returns>
    internal GenerationErrorHandler GetAlarmChannelErrors()
    {
      GenerationErrorHandler sr = new GenerationErrorHandler();
      // Unused or inactive channels, including a null IsActive, report no alarm errors.
      if (IsUnused || IsActive.GetValueOrDefault() == false)
        return sr;

      if (!this.IsAlarmChannel)
        return sr;

      if(ETSTopParameter != null)
      {
        foreach (DeviceParameter dp in ETSTopParameter.ValueParameters) 
        {
          if (dp.Parameter.ParamType.BaseType == ParameterBaseType.ptMultilingual)
          {
            //it is a multilingual parameter, check it for all active languages
            ETSParameter etsParam = Project.GetEtsParameter(dp);
            foreach (Language lang in Project.Languages)
            {
              // Only multilingual parameters are checked; a language counts as missing when its
              // text is null or empty.
              if (lang.IsActive && string.IsNullOrEmpty(etsParam.GetValue(lang.Id)))
              {
                string error = lang.DisplayName + string.Format(Properties.Resources.ResourceManager.GetString("Channels_NoAlarmParamText"), "");
                // Substring(8) assumes the key has at least eight characters and throws otherwise.
                sr.Add(new GenerationError(Properties.Resources.Channel + " " + Key.Substring(8), dp.Description, true, error));
              }
            }
          }
        }
      }
      return sr;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is unused.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is unused; otherwise, <c>false</c>.
    /// </value>
    public bool IsUnused
    {
      get
      {
        if (string.IsNullOrEmpty(Value))
        {
          return true;
        }
        return "0".Equals(Value);
      }
    }

    public string ValueDisplay
    {
      get {
        TopParameter tparam = ETSTopParameter;
        if (tparam != null)
        {
          DeviceParameter param = GetETSParameterForChannelType(tparam.ValueParameters);
          if (Value != null)
          {
            try
            {
              // Value is an index into the enum values of the first value parameter; a non-numeric
              // value, an out-of-range index or a null parameter falls back to the raw Value.
              int index = Convert.ToInt32(Value);
              return param.Parameter.ParamType.EnumValues[index].DisplayedValue;
            }
            catch (Exception) { return Value; }
          }
        }
        return Value;
      }
    }

    ///<summary>
    ///Hardware function definition
    ///</summary>
    public ChannelDefinition Definition 
    { 
      get { return _Definition; } 
      set { _Definition = value; } 
    }

    /// <summary>Gets the associated ETS Parameter.</summary>
    /// <value>The ets parameter.</value>
    public TopParameter ETSTopParameter
    {
      get { return Library.ETSDevice.GetParameter(this.Key); }
    }
    public DeviceParameter GetETSParameterForChannelType(ObservableCollection<DeviceParameter> valueParameters)
    {
      if (valueParameters == null || valueParameters.Count == 0)
      {
        return null;
      }
      // The first value parameter is taken as the one describing the channel type.
      return valueParameters[0];
    }


    /// <summary>Preserve the channel ETS Dependency parameters.
    /// This method should be call before an ETS synchonize.
    /// Dependency params are used at function level with Function.ParameterDependency
    /// </summary>
    public void PreserveETSDependencyParameters()
    {
      TopParameter topParam = ETSTopParameter;
      if (topParam != null)
      {
        PreserveETSDependencyParameters(topParam.ValueParameters);
      }
    }

    public void PreserveETSDependencyParameters(IEnumerable<DeviceParameter> valueParameters)
    {
      if (_ETSDependencyParams == null)
        _ETSDependencyParams = new Dictionary<string, string>();
      _ETSDependencyParams.Clear();

      if (valueParameters != null)
      {
        foreach (DeviceParameter par in valueParameters)
        {
          // Add throws on a duplicate key, so the parameters must have unique keys.
          _ETSDependencyParams.Add(par.Key, par.Value);
        }
      }
    }

    /// <summary>
    /// Gets the GetDevParameterValue. 
    /// A few device parameters are for language configuration.
    /// Those language parameters are not handled here.
    /// Should return null if eip not found.
    /// </summary>
    /// <param name="name">The name.</param>
    public string GetDevParameterValue(string name)
    {
      if (string.IsNullOrEmpty(name) || ETSTopParameter == null || ETSTopParameter.ValueParameters == null)
        return null;
      // The trailing underscore stops "Mode" from also matching "Mode2"; only parameters whose
      // names start with "Mode_" are considered.
      string paramName = name + "_";
      ParameterBaseType type;
      return GetDevParameterValue(paramName, null, false, out type);
    }

    public DeviceParameter GetDevParameter(string nameStartWith)
    {
      if (string.IsNullOrEmpty(nameStartWith) || ETSTopParameter == null || ETSTopParameter.ValueParameters == null)
        return null;
      var query = from dp in ETSTopParameter.ValueParameters
                  where dp.Name.StartsWith(nameStartWith)
                  select dp;

      if (query.Any())
      {
        // When several names share the prefix, the first in collection order wins.
        DeviceParameter par = query.First();
        return par;
      }
      return null;
    }

    /// <summary>Gets the device parameter value.</summary>
    /// <param name="nameStartWith">Name of the name start with, include "_" if want to not includ sub name</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="convertParam">if set to <c>true</c> [convert param].</param>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    public string GetDevParameterValue(string nameStartWith, string defaultValue, bool convertParam, out ParameterBaseType type)
    {
      type = ParameterBaseType.BTNone;
      DeviceParameter param = GetDevParameter(nameStartWith);
      if (param!=null)
      {
        type = param.Parameter.ParamType.BaseType;
        // Undefined and multilingual parameters are read through the project ETS parameter, not
        // the device parameter value.
        if (ParameterBaseType.BTNone.Equals(param.Parameter.ParamType.BaseType) || ParameterBaseType.ptMultilingual.Equals(param.Parameter.ParamType.BaseType))
        {
          //multiple languages
          var etsparam = Project.GetEtsParameter(param);
          return etsparam.Value;
        }
        else if (convertParam)
        {
          //convert signed, include signed and sfloat
          if (ParameterBaseType.BTSigned.Equals(param.Parameter.ParamType.BaseType) || ParameterBaseType.BT2ByteFloat.Equals(param.Parameter.ParamType.BaseType))
          {
            // Only signed and float types are converted, and only when convertParam is true; other
            // types return the raw value.
            return Utils.ConvertNumberValue(param.Value);
          }
        }
        return param.Value;
      }
      // The default is returned only when no parameter matches; a matched parameter with a null
      // value returns null.
      return defaultValue;
    }

    /// <summary>Gets the GetDevParameterLocalizedValue. 
    /// For multilingual ETS parameter.
    /// Should return null if eip not found.</summary>
    /// <param name="name">The name.</param>
    public LocalizedResource GetDevParameterLocalizedValue(string name)
    {
      if (string.IsNullOrEmpty(name) || ETSTopParameter == null || ETSTopParameter.ValueParameters == null)
        return null;
      var query = from dp in ETSTopParameter.ValueParameters
                  where dp.Name.StartsWith(name)
                  select dp;

      if (query.Any())
      {
        DeviceParameter par = query.First();
        if (ParameterBaseType.BTNone.Equals(par.Parameter.ParamType.BaseType) || ParameterBaseType.ptMultilingual.Equals(par.Parameter.ParamType.BaseType))
        {
          //multiple languages
          var etsparam = Project.GetEtsParameter(par);
          return etsparam.LocalizedValue;
        }
      }
      return null;
    }

    /// <summary>Gets the functions of this channel. 
    /// It is the first level of functions.
    /// All functions with there eventual sub functions.
    /// Function are filtered with the channel dependency.</summary>
    /// <returns></returns>
    public IEnumerable<Function> GetFunctions()
    {
      ChannelDefinition def = Definition;
      if (def == null || string.IsNullOrEmpty(def.ParameterType)
              || Definition.Functions == null)
      {
        return null;
      }
      bool dependencyMatch = false;
      bool parameterDependencyMatch = false;
      ObservableCollection<Function> list = new ObservableCollection<Function>();
      foreach (Function f in def.Functions)
      {
        dependencyMatch = IsChannelDependencyMatch(f);
        parameterDependencyMatch = IsParameterDependencyMatch(f);
        // A function is kept only when both the channel-value dependency and the ETS parameter
        // dependency match.
        if (dependencyMatch)
        {
          if (parameterDependencyMatch)
          {
            list.Add(f);
          }
        }
      }
      return list;
    }

    private bool IsChannelDependencyMatch(Function f)
    {
      if (f == null)
      {
        return false;
      }
      bool result;
      bool hasChannelDependency = (f.ChannelDependency!= null && !string.IsNullOrEmpty(f.ChannelDependency.Value));
      if (hasChannelDependency)
      {
        // A channel dependency of "3" keeps the function only while the channel Value is "3".
        result = this.Value.Equals(f.ChannelDependency.Value);
      }
      else
      {
        result = true;
      }
      return result;
    }

    private bool IsParameterDependencyMatch(Function f)
    {
      if (f == null)
      {
        return false;
      }
      if (f.ParameterDependency != null)
      {
        if (_ETSDependencyParams != null)
        {
          foreach (KeyValuePair<string, string> kvp in _ETSDependencyParams)
          {
            // Matches only against the snapshot taken by PreserveETSDependencyParameters; with no
            // snapshot, every function with a parameter dependency is excluded.
            if (f.ParameterDependency.ParameterKey.Equals(kvp.Key) && f.ParameterDependency.Value.Equals(kvp.Value))
            {
              return true;
            }
          }
        }
        return false;
      }
      else
      {
        return true;
      }
    }


    /// <summary>
    /// Gets the function by key type of first level.
    /// Could be big impact on performance...
    /// </summary>
    public Function GetFunctionBySubtype(string subFunctionType)
    {
      if (!string.IsNullOrEmpty(subFunctionType))
      {
        IEnumerable<Function> functions = GetFunctions();
        if (functions != null)
        {
          string searchKey = "";
          // A leading "*" switches the search from SubFunction to TypeKey: "*Dim" matches TypeKey
          // "Dim".
          if (subFunctionType.StartsWith("*"))
          {
            searchKey = subFunctionType.Substring(1);
          }
          foreach (Function f in functions)
          {
            if (subFunctionType.StartsWith("*"))
            {
              if (searchKey.Equals(f.TypeKey))
              {
                return f;
              }
            }
            else
            {
              if (subFunctionType.Equals(f.SubFunction))
              {
                return f;
              }
            }
          }
        }
      }
      return null;
    }

    public bool CanBeUsedInScene()
    {
      if (this.Definition != null)
      {
        // A channel with no definition or no matching parameter value is never usable in scenes.
        ParameterValue value = this.Library.GetParameterValue(this.Definition.ParameterType, this.Value);
        if (value != null)
        {
          return value.UsedInScene;
        }
      }
      return false;
    }

    /// <summary>
    /// Gets the functions used in scene (dependency match).
    /// It is the first level of functions.
    /// All functions with there eventual sub functions
    /// Functons are filtered with the channel dependency.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<Function> GetFunctionsUsedInScene()
    {
      IEnumerable<Function> list = this.GetFunctions();
      if (list != null)
      {
        ObservableCollection<Function> resultList = new ObservableCollection<Function>();
        foreach (Function function in list)
        {
          if (function.CanBeUsedInScene())
          {
            resultList.Add(function);
          }
        }
        return resultList;
      }
      return null;
    }

    public BCUCommunicationObject GetReadComObjOfFunctionNotUsedInScene()
    {
      IEnumerable<Function> list = this.GetFunctions();
      if (list != null)
      {
        foreach (Function function in list)
        {
          if (!function.CanBeUsedInScene())
          {
            BCUCommunicationObject obj = function.GetBCUComObject("ReadComObj");
            if (obj != null)
            {
              return obj;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Gets the functions used in menu (dependency match).
    /// It is the first level of functions.
    /// Could contain empty sub functions.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<Function> GetFunctionsUsedInMenu()
    {
      IEnumerable<Function> list = this.GetFunctions();
      if (list != null)
      {
        // Evaluated lazily, so UsedInMenu is read when the result is enumerated.
        IEnumerable<Function> resultList = list.Where(fct => fct.UsedInMenu);
        return resultList;
      }
      return null;
    }


    /// <summary>
    /// Determines whether the specified key is same then function key of this channel.
    /// </summary>
    /// <param name="key">The key.</param>
    public bool IsFunctionForThisChannel(string key)
    {
      if (this.Definition != null && this.Definition.Functions != null)
      {
        IEnumerable<Function> v = from fct in this.Definition.Functions
                                  where fct.Key.Equals(key)
                                  select fct;
        if (v.Any())
          return true;
      }
      return false;
    }

    /// <summary>Determines whether [is channel name valid]</summary>
    /// <param name="error">if set to <c>true</c> [error].</param>
    /// <param name="message">The message.</param>
    /// <returns>
    /// 	<c>true</c> if [is channel name valid] [the specified error]; otherwise, <c>false</c>.
    /// </returns>
    public bool IsChannelNameValid(out bool error, out string message)
    {
      message = "";
      error = false;
      bool valid = true;
      foreach (Language lng in Project.Languages)
      {
        if (lng.IsActive)
        {
          //at least one character
          if (string.IsNullOrEmpty(GetName(lng.Id)))
          {
            valid = false;
            // Each message after the first starts on a new line.
            message += ("".Equals(message) ? "" : Environment.NewLine);
            message += lng.DisplayName + Properties.Resources.Channels_State_NoChannelName;
          }
          else
          {
            string langId = lng.Id;

            string name = GetName(langId);

            //check channel length for each language:
            //  RCEditor limitation to 50 characters
            if (name.Length > 50)
            {
              error = true;
              valid = false;
              message += ("".Equals(message) ? "" : Environment.NewLine);
              message += lng.DisplayName + Properties.Resources.Channels_State_TooManyCharacters+50;
            }

            //check skin limitations
            if (!Project.ActiveSkin.CheckTextLength(name))
            {
              valid = false;
              message += ("".Equals(message) ? "" : Environment.NewLine);
              message += lng.DisplayName + Properties.Resources.Channels_State_NameTooLong;
            }

            //it should be uniq for all languages in all active channels
            foreach (Channel ch in Project.Channels)
            {
              // Channels whose IsActive is null still count as active for uniqueness, since only
              // false is skipped.
              if (ch.IsActive != false && ch != this && name.Equals(ch.GetName(langId)))
              {
                error = true;
                valid = false;
                message += ("".Equals(message) ? "" : Environment.NewLine);
                message += lng.DisplayName + Properties.Resources.Channels_State_DuplicateChannelName;
                // One duplicate message per language is enough, so the search stops at the first
                // clash.
                break;
              }
            }
          }
        }
      }
      return valid;
    }

    /// <summary>Synchronizes ETS parameters.
    /// ETS parameters are set with the current selected values in the EiBChannels..</summary>
    /// <param name="modifyDevice">The modify device.</param>
    public void SynchronizeETSParameters(IModifyDevice modifyDevice)
    {
      ChannelDefinition def = Definition;
      if (def == null || string.IsNullOrEmpty(def.ParameterType)
              || Definition.Functions == null)
      {
        return;
      }
      string val = null;
      // An inactive channel, or one whose IsActive is null, is written as "0" even when it has a
      // value.
      if (this.IsActive==true)
      {
        //not unused
        val = this.Value;
      }
      if (string.IsNullOrEmpty(val))
      {
        val = "0";
      }
      
      // The parameter key is formatted with the invariant culture so the device key does not
      // depend on the user's locale.
      modifyDevice.SetParameterValue(Definition.ParameterKey.ToString(CultureInfo.InvariantCulture), val);
    }
  }
}
