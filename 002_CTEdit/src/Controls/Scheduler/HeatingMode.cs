using System;
using System.Runtime.Serialization;

namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// A named heating set point (e.g. comfort at 21 °C); a temperature equal to its value is
    /// shown by the name.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class HeatingMode
    {
        public HeatingMode()
        {
        }

        public HeatingMode(string name, float value)
        {
            this.Name = name;
            this.Value = value;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public float Value { get; set; }
    }
}
