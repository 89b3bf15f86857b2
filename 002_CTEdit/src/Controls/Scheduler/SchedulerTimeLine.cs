/*
 * Holds the start and end times of a scheduler timeline; each setter stores its value and passes
 * the same name, Timeline, to OnPropertyChanged.
 */
using System;

namespace CTEdit.Controls.Scheduler
{
    public class SchedulerTimeLine : SchedulerBase
    {
        private TimeSpan _timelineStart;
        private TimeSpan _timelineEnd;

        public TimeSpan Start
        {
            get
            {
                return _timelineStart;
            }
            set
            {
                // Start and End report under one name, so a listener cannot tell which bound
                // changed and has to read both.
                _timelineStart = value;
                OnPropertyChanged("Timeline");
            }
        }

        public TimeSpan End
        {
            get
            {
                return _timelineEnd;
            }
            set
            {
                _timelineEnd = value;
                OnPropertyChanged("Timeline");
            }
        }
    }
}
