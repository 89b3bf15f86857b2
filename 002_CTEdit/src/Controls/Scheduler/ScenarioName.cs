/*
 * Holds a scenario name, starting as an empty string, serialisable by data contract and copyable
 * through a shallow Clone.
 */
using System;
using System.Runtime.Serialization;

namespace CTEdit.Controls.Scheduler
{
    [Serializable]
    [DataContract]

    public class ScenarioName : ICloneable
        {
            public ScenarioName()
            {
                this.Name = "";
            }

            [DataMember]
            public String Name { get; set; }

            public Object Clone()
            {
                // Shallow copy; the string is immutable, so the copy and original never affect
                // each other.
                return (ScenarioName)this.MemberwiseClone();
            }
        }
}
