using System;
using System.Runtime.Serialization;
using IconConverter;

namespace CTEdit.Core
{
    /// <summary>
    /// One function type of the device. The library creates one per FunctionIDs value, so the key
    /// the library file uses for a type is the name of its ID.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FunctionType
    {
        /// <summary>
        /// Settings of the control types that allow this type; filled while control types load and
        /// not serialized, like the settings themselves.
        /// </summary>
        [NonSerialized]
        private ControlTypeSettings _Settings = new ControlTypeSettings();

        public FunctionType()
        {
        }

        [DataMember]
        public FunctionIDs ID { get; set; }

        public string Key
        {
            get { return ID.ToString(); }
        }

        public ControlTypeSettings Settings
        {
            get { return _Settings; }
        }
    }
}
