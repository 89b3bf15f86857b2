/*
 * Wraps a float temperature for the scheduler, with change notification on Value and a display
 * string that can show a heating mode name instead of the number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;


namespace CTEdit.Controls.Scheduler
{
    [Serializable()]
    [DataContract()]
    public class Temperature : SchedulerBase, ICloneable
    {
        [DataMember()]
        private float _value;

        public Temperature()
        {
            _value = 0;
        }

        public Temperature(float value)
        {
            _value = value;
        }

        public float Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public override string ToString()
        {
            // The default text is the number plus a resource suffix; when heating modes are
            // displayed and a mode's Value equals this value exactly, by float equality, the first
            // such mode's non-empty Name is shown instead.
            string retVal = Value.ToString() + CTEdit.Properties.Resources.Temperature_TempSuffix;
            IEnumerable<string> names;
            if (SchedulerDefaultSetup.DisplayHeatingModes && SchedulerDefaultSetup.Instance.HeatingModes != null)
            {
                names = SchedulerDefaultSetup.Instance.HeatingModes.Cast<HeatingMode>().Where(val => (val.Value == Value)).Select(val => val.Name);

                if (names.Count() > 0 && !String.IsNullOrEmpty(names.FirstOrDefault()))
                {
                    retVal = names.FirstOrDefault();
                }
            }

            return retVal;
        }

        /// <summary>
        /// This public Clone is used through a Temperature reference and the explicit ICloneable
        /// one through an ICloneable reference; both return a shallow MemberwiseClone with the same
        /// value.
        /// </summary>
        public object Clone()
        {
            Temperature t = (Temperature)this.MemberwiseClone();

            return t;
        }

        Object ICloneable.Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
