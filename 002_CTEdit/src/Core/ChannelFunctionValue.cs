/*
 * Holds one function's value within a channel as two strings, the function key and its value. Both
 * are data members and both are included in the checksum.
 */
using System;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;

namespace CTEdit.Core {
  [Serializable()]
  [DataContract]
  [ChecksumAttribute]
  public class ChannelFunctionValue : ICloneable
  {

    // ---- CONSTRUCTORS ----

    public ChannelFunctionValue()
    {
    }

    #region Properties

    [DataMember]
    [Checksum]
    public string FunctionKey
    {
      get;
      set;
    }

    [DataMember]
    [Checksum]
    public string Val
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
      // A memberwise copy is already a full copy, since both properties are strings.
      ChannelFunctionValue p = (ChannelFunctionValue)this.MemberwiseClone();
      return p;
    }

    /// <summary>
    /// Value
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      if (this.Val != null)
        return this.Val.ToString();
      return null;
    }
    #endregion
  }
}
