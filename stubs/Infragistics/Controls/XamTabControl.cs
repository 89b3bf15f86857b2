// Stand-in for the commercial Infragistics WPF control suite: the tab control and the selection
// type the editor uses.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Infragistics.Windows.Controls
{
    /// <summary>Tab control of the suite; a plain WPF TabControl here, except that a tab's content is
    /// loaded twice when the tab is first shown, as the suite does: the editor's tabs skip their first
    /// Loaded event and set themselves up on the second.</summary>
    public class XamTabControl : TabControl
    {
        private readonly HashSet<TabItem> _shown = new HashSet<TabItem>();

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            TabItem item = SelectedItem as TabItem;
            if (item == null || !_shown.Add(item))
            {
                return;
            }
            // Background priority runs after layout and the Loaded events, so the content has been
            // loaded once; taking it out and putting it back then unloads and loads it again.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                object content = item.Content;
                item.Content = null;
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => item.Content = content));
            }));
        }
    }

    /// <summary>How many records or cells may be selected at once. The stand-in grid only
    /// selects one at a time, which is what the editor asks for.</summary>
    public enum SelectionType
    {
        Single,
    }
}
