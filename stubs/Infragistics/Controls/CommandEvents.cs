// Stand-in for the commercial Infragistics WPF control suite: event data of the grid's command
// execution (XamDataGrid.ExecutingCommand / ExecutedCommand).
using System.Windows;
using System.Windows.Input;

namespace Infragistics.Windows.Controls.Events
{
    /// <summary>Raised before a command runs. Setting Handled does not stop the command.</summary>
    public class ExecutingCommandEventArgs : RoutedEventArgs
    {
        public ExecutingCommandEventArgs(RoutedCommand command)
        {
            Command = command;
        }

        public RoutedCommand Command { get; private set; }
    }

    /// <summary>Raised after a command has moved the active cell.</summary>
    public class ExecutedCommandEventArgs : RoutedEventArgs
    {
        public ExecutedCommandEventArgs(RoutedCommand command)
        {
            Command = command;
        }

        public RoutedCommand Command { get; private set; }
    }
}
