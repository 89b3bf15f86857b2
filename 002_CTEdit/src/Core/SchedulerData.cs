/*
 * Holds a project's scheduler scenarios and keeps their change handlers wired. Scenarios arrive
 * either through the constructor's collection or through InitForProcessing after deserialization.
 * ScenariosChangedSetup hooks every Channel-category scenario and the Channel it references. A
 * channel "Value" change or a scenario "Reference" change then clears the Value of every interval
 * of the affected scenarios. Adding scenarios also resyncs the project's heating modes when
 * SchedulerDefaultSetup.DisplayHeatingModes is set. GetScenarios returns scenarios of one category
 * that have at least one active weekday.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;
using CTEdit.Controls.Scheduler;
namespace CTEdit.Core
{
    [Serializable]
    [DataContract]
    [Checksum]
    public class SchedulerData
    {
        /// <summary>
        /// Used only to call SyncHeatingModes when scenarios are added.
        /// </summary>
        private Project mProject;

        public SchedulerData(Project project)
        {
            mProject = project;
            Scenarios = new ObservableCollection<SchedulerScenario>();
            // DataContractSerializer does not run constructors, so deserialized instances get this
            // subscription from InitForProcessing instead.
            Scenarios.CollectionChanged += new NotifyCollectionChangedEventHandler(Scenarios_CollectionChanged);
        }

        [Checksum]
        [DataMember]
        public ObservableCollection<SchedulerScenario> Scenarios { get; set; }

        /// <summary>
        /// String form of the Channel category, the kind of value scenario Category strings are
        /// compared with.
        /// </summary>
        public static string CATEGORY_CHANNEL = SchedulerDataCategory.Channel.ToString();

        // called after reading serialized data
        public void InitForProcessing()
        {
            if (Scenarios == null)
            {
                Scenarios = new ObservableCollection<SchedulerScenario>();
            }
            Scenarios.CollectionChanged += new NotifyCollectionChangedEventHandler(Scenarios_CollectionChanged);
            // CollectionChanged only reports later additions, so scenarios already in the read
            // list are wired here explicitly.
            ScenariosChangedSetup(Scenarios);
        }

        private void ScenariosChangedSetup(System.Collections.IList list)
        {
            if (list != null)
            {
                foreach (SchedulerScenario scenario in list)
                {                    
                    if (SchedulerDataCategory.Channel.ToString().Equals(scenario.Category))
                    {
                        // Removing before adding keeps exactly one subscription when the same
                        // scenario or channel passes through setup more than once; removing a
                        // handler that was never added does nothing.
                        scenario.PropertyChanged -= new PropertyChangedEventHandler(scenario_PropertyChanged);
                        scenario.PropertyChanged += new PropertyChangedEventHandler(scenario_PropertyChanged);

                        // A channel scenario whose Reference is not a Channel gets only the
                        // scenario handler.
                        Channel channel = scenario.Reference as Channel;
                        if (channel != null)
                        {
                            channel.PropertyChanged -= new PropertyChangedEventHandler(channel_PropertyChanged);
                            channel.PropertyChanged += new PropertyChangedEventHandler(channel_PropertyChanged);
                        }
                    }
                }
            }

        }

        void channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is Channel && "Value".Equals(e.PropertyName))
            {
                // Every scenario referencing the changed channel is cleared, whatever its
                // category.
                foreach (SchedulerScenario scenario in Scenarios)
                {
                    if (scenario.Reference == sender)
                    {
                        CleanupScenarioIntervalValues(scenario);
                    }
                }
            }
        }

        void Scenarios_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled; Remove, Replace, Move and Reset cause no action here.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    ScenariosChangedSetup(e.NewItems);
                    // update heating mode only if channels have new mode scheduler attached
                    if (SchedulerDefaultSetup.DisplayHeatingModes)
                    {
                        mProject.SyncHeatingModes();
                    }
                    break;
            }
        }

        void scenario_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ("Reference".Equals(e.PropertyName))
            {
                SchedulerScenario scenario = sender as SchedulerScenario;
                if (scenario != null)
                {
                    if (SchedulerDataCategory.Channel.ToString().Equals(scenario.Category))
                    {
                        Channel channel = scenario.Reference as Channel;
                        if (channel != null)
                        {
                            channel.PropertyChanged -= new PropertyChangedEventHandler(channel_PropertyChanged);
                            channel.PropertyChanged += new PropertyChangedEventHandler(channel_PropertyChanged);
                        }

                        // Channel-category scenarios lose their interval values whenever their
                        // reference changes, even if the new reference is not a Channel.
                        CleanupScenarioIntervalValues(scenario);
                    }
                    // Runs on every Reference change, for any category.
                    scenario.WeekDaySetupValidation();
                }
            }
        }

        /// <summary>
        /// reset the values of all intervals of the scenario
        /// </summary>
        private void CleanupScenarioIntervalValues(SchedulerScenario s)
        {
            if (s != null)
            {
                foreach (SchedulerInterval i in s.Intervals)
                {
                    // Clears the value but keeps the interval itself, so the scenario keeps its
                    // time layout.
                    i.Value = null;
                }
            }
        }

        /// <summary>
        /// retrieve attached scenarios of given type
        /// </summary>
        public ObservableCollection<SchedulerScenario> GetScenarios(SchedulerDataCategory category)
        {
            // A fresh collection on each call, so adding to or removing from the result leaves
            // Scenarios unchanged.
            ObservableCollection<SchedulerScenario> list = new ObservableCollection<SchedulerScenario>();
            foreach (SchedulerScenario scenario in Scenarios)
            {
                if (scenario.Category.Equals(category.ToString()))
                {
                    SchedulerPeriod period = scenario.Period;
                    // A scenario with all seven day flags false is left out even when its category
                    // matches.
                    if(period.MondayActive ||
                       period.TuesdayActive ||
                       period.WednesdayActive ||
                       period.ThursdayActive ||
                       period.FridayActive ||
                       period.SaturdayActive||
                       period.SundayActive)
                    {
                        list.Add(scenario);
                    }                    
                }
            }
            return list;
        }
    }
}
