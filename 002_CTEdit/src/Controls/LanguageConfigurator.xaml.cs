/*
 * Lets the user keep a list of Language items in an Infragistics data grid. Languages are added
 * through a LanguageSelector dialog, up to MaxLanguages, and the active row can be deleted. For
 * each cell edit, CellUpdating stores a snapshot in mOldValue and CellUpdated then raises
 * ItemUpdated with the new item, that snapshot and the field name, so the two handlers must run in
 * that order. Several checks keep at least one language active and at least one row in the grid.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using CTEdit.Core;

using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;

namespace CTEdit.Controls
{
    /// <summary>
    /// Interaction logic for LanguageConfigurator.xaml
    /// </summary>
    public partial class LanguageConfigurator
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the
        ///     <see cref="LanguageConfigurator" />
        ///     class.
        /// </summary>
        public LanguageConfigurator()
        {
            InitializeComponent();

            // In the designer the constructor stops here, so no grid settings or handlers are
            // wired and no data source is bound.
            if (UiUtils.IsInDesignMode())
            {
                return;
            }

            mGrid.GroupByAreaLocation = GroupByAreaLocation.None;
            mGrid.AutoFit = true;
            mGrid.FieldLayoutInitialized += mGrid_FieldLayoutInitialized;
            mGrid.SelectedItemsChanged += mGrid_SelectedItemsChanged;
            mGrid.CellUpdated += mGrid_CellUpdated;
            mGrid.CellUpdating += mGrid_CellUpdating;
            // This reads the property getter, which creates an empty collection if the field is
            // null, so the grid is never bound to null here.
            mGrid.DataSource = Languages;
            mGrid.KeyDown += mGrid_KeyDown;
            mGrid.PreviewGotKeyboardFocus += mGrid_PreviewGotKeyboardFocus;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when item updated.
        /// </summary>
        public event EventHandler<LanguageUpdatedEventArgs> ItemUpdated;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the languages.
        /// </summary>
        /// <value> The languages. </value>
        public ObservableCollection<Language> Languages
        {
            // The getter is private, so outside code can replace the list but cannot read it back;
            // it lazily creates an empty collection if the field was set to null.
            private get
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
                // Assigning a new collection rebinds the grid; editing the old collection after
                // that no longer affects the grid.
                mGrid.DataSource = Languages;
            }
        }

        #endregion

        #region Fields

        /// <summary> The max languages. </summary>
        private const uint MaxLanguages = 6;

        private ObservableCollection<Language> _Languages = new ObservableCollection<Language>();
        /// <summary>
        /// Shared between mGrid_CellUpdating, which writes it, and mGrid_CellUpdated, which reads
        /// it; it holds the previous state of the record being edited.
        /// </summary>
        private Language mOldValue;

        #endregion

        #region Methods

        /// <summary>
        /// Raises ItemUpdated only when there is at least one subscriber, passing the field name,
        /// the current item and the pre-edit copy.
        /// </summary>
        private void OnItemUpdated(Language item, Language old, string field)
        {
            if (ItemUpdated != null)
            {
                ItemUpdated.Invoke(this, new LanguageUpdatedEventArgs(field, item, old));
            }
        }

        /// <summary>
        /// Accepts the checkbox edit when more than one language is active or the new value is
        /// true. For example, with one active language, unchecking it gives a count of 1 and a
        /// value of false, so the edit is rejected and the language stays active.
        /// </summary>
        private void IsActiveValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var xce = sender as XamCheckEditor;
            if (xce != null)
            {
                var acceptEdit = _Languages.Count(l => l.IsActive) > 1 || Convert.ToBoolean(xce.Value);
                xce.EndEditMode(acceptEdit, false);
            }
        }

        /// <summary>
        /// Only errors on the Index field are handled: the message becomes the resource text and
        /// the cell's converted value is set to 255; errors on other fields keep the grid's default
        /// handling.
        /// </summary>
        private void mGrid_DataError(object sender, DataErrorEventArgs e)
        {
            if ("Index".Equals(e.Cell.Field.Name))
            {
                e.Message = Properties.Resources.MsgError_Index;
                e.Cell.ConvertedValue = 255;
            }
        }

        private void mGrid_CellUpdating(object sender, CellUpdatingEventArgs e)
        {
            // A copy of the record is taken before the edit commits so CellUpdated can report the
            // previous state alongside the new one.
            var record = ConvertRecord(e.Record);
            // The copy is a new Language built from Id, IsActive and Index, so later edits to the
            // bound record do not change this snapshot.
            mOldValue = new Language(record.Id, record.IsActive) { Index = record.Index };
            // Don't allow the value to persist.
            e.Cancel = _Languages.Count(l => l.IsActive) == 1 && mOldValue.IsActive;
        }

        /// <summary>
        /// Runs after a committed edit, so the record already holds the new value while mOldValue
        /// holds the value from before it.
        /// </summary>
        private void mGrid_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            var item = ConvertRecord(e.Record);
            OnItemUpdated(item, mOldValue, e.Cell.Field.Name);
        }

        /// <summary>
        /// Removes the Language behind the active record; nothing is removed when there is no
        /// active record or it is not a Language data record.
        /// </summary>
        private void deleteLanguage()
        {
            var dataRec = mGrid.ActiveRecord;
            var lang = ConvertRecord(dataRec);
            if (lang != null)
            {
                _Languages.Remove(lang);
            }

            // The delete button stays enabled only while more than one row remains, so the last
            // language cannot be deleted through it.
            btnDel.IsEnabled = mGrid.Records.Count > 1;

            // Reset active cell.
            if (mGrid.ActiveRecord != null)
            {
                // The record's Index is used to look up the sorted records, and the first cell of
                // that entry becomes active so keyboard focus has a target after the removal.
                mGrid.ActiveCell = mGrid.RecordManager.Sorted[mGrid.ActiveRecord.Index].Cells[0];
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // A first check refuses to open the dialog once the grid already holds MaxLanguages
            // rows.
            if (mGrid.Records.Count >= MaxLanguages)
            {
                MessageBox.Show(Properties.Resources.MaxLanguagesReached, Properties.Resources.MaxLanguagesReachedTitle, MessageBoxButton.OK);
                return;
            }

            var win = new LanguageSelector
            {
                Title = Properties.Resources.Title_AddLanguages,
            };
            var mypanel = Window.GetWindow(this);
            // The dialog is placed at the Add button's position, found by adding the button's
            // offset inside the window to the window's Left and Top.
            var transform = btnAdd.TransformToAncestor(mypanel);
            var relative = transform.Transform(new Point(0, 0));
            win.Left = mypanel.Left + relative.X;
            win.Top = mypanel.Top + relative.Y;

            foreach (var rec in mGrid.Records)
            {
                var lang = ConvertRecord(rec);
                // Languages already in the grid are hidden in the selector; each Id must be a
                // culture name the CultureInfo constructor accepts.
                var newLanguage = new CultureInfo(lang.Id);
                win.HiddenLanguages.Add(newLanguage);
            }

            if (win.ShowDialog() == true)
            {
                // The combined count is checked again because the dialog allows several languages
                // to be chosen. For example, 4 existing plus 3 selected is 7, which exceeds 6, so
                // none of them is added.
                if ((win.SelectedLanguages.Count + mGrid.Records.Count) > MaxLanguages)
                {
                    MessageBox.Show(
                        Properties.Resources.TooManyLanguagesSelected, 
                        Properties.Resources.TooManyLanguagesSelectedTitle, 
                        MessageBoxButton.OK);

                    return;
                }

                for (var i = 0; i < win.SelectedLanguages.Count; i++)
                {
                    var newLanguage = win.SelectedLanguages[i];
                    // Each new language uses the culture's IETF tag as its Id and starts out
                    // active.
                    var newLang = new Language(newLanguage.IetfLanguageTag, true);
                    _Languages.Add(newLang);
                }
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            deleteLanguage();
        }

        private void mGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes the row only while more than one row exists, the same limit the
            // delete button enforces.
            if (e.Key == Key.Delete && mGrid.Records.Count > 1)
            {
                deleteLanguage();
            }

            if (e.Key == Key.Return)
            {
                // Return selects the active record, which fires SelectedItemsChanged and updates
                // the delete button.
                mGrid.ActiveRecord.IsSelected = true;
            }
        }

        private void mGrid_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When focus moves into the grid from outside, the sort is refreshed and the first
            // cell of the first sorted record becomes active.
            if (!mGrid.IsFocused)
            {
                mGrid.Records.RefreshSort();
                if (mGrid.RecordManager.Sorted.Count > 0)
                {
                    mGrid.ActiveCell = mGrid.RecordManager.Sorted[0].Cells[0];
                }
            }
        }

        private void mGrid_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            btnDel.IsEnabled = mGrid.Records.Count > 1;
        }

        /// <summary>
        /// Sets column layout once the field layout exists: the IsActive column gets a fixed
        /// centred width and is then hidden, DisplayName is read-only, and only one record or cell
        /// can be selected. Any exception leaves the remaining settings after the failing line
        /// unapplied.
        /// </summary>
        private void mGrid_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            try
            {
                var fd = mGrid.FieldLayouts[0].Fields["IsActive"];
                var set = fd.Settings;
                set.CellMaxWidth = 60;
                set.CellMinWidth = 60;
                set.AllowResize = false;
                var style = new Style(typeof(CellValuePresenter));
                style.Setters.Add(new Setter(HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
                set.CellValuePresenterStyle = style;
                fd.Visibility = Visibility.Hidden;
                mGrid.Margin = new Thickness(1, 0, 1, 1);
                mGrid.FieldLayoutSettings.AllowDelete = false;
                mGrid.FieldSettings.AllowEdit = true;
                mGrid.FieldLayouts[0].Fields["DisplayName"].Settings.AllowEdit = false;

                // Configure selection.
                mGrid.FieldLayoutSettings.MaxSelectedRecords = 1;
                mGrid.FieldLayoutSettings.SelectionTypeRecord = SelectionType.Single;
                mGrid.FieldLayoutSettings.SelectionTypeCell = SelectionType.Single;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns null for a null record, for records that are not DataRecords, and for data items
        /// that are not Language.
        /// </summary>
        private Language ConvertRecord(Record rec)
        {
            Language result = null;

            if (rec != null && rec is DataRecord)
            {
                var dataRec = (DataRecord)rec;
                var lang = dataRec.DataItem as Language;
                if (lang != null)
                {
                    result = lang;
                }
            }
            return result;
        }

        #endregion
    }
}
