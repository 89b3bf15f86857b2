/*
 * Wraps one string identifier so both data-contract and binary serialization can store it;
 * ToString gives back the raw string.
 */
using System;

namespace Ets.Plugin.Helper.Core
{
    [System.Runtime.Serialization.DataContract]
    [Serializable]
    public class ResourceId
    {
        public ResourceId(string id)
        {
            this.Id = id;
        }

        [System.Runtime.Serialization.DataMember]
        public string Id { get; private set; }

        public override string ToString()
        {
            return Id;
        }
    }
}
