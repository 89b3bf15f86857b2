/*
 * Holds one shared scheduler-editor state: the selected scenario, the selected interval, the
 * visible timeline and the navigation step. The timeline and the navigation step load lazily from
 * SchedulerDefaultSetup until something sets them. Scenario and category lookups go through
 * ControlReference, a SchedulerConfigurator that outside code must assign; until then those
 * methods return null, false or an empty collection. When a scenario is active on a weekday, the
 * validation methods clear that weekday on other scenarios of the same category. Depending on the
 * category's setup flags, they clear it on all of them or only on those that share its Reference.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Log;
using System.Linq;

namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// Common access class for control classes and user controls
    /// </summary>
    internal class SchedulerWorkspace : INotifyPropertyChanged
    {
        #region fields

        /// <summary>
        /// Backing field for Instance; it is created on the first read of Instance and can be
        /// replaced through Instance's public setter.
        /// </summary>
        private static SchedulerWorkspace _instance;
        private SchedulerScenario _selectedScenario;
        private SchedulerInterval _selectedInterval;
        private SchedulerTimeLine _timeline;
        /// <summary>
        /// Null means not set yet, so NavigationStep loads the default on its first read;
        /// SetFullTimeline stores 0 here to turn navigation off.
        /// </summary>
        private int? _navigationStep = null;
        /// <summary>
        /// The attribute tells formatters that honour it to skip the handler list if this object is
        /// serialized.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged;
        #endregion fields

        #region construction and destruction
        /// <summary>
        /// Private so that code outside the class obtains the object through Instance rather than
        /// constructing its own.
        /// </summary>
        private SchedulerWorkspace() { }
        #endregion construction and destruction

        /// <summary>
        /// Replaces the timeline with one that covers a whole day, from 0 s to 24*3600-1 = 86399 s
        /// (23:59:59). Setting Timeline raises a change notification, but setting NavigationStep
        /// does not.
        /// </summary>
        public void SetFullTimeline()
        {
            SchedulerTimeLine line = new SchedulerTimeLine();
            line.Start = TimeSpan.FromSeconds(0);
            line.End = TimeSpan.FromSeconds(24 * 3600 - 1);
            this.Timeline = line;
            // turn  navigation off
            this.NavigationStep = 0;
        }

        #region public properties

        /// <summary>
        /// The getter creates the object on first use. Through the setter the shared object can be
        /// swapped; assigning null makes the next read create a fresh one.
        /// </summary>
        public static SchedulerWorkspace Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SchedulerWorkspace();
                }
                return _instance;
            }
            set { _instance = value; }
        }

        public SchedulerScenario SelectedScenario
        {
            get { return _selectedScenario; }
            set
            {
                // The event is raised only when the new value differs by !=, so assigning the
                // current scenario again notifies nobody.
                if (_selectedScenario != value)
                {
                    _selectedScenario = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("SelectedScenario"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected interval.
        /// </summary>
        /// <value>The selected interval.</value>
        public SchedulerInterval SelectedInterval
        {
            get { return _selectedInterval; }
            set
            {
                // Unlike the other setters there is no equality check, so assigning the same
                // interval again still notifies listeners.
                _selectedInterval = value;
                OnPropertyChanged(this, new PropertyChangedEventArgs("SelectedInterval"));
            }
        }

        public SchedulerTimeLine Timeline
        {
            get
            {
                // On the first read with no timeline, builds one from the default setup and
                // assigns it through the setter. Listeners therefore receive a Timeline change
                // from inside this getter.
                if (_timeline == null)
                {
                    SchedulerTimeLine line = new SchedulerTimeLine();
                    line.Start = SchedulerDefaultSetup.Instance.TimelineStart;
                    line.End = SchedulerDefaultSetup.Instance.TimelineEnd;
                    Timeline = line;
                }
                return _timeline;
            }
            set
            {
                if (_timeline != value)
                {
                    _timeline = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Timeline"));
                }
            }
        }

        public int NavigationStep
        {
            get
            {
                // The first read copies the default step, and later reads return the stored value.
                // The setter is private and raises no notification, so only this default and
                // SetFullTimeline change the value.
                if (!_navigationStep.HasValue)
                {
                    NavigationStep = SchedulerDefaultSetup.Instance.TimelineNavigationStep;
                }
                return _navigationStep.Value;
            }
            private set
            {
                _navigationStep = value;
            }
        }

        /// <summary>
        /// Returns true if a single weekday setup for category required
        /// </summary>
        /// <param name="categKey"></param>
        /// <returns></returns>
        public bool SingleWeekDaySetup(string categKey)
        {
            // Answers false when there is no configurator or when it finds no category for the
            // key.
            if (ControlReference != null)
            {
                SchedulerCategory cat = ControlReference.GetSchedulerCategory(categKey);
                if (cat != null)
                {
                    return cat.SingleWeekDaySetup;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if a group weekday setup for category required
        /// </summary>
        /// <param name="categKey"></param>
        /// <returns></returns>
        public bool GroupWeekDaySetup(string categKey)
        {
            // Uses the same fallback as SingleWeekDaySetup: false without a configurator or a
            // matching category.
            if (ControlReference != null)
            {
                SchedulerCategory cat = ControlReference.GetSchedulerCategory(categKey);
                if (cat != null)
                {
                    return cat.GroupWeekDaySetup;
                }
            }
            return false;
        }

        /// <summary>
        /// Passes on the given sender, which need not be this object, and does nothing when no
        /// handler is attached.
        /// </summary>
        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_PropertyChanged != null)
            {
                _PropertyChanged(sender, e);
            }
        }
        /// <summary>
        /// The configurator that every lookup in this class reads; it stays null until outside code
        /// assigns it.
        /// </summary>
        public SchedulerConfigurator ControlReference { get; set; }

        #endregion

        #region internal methods

        // retrieve the SchedulerConfigurator for the given child instance
        internal static SchedulerConfigurator GetConfiguratorControl(FrameworkElement child)
        {
            // Walks up the logical tree through Parent, starting at the child's parent, and
            // returns the first SchedulerConfigurator found. The child itself is never tested, and
            // the result is null if child is null or no ancestor matches.
            if (child != null)
            {
                FrameworkElement parent = child.Parent as FrameworkElement;
                if (parent != null)
                {
                    while (parent != null)
                    {
                        if (typeof(SchedulerConfigurator).IsInstanceOfType(parent))
                        {
                            return parent as SchedulerConfigurator;
                        }
                        parent = parent.Parent as FrameworkElement;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the last or first scenario of the last or first category
        /// </summary>
        /// <param name="last"></param>
        /// <returns></returns>
        internal SchedulerScenario GetLastScenario(bool last)
        {
            // With last true, takes the final category definition; with false, takes the first
            // one. The same flag is then passed to that category's control. Returns null when
            // there is no configurator, no definitions or no control for the key.
            SchedulerConfigurator config = ControlReference;
            if (config == null || config.CategoryDefinitions == null || config.CategoryDefinitions.Count == 0)
            {
                return null;
            }
            string categKey;
            if (last)
            {
                categKey = config.CategoryDefinitions[config.CategoryDefinitions.Count - 1].Key;
            }
            else
            {
                categKey = config.CategoryDefinitions[0].Key;
            }
            SchedulerCategoryControl genericControl = config.GetControlForKey(categKey);
            if (genericControl != null)
            {
                return genericControl.GetLastScenario(last);
            }
            return null;
        }
        public ObservableCollection<SchedulerScenario> Scenarios
        {
            get
            {
                // Without a configurator, each read returns a new empty collection, so items added
                // to it or handlers attached to it are not kept.
                SchedulerConfigurator config = ControlReference;
                if (config != null)
                {
                    return config.Scenarios;
                }
                return new ObservableCollection<SchedulerScenario>();
            }
        }

        public IEnumerable<SchedulerScenario> GetScenariosForCategory(string category)
        {
            SchedulerConfigurator config = ControlReference;
            if (config != null)
            {
                // The LINQ query is deferred: it filters config.Scenarios at the moment it is
                // enumerated, not when this method returns. Without a configurator this method
                // returns null, not an empty sequence.
                var scenarios = from scenario in config.Scenarios where (scenario.Category == category) select scenario;
                return scenarios;
            }
            return null;
        }
        #endregion

        public void WeekDaySetupValidation(SchedulerScenario scenario)
        {
            if (scenario == null)
            {
                return;
            }
            // Runs the per-day check once for each day the scenario has active, in
            // Monday-to-Sunday order; days that are not active are left alone.
            if (scenario.Period.MondayActive)
            {
                WeekDaySetupValidation(scenario, DayOfWeek.Monday);
            }
            if (scenario.Period.TuesdayActive)
            {
                WeekDaySetupValidation(scenario, DayOfWeek.Tuesday);
            }
            if (scenario.Period.WednesdayActive)
            {
                WeekDaySetupValidation(scenario, DayOfWeek.Wednesday);
            }
            if (scenario.Period.ThursdayActive)
            {
                WeekDaySetupValidation(scenario, DayOfWeek.Thursday);
            }
            if (scenario.Period.FridayActive)
            {
                WeekDaySetupValidation(scenario, DayOfWeek.Friday);
            }
            if (scenario.Period.SaturdayActive)
            {
                WeekDaySetupValidation(scenario, DayOfWeek.Saturday);
            }
            if (scenario.Period.SundayActive)
            {
                WeekDaySetupValidation(scenario, DayOfWeek.Sunday);
            }
        }

        /// <summary>
        /// Deactivates the given weekday for all other scenarios if required
        /// </summary>
        public void WeekDaySetupValidation(SchedulerScenario changedScenario, DayOfWeek day)
        {
            if (changedScenario == null)
            {
                return;
            }
            // The single-day rule takes precedence, so a category with both flags set gets only
            // that rule. A category with neither flag set changes nothing.
            if (SingleWeekDaySetup(changedScenario.Category))
            {
                SingleWeekDaySetupValidation(changedScenario, day);
            }
            else if (GroupWeekDaySetup(changedScenario.Category))
            {
                ReferenceWeekDayValidation(changedScenario, day);
            }
        }
        // if the changed scenario is set active disable the other scenarios for the given day
        private void SingleWeekDaySetupValidation(SchedulerScenario changedScenario, DayOfWeek day)
        {
            if (changedScenario == null)
            {
                return;
            }
            // Example: scenarios A, B and C share a category and A is active on Monday. Monday is
            // cleared on B and C whatever their Reference. Only the same instance as the changed
            // scenario is skipped.
            IEnumerable<SchedulerScenario> scenarios = GetScenariosForCategory(changedScenario.Category);
            foreach (SchedulerScenario scenario in scenarios)
            {
                // ingnore active scenario
                if (scenario != changedScenario)
                {
                    scenario.Period.SetDayActive(day, false);
                }
            }
        }
        /// <summary>
        /// if the changed scenario is set active for weekday disable the other scenarios with the same reference for the given day
        /// </summary>
        /// <param name="changedScenario"></param>
        /// <param name="day"></param>
        private void ReferenceWeekDayValidation(SchedulerScenario changedScenario, DayOfWeek day)
        {
            if (changedScenario == null)
            {
                return;
            }

            // Example: A and B have Reference X and C has Y; when A is active on Tuesday, only B
            // loses Tuesday. Scenarios with a null Reference are never changed.
            IEnumerable<SchedulerScenario> scenarios = GetScenariosForCategory(changedScenario.Category);
            foreach (SchedulerScenario scenario in scenarios)
            {
                // ingnore active scenario and non referenced scenarios
                if ((scenario != changedScenario)
                    && (scenario.Reference != null)
                    && (scenario.Reference.Equals(changedScenario.Reference)))
                {
                    scenario.Period.SetDayActive(day, false);
                }

            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The explicit accessors store handlers in _PropertyChanged, and OnPropertyChanged invokes
        /// them.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _PropertyChanged += value; }
            remove { _PropertyChanged -= value; }
        }
        #endregion
    }

}
