using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CTEdit.Controls;
using CTEdit.Controls.Attributes;
using CTEdit.Core;

namespace CTEdit.SchedulerEditors
{
    /// <summary>
    /// Chooses the channel a scheduler scenario refers to. The DataContext is the channel; it is
    /// bound two-way to the scenario's Reference, so choosing another channel writes it back.
    /// </summary>
    [EditorFor(typeof(Channel))]
    public partial class SelectChannelControl : RCUserControl
    {
        private bool _isRefreshing;

        public SelectChannelControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode() || ActiveData == null || ActiveData.Project == null)
            {
                return;
            }
            _isRefreshing = true;
            // Only active channels can be scheduled.
            cboChannels.ItemsSource = ActiveData.Project.Channels.Where(ch => ch.IsActive.HasValue && ch.IsActive.Value).ToList();
            cboChannels.SelectedItem = DataContext as Channel;
            _isRefreshing = false;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _isRefreshing = true;
            cboChannels.SelectedItem = DataContext as Channel;
            _isRefreshing = false;
        }

        private void cboChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Channel channel = cboChannels.SelectedItem as Channel;
            if (!_isRefreshing && channel != null && channel != DataContext)
            {
                DataContext = channel;
            }
        }
    }
}
