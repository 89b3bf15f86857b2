using System;
using CTEdit.Core;

namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// Definition of a scheduler category (e.g. "Heating", "Scene", "Channel"): what a scenario of
    /// the category refers to, what its intervals hold, and which weekday and presence options its
    /// view offers.
    /// </summary>
    public class SchedulerCategory
    {
        public SchedulerCategory()
        {
        }

        public string Key { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Type of the scenario reference, e.g. Channel or ScenarioName.
        /// </summary>
        public Type ReferenceType { get; set; }

        /// <summary>
        /// Type of the interval values, e.g. Temperature.
        /// </summary>
        public Type IntervalValueType { get; set; }

        public bool SingleWeekDaySetup { get; set; }

        public bool GroupWeekDaySetup { get; set; }

        public bool HasPresence { get; set; }

        public bool HasContinousState { get; set; }

        public DataCollection ActiveData { get; set; }

        /// <summary>
        /// Value of the interval that a new scenario gets when its template has none.
        /// </summary>
        public ICloneable DefaultIntervalValue { get; set; }

        public SchedulerScenario TemplateNewScenario { get; set; }

        /// <summary>
        /// A copy of the category's template, else of the setup file's template; a scenario
        /// without intervals then gets one whole-day interval with the default value.
        /// </summary>
        public SchedulerScenario CreateNewScenario()
        {
            SchedulerScenario scenario;
            if (TemplateNewScenario != null)
            {
                scenario = (SchedulerScenario)TemplateNewScenario.Clone();
            }
            else
            {
                scenario = SchedulerDefaultSetup.Instance.GetTemplateFromSetupFile(Key);
            }

            if (scenario.Intervals.Count == 0 && DefaultIntervalValue != null)
            {
                scenario.AddInterval(new SchedulerInterval(TimeSpan.Zero, new TimeSpan(23, 59, 59), DefaultIntervalValue.Clone()));
            }
            return scenario;
        }
    }
}
