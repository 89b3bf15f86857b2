/*
 * Shows the localized texts of a LocalizedResource in a data grid that is created in code, one row
 * per language, with only active languages listed unless ShowAll is set. Assigning Languages or
 * Names rebuilds the grid's data source through UpdateDataSource. MaxLength is applied as a
 * ValueConstraint on the text editors of the Value column. Committed row edits are passed on
 * through ItemUpdated, and Tab moves past columns that are marked read-only.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using CTEdit.Core;

using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;

using Button = System.Windows.Controls.Button;

namespace CTEdit.Controls
{
    /// <summary>
    /// Interaction logic for LanguageEditor.xaml
    /// </summary>
    public partial class LanguageEditor
    {
        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="LanguageEditor" /> class.</summary>
        public LanguageEditor()
        {
            InitializeComponent();

            if (UiUtils.IsInDesignMode())
            {
                return;
            }

            // The grid is created here rather than in XAML and placed in column 0, row 1 of
            // gridHolder.
            mGrid = new XamDataGrid();
            gridHolder.Children.Add(mGrid);
            Grid.SetColumn(mGrid, 0);
            Grid.SetRow(mGrid, 1);

            mGrid.GroupByAreaLocation = GroupByAreaLocation.None;
            mGrid.AutoFit = true;
            // The setter of ShowAll does not rebuild the data source, so a change only takes
            // effect at the next assignment of Languages or Names.
            ShowAll = false;
            mGrid.FieldLayoutInitialized += mGrid_FieldLayoutInitialized;
            mGrid.RecordUpdated += mGrid_RecordUpdated;
            mGrid.ExecutedCommand += mGrid_ExecutedCommand;
            mGrid.CellChanged += mGrid_CellChanged;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when item updated.
        /// </summary>
        public event EventHandler<ItemUpdatedEventArgs> ItemUpdated;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether show all.
        /// </summary>
        public bool ShowAll { get; set; }

        /// <summary>
        /// Gets or sets the languages.
        /// </summary>
        /// <value>The languages.</value>
        public ObservableCollection<Language> Languages
        {
            // The getter lazily replaces a null collection with an empty one, so callers always
            // receive a list.
            get
            {
                if (_Languages == null)
                {
                    _Languages = new ObservableCollection<Language>();
                }
                return _Languages;
            }
            set
            {
                _Languages = value;
                // The grid is rebuilt even when Names is still null; in that case its data source
                // becomes null.
                UpdateDataSource();
            }
        }

        /// <summary>
        /// Gets or sets the names.
        /// </summary>
        public LocalizedResource Names
        {
            get
            {
                return _Names;
            }
            set
            {
                _Names = value;
                UpdateDataSource();
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title
        {
            get
            {
                return TitleBox.Text;
            }
            set
            {
                // Two resource strings are joined in front of the given value, so the getter
                // returns the full text with that prefix, not the value that was assigned.
                var defText = Properties.Resources.Languages + Properties.Resources.LanguageEditor_Title_Separator;
                TitleBox.Text = defText + value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum length of text.
        /// </summary>
        /// <value>The maximum length of the text.</value>
        public int MaxLength
        {
            get
            {
                return _MaxLength;
            }
            set
            {
                _MaxLength = value;
                // The constraint is pushed to the editors that exist right away; rows bound later
                // by UpdateDataSource lose it, because that method resets the length to 0.
                SetGridMaxLength();
            }
        }

        #endregion

        #region Private Fields

        private XamDataGrid mGrid;
        private ObservableCollection<Language> _Languages = new ObservableCollection<Language>();
        private LocalizedResource _Names;
        private int _MaxLength;

        #endregion

        #region Private Methods

        private void mGrid_CellChanged(object sender, CellChangedEventArgs cellChangedEventArgs)
        {
            // Acts only while the active cell is in edit mode, copying the editor's current value
            // to the hosting CellValuePresenter.
            if (mGrid.ActiveCell.IsInEditMode)
            {
                // Push the edited value to the cell presenter while still in edit mode.
                var target = cellChangedEventArgs.Editor.Host as CellValuePresenter;

                if (target != null)
                {
                    target.Value = cellChangedEventArgs.Editor.Value;
                }
            }
        }

        private void mGrid_ExecutedCommand(object sender, ExecutedCommandEventArgs e)
        {
            if (e.Command == DataPresenterCommands.CellNextByTab)
            {
                var cell = mGrid.ActiveCell;
                // AllowEdit is nullable, and null means the setting is inherited; only a field
                // explicitly set to false, such as LanguageName, makes Tab run again to move past
                // the cell.
                if ((cell.Field.Settings.AllowEdit == false) && (cell.Field.Settings.AllowEdit != null))
                {
                    mGrid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
                }
            }

            if (e.Command == DataPresenterCommands.CellPreviousByTab)
            {
                var cell = mGrid.ActiveCell;
                if ((cell.Field.Settings.AllowEdit == false) && (cell.Field.Settings.AllowEdit != null))
                {
                    mGrid.ExecuteCommand(DataPresenterCommands.CellPreviousByTab);
                }
            }
        }

        /// <summary>
        /// Only rows whose data item is a LocalizedItem are reported; other items are ignored.
        /// </summary>
        private void mGrid_RecordUpdated(object sender, RecordUpdatedEventArgs e)
        {
            if (e.Record != null)
            {
                var dataRec = e.Record;
                if (dataRec.DataItem is LocalizedItem)
                {
                    var item = (LocalizedItem)dataRec.DataItem;
                    OnItemUpdated(item);
                }
            }
        }

        /// <summary>
        /// Resets the maximum length.
        /// </summary>
        private void ResetMaxLength()
        {
            // Called by UpdateDataSource before SetGridMaxLength, so every rebuild of the data
            // source clears the text length limit, and MaxLength must be assigned again
            // afterwards.
            _MaxLength = 0;
        }

        private void SetGridMaxLength()
        {
            // Determine if Grid is in text mode
            var lyt = mGrid.Records.FieldLayout;
            // The constraint is applied only after a field layout exists and only when the Value
            // column resolves to an editor named XamTextEditor; rows that have no presenter or
            // editor are skipped.
            if (lyt != null)
            {
                var valFd = lyt.Fields["Value"];
                var valEditorType = valFd.EditorTypeResolved;
                if ((valEditorType != null) && "XamTextEditor".Equals(valEditorType.Name))
                {
                    foreach (var pres in from DataRecord datrec in mGrid.Records
                        let pres = CellValuePresenter.FromRecordAndField(datrec, valFd)
                        where pres != null && pres.Editor != null
                        select pres)
                    {
                        // A length of 0 or less removes the constraint instead of setting a limit.
                        if (_MaxLength > 0)
                        {
                            var cvalCon = new ValueConstraint();
                            cvalCon.MaxLength = _MaxLength;
                            pres.Editor.ValueConstraint = cvalCon;
                        }
                        else
                        {
                            pres.Editor.ValueConstraint = null;
                        }
                    }
                }
            }
        }

        private void OnItemUpdated(LocalizedItem item)
        {
            if (ItemUpdated != null)
            {
                ItemUpdated.Invoke(this, new ItemUpdatedEventArgs(item));
            }
        }

        private void UpdateDataSource()
        {
            LocalizedResource langFilter = null;
            if (_Names != null)
            {
                // Names is linked to the current language list before filtering.
                _Names.LinkLanguage(_Languages);
            }

            // Filter for only active languages.
            if (_Languages != null && _Names != null)
            {
                if (ShowAll)
                {
                    langFilter = _Names;
                }
                else
                {
                    // Without ShowAll, a new LocalizedResource is built from the items of the
                    // active languages, looked up by Id. For example, with en active, de inactive
                    // and fr active but without an item, only en's item is listed; if nothing
                    // matches, the filter stays null and the grid is left empty.
                    foreach (var lang in _Languages)
                    {
                        if (lang.IsActive)
                        {
                            var item = _Names.GetItem(lang.Id);
                            if (item != null)
                            {
                                if (langFilter == null)
                                {
                                    langFilter = new LocalizedResource();
                                }
                                langFilter.Add(item);
                            }
                        }
                    }
                }
            }

            mGrid.DataSource = langFilter;

            ResetMaxLength();
            SetGridMaxLength();
            // After rebinding, the sort is refreshed and the first cell of the first sorted row
            // becomes active, as long as any rows exist.
            mGrid.Records.RefreshSort();
            if (mGrid.RecordManager.Sorted.Count > 0)
            {
                mGrid.ActiveCell = mGrid.RecordManager.Sorted[0].Cells[0];
            }
        }

        /// <summary>
        /// Hides the Language and LanguageKey columns, gives LanguageName a label, a width limit of
        /// 80 and read-only status, and labels the Value column.
        /// </summary>
        private void mGrid_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            mGrid.FieldLayouts[0].Fields["Language"].Visibility = Visibility.Collapsed;
            mGrid.FieldLayouts[0].Fields["LanguageKey"].Visibility = Visibility.Collapsed;
            mGrid.FieldLayouts[0].Fields["LanguageName"].Label = Properties.Resources.Language;
            mGrid.FieldLayouts[0].Fields["LanguageName"].Settings.CellMaxWidth = 80;
            mGrid.FieldLayouts[0].Fields["LanguageName"].Settings.AllowEdit = false;
            mGrid.FieldLayouts[0].Fields["Value"].Label = Properties.Resources.Text;
        }

        #endregion
    }
}
