/*
 * Lets the user step the shared workspace's selected interval one position left or right through a
 * sequence that runs interval by interval within a scenario, scenario by scenario within a
 * category, and category by category in the order of the configurator's CategoryDefinitions. The
 * two shift buttons call ShiftSelectedInterval, which writes its result to the SchedulerWorkspace
 * singleton directly or through SetSelectedInterval. While loaded, the control listens to the
 * workspace's PropertyChanged, and every SelectedInterval change recomputes which shift button is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// Interaction logic for intervalselector.xaml
    /// </summary>
    public partial class IntervalSelector : UserControl
    {
        public IntervalSelector()
        {
            InitializeComponent();
            Core.UiUtils.IsInDesignMode();
        }

        /// <summary>
        /// Only a "SelectedInterval" change is acted on; every other property name falls through
        /// the switch untouched.
        /// </summary>
        private void Scheduler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedInterval":

                    // Both buttons are re-enabled first so a disabled state left over from the
                    // previous selection is cleared; the loop below then disables at most one of
                    // them per matching case.
                    btnShiftRight.IsEnabled = true;
                    btnShiftLeft.IsEnabled = true;
                    
                    SchedulerScenario sel_scen = SchedulerWorkspace.Instance.SelectedScenario;

                    if (sel_scen != null)
                    {
                        // The two GetLastScenario results are only compared with the selected
                        // scenario by reference, to decide whether it sits at an outer edge of the
                        // sequence.
                        SchedulerScenario last_scenario = SchedulerWorkspace.Instance.GetLastScenario(false);
                        SchedulerScenario last_success_scenario = SchedulerWorkspace.Instance.GetLastScenario(true);
                        
                        for (int cnt = 0; cnt < sel_scen.Intervals.Count; cnt++)
                        {
                            if (sel_scen.Intervals[cnt] == SchedulerWorkspace.Instance.SelectedInterval)
                            {
                                // Right is disabled only when all three hold: the interval is the
                                // scenario's last (cnt 2 of 3 intervals), its category has no
                                // following category, and the scenario equals
                                // GetLastScenario(true).
                                if (cnt == sel_scen.Intervals.Count - 1 && GetNextCategory(sel_scen.Category) == null && sel_scen == last_success_scenario)
                                { btnShiftRight.IsEnabled  = false; btnShiftLeft.IsEnabled = true; }

                                // Mirror of the right-hand case: first interval, no preceding
                                // category, and the scenario equals GetLastScenario(false).
                                if (cnt == 0 && GetPreviousCategory(sel_scen.Category) == null && sel_scen == last_scenario)
                                { btnShiftLeft.IsEnabled  = false; btnShiftRight.IsEnabled = true; }
                            }
                        }
                    }
                    break;
            }
        }

        private void btnShiftLeft_Click(object sender, RoutedEventArgs e)
        {
            ShiftSelectedInterval(false);
        }

        /// <summary>
        /// Sets the scenario before the interval, so a SelectedInterval listener such as
        /// Scheduler_PropertyChanged already reads the new scenario. last picks the final interval
        /// (used when moving left), otherwise the first; a null scenario or one with no intervals
        /// clears the selection.
        /// </summary>
        private void SetSelectedInterval(SchedulerScenario s, bool last)
        {
            SchedulerWorkspace.Instance.SelectedScenario = s;
            if (s != null && s.Intervals != null && s.Intervals.Count > 0)
            {
                if (last)
                    SchedulerWorkspace.Instance.SelectedInterval = s.Intervals[s.Intervals.Count - 1];
                else
                    SchedulerWorkspace.Instance.SelectedInterval = s.Intervals[0];
            }
            else
                SchedulerWorkspace.Instance.SelectedInterval = null;
        }

        private void ShiftSelectedInterval(bool right)
        {
            // With no interval or no scenario selected there is no position to move from, so
            // nothing changes.
            if (SchedulerWorkspace.Instance.SelectedInterval == null || SchedulerWorkspace.Instance.SelectedScenario == null)
                return;
            /*
             *  cat =a
             * -----------
             * cat = b
             *  -- sce1
             *  -- sce2
             * cat = c
             *  -- scs1
             *  -- sce2
             *  -------------
             */
            SchedulerScenario sel_scen = SchedulerWorkspace.Instance.SelectedScenario;
            // Finds the selected interval's index in its scenario with ==; if it is not in that
            // list, no branch runs and the selection stays as it is.
            for (int cnt = 0; cnt < sel_scen.Intervals.Count; cnt++)
            {
                if (sel_scen.Intervals[cnt] == SchedulerWorkspace.Instance.SelectedInterval)
                { 
                    if (right) // nach rechts
                    {
                        // Example: at index 1 of 3 intervals the selection moves to index 2
                        // without leaving the scenario.
                        if (cnt < sel_scen.Intervals.Count - 1) // nicht letztes Interval
                        {
                            SchedulerWorkspace.Instance.SelectedInterval = sel_scen.Intervals[cnt + 1];
                            return;
                        }
                        else
                        {
                            string cat = sel_scen.Category;
                            // The enumerable is re-walked by each Count() and ElementAt call, so
                            // its order must stay stable between calls.
                            IEnumerable<SchedulerScenario> scens = SchedulerWorkspace.Instance.GetScenariosForCategory(cat);

                            for (int scen_cnt = 0; scen_cnt < scens.Count(); scen_cnt++)
                            {
                                if (scens.ElementAt(scen_cnt) == SchedulerWorkspace.Instance.SelectedScenario)
                                {
                                    if (scen_cnt < scens.Count() - 1)
                                    {
                                        // Moves to the first interval of the next scenario in the
                                        // same category; if that scenario has no intervals,
                                        // SetSelectedInterval leaves the interval null.
                                        SetSelectedInterval(scens.ElementAt(scen_cnt + 1), false);
                                        return;
                                    }
                                    else
                                    {
                                        // From the category's last scenario, later categories are
                                        // tried in turn and those with no scenarios are skipped.
                                        string ncat = GetNextCategory(cat);

                                        while(ncat != null)
                                        {
                                            IEnumerable<SchedulerScenario> nscens = SchedulerWorkspace.Instance.GetScenariosForCategory(ncat);
                                            // Only the presence of scenarios is checked here; an
                                            // empty first scenario still becomes selected with a
                                            // null interval.
                                            if (nscens.Count() > 0)
                                            {
                                                SetSelectedInterval(nscens.ElementAt(0), false);
                                                return;
                                            }
                                            ncat = GetNextCategory(ncat);
                                        }
                                        // letztes Interval aller Szenarien
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else  // nach links
                    {
                        if (cnt > 0) // nicht erstes Interval
                        {
                            // Moving left within a scenario mirrors the right-hand case, going to
                            // index cnt - 1.
                            SchedulerWorkspace.Instance.SelectedInterval = sel_scen.Intervals[cnt - 1];
                            return;
                        }
                        else
                        {
                            string cat = sel_scen.Category;
                            IEnumerable<SchedulerScenario> scens = SchedulerWorkspace.Instance.GetScenariosForCategory(cat);

                            for (int scen_cnt = 0; scen_cnt < scens.Count(); scen_cnt++)
                            {
                                if (scens.ElementAt(scen_cnt) == SchedulerWorkspace.Instance.SelectedScenario)
                                {
                                    if (scen_cnt > 0)
                                    {
                                        // Moving back into the previous scenario selects its last
                                        // interval, so stepping right then left returns to the
                                        // same place.
                                        SetSelectedInterval(scens.ElementAt(scen_cnt - 1), true);
                                        break;
                                    } 
                                    else
                                    {
                                        // From the category's first scenario, earlier categories
                                        // are searched backwards, and the last scenario of the
                                        // first non-empty one is taken with its last interval.
                                        string ncat = GetPreviousCategory(cat);

                                        while(ncat != null)
                                        {
                                            IEnumerable<SchedulerScenario> nscens = SchedulerWorkspace.Instance.GetScenariosForCategory(ncat);
                                            if (nscens.Count() > 0)
                                            {
                                                SetSelectedInterval(nscens.ElementAt(nscens.Count() - 1), true);
                                                return;
                                            }
                                            ncat = GetPreviousCategory(ncat);
                                        }
                                        // erstes Interval aller Szenarien
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void btnShiftRight_Click(object sender, RoutedEventArgs e)
        {
            ShiftSelectedInterval(true);
        }

        /// <summary>
        /// Returns the key following category in CategoryDefinitions by linear search. With keys a,
        /// b, c: "b" gives "c", while "c", an unknown key, a null category or a missing or empty
        /// configuration give null, which callers read as the end of the sequence.
        /// </summary>
        public string GetNextCategory(string category)
        {
            SchedulerConfigurator config = SchedulerWorkspace.Instance.ControlReference;
            if (category == null || config == null || config.CategoryDefinitions == null ||config.CategoryDefinitions.Count == 0)
                return null;

            var cats = config.CategoryDefinitions;

            for (int cnt = 0; cnt < cats.Count; cnt++)
            {
                // string.Equals compares ordinally, so keys must match case and spelling exactly.
                if (category.Equals(cats[cnt].Key))
                {
                    if (cnt < cats.Count - 1)
                        return cats[cnt + 1].Key;
                    else
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of GetNextCategory: with keys a, b, c, "b" gives "a" and "a" gives null.
        /// </summary>
        public string GetPreviousCategory(string category)
        {
            SchedulerConfigurator config = SchedulerWorkspace.Instance.ControlReference;
            if (category == null || config == null ||config.CategoryDefinitions == null ||config.CategoryDefinitions.Count == 0)
                return null;

            var cats = config.CategoryDefinitions;

            for (int cnt = 0; cnt < cats.Count; cnt++)
            {
                if (category.Equals(cats[cnt].Key))
                {
                    if (cnt > 0)
                        return cats[cnt - 1].Key;
                    else
                        return null;
                }
            }
            return null;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached only while the control is in the visual tree; Unloaded
            // detaches it so the long-lived singleton does not keep calling into a removed
            // control.
            SchedulerWorkspace.Instance.PropertyChanged += Scheduler_PropertyChanged;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
           SchedulerWorkspace.Instance.PropertyChanged -= Scheduler_PropertyChanged;
        }
    }
}
