/*
 * Holds seven weekday on/off flags for a schedule period, serialized as data contract members and
 * reachable either by one property per day or by a DayOfWeek through SetDayActive and
 * GetDayStatus. Property setters and SetDayActive store the value and then pass the property name
 * to OnPropertyChanged. ResetPeriod and GetDayStatus work on the fields directly, so a reset
 * clears all days without any notification. Clone gives a copy whose flags change independently of
 * the original.
 */
using System;
using System.Runtime.Serialization;

namespace CTEdit.Controls.Scheduler
{
    [Serializable()]
    [DataContract()]
    public class SchedulerPeriod : SchedulerBase, ICloneable
    {
        /// <summary>
        /// Each flag is a DataMember on the field itself, so serialized data keeps the day states
        /// without going through the properties.
        /// </summary>
        [DataMember()]
        private bool _mondayActive;
        [DataMember()]
        private bool _tuesdayActive;
        [DataMember()]
        private bool _wednesdayActive;
        [DataMember()]
        private bool _thursdayActive;
        [DataMember()]
        private bool _fridayActive;
        [DataMember()]
        private bool _saturdayActive;
        [DataMember()]
        private bool _sundayActive;

        /// <summary>
        /// Nothing to initialise: every flag starts false, so a new period has no active day.
        /// </summary>
        public SchedulerPeriod()
        {
        }

        /// <summary>
        /// Assigns the fields, not the properties, so no OnPropertyChanged call is made for any of
        /// the seven days and bound listeners are not told of the reset.
        /// </summary>
        public void ResetPeriod()
        {
            _mondayActive = false;
            _tuesdayActive = false;
            _wednesdayActive = false;
            _thursdayActive = false;
            _fridayActive = false;
            _saturdayActive = false;
            _sundayActive = false;
        }

        public bool MondayActive
        {
            get
            {
                return _mondayActive;
            }
            // Stores first and then passes the name to OnPropertyChanged, so a handler reading
            // MondayActive sees the new value; the other six days follow the same pattern, and the
            // call is made even when the value is unchanged.
            set
            {
                _mondayActive = value;
                OnPropertyChanged("MondayActive");
            }
        }

        public bool TuesdayActive
        {
            get
            {
                return _tuesdayActive;
            }
            set
            {
                _tuesdayActive = value;
                OnPropertyChanged("TuesdayActive");
            }
        }

        public bool WednesdayActive
        {
            get
            {
                return _wednesdayActive;
            }
            set
            {
                _wednesdayActive = value;
                OnPropertyChanged("WednesdayActive");
            }
        }

        public bool ThursdayActive
        {
            get
            {
                return _thursdayActive;
            }
            set
            {
                _thursdayActive = value;
                OnPropertyChanged("ThursdayActive");
            }
        }

        public bool FridayActive
        {
            get
            {
                return _fridayActive;
            }
            set
            {
                _fridayActive = value;
                OnPropertyChanged("FridayActive");
            }
        }

        public bool SaturdayActive
        {
            get
            {
                return _saturdayActive;
            }
            set
            {
                _saturdayActive = value;
                OnPropertyChanged("SaturdayActive");
            }
        }

        public bool SundayActive
        {
            get
            {
                return _sundayActive;
            }
            set
            {
                _sundayActive = value;
                OnPropertyChanged("SundayActive");
            }
        }

        /// <summary>
        /// Routes through the day properties, so unlike ResetPeriod each call reaches
        /// OnPropertyChanged with that day's name; for example SetDayActive(DayOfWeek.Friday, true)
        /// sets FridayActive and reports FridayActive.
        /// </summary>
        public void SetDayActive(DayOfWeek day, bool active)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    {
                        MondayActive = active;
                        break;
                    }
                case DayOfWeek.Tuesday:
                    {
                        TuesdayActive = active;
                        break;
                    }
                case DayOfWeek.Wednesday:
                    {
                        WednesdayActive = active;
                        break;
                    }
                case DayOfWeek.Thursday:
                    {
                        ThursdayActive = active;
                        break;
                    }
                case DayOfWeek.Friday:
                    {
                        FridayActive = active;
                        break;
                    }
                case DayOfWeek.Saturday:
                    {
                        SaturdayActive = active;
                        break;
                    }
                case DayOfWeek.Sunday:
                    {
                        SundayActive = active;
                        break;
                    }
                // Only reached for an integer cast to DayOfWeek outside the seven named days; such
                // a call changes nothing and sends no notification.
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the backing fields directly and returns false for any value outside the seven
        /// named days, so an unknown day reads as inactive.
        /// </summary>
        public bool GetDayStatus(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    {
                        return _mondayActive;
                    }
                case DayOfWeek.Tuesday:
                    {
                        return _tuesdayActive;
                    }
                case DayOfWeek.Wednesday:
                    {
                        return _wednesdayActive;
                    }
                case DayOfWeek.Thursday:
                    {
                        return _thursdayActive;
                    }
                case DayOfWeek.Friday:
                    {
                        return _fridayActive;
                    }
                case DayOfWeek.Saturday:
                    {
                        return _saturdayActive;
                    }
                case DayOfWeek.Sunday:
                    {
                        return _sundayActive;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// MemberwiseClone copies the seven bools by value, so changing the copy never affects the
        /// original; reference-type fields declared in SchedulerBase, if any, are shared rather
        /// than duplicated.
        /// </summary>
        public object Clone()
        {
            SchedulerPeriod sp = (SchedulerPeriod)this.MemberwiseClone();

            return sp;
        }
    }
}
