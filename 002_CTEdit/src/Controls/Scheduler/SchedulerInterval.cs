/*
 * Holds one time span of a scheduler scenario, a start and end time with a cloneable value and an
 * IgnoreValue flag. Data-contract and checksum serialization work on the private fields under
 * fixed names. XmlSerializer sees only the string mirrors of Start and End, because Value and
 * IgnoreValue are marked XmlIgnore. The property setters raise change notifications through
 * OnPropertyChanged, while the XML setters assign the fields silently. Clone copies the fields and
 * also clones the value.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;

namespace CTEdit.Controls.Scheduler
{
    [DataContract]
    [Checksum]
    [Serializable]
    public class SchedulerInterval : SchedulerBase, ICloneable
    {
        [DataMember(Name = "Start")]
        [Checksum(Name = "Start")]
        private TimeSpan _start;

        [DataMember(Name = "End")]
        [Checksum(Name = "End")]
        private TimeSpan _end;

        [DataMember(Name = "Value")]
        [Checksum(Name = "Value")]
        private ICloneable _value;

        [DataMember(Name = "IgnoreValue")]
        [Checksum(Name = "IgnoreValue")]
        private Boolean _ignoreValue;

        public SchedulerInterval()
        {
            _start = new TimeSpan();
            _end = new TimeSpan();
            _value = null;
            _ignoreValue = false;
        }

        /// <summary>
        /// The value is cast to ICloneable, so null is accepted but an object that is not cloneable
        /// throws InvalidCastException; callers such as the temperature templates pass Temperature
        /// objects.
        /// </summary>
        public SchedulerInterval(TimeSpan start, TimeSpan end, Object value)
        {
            _start = start;
            _end = end;
            this._value = (ICloneable)value;
            _ignoreValue = false;
        }

        [XmlIgnore]
        public TimeSpan Start
        {
            get { return _start; }
            set
            {
                _start = value;
                OnPropertyChanged("Start");
            }
        }

        [XmlElement("Start")]
        public string XmlStart
        {
            get
            {
                return _start.ToString();
            }
            // Writes the field directly, so deserializing from XML raises no Start change
            // notification; TimeSpan.Parse throws on malformed text.
            set
            {
                this._start = TimeSpan.Parse(value);
            }
        }

        [XmlIgnore]
        public TimeSpan End
        {
            get { return _end; }
            set
            {
                _end = value;
                OnPropertyChanged("End");
            }
        }

        [XmlElement("End")]
        public string XmlEnd
        {
            get
            {
                return _end.ToString();
            }
            set
            {
                this._end = TimeSpan.Parse(value);
            }
        }

        [XmlIgnore]
        public ICloneable Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        [XmlIgnore]
        public Boolean IgnoreValue
        {
            get { return _ignoreValue; }
            set
            {
                _ignoreValue = value;
                OnPropertyChanged("IgnoreValue");
            }
        }

        /// <summary>
        /// MemberwiseClone copies the start, end and flag by value. Value is then cloned
        /// separately, so the copy and the original never share one value object; a null Value
        /// stays null.
        /// </summary>
        public Object Clone()
        {
            SchedulerInterval cell = (SchedulerInterval)MemberwiseClone();
            if (this.Value != null)
            {
                cell.Value = (ICloneable)this.Value.Clone();
            }
            return cell;
        }

    }
}
