using System;
using System.Runtime.Serialization;

namespace CTEdit.Core
{
    /// <summary>
    /// Communication object of the bus coupling unit that a function uses, identified by its
    /// number and its role (e.g. "ReadComObj").
    /// </summary>
    [Serializable]
    [DataContract]
    public class BCUCommunicationObject
    {
        public BCUCommunicationObject()
        {
        }

        [DataMember]
        public int Number { get; set; }

        [DataMember]
        public string ComObjectType { get; set; }

        /// <summary>
        /// Is the object used in a scene
        /// </summary>
        [DataMember]
        public bool UsedInScene { get; set; }
    }
}
