/*
 * Holds a dependency as three strings (a type, a parameter key and a value), all serialized as
 * data members, with a one-line text form for display.
 */
using System;
using System.Runtime.Serialization;

namespace CTEdit.Core {
  [Serializable()]
  [DataContract]
  public class Dependency {

    #region member

    /// <summary>
    /// Construktor
    /// </summary>
    public Dependency() {
    }
    #endregion

    #region properties

    /// <summary>
    /// The type of the dependency.
    /// </summary>
    [DataMember]
    public string Type { get; set; }

    [DataMember]
    public string ParameterKey { get; set; }

    [DataMember]
    public string Value { get; set; }

    #endregion

    #region methods
    /// <summary>
    /// For example, Type "A", ParameterKey "K" and Value "1" give "Type=A K:1".
    /// </summary>
    public override string ToString() {
      return string.Format("Type={0} {1}:{2}", Type, ParameterKey, Value);
    }
    #endregion
  }
}
