/*
 * Describes a kind of control: its name, ID, style, whether a symbol and text are required, and
 * the function types it accepts, all serialized as data members.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CTEdit.Core {
  [Serializable()]
  [DataContract]
  public class ControlType {

    /// <summary>
    /// AllowedFunctionTypes has a private setter, so callers fill the collection created here.
    /// </summary>
    public ControlType() {
      this.AllowedFunctionTypes = new ObservableCollection<FunctionType>();
    }

    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public IconConverter.ControlType ID { get; set; }
    [DataMember]
    public bool SymbolRequired { get; set; }
    [DataMember]
    public bool TextRequired { get; set; }
    [DataMember]
    public ItemStyle Style { get; set; }
    [DataMember]
    public ObservableCollection<FunctionType> AllowedFunctionTypes { get; private set; }
  }
}
