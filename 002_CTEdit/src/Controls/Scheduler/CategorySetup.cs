using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// Scheduler setup of one category, keyed by the category key in Name: the scenarios a new
    /// project starts with and the template for a scenario the user adds.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class CategorySetup
    {
        public CategorySetup()
        {
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ObservableCollection<SchedulerScenario> DefaultScenarios { get; set; }

        [DataMember]
        public SchedulerScenario TemplateNewScenario { get; set; }
    }
}
