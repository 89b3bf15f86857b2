using System;
using System.Runtime.Serialization;

namespace CTEdit.Core
{
    /// <summary>
    /// A named constant of a library function (for example the scene number "SzeneID0" or the
    /// target template of a page switch).
    /// </summary>
    [Serializable]
    [DataContract]
    public class Parameter
    {
        public Parameter()
        {
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
