// Stand-in for the commercial Infragistics WPF control suite: records and cells of the data grid
// (XamDataGrid), each record wrapping one item of the grid's DataSource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Infragistics.Windows.DataPresenter
{
    public enum FixedRecordLocation
    {
        Scrollable,
        FixedToTop,
    }

    /// <summary>A row of the grid. Records are flat here: each is its own ultimate parent.</summary>
    public abstract class Record
    {
        private FixedRecordLocation _fixedLocation;

        internal Record(XamDataGrid grid)
        {
            Grid = grid;
        }

        public Record UltimateParentRecord
        {
            get { return this; }
        }

        /// <summary>Position in the grid's (sorted) Records; -1 once the record is gone.</summary>
        public int Index
        {
            get { return Grid.RecordList.IndexOf((DataRecord)this); }
        }

        public bool IsSelected
        {
            get { return Selected; }
            set { Grid.SetSelected(this, null, value); }
        }

        /// <summary>Records fixed to the top are kept above the others whatever the sort.</summary>
        public FixedRecordLocation FixedLocation
        {
            get { return _fixedLocation; }
            set
            {
                _fixedLocation = value;
                Grid.Records.RefreshSort();
            }
        }

        internal XamDataGrid Grid { get; private set; }

        internal bool Selected { get; set; }
    }

    /// <summary>A record showing one data item, with one cell per field of the layout.</summary>
    public class DataRecord : Record
    {
        internal DataRecord(XamDataGrid grid, object dataItem)
            : base(grid)
        {
            DataItem = dataItem;
            Cells = new CellCollection(this);
            INotifyPropertyChanged notifying = dataItem as INotifyPropertyChanged;
            if (notifying != null)
                notifying.PropertyChanged += OnItemPropertyChanged;
        }

        public object DataItem { get; private set; }

        public CellCollection Cells { get; private set; }

        internal void Detach()
        {
            INotifyPropertyChanged notifying = DataItem as INotifyPropertyChanged;
            if (notifying != null)
                notifying.PropertyChanged -= OnItemPropertyChanged;
        }

        /// <summary>A changed property is shown again in the cell of the field of that name.</summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (Cell cell in Cells.Created)
            {
                if (cell.Presenter != null && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == cell.Field.Name))
                    cell.Presenter.Load();
            }
        }
    }

    /// <summary>The cells of a record, one per field of the grid's layout, by field index or name.</summary>
    public class CellCollection
    {
        private readonly DataRecord _record;
        private readonly Dictionary<Field, Cell> _cells = new Dictionary<Field, Cell>();

        internal CellCollection(DataRecord record)
        {
            _record = record;
        }

        public Cell this[int index]
        {
            get { return GetCell(Layout.Fields[index]); }
        }

        public Cell this[string fieldName]
        {
            get { return GetCell(Layout.Fields[fieldName]); }
        }

        public int Count
        {
            get { return Layout == null ? 0 : Layout.Fields.Count; }
        }

        internal IEnumerable<Cell> Created
        {
            get { return new List<Cell>(_cells.Values); }
        }

        private FieldLayout Layout
        {
            get { return _record.Grid.Records.FieldLayout; }
        }

        internal Cell GetCell(Field field)
        {
            Cell cell;
            if (!_cells.TryGetValue(field, out cell))
            {
                cell = new Cell(_record, field);
                _cells.Add(field, cell);
            }
            return cell;
        }
    }

    /// <summary>The value of one field in one record.</summary>
    public class Cell
    {
        private object _unboundValue;

        internal Cell(DataRecord record, Field field)
        {
            Record = record;
            Field = field;
        }

        public Field Field { get; private set; }

        public DataRecord Record { get; private set; }

        public XamDataGrid DataPresenter
        {
            get { return Record.Grid; }
        }

        /// <summary>The bound property's value (a database null reads as null), or for an unbound
        /// field the cell's own value.</summary>
        public object Value
        {
            get
            {
                if (Field is UnboundField)
                    return _unboundValue;
                PropertyDescriptor property = Property;
                object value = property == null ? null : property.GetValue(Record.DataItem);
                return value is DBNull ? null : value;
            }
        }

        /// <summary>Reads as Value; a value set here is converted to the property's type and stored.</summary>
        public object ConvertedValue
        {
            get { return Value; }
            set
            {
                SetValue(ConvertToDataType(value));
                if (Presenter != null)
                    Presenter.Load();
            }
        }

        public bool IsSelected
        {
            get { return Selected; }
            set { Record.Grid.SetSelected(null, this, value); }
        }

        public bool IsInEditMode
        {
            get { return Presenter != null && Presenter.Editor != null && Presenter.Editor.IsInEditMode; }
        }

        internal bool Selected { get; set; }

        internal CellValuePresenter Presenter { get; set; }

        internal PropertyDescriptor Property
        {
            get
            {
                if (Field is UnboundField || Record.DataItem == null || Field.Name == null)
                    return null;
                return TypeDescriptor.GetProperties(Record.DataItem).Find(Field.Name, false);
            }
        }

        /// <summary>The field's AllowEdit, else the grid's, else whether the property can be written.</summary>
        internal bool IsEditable
        {
            get
            {
                bool? allow = Field.Settings.AllowEdit ?? Record.Grid.FieldSettings.AllowEdit;
                if (allow.HasValue)
                    return allow.Value;
                PropertyDescriptor property = Property;
                return Field is UnboundField || (property != null && !property.IsReadOnly);
            }
        }

        internal object ConvertToDataType(object value)
        {
            PropertyDescriptor property = Property;
            Type type = property == null ? null : Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value == null || type == null || type.IsInstanceOfType(value))
                return value;
            if (value is string && ((string)value).Length == 0 && (!type.IsValueType || type != property.PropertyType))
                return null;
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(null, CultureInfo.CurrentCulture, value);
            return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
        }

        internal void SetValue(object value)
        {
            if (Field is UnboundField)
            {
                _unboundValue = value;
                return;
            }
            PropertyDescriptor property = Property;
            if (property != null)
                property.SetValue(Record.DataItem, value);
        }
    }

    /// <summary>The grid's records in display order: records fixed to the top first, then the
    /// others in source order or sorted by the field whose label was clicked.</summary>
    public class RecordCollection : IEnumerable<Record>
    {
        private readonly XamDataGrid _grid;

        internal RecordCollection(XamDataGrid grid)
        {
            _grid = grid;
        }

        public int Count
        {
            get { return _grid.RecordList.Count; }
        }

        public Record this[int index]
        {
            get { return _grid.RecordList[index]; }
        }

        /// <summary>The layout of the records; null until data is bound.</summary>
        public FieldLayout FieldLayout
        {
            get { return _grid.ActiveLayout; }
        }

        /// <summary>Puts the records in order again (fixed records first, then the current sort).</summary>
        public void RefreshSort()
        {
            _grid.ApplySort();
        }

        public IEnumerator<Record> GetEnumerator()
        {
            return new List<Record>(_grid.RecordList).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Gives the records in their sorted (display) order.</summary>
    public class RecordManager
    {
        private readonly XamDataGrid _grid;

        internal RecordManager(XamDataGrid grid)
        {
            _grid = grid;
        }

        public IList<DataRecord> Sorted
        {
            get { return _grid.RecordList.AsReadOnly(); }
        }
    }
}
