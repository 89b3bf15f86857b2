using System.Windows.Controls;
using System.Windows.Data;
using CTEdit.Controls.Attributes;
using CTEdit.Controls.Scheduler;

namespace CTEdit.SchedulerEditors
{
    /// <summary>
    /// Edits the name of a heating or scene scenario; the DataContext is the scenario's
    /// ScenarioName reference.
    /// </summary>
    [EditorFor(typeof(ScenarioName))]
    public class ScenarioNameEditor : TextBox
    {
        public ScenarioNameEditor()
        {
            SetBinding(TextProperty, new Binding("Name") { Mode = BindingMode.TwoWay });
        }
    }
}
