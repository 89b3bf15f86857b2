// Stand-in for the commercial Infragistics WPF control suite: the tab control and the selection
// type the editor uses.
using System.Windows.Controls;

namespace Infragistics.Windows.Controls
{
    /// <summary>Tab control of the suite; a plain WPF TabControl here.</summary>
    public class XamTabControl : TabControl
    {
    }

    /// <summary>How many records or cells may be selected at once. The stand-in grid only
    /// selects one at a time, which is what the editor asks for.</summary>
    public enum SelectionType
    {
        Single,
    }
}
