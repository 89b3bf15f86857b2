// Stand-in for the commercial Infragistics WPF control suite: event data of the data grid
// (XamDataGrid) events.
using System.Windows;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
    public class FieldLayoutInitializedEventArgs : RoutedEventArgs
    {
    }

    public class SelectedItemsChangedEventArgs : RoutedEventArgs
    {
    }

    public class InitializeRecordEventArgs : RoutedEventArgs
    {
        public InitializeRecordEventArgs(Record record)
        {
            Record = record;
        }

        public Record Record { get; private set; }
    }

    public class CellActivatingEventArgs : RoutedEventArgs
    {
        public CellActivatingEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; private set; }
    }

    public class CellActivatedEventArgs : RoutedEventArgs
    {
        public CellActivatedEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; private set; }
    }

    /// <summary>Cancel keeps the cell active.</summary>
    public class CellDeactivatingEventArgs : RoutedEventArgs
    {
        public CellDeactivatingEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; private set; }

        public bool Cancel { get; set; }
    }

    /// <summary>The value in a cell's editor changed while the cell is in edit mode.</summary>
    public class CellChangedEventArgs : RoutedEventArgs
    {
        public CellChangedEventArgs(ValueEditor editor)
        {
            Editor = editor;
        }

        public ValueEditor Editor { get; private set; }
    }

    /// <summary>An edited value is about to be stored; Cancel reverts the edit.</summary>
    public class CellUpdatingEventArgs : RoutedEventArgs
    {
        public CellUpdatingEventArgs(DataRecord record)
        {
            Record = record;
        }

        public DataRecord Record { get; private set; }

        public bool Cancel { get; set; }
    }

    public class CellUpdatedEventArgs : RoutedEventArgs
    {
        public CellUpdatedEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; private set; }

        public DataRecord Record
        {
            get { return Cell.Record; }
        }
    }

    public class RecordUpdatedEventArgs : RoutedEventArgs
    {
        public RecordUpdatedEventArgs(DataRecord record)
        {
            Record = record;
        }

        public DataRecord Record { get; private set; }
    }

    /// <summary>An edited value could not be stored; the grid shows Message (when not empty) afterwards.</summary>
    public class DataErrorEventArgs : RoutedEventArgs
    {
        public DataErrorEventArgs(Cell cell, string message)
        {
            Cell = cell;
            Message = message;
        }

        public Cell Cell { get; private set; }

        public string Message { get; set; }
    }

    /// <summary>A label click is about to sort the records; Cancel keeps the order.</summary>
    public class SortingEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }
}
