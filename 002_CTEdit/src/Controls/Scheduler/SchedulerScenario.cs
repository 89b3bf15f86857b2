/*
 * Keeps one scheduler scenario: a presence flag, a category, a weekday SchedulerPeriod, an ordered
 * list of SchedulerInterval blocks and an optional Reference object. Blocks are kept back to back:
 * InsertInterval cuts existing blocks where a new one starts or ends and drops those it covers,
 * SplitInterval halves a block and DeleteInterval lets a neighbour absorb a removed one. The
 * scenario handles each subscribed interval's PropertyChanged; a Start, End or Value change runs
 * RefreshIntervals, which trims or stretches neighbours and removes swallowed blocks. Structural
 * changes report "Instance" through OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;


namespace CTEdit.Controls.Scheduler
{
    [Serializable()]
    [DataContract()]
    [Checksum()]
    public class SchedulerScenario : SchedulerBase, ICloneable
    {
        [Checksum(Name = "PresenceFlag")]
        [DataMember(Name = "PresenceFlag")]
        private bool _presenceFlag = false;
        [DataMember(Name = "Period")]
        [Checksum(Name = "Period")]
        private SchedulerPeriod _period;
        [DataMember(Name = "Intervals")]
        [Checksum(Name = "Intervals")]
        private ObservableCollection<SchedulerInterval> _intervals;
        [DataMember(Name = "Category")]
        [Checksum(Name = "Category")]
        private string _category;
        /// <summary>
        /// Re-entrancy counter for RefreshIntervals; it is marked XmlIgnore and is not a
        /// DataMember, so it is never persisted.
        /// </summary>
        [XmlIgnore]
        private int refreshIntervalLockCount;
        [Checksum(Name="Reference")]
        [DataMember(Name="Reference")]
        private Object _reference;

        /// <summary>
        /// Starts with an empty interval list and a period with all days inactive; DataContract
        /// deserialization does not run constructors, so these defaults apply only to objects
        /// created in code.
        /// </summary>
        public SchedulerScenario()
        {
            _intervals = new ObservableCollection<SchedulerInterval>();
            _period = new SchedulerPeriod();
            _presenceFlag = false;

        }

        public string Category
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
            }
        }
        
        public SchedulerPeriod Period
        {
            get
            {
                return _period;
            }
            set
            {
                _period = value;
            }
        }

        public bool Presence
        {
            get
            {
                return _presenceFlag;
            }
            set
            {
                _presenceFlag = value;
                // Passes "Active", not "Presence", to OnPropertyChanged, so listeners must watch
                // that name.
                OnPropertyChanged("Active");
            }
        }

        /// <summary>
        /// Returns the live collection; items added directly through it bypass AddInterval and get
        /// no change handler until SetupIntervals is called.
        /// </summary>
        public ObservableCollection<SchedulerInterval> Intervals
        {
            get
            {
                return _intervals;
            }
        }

        [XmlIgnore]
        public Object Reference
        {
            get
            {
                return _reference;
            }
            set
            {
                // Comparison of two object values is by reference, so assigning an equal but
                // distinct object still notifies while assigning the same instance does not.
                if (value != _reference)
                {
                    _reference = value;
                    OnPropertyChanged("Reference");
                }
            }
        }

        private int GetIntervalIndex(TimeSpan ts)
        {
            int i;

            for (i = 0; i < Intervals.Count - 1; i++)
            {
                if (Intervals[i].Start <= ts && Intervals[i].End >= ts)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Re-aligns the neighbours of an edited block. Example: blocks 0:00-6:00, 6:00-12:00,
        /// 12:00-23:45 with the middle Start moved to 5:00 give pixFirst -1 and pixLast 2; block 0
        /// still runs past 5:00, so its End becomes 5:00, and nothing lies between, so no block is
        /// removed.
        /// </summary>
        private void RefreshIntervals(SchedulerInterval changedInterval)
        {
            // We want to keep the overlap between intervals constant, Intervals are defined
            // by the Start&End times.
            if (refreshIntervalLockCount > 0)
            {
                return;
            }
            // Incremented before the try and decremented in finally, so the early return and any
            // exception still release the lock.
            refreshIntervalLockCount++;
            try
            {
                // Find indexes of affected intervals
                int ix = Intervals.IndexOf(changedInterval);
                // The sender may be a block no longer in this list; then nothing is adjusted.
                if (ix == -1)
                {
                    return;
                }
                // pixFirst ends as the nearest earlier index whose block ends at or before the
                // changed start, or -1 when every earlier block reaches past it.
                int pixFirst = -1;
                int i;
                for (i = ix - 1; i >= 0; i--)
                {
                    if (Intervals[i].End <= changedInterval.Start)
                    {
                        pixFirst = i;
                        break;
                    }
                }

                // pixLast ends as the nearest later index whose block starts at or after the
                // changed end, or Count when none does.
                int pixLast = Intervals.Count;
                for (int j = ix + 1; j < Intervals.Count; j++)
                {
                    if (Intervals[j].Start >= changedInterval.End)
                    {
                        pixLast = j;
                        break;
                    }
                }

                // Restore the (overlap) state of the intervals (from pixFirst to pixLast exclusive)
                // Scenario 1: there are overlaps before the changed interval
                if (pixFirst < ix && Intervals[pixFirst + 1].End > Intervals[ix].Start &&
                    Intervals[pixFirst + 1].Start < Intervals[ix].Start)
                {
                    // The block right after pixFirst overlaps the changed start and begins before
                    // it, so its End is cut back to that start; pixFirst moves past it so the
                    // removal loop keeps it.
                    Intervals[pixFirst + 1].End = changedInterval.Start;
                    pixFirst += 2;
                }
                else
                {
                    // No partial overlap: if the last untouched earlier block stops short of the
                    // changed start, its End is stretched to close the gap.
                    if (pixFirst >= 0 && Intervals[pixFirst].End < Intervals[ix].Start)
                    {
                        Intervals[pixFirst].End = Intervals[ix].Start;
                    }
                    pixFirst += 1;
                }
                // Scenarion 2: there are overlaps after the changed interval
                if (pixLast > ix && Intervals[pixLast - 1].Start < Intervals[ix].End &&
                    Intervals[pixLast - 1].End > Intervals[ix].End)
                {
                    // Mirror of the first case: the block just before pixLast spans the changed
                    // end, so its Start is moved to that end and it is kept out of the removal
                    // range.
                    Intervals[pixLast - 1].Start = changedInterval.End;
                    pixLast -= 2;
                }
                else
                {
                    // Otherwise a gap after the block is closed; for example, moving the middle
                    // End from 12:00 to 11:00 with the next block at 12:00 gives pixLast 2, so
                    // that block now starts at 11:00.
                    if (pixLast < Intervals.Count && Intervals[pixLast].Start > Intervals[ix].End)
                    {
                        Intervals[pixLast].Start = Intervals[ix].End;
                    }
                    pixLast -= 1;
                }
                // Scenario 3: remove all intervals between first and last (except the central one)
                for (i = pixLast; i >= pixFirst; --i)
                {
                    if (i != ix)
                    {
                        // Blocks between the adjusted edges are swallowed by the changed one;
                        // walking from high to low keeps the indices still to visit valid,
                        // skipping ix keeps the changed block, and RemoveIntervalAt detaches each
                        // handler.
                        RemoveIntervalAt(i);
                    }
                }
            }
            finally
            {
                refreshIntervalLockCount--;
            }
        }

        /// <summary>
        /// InsertInterval returns false when the new block neither cuts an existing one nor wraps
        /// past midnight, and only then is the block appended; the handler is attached in both
        /// cases.
        /// </summary>
        public void AddInterval(SchedulerInterval interval)
        {
            if (!InsertInterval(interval))
            {
                _intervals.Add(interval);
            }
            interval.PropertyChanged += new PropertyChangedEventHandler(interval_PropertyChanged);
            OnPropertyChanged("Instance");
        }

        public void RemoveInterval(SchedulerInterval interval)
        {
            _intervals.Remove(interval);
            // A new delegate with the same target and method compares equal, so this removes the
            // handler attached by AddInterval.
            interval.PropertyChanged -= new PropertyChangedEventHandler(interval_PropertyChanged);
            OnPropertyChanged("Instance");
        }

        /// <summary>
        /// Replaces the first interval equal to si by two halves and returns the first half's
        /// index, or 0 when si is null or not found. Times become 15-minute slots (Hours*4 +
        /// Minutes/15), averaged with integer division. Example: 6:00-9:30 gives slots 24 and 38,
        /// half 31, so the halves are 6:00-7:45 and 7:45-9:30.
        /// </summary>
        public int SplitInterval(SchedulerInterval si)
        {
            int half;
            TimeSpan ts;
            Object val;

            if (si != null)
            {
                for (int i = 0; i < _intervals.Count; i++)
                {
                    if (si.Equals(_intervals[i]))
                    {
                        half = (_intervals[i].Start.Hours * 4 + _intervals[i].Start.Minutes / 15 +
                        (_intervals[i].End.Hours * 4 + _intervals[i].End.Minutes / 15)) / 2;
                        // (half - (half - half % 4)) equals half % 4, the quarter within the hour;
                        // seconds are always zero.
                        ts = new TimeSpan(half / 4, ((half - (half - half % 4)) * 15), 0);

                        val = _intervals[i].Value;

                        SchedulerInterval si1 = new SchedulerInterval(_intervals[i].Start, ts, val);
                        si1.IgnoreValue = si.IgnoreValue;
                        // The first half keeps the original Value object and IgnoreValue; the
                        // second gets its own clone of a non-null value, so editing one half's
                        // value leaves the other alone, and its IgnoreValue is cleared.
                        if (val != null)
                        {
                            val = (ICloneable)_intervals[i].Value.Clone();
                        }
                        SchedulerInterval si2 = new SchedulerInterval(ts, _intervals[i].End, val);
                        si2.IgnoreValue = false;
                        si1.PropertyChanged += new PropertyChangedEventHandler(interval_PropertyChanged);
                        si2.PropertyChanged += new PropertyChangedEventHandler(interval_PropertyChanged);

                        // RemoveIntervalAt detaches the old block's handler; inserting si2 and
                        // then si1 at the same index leaves si1 first and si2 right after it.
                        RemoveIntervalAt(i);
                        _intervals.Insert(i, si2);
                        _intervals.Insert(i, si1);

                        return i;
                    }
                }
            }
            // Reached only when nothing was split; a successful split has already reported
            // Instance through RemoveIntervalAt.
            OnPropertyChanged("Instance");
            return 0;
        }

        /// <summary>
        /// Removes the first interval equal to si and gives its span to a neighbour, returning the
        /// index of the block that grew; it returns -1 when fewer than two intervals exist or si is
        /// not found.
        /// </summary>
        public int DeleteInterval(SchedulerInterval si)
        {
            int ret = -1;

            if (_intervals.Count > 1)
            {
                for (int i = 0; i < _intervals.Count; i++)
                {
                    if (si.Equals(_intervals[i]))
                    {
                        TimeSpan ts;
                        // Any block but the last: the following block moves into index i and
                        // inherits the removed Start; for example, deleting 6:00-9:00 before
                        // 9:00-12:00 leaves 6:00-12:00 at the same index.
                        if (i <= _intervals.Count - 2)
                        {
                            ts = _intervals[i].Start;
                            RemoveIntervalAt(i);
                            _intervals[i].Start = ts;
                            ret = i;
                            break;
                        }
                        else
                        {
                            // The last block: its predecessor inherits the removed End, and the
                            // returned index is the new last position.
                            ts = _intervals[i].End;
                            RemoveIntervalAt(_intervals.Count - 1);
                            _intervals[i - 1].End = ts;
                            ret = _intervals.Count - 1;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        public void WeekDaySetupValidation()
        {
            // Does nothing unless the workspace's GroupWeekDaySetup accepts this scenario's
            // Category; otherwise the scenario itself is handed to the workspace's
            // WeekDaySetupValidation.
            if (!SchedulerWorkspace.Instance.GroupWeekDaySetup(Category))
            {
                return;
            }

            SchedulerWorkspace.Instance.WeekDaySetupValidation(this);
        }

        private void RemoveIntervalAt(int index)
        {
            // The handler is detached while the index still points at the block, before it leaves
            // the list.
            _intervals[index].PropertyChanged -= new PropertyChangedEventHandler(interval_PropertyChanged);
            _intervals.RemoveAt(index);
            OnPropertyChanged("Instance");
        }

        private void InsertIntervalAt(int index, SchedulerInterval ht)
        {
            _intervals.Insert(index, ht);
            ht.PropertyChanged += new PropertyChangedEventHandler(interval_PropertyChanged);
            OnPropertyChanged("Instance");
        }

        /// <summary>
        /// Fits a new block by quarter-hour slots: it cuts the first block strictly containing the
        /// new start so it ends there, cuts the first block strictly containing the new end so it
        /// begins there, and removes blocks between the two cuts. A start later than the end is
        /// treated as a block over midnight. Returns true when any of this happened.
        /// </summary>
        private bool InsertInterval(SchedulerInterval interval)
        {
            bool ret = false;
            int i, time1, time2, index1 = 0, index2 = 0;

            int start = interval.Start.Hours * 4 + interval.Start.Minutes / 15;
            int end = interval.End.Hours * 4 + interval.End.Minutes / 15;
            SchedulerInterval si;
            SchedulerInterval afterIndex;
            SchedulerInterval lastTime;
            SchedulerInterval firstTime;
            SchedulerInterval insert;
            SchedulerInterval cut = null;
            int bigger;
            int smaller;

            for (i = 0; i < _intervals.Count; i++)
            {
                time1 = _intervals[i].Start.Hours * 4 + _intervals[i].Start.Minutes / 15;
                time2 = _intervals[i].End.Hours * 4 + _intervals[i].End.Minutes / 15;

                // Strict comparisons: a start exactly on an existing boundary cuts nothing.
                if (start > time1 && start < time2)
                {
                    // insert not an overlap, change start time of the interval before the the insert
                    si = new SchedulerInterval(_intervals[i].Start, interval.Start, _intervals[i].Value);
                    // The truncated copy replaces the block at the same index, shares its Value
                    // object, and is remembered as cut so the new block can follow it.
                    _intervals.RemoveAt(i);
                    _intervals.Insert(i, si);
                    cut = si;
                    ret = true;
                    index1 = i;
                    break;
                }
            }

            for (i = 0; i < _intervals.Count; i++)
            {
                time1 = _intervals[i].Start.Hours * 4 + _intervals[i].Start.Minutes / 15;
                time2 = _intervals[i].End.Hours * 4 + _intervals[i].End.Minutes / 15;
                if (end > time1 && end < time2)
                {
                    // insert not an overlap, change start time of the interval after the insert
                    afterIndex = new SchedulerInterval(interval.End, _intervals[i].End, _intervals[i].Value);
                    // Likewise the block containing the new end is replaced by a copy that starts
                    // at that end and keeps its own End and Value.
                    _intervals.RemoveAt(i);
                    _intervals.Insert(i, afterIndex);
                    index2 = i;
                    ret = true;
                    break;
                }
            }

            // over midnight state 
            if (start > end)
            {
                // A start slot after the end slot wraps past midnight: the block is stored as two
                // pieces, 0:00 to its End at the front and its Start to 23:59:50 at the back, both
                // with the same Value.
                lastTime = new SchedulerInterval(interval.Start, new TimeSpan(23, 59, 50), interval.Value);
                firstTime = new SchedulerInterval(new TimeSpan(0, 0, 0), interval.End, interval.Value);
                insert = new SchedulerInterval(new TimeSpan(0, 0, 0), new TimeSpan(0, 0, 0), 0);

                _intervals.Insert(0, firstTime);
                _intervals.Insert(_intervals.Count, lastTime);
                ret = true;
            }

            // bigger and smaller order the two cut indices; an index of 0 counts as no cut in the
            // checks below.
            bigger = index1 > index2 ? index1 : index2;
            smaller = index1 < index2 ? index1 : index2;

            // Example: blocks 0:00-6:00, 6:00-9:00, 9:00-12:00, 12:00-18:00, 18:00-23:45 and a new
            // 7:00-13:00 give cuts 6:00-7:00 at 1 and 13:00-18:00 at 3; 9:00-12:00 at index 2 is
            // removed and the new block is inserted at 2.
            if (index1 != 0 && index2 != 0 && index1 != index2)
            {
                RemoveIntervals(smaller + 1, bigger - 1);
            }
            if (index1 != 0 && index2 == 0)
            {
                RemoveIntervals(_intervals.Count - 1, _intervals.Count - 1);
            }
            if (index1 == 0 && index2 != 0)
            {
                RemoveIntervals(0, 0);
            }
            // The new block is placed right after the start cut only when that cut exists and the
            // block does not wrap past midnight.
            if (cut != null && start < end)
            {
                _intervals.Insert(_intervals.IndexOf(cut) + 1, interval);
            }

            return ret;
        }

        /// <summary>
        /// Removes indices from end down to start inclusive so the remaining indices stay valid; an
        /// end below start removes nothing.
        /// </summary>
        private void RemoveIntervals(int start, int end)
        {
            for (int i = end; i >= start; i--)
            {
                RemoveIntervalAt(i);
            }
        }

        /// <summary>
        /// Detaching before attaching leaves each interval with one handler even if this runs
        /// repeatedly, which wires up blocks that did not come through AddInterval, such as
        /// deserialized ones.
        /// </summary>
        public void SetupIntervals()
        {
            foreach (SchedulerInterval si in Intervals)
            {
                si.PropertyChanged -= new PropertyChangedEventHandler(interval_PropertyChanged);
                si.PropertyChanged += new PropertyChangedEventHandler(interval_PropertyChanged);
            }
        }

        private void interval_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Start, End and Value changes reshape neighbours; other property names are
            // ignored.
            switch (e.PropertyName)
            {
                case "Start":
                case "End":
                case "Value":
                    RefreshIntervals((SchedulerInterval)sender);
                    OnPropertyChanged("Instance");
                    break;
            }
        }

        /// <summary>
        /// Builds a fresh scenario instead of a memberwise copy so the copy has its own list,
        /// period and handlers; each interval clone goes through AddInterval, which attaches the
        /// copy's handler.
        /// </summary>
        public object Clone()
        {
            SchedulerScenario ss = new SchedulerScenario();

            ss._presenceFlag = Presence;
            ss._category = Category;
            ss._period = (SchedulerPeriod)Period.Clone();

            foreach (SchedulerInterval si in _intervals)
            {
                SchedulerInterval newSi = (SchedulerInterval)si.Clone();
                ss.AddInterval(newSi);
            }

            // A Reference that is not ICloneable is not shared: the copy's Reference stays null.
            if (Reference != null && Reference is ICloneable)
            {
                ss.Reference = ((ICloneable)Reference).Clone();                
            }

            return ss;
        }
    }
}
