using System;
using System.Runtime.Serialization;

namespace CTEdit.Core {
  /// <summary>
  /// Represents a communication object (as defined by the DIN standard).
  /// As returned by the device.
  /// </summary>
  [Serializable()]
  [DataContract]
  public class DevCommunicationObject {

    /// <summary>
    /// Construktor
    /// </summary>
    public DevCommunicationObject() {

    }

    /// <summary>
    /// Construktor
    /// </summary>
    public DevCommunicationObject(string header, int id) {
      this.Header = header;
      this.ID = id;
    }

    //Header
    [DataMember]
    public string Header {
      get;
      set;
    }

    ///<summary>
    ///Type of communication object. See target device documentation.
    ///</summary>
    [DataMember]
    public int ID {
      get;
      set;
    }

    /// <summary>
    /// Function associated the the communication object
    /// </summary>
    [DataMember]
    public string Function {
      get;
      set;
    }

    /// <summary>
    /// Is the Object used in a Scene
    /// </summary>
    [DataMember]
    public bool UsedInScene {
      get;
      set;
    }

    /// <summary>
    /// Formats the data for display
    /// </summary>
    /// <returns></returns>
    public override string ToString() {
      // Used for display, showing the ID first and then the header.
      return string.Format("ID={0} {1}", ID, Header);
    }
  }
}
