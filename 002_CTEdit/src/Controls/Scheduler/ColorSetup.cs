using System;
using System.Runtime.Serialization;

namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// A colour ("#RRGGBB") for a value: interval values between two setups get a blend of their
    /// colours; alternate row colours use the value as their group.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class ColorSetup
    {
        public ColorSetup()
        {
        }

        public ColorSetup(string color, float value)
        {
            this.Color = color;
            this.Value = value;
        }

        [DataMember]
        public string Color { get; set; }

        [DataMember]
        public float Value { get; set; }
    }
}
