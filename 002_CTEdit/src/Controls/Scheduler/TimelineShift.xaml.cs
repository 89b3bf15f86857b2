/*
 * Slides the scheduler's visible time window, SchedulerWorkspace.Instance.Timeline, later or
 * earlier by the workspace's NavigationStep in whole hours, keeping it within one day from
 * 00:00:00 to 23:59:59. Each click runs StepTimeUp or StepTimeDown on both ends of the window,
 * builds a new SchedulerTimeLine from the results and assigns it back to the workspace. The two
 * step helpers clamp at the day's bounds and also switch the buttons' IsEnabled, so button state
 * follows the latest step as well as the check made on Loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CTEdit.Core;

namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// Interaction logic for TimelineShift.xaml
    /// </summary>
    public partial class TimelineShift : UserControl
    {
        public TimelineShift()
        {
            InitializeComponent();
            this.timelineShiftLeft.IsEnabled = true;
            this.timelineShiftRight.IsEnabled = true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer the workspace is not read, so both buttons keep the enabled state
            // set in the constructor.
            if (UiUtils.IsInDesignMode()) return;
            if (TimeSpan.Compare(SchedulerWorkspace.Instance.Timeline.Start, new TimeSpan(0, 0, 0)) == 0)
            {
                this.timelineShiftLeft.IsEnabled = false;
            }
            if (TimeSpan.Compare(SchedulerWorkspace.Instance.Timeline.End, new TimeSpan(23, 59, 59)) == 0)
            {
                this.timelineShiftRight.IsEnabled = false;
            }
        }

        private void timelineShiftRight_Click(object sender, RoutedEventArgs e)
        {
            var timeLine = new SchedulerTimeLine();
            // If the end is already 23:59:59, stepping returns the same value, so the click
            // changes nothing.
            if (
                TimeSpan.Compare(
                    this.StepTimeUp(SchedulerWorkspace.Instance.Timeline.End, SchedulerWorkspace.Instance.NavigationStep),
                    SchedulerWorkspace.Instance.Timeline.End) != 0)
            {
                timeLine.End = this.StepTimeUp(SchedulerWorkspace.Instance.Timeline.End,
                    SchedulerWorkspace.Instance.NavigationStep);
                // When the end is clamped, the start moves only by the hours the end gained. With
                // step 2 and end 23:00, the end goes to 23:59:59 and the start moves 1 hour. With
                // end 22:00, the start moves the full 2 hours.
                if (TimeSpan.Compare(timeLine.End, new TimeSpan(23, 59, 59)) == 0)
                {
                    if (SchedulerWorkspace.Instance.Timeline.End.Hours == 23)
                    {
                        timeLine.Start = this.StepTimeUp(SchedulerWorkspace.Instance.Timeline.Start,
                            24 - timeLine.End.Hours);
                    }
                    else
                    {
                        timeLine.Start = this.StepTimeUp(SchedulerWorkspace.Instance.Timeline.Start,
                            SchedulerWorkspace.Instance.NavigationStep);
                    }
                }
                else
                {
                    timeLine.Start = this.StepTimeUp(SchedulerWorkspace.Instance.Timeline.Start,
                        SchedulerWorkspace.Instance.NavigationStep);
                }
                // A new SchedulerTimeLine is assigned rather than the existing one being changed.
                SchedulerWorkspace.Instance.Timeline = timeLine;
            }
        }

        private void timelineShiftLeft_Click(object sender, RoutedEventArgs e)
        {
            var timeLine = new SchedulerTimeLine();
            if (
                TimeSpan.Compare(
                    this.StepTimeDown(SchedulerWorkspace.Instance.Timeline.Start,
                        SchedulerWorkspace.Instance.NavigationStep), SchedulerWorkspace.Instance.Timeline.Start) !=
                0)
            {
                timeLine.Start = this.StepTimeDown(SchedulerWorkspace.Instance.Timeline.Start,
                    SchedulerWorkspace.Instance.NavigationStep);
                // When the start is clamped to midnight, the end moves back by the current start's
                // hour count. With step 2, start 01:00 and end 09:00, the window becomes 00:00 to
                // 08:00.
                if (TimeSpan.Compare(timeLine.Start, new TimeSpan(0, 0, 0)) == 0)
                {
                    if (SchedulerWorkspace.Instance.Timeline.Start.Hours == 0)
                    {
                        timeLine.End = this.StepTimeDown(SchedulerWorkspace.Instance.Timeline.End,
                            SchedulerWorkspace.Instance.Timeline.Start.Hours);
                    }
                    else
                    {
                        timeLine.End = this.StepTimeDown(SchedulerWorkspace.Instance.Timeline.End,
                            SchedulerWorkspace.Instance.Timeline.Start.Hours);
                    }
                }
                else
                {
                    timeLine.End = this.StepTimeDown(SchedulerWorkspace.Instance.Timeline.End,
                        SchedulerWorkspace.Instance.NavigationStep);
                }
                SchedulerWorkspace.Instance.Timeline = timeLine;
            }
        }

        private TimeSpan StepTimeUp(TimeSpan time, int step)
        {
            // The bound is NavigationStep, not the step argument. With step 2, 20:30 is below
            // 22:00 and becomes 22:30, dropping any seconds. Times from 22:00 onward clamp to
            // 23:59:59.
            if (TimeSpan.Compare(time, new TimeSpan(24 - SchedulerWorkspace.Instance.NavigationStep, 0, 0)) < 0)
            {
                time = new TimeSpan(time.Hours + step, time.Minutes, 0);
                this.timelineShiftLeft.IsEnabled = true;
            }
            else
            {
                time = new TimeSpan(23, 59, 59);
                this.timelineShiftRight.IsEnabled = false;
            }
            // A normal step can land exactly on 23:59:59 only if seconds survive, which they do
            // not. So in practice this disables Right only after the clamp.
            if (TimeSpan.Compare(time, new TimeSpan(23, 59, 59)) == 0)
            {
                this.timelineShiftRight.IsEnabled = false;
            }
            return time;
        }

        private TimeSpan StepTimeDown(TimeSpan time, int step)
        {
            // Times at or above NavigationStep hours move down, keeping minutes. Anything earlier
            // clamps to midnight and disables Left.
            if (TimeSpan.Compare(time, new TimeSpan(SchedulerWorkspace.Instance.NavigationStep, 0, 0)) >= 0)
            {
                time = new TimeSpan(time.Hours - step, time.Minutes, 0);
                // This turns a clamped end back into a whole hour. With step 2, 23:59:59 becomes
                // 21:59 and is then rounded to 22:00.
                if (time.Minutes == 59)
                {
                    time = new TimeSpan(time.Hours + 1, 0, 0);
                }
                this.timelineShiftRight.IsEnabled = true;
            }
            else
            {
                time = new TimeSpan(0, 0, 0);
                this.timelineShiftLeft.IsEnabled = false;
            }
            return time;
        }
    }
}
