// Stand-in for the commercial Infragistics WPF control suite: the elements that show a field's
// label and a cell's value in the data grid (XamDataGrid).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>Base of the label and cell elements: a framed ContentControl for one field. Its
    /// default template honours the content alignment, so a style only has to set that.</summary>
    public class DataItemPresenter : ContentControl
    {
        static DataItemPresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataItemPresenter), new FrameworkPropertyMetadata(typeof(DataItemPresenter)));
            TemplateProperty.OverrideMetadata(typeof(DataItemPresenter), new FrameworkPropertyMetadata(CreateDefaultTemplate()));
            BorderBrushProperty.OverrideMetadata(typeof(DataItemPresenter), new FrameworkPropertyMetadata(Brushes.LightGray));
            BorderThicknessProperty.OverrideMetadata(typeof(DataItemPresenter), new FrameworkPropertyMetadata(new Thickness(0, 0, 1, 1)));
            PaddingProperty.OverrideMetadata(typeof(DataItemPresenter), new FrameworkPropertyMetadata(new Thickness(2)));
            VerticalContentAlignmentProperty.OverrideMetadata(typeof(DataItemPresenter), new FrameworkPropertyMetadata(VerticalAlignment.Center));
        }

        public Field Field { get; internal set; }

        private static ControlTemplate CreateDefaultTemplate()
        {
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(HorizontalAlignmentProperty, new TemplateBindingExtension(HorizontalContentAlignmentProperty));
            content.SetValue(VerticalAlignmentProperty, new TemplateBindingExtension(VerticalContentAlignmentProperty));
            border.AppendChild(content);
            return new ControlTemplate(typeof(DataItemPresenter)) { VisualTree = border };
        }
    }

    /// <summary>Header of a field; a click asks the grid to sort by the field.</summary>
    public class LabelPresenter : DataItemPresenter
    {
        static LabelPresenter()
        {
            BackgroundProperty.OverrideMetadata(typeof(LabelPresenter), new FrameworkPropertyMetadata(SystemColors.ControlBrush));
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            XamDataGrid grid = Field?.Owner?.Grid;
            if (grid != null)
                grid.OnLabelClicked(Field);
        }
    }

    /// <summary>
    /// Shows one cell: a value that is an element is shown as it is, an editable value gets the
    /// field's editor, anything else is shown as content. Its DataContext is the record, so cell
    /// templates can bind to DataItem. Clicking it or moving focus to it or within it activates the cell.
    /// </summary>
    public class CellValuePresenter : DataItemPresenter
    {
        static CellValuePresenter()
        {
            FocusVisualStyleProperty.OverrideMetadata(typeof(CellValuePresenter), new FrameworkPropertyMetadata(null));
            EventManager.RegisterClassHandler(typeof(CellValuePresenter), Keyboard.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnGotFocusWithin), true);
        }

        internal CellValuePresenter(Cell cell)
        {
            Cell = cell;
            Field = cell.Field;
            DataContext = cell.Record;
            cell.Presenter = this;
        }

        /// <summary>The editor showing the value; null when the cell shows no editor.</summary>
        public ValueEditor Editor { get; private set; }

        /// <summary>The value shown: the editor's value while the cell has an editor.</summary>
        public object Value
        {
            get { return Editor != null ? Editor.Value : Content; }
            set
            {
                if (Editor != null)
                    Editor.Value = value;
                else
                    Content = value;
            }
        }

        internal Cell Cell { get; private set; }

        internal object CellValue
        {
            get { return Cell.Value; }
        }

        public static CellValuePresenter FromRecordAndField(DataRecord record, Field field)
        {
            if (record == null || field == null)
                return null;
            return record.Cells.GetCell(field).Presenter;
        }

        /// <summary>Shows the cell's current value (an editor in edit mode keeps what is typed).</summary>
        internal void Load()
        {
            object value = Cell.Value;
            System.Type editorType = Field.EditorTypeResolved;
            UIElement element = value as UIElement;
            if (element != null)
            {
                Editor = null;
                // An element can have one parent only: take it from a presenter that showed it before.
                DataItemPresenter previous = LogicalTreeHelper.GetParent(element) as DataItemPresenter;
                if (previous != null && previous != this)
                    previous.Content = null;
                Content = element;
            }
            else if (editorType != null && Cell.IsEditable)
            {
                if (Editor == null || Editor.GetType() != editorType)
                {
                    Editor = (ValueEditor)System.Activator.CreateInstance(editorType);
                    Editor.Host = this;
                    Content = Editor;
                }
                if (!Editor.IsInEditMode)
                    Editor.Value = value;
            }
            else
            {
                Editor = null;
                Content = value;
            }
        }

        /// <summary>Lets go of the shown value before the grid drops this presenter.</summary>
        internal void Release()
        {
            Content = null;
            Editor = null;
            if (Cell.Presenter == this)
                Cell.Presenter = null;
        }

        internal bool CommitEdit(object value)
        {
            return Cell.Record.Grid.CommitCellValue(Cell, value);
        }

        internal void OnEditorValueChanged(ValueEditor editor)
        {
            Cell.Record.Grid.OnCellChanged(editor);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            Cell.Record.Grid.OnCellClicked(Cell);
        }

        /// <summary>Focus moving to the cell or into it (also from the cell to its editor, after the
        /// grid's PreviewGotKeyboardFocus handlers have run) activates the cell.</summary>
        private static void OnGotFocusWithin(object sender, KeyboardFocusChangedEventArgs e)
        {
            CellValuePresenter presenter = (CellValuePresenter)sender;
            if (presenter.Cell.Presenter == presenter)
                presenter.Cell.Record.Grid.ActiveCell = presenter.Cell;
        }
    }
}
