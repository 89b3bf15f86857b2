using System;
using System.Windows;
using System.Windows.Controls;
using CTEdit.Controls;
using CTEdit.Controls.Attributes;
using CTEdit.Controls.Scheduler.Editors;
using CTEdit.Core;

namespace CTEdit.SchedulerEditors
{
    /// <summary>
    /// Chooses the scene a scheduler interval starts. The DataContext is the interval's Scene; it is
    /// bound two-way to the interval's value, so choosing another scene writes it back. The scenes
    /// come from the ActiveData inherited from the editor.
    /// </summary>
    [EditorFor(typeof(Scene))]
    public class SceneEditor : ComboBox, ICustomEditor
    {
        private bool _isRefreshing;

        public SceneEditor()
        {
            DisplayMemberPath = "Name";
            MinWidth = 120;
            Loaded += SceneEditor_Loaded;
        }

        public event EventHandler ContentValueChanged;

        public void RaiseContentValueChanged(EventArgs e)
        {
            if (ContentValueChanged != null)
            {
                ContentValueChanged(this, e);
            }
        }

        private void SceneEditor_Loaded(object sender, RoutedEventArgs e)
        {
            DataCollection activeData = GetValue(RCUserControl.ActiveDataProperty) as DataCollection;
            if (activeData == null || activeData.Project == null)
            {
                return;
            }
            _isRefreshing = true;
            ItemsSource = activeData.Project.Scenes;
            SelectedItem = DataContext as Scene;
            _isRefreshing = false;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            Scene scene = SelectedItem as Scene;
            if (!_isRefreshing && scene != null && scene != DataContext)
            {
                DataContext = scene;
                RaiseContentValueChanged(EventArgs.Empty);
            }
        }
    }
}
