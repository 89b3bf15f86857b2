// Stand-in for the commercial Infragistics WPF control suite: field layouts, fields and their
// settings of the data grid (XamDataGrid).
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter
{
    public enum RecordSelectorLocation
    {
        None,
    }

    public enum AllowRecordFixing
    {
        Top,
    }

    public enum FixedRecordUIType
    {
        Button,
    }

    /// <summary>Where a field is shown: fixed fields come first (near edge) or last (far edge).</summary>
    public enum FixedFieldLocation
    {
        Scrollable,
        FixedToNearEdge,
        FixedToFarEdge,
    }

    /// <summary>What a click on a field's label does; Default sorts the records by that field.</summary>
    public enum LabelClickAction
    {
        Default,
        Nothing,
    }

    /// <summary>Settings of the grid's field layout. The stand-in never adds or deletes records
    /// itself and always selects one record or cell at a time; those settings are only kept.</summary>
    public class FieldLayoutSettings : DependencyObject
    {
        public static readonly DependencyProperty AutoGenerateFieldsProperty = DependencyProperty.Register(
            "AutoGenerateFields", typeof(bool), typeof(FieldLayoutSettings), new PropertyMetadata(true));
        public static readonly DependencyProperty AllowAddNewProperty = DependencyProperty.Register(
            "AllowAddNew", typeof(bool), typeof(FieldLayoutSettings), new PropertyMetadata(false));
        public static readonly DependencyProperty AllowDeleteProperty = DependencyProperty.Register(
            "AllowDelete", typeof(bool), typeof(FieldLayoutSettings), new PropertyMetadata(false));
        public static readonly DependencyProperty RecordSelectorLocationProperty = DependencyProperty.Register(
            "RecordSelectorLocation", typeof(RecordSelectorLocation), typeof(FieldLayoutSettings));

        /// <summary>When true (the default) a field is made for every property of the bound items.</summary>
        public bool AutoGenerateFields
        {
            get { return (bool)GetValue(AutoGenerateFieldsProperty); }
            set { SetValue(AutoGenerateFieldsProperty, value); }
        }

        public bool AllowAddNew
        {
            get { return (bool)GetValue(AllowAddNewProperty); }
            set { SetValue(AllowAddNewProperty, value); }
        }

        public bool AllowDelete
        {
            get { return (bool)GetValue(AllowDeleteProperty); }
            set { SetValue(AllowDeleteProperty, value); }
        }

        public RecordSelectorLocation RecordSelectorLocation
        {
            get { return (RecordSelectorLocation)GetValue(RecordSelectorLocationProperty); }
            set { SetValue(RecordSelectorLocationProperty, value); }
        }

        public int MaxSelectedRecords { get; set; }

        public SelectionType SelectionTypeRecord { get; set; }

        public SelectionType SelectionTypeCell { get; set; }

        public AllowRecordFixing AllowRecordFixing { get; set; }

        public FixedRecordUIType FixedRecordUIType { get; set; }
    }

    /// <summary>Settings of one field, or of all fields when set on the grid. Unset values
    /// (null, NaN, Default) fall back to the grid's settings.</summary>
    public class FieldSettings : DependencyObject
    {
        public static readonly DependencyProperty CellValuePresenterStyleProperty = DependencyProperty.Register(
            "CellValuePresenterStyle", typeof(Style), typeof(FieldSettings));

        public FieldSettings()
        {
            CellMaxWidth = double.NaN;
            CellMinWidth = double.NaN;
        }

        public Style CellValuePresenterStyle
        {
            get { return (Style)GetValue(CellValuePresenterStyleProperty); }
            set { SetValue(CellValuePresenterStyleProperty, value); }
        }

        public double CellMaxWidth { get; set; }

        public double CellMinWidth { get; set; }

        /// <summary>Null: cells are editable when the bound property can be written.</summary>
        public bool? AllowEdit { get; set; }

        public bool? AllowResize { get; set; }

        public LabelClickAction LabelClickAction { get; set; }
    }

    /// <summary>A column of the grid, bound to the property of the data items that has its Name.</summary>
    public class Field : DependencyObject
    {
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register(
            "Name", typeof(string), typeof(Field), new PropertyMetadata(null, OnDisplayChanged));
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label", typeof(object), typeof(Field), new PropertyMetadata(null, OnDisplayChanged));
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register(
            "Tag", typeof(object), typeof(Field));
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
            "Settings", typeof(FieldSettings), typeof(Field), new PropertyMetadata(null, OnDisplayChanged));
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
            "Visibility", typeof(Visibility), typeof(Field), new PropertyMetadata(Visibility.Visible, OnDisplayChanged));

        private FixedFieldLocation _fixedLocation;
        private bool _creatingSettings;

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>Header text; when null the header shows Name.</summary>
        public object Label
        {
            get { return GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public object Tag
        {
            get { return GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        /// <summary>The field's own settings, created on first use.</summary>
        public FieldSettings Settings
        {
            get
            {
                FieldSettings settings = (FieldSettings)GetValue(SettingsProperty);
                if (settings == null)
                {
                    // Creating the default settings changes nothing shown.
                    settings = new FieldSettings();
                    _creatingSettings = true;
                    SetValue(SettingsProperty, settings);
                    _creatingSettings = false;
                }
                return settings;
            }
            set { SetValue(SettingsProperty, value); }
        }

        public FixedFieldLocation FixedLocation
        {
            get { return _fixedLocation; }
            set
            {
                _fixedLocation = value;
                Owner?.OnChanged();
            }
        }

        /// <summary>Position of the field in its layout's Fields (hidden fields included).</summary>
        public int Index
        {
            get { return Owner == null ? -1 : Owner.Fields.IndexOf(this); }
        }

        /// <summary>Editor the cells of this field get: check box for booleans, none for
        /// element-typed or unbound fields, text for everything else.</summary>
        public Type EditorTypeResolved
        {
            get
            {
                if (DataType == null || typeof(UIElement).IsAssignableFrom(DataType))
                    return null;
                if (DataType == typeof(bool) || DataType == typeof(bool?))
                    return typeof(XamCheckEditor);
                return typeof(XamTextEditor);
            }
        }

        internal FieldLayout Owner { get; set; }

        /// <summary>Type of the bound property, known once the field is bound to data.</summary>
        internal Type DataType { get; set; }

        private static void OnDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Field field = (Field)d;
            if (!field._creatingSettings)
                field.Owner?.OnChanged();
        }
    }

    /// <summary>A field bound to no property: its cells keep their own value, and the cell style
    /// usually shows the record's DataItem.</summary>
    public class UnboundField : Field
    {
    }

    /// <summary>The fields of a layout, by index or by name.</summary>
    public class FieldCollection : Collection<Field>
    {
        private readonly FieldLayout _owner;

        internal FieldCollection(FieldLayout owner)
        {
            _owner = owner;
        }

        /// <summary>Throws when the layout has no field of that name.</summary>
        public Field this[string name]
        {
            get
            {
                foreach (Field field in this)
                {
                    if (field.Name == name)
                        return field;
                }
                throw new ArgumentException("The field layout has no field named '" + name + "'.", "name");
            }
        }

        internal bool Contains(string name)
        {
            foreach (Field field in this)
            {
                if (field.Name == name)
                    return true;
            }
            return false;
        }

        protected override void InsertItem(int index, Field item)
        {
            base.InsertItem(index, item);
            item.Owner = _owner;
            _owner.OnChanged();
        }

        protected override void SetItem(int index, Field item)
        {
            this[index].Owner = null;
            base.SetItem(index, item);
            item.Owner = _owner;
            _owner.OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
            _owner.OnChanged();
        }

        protected override void ClearItems()
        {
            foreach (Field field in this)
                field.Owner = null;
            base.ClearItems();
            _owner.OnChanged();
        }
    }

    /// <summary>The set of fields the grid shows for its records.</summary>
    public class FieldLayout : DependencyObject
    {
        private readonly FieldCollection _fields;

        public FieldLayout()
        {
            _fields = new FieldCollection(this);
        }

        public FieldCollection Fields
        {
            get { return _fields; }
        }

        internal XamDataGrid Grid { get; set; }

        /// <summary>Set once the grid has bound data to the layout and raised FieldLayoutInitialized.</summary>
        internal bool IsInitialized { get; set; }

        internal void OnChanged()
        {
            Grid?.RefreshDisplay();
        }
    }

    /// <summary>The grid's field layouts; the grid uses the first one.</summary>
    public class FieldLayoutCollection : Collection<FieldLayout>
    {
        private readonly XamDataGrid _owner;

        internal FieldLayoutCollection(XamDataGrid owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, FieldLayout item)
        {
            base.InsertItem(index, item);
            item.Grid = _owner;
        }

        protected override void SetItem(int index, FieldLayout item)
        {
            base.SetItem(index, item);
            item.Grid = _owner;
        }
    }
}
