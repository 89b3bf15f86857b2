/*
 * Stores the values chosen for the functions of one channel and checks or formats them using the
 * project and library it was built with. ValidateValues looks up each value's format through the
 * library and reads its range from the channel's device parameters. It then rounds each value and
 * resets it when it falls out of range. FunctionValuesInUse keeps only values whose function the
 * channel allows in scenes, and ToString renders those. Any lookup of a ChannelKey that names no
 * channel throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;
using System.Collections.ObjectModel;
using CTEdit.Persistence;
using CTEdit.Controls;
using CTEdit.Controls.CommonControls;

namespace CTEdit.Core {
  [Serializable()]
  [DataContract]
  [ChecksumAttribute]
  public class ChannelValue : ICloneable
  {

    /// <summary>
    /// Project and library are not data members, so they come only from the constructor; Clone
    /// shares them rather than copying them.
    /// </summary>
    private Project mProject;
    private Library mLibrary;

    // ---- CONSTRUCTORS ----

    public ChannelValue(Project project, Library library)
    {
      FunctionValues = new ObservableCollection<ChannelFunctionValue>();
      mProject = project;
      mLibrary = library;
    }

    #region Properties

    [DataMember]
    [Checksum]
    public string ChannelKey
    {
      get;
      set;
    }

    [DataMember]
    [Checksum]
    public bool IsUsed
    {
      get;
      set;
    }

    [DataMember]
    [Checksum]
    public ObservableCollection<ChannelFunctionValue> FunctionValues
    {
      get;
      set;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Create a copy
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
      // MemberwiseClone shares the key, project and library. The collection is then replaced with
      // clones, so edits to the copy's function values leave the original unchanged.
      ChannelValue p = (ChannelValue)this.MemberwiseClone();
      //reset editable collections
      p.FunctionValues = new ObservableCollection<ChannelFunctionValue>();
      foreach (ChannelFunctionValue fv in this.FunctionValues)
      {
        p.FunctionValues.Add((ChannelFunctionValue)fv.Clone());
      }
      return p;
    }

    /// <summary>Validate the values with the function.
    /// The function parameter GA value parameters will be updated with the function parameter values.
    /// Channel ETS parameters are needed for validation.
    /// </summary>
    public void ValidateValues()
    {
      
      foreach (ChannelFunctionValue chFncVal in this.FunctionValues)
      {
        string min = null;
        string max = null;
        int decimalPlaces = 0;
        // A null format means no range applies, and the value is left untouched.
        FunctionValueFormat fvFormat = GetFormat(chFncVal, out min, out max, out decimalPlaces);
        
        if (fvFormat != null)
        {
          //validate value
          string val = chFncVal.Val;
          // The rounded value is written back before the range test, so a value is stored rounded
          // even when it is in range.
          val = UsefullStringOperations.RoundToDecimalPlaces(val, decimalPlaces, true);
          chFncVal.Val = val;

          // The calls compare val against max and min against val with the same decimal places. If
          // either returns true, the value is replaced by the minimum, not by the nearer bound.
          if (UsefullStringOperations.CompareStrings(val, max, decimalPlaces, true)
            || UsefullStringOperations.CompareStrings(min, val, decimalPlaces, true))
          {
              chFncVal.Val = min;
          }
        }
      }
    }

    /// <summary>Gets the format.
    /// Should be linked to a function with a ParameterDependency</summary>
    /// <param name="chFncVal">The ch FNC val.</param>
    /// <param name="min">The min.</param>
    /// <param name="max">The max.</param>
    /// <param name="decimalPlaces">The decimal places.</param>
    /// <returns></returns>
    private FunctionValueFormat GetFormat(ChannelFunctionValue chFncVal, out string min, out string max, out int decimalPlaces)
    {
      min = null;
      max = null;
      decimalPlaces = 0;
      FunctionValueFormat fmt = GetFormat(chFncVal);
      if (fmt != null)
      {
        // With neither dependency set there is no range, so no format is returned.
        if (string.IsNullOrEmpty(fmt.DependencyMin) && string.IsNullOrEmpty(fmt.DependencyMax))
        {
          return null;
        }
        Channel ch = mProject.GetChannel(this.ChannelKey);
        if (ch == null)
          throw new Exception("Channel '" + ChannelKey + "' not found!");
        // Both dependencies may name the same parameter; either of them may be null.
        if (string.Equals(fmt.DependencyMin, fmt.DependencyMax))
        {
          // When both names match, the range is the fixed minimum and maximum of that one
          // parameter's type. For example, a type from 0 to 100 gives min "0" and max "100".
          Ets.Plugin.Helper.Project.eib.DeviceParameter.DeviceParameter rangeParam = ch.GetDevParameter(fmt.DependencyMin);
          if (rangeParam != null)
          {
            
            min = rangeParam.Parameter.ParamType.MinimumValue.ToString();
            max = rangeParam.Parameter.ParamType.MaximumValue.ToString();

            decimalPlaces = GetDecimalPlaces(rangeParam);
            return fmt;
          }
        }
        else
        {
          // With different names the range comes from the current values of two parameters. If one
          // name is empty, GetDevParameter returns null for it and no format is returned.
          Ets.Plugin.Helper.Project.eib.DeviceParameter.DeviceParameter minRangeParam = ch.GetDevParameter(fmt.DependencyMin);
          Ets.Plugin.Helper.Project.eib.DeviceParameter.DeviceParameter maxRangeParam = ch.GetDevParameter(fmt.DependencyMax);
          if (minRangeParam != null && maxRangeParam != null)
          {
            min = minRangeParam.Value;
            max = maxRangeParam.Value;

            decimalPlaces = GetDecimalPlaces(minRangeParam);
            return fmt;
          }
        }
      }

      return null;
    }

    private int GetDecimalPlaces(Ets.Plugin.Helper.Project.eib.DeviceParameter.DeviceParameter dp)
    {
      int decimalPlaces = 0;
      string hint = dp.Parameter.ParamType.Hint;
      // Only a hint of the form DecimalPlaces=n sets the count. "DecimalPlaces=2" gives 2, while
      // an unparsable rest leaves 0, because TryParse writes 0 on failure.
      if (!string.IsNullOrEmpty(hint) && hint.StartsWith("DecimalPlaces="))
      {
        string decimFormat = hint.Replace("DecimalPlaces=", "");
        int.TryParse(decimFormat, out decimalPlaces);
      }
      return decimalPlaces;
    }

    /// <summary>Gets the format.
    /// Should be linked to a function with a ParameterDependency</summary>
    /// <param name="chFncVal">The ch FNC val.</param>
    /// <returns></returns>
    private FunctionValueFormat GetFormat(ChannelFunctionValue chFncVal)
    {
      FunctionValueFormat fvFormat = null;
      if (chFncVal != null)
      {
        // The function is found by key and its format by the function's type key, so a missing
        // function or format gives null.
        Function fct = mLibrary.GetFunction(chFncVal.FunctionKey);
        if (fct != null)
        {
          fvFormat = mLibrary.GetFunctionValueFormat(fct.TypeKey);
        }
      }
      return fvFormat;
    }

    /// <summary>
    /// Gets the function values used in scene
    /// </summary>
    public List<ChannelFunctionValue> FunctionValuesInUse
    {
      get
      {
        List<ChannelFunctionValue> result = new List<ChannelFunctionValue>();
        Channel ch = mProject.GetChannel(this.ChannelKey);
        if (ch == null)
          throw new Exception("Channel '" + ChannelKey + "' not found!");
        // Scene functions come from the channel's dependency-filtered function list, so values of
        // functions filtered out by the current channel value are dropped.
        IEnumerable<Function> functions = ch.GetFunctionsUsedInScene();
        List<string> fctKeys = new List<string>();
        if (functions != null)
        {
          foreach (Function fct in functions)
          {
            if (!string.IsNullOrEmpty(fct.Key))
            {
              fctKeys.Add(fct.Key);
            }
          }
        }
        // The result keeps the order of FunctionValues; a null function list gives an empty
        // result.
        foreach (ChannelFunctionValue v in this.FunctionValues)
        {
          if (fctKeys.Contains(v.FunctionKey))
          {
            result.Add(v);
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Value (only function values in use)
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      string result = "";
      List<ChannelFunctionValue> fValues = FunctionValuesInUse;
      foreach(ChannelFunctionValue chFncVal in fValues)
      {
        string value = chFncVal.ToString();
        FunctionValueFormat fmt = GetFormat(chFncVal);
        if (fmt != null && fmt.ValueFormat != null)
        {
          // Any exception while formatting leaves the raw value for this entry.
          try
          {
            // For list editors the stored value is shown as the name of the first entry with that
            // value, and stays raw when no entry matches.
            if (FunctionValueEditorType.List.Equals(fmt.EditorType))
            {
              ObservableCollection<FunctionValue> values = fmt.ListValues;
              IEnumerable<string> textE = from val in values.Cast<FunctionValue>() where val.Value.Equals(chFncVal.Val) select val.Name;
              if (textE.Count()>0)
              {
                value = textE.FirstOrDefault();
              }
            }
            else
            {
              if (!string.Empty.Equals(fmt.ValueFormat))
              {
                // The value fills {0} of the format; for example, "{0} %" with Val "50" gives "50
                // %".
                value = string.Format(fmt.ValueFormat, chFncVal.ToString());
              }
            }
          }catch{}
        }
        // Each value is followed by a space, so a non-empty result ends with one, and no values in
        // use give an empty string.
        result = result + value + " ";
      }
      return result;
    }
    #endregion
  }
}
