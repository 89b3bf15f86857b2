/*
 * Shows the scenarios of one scheduler category in an Infragistics data grid and lets the user
 * add, delete and validate them. The control expects its DataContext to be a SchedulerCategory and
 * reads the key, name, reference type and weekday options from it. Every scenario lives in the
 * shared collection of SchedulerWorkspace.Instance. After each add, delete, load or "Scenarios"
 * change, the grid's DataSource is assigned a fresh category-filtered query of that collection.
 * Workspace handlers are attached on Loaded and detached on Unloaded. CellActivating records the
 * active cell, which CheckBox_Click later uses to find the day and record behind a clicked
 * checkbox.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CTEdit;
using CTEdit.Core;
using CTEdit.SchedulerEditors;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Style = System.Windows.Style;

namespace CTEdit.Controls.Scheduler
{
    public partial class SchedulerCategoryControl
    {
        /// <summary>
        /// Last cell the grid activated, overwritten on every CellActivating; CheckBox_Click reads
        /// its field tag and record, and it stays null until the first activation.
        /// </summary>
        private Cell _activatedCell;

        /// <summary>
        /// Defaults to false. UserControl_Loaded picks the visible presence column from the
        /// DataContext category's HasPresence, not from this property.
        /// </summary>
        public static readonly DependencyProperty HasPresenceProperty = DependencyProperty.Register("HasPresence",
            typeof(Boolean), typeof(SchedulerCategoryControl), new PropertyMetadata(false));

        public DataCollection ActiveData { get; set; }

        /// <summary>
        /// Only the grid events are wired here; the workspace subscriptions wait for
        /// UserControl_Loaded, and the Unloaded handler below removes them.
        /// </summary>
        public SchedulerCategoryControl()
        {
            InitializeComponent();
            Unloaded += UserControl_Unloaded;

            SchedulerConfiguratorGrid.CellActivating += SchedulerConfiguratorGrid_CellActivating;
            SchedulerConfiguratorGrid.FieldLayoutInitialized += SchedulerConfiguratorGrid_FieldLayoutInitialized;
        }

        private void ControlReference_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a "Scenarios" change is handled; assigning the Scenarios property re-runs the
            // workspace query, so the grid picks up the current list.
            switch (e.PropertyName)
            {
                case "Scenarios":

                    //refresh datasource for get new data
                    SchedulerConfiguratorGrid.DataSource = Scenarios;
                    break;
            }
        }
        public Boolean HasPresence
        {
            get { return (Boolean)GetValue(HasPresenceProperty); }
            set { SetValue(HasPresenceProperty, value); }
        }

        /// <summary>
        /// Requires DataContext to be a SchedulerCategory; with anything else the as-cast yields
        /// null and reading Key throws. The other category-backed properties below share this
        /// precondition.
        /// </summary>
        public String CategoryKey
        {
            get
            {
                SchedulerCategory category = DataContext as SchedulerCategory;
                return category.Key;
            }
        }

        /// <summary>
        /// Falls back to the key when Name is null or empty, e.g. Name "" with Key "Heating"
        /// returns "Heating".
        /// </summary>
        public String CategoryName
        {
            get
            {
                SchedulerCategory category = DataContext as SchedulerCategory;
                String name = category.Name;
                if (String.IsNullOrEmpty(name))
                {
                    name = CategoryKey;
                }
                return name;
            }
        }

        private Type ReferenceType
        {
            get
            {
                SchedulerCategory category = DataContext as SchedulerCategory;
                return category.ReferenceType;
            }
        }

        public Boolean SingleWeekDaySetup
        {
            get
            {
                SchedulerCategory category = DataContext as SchedulerCategory;
                return category.SingleWeekDaySetup;
            }
        }
        public Boolean GroupWeekDaySetup
        {
            get
            {
                SchedulerCategory category = DataContext as SchedulerCategory;
                return category.GroupWeekDaySetup;
            }
        }

        /// <summary>
        /// Not cached: each read asks the workspace again, so every DataSource assignment in this
        /// class sees the scenarios as they are at that moment.
        /// </summary>
        private IEnumerable<SchedulerScenario> Scenarios
        {
            get { return SchedulerWorkspace.Instance.GetScenariosForCategory(CategoryKey); }
        }

        /// <summary>
        /// Returns the last scenario when last is true and the first otherwise, or null when the
        /// query yields null or nothing. With three scenarios and last true it returns
        /// ElementAt(2). The sequence is enumerated again for each Count and ElementAt.
        /// </summary>
        public SchedulerScenario GetLastScenario(Boolean last)
        {
            var scenarios = Scenarios;

            if (scenarios == null || scenarios.Count() == 0)
            {
                return null;
            }
            if (last)
            {
                return scenarios.ElementAt(scenarios.Count() - 1);
            }
            else
            {
                return scenarios.ElementAt(0);
            }
            }

        private void AddNewScenarioRow()
        {
            // Only the "Heating" and "Scene" keys are capped. The count is taken before creating
            // anything, so with seven already present the eighth is refused with a message box and
            // nothing is added; other categories have no limit.
            SchedulerCategory category = DataContext as SchedulerCategory;
            //avoid adding new scenario if category is Scene or Heating and
            //already got maximum(7) scenarios per category.
            if (category.Key == "Heating" ||
                category.Key == "Scene")
            {
                if (SchedulerWorkspace.Instance.GetScenariosForCategory(category.Key).Count() >= 7)
                {
                    MessageBox.Show(Properties.Resources.scheduler_limit_reached_for_scenarios_in_category_text, Properties.Resources.scheduler_limit_reached_for_scenarios_in_category_title);
                    return;
                }
            }


            // The new scenario goes into the workspace's shared collection, not into the grid. The
            // grid is then rebound so the filtered query includes the new row, and validation runs
            // only after the scenario is in that collection.
            SchedulerScenario scenario = CreateNewScenario();
            SchedulerWorkspace.Instance.Scenarios.Add(scenario);

            SchedulerConfiguratorGrid.DataSource = Scenarios;

            SchedulerWorkspace.Instance.WeekDaySetupValidation(scenario);

        }

        private void deleteScenarioButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the grid row's scenario. If one of its intervals is the
            // workspace's selected interval, that selection is cleared before removal, so it
            // cannot point into a deleted scenario; the loop stops at the first match.
            SchedulerScenario cell = ((Button)sender).DataContext as SchedulerScenario;
            foreach (SchedulerInterval interval in cell.Intervals)
            {
                if (interval.Equals(SchedulerWorkspace.Instance.SelectedInterval))
                {
                    SchedulerWorkspace.Instance.SelectedInterval = null;
                    break;
                }
            }

            SchedulerWorkspace.Instance.Scenarios.Remove(cell);

            SchedulerConfiguratorGrid.DataSource = Scenarios;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Returns early in the designer, where the workspace singleton and its handlers are
            // not used.
            if (UiUtils.IsInDesignMode())
            {
                return;
            }

            //subscribe on event for refresh grid with scenarios
            SchedulerWorkspace.Instance.PropertyChanged += Scheduler_PropertyChanged;
            SchedulerWorkspace.Instance.ControlReference.PropertyChanged += ControlReference_PropertyChanged;

            SchedulerConfiguratorGrid.DataSource = Scenarios;

            // Exactly one of the first two grid fields is shown: field 0 when the category has
            // presence, field 1 otherwise. This relies on the field layout already existing after
            // DataSource is assigned on the line above.
            if ((DataContext as SchedulerCategory).HasPresence)
            {
                SchedulerConfiguratorGrid.Records.FieldLayout.Fields[0].Visibility = Visibility.Visible;
                SchedulerConfiguratorGrid.Records.FieldLayout.Fields[1].Visibility = Visibility.Collapsed;
            }
            else
            {
                SchedulerConfiguratorGrid.Records.FieldLayout.Fields[0].Visibility = Visibility.Collapsed;
                SchedulerConfiguratorGrid.Records.FieldLayout.Fields[1].Visibility = Visibility.Visible;
            }

            Category.Text = CategoryName;

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches both handlers attached in UserControl_Loaded, so the long-lived workspace
            // singleton stops calling into this control once it is unloaded.
            SchedulerWorkspace.Instance.PropertyChanged -= Scheduler_PropertyChanged;
            SchedulerWorkspace.Instance.ControlReference.PropertyChanged -= ControlReference_PropertyChanged;
        }

        void Scheduler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedScenario":

                    // When another category's scenario becomes selected, this grid drops its
                    // active record. A null selection, or one in this category, leaves the grid
                    // unchanged.
                    if (SchedulerWorkspace.Instance.SelectedScenario != null && !CategoryKey.Equals(SchedulerWorkspace.Instance.SelectedScenario.Category))
                    {
                        SchedulerConfiguratorGrid.ActiveRecord = null;
                    }
                    break;
            }
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AddNewScenarioRow();
        }

        void SchedulerConfiguratorGrid_CellActivating(object sender, CellActivatingEventArgs e)
        {
            _activatedCell = e.Cell;
        }

        void SchedulerConfiguratorGrid_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            //add support style for linking amount of channels value
            CreateCellValuePresenterStyleForNameColumn();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the category uses single or group weekday setup, and a
            // checkbox click before any cell was activated is ignored.
            if (!SingleWeekDaySetup && !GroupWeekDaySetup)
            {
                return;
            }

            if (_activatedCell == null)
            {
                return;
            }
            CheckBox checkBox = (CheckBox)sender;

            // The activated cell's field Tag identifies the day column. A tag that is not a
            // DayOfWeek gives null, and the whole scenario is validated instead of one day.
            DayOfWeek? day = _activatedCell.Field.Tag as DayOfWeek?;
            DataRecord record = _activatedCell.Record;
            if (record.DataItem is SchedulerScenario)
            {
                SchedulerScenario cell = (SchedulerScenario)record.DataItem;
                // Only checking a box triggers validation; unchecking returns without changes.
                if (!checkBox.IsChecked.Value)
                    return;
                if (day.HasValue)
                {
                    DayOfWeek d = day.Value;
                    SchedulerWorkspace.Instance.WeekDaySetupValidation(cell, d);
                }
                else
                {
                    SchedulerWorkspace.Instance.WeekDaySetupValidation(cell);
                }
            }
        }

        /// <summary>
        /// The category builds the scenario, then its Category is set to this control's key, the
        /// same key used to query Scenarios for the grid.
        /// </summary>
        private SchedulerScenario CreateNewScenario()
        {
            SchedulerCategory category = DataContext as SchedulerCategory;
            SchedulerScenario newScenario = category.CreateNewScenario();
            newScenario.Category = CategoryKey;

            return newScenario;
        }

        /// <summary>
        /// EditorManager picks an editor for the category's reference type; with no editor the Name
        /// column keeps the grid's default look. The editor instance supplies its type to the
        /// template, and the template creates a separate editor of that type for every cell.
        /// </summary>
        private void CreateCellValuePresenterStyleForNameColumn()
        {
            DataCollection activeData = (DataContext as SchedulerCategory).ActiveData;
            FrameworkElement editor = EditorManager.CreateEditors(ReferenceType);
            if (editor == null)
            {
                return;
            }

            SelectChannelControl channelControl = editor as SelectChannelControl;
            if (channelControl != null)
            {
                channelControl.ActiveData = activeData;
            }
            // Fixes the Name column at 60 units (minimum equals maximum), forbids resizing and
            // makes header clicks do nothing.
            FieldSettings settings = new FieldSettings();
            settings.LabelClickAction = LabelClickAction.Nothing;
            settings.AllowResize = false;
            settings.CellMaxWidth = 60;
            settings.CellMinWidth = 60;
            Style style = new Style();
            style.TargetType = typeof(CellValuePresenter);

            // Setup the ControlTemplate
            ControlTemplate ctView = new ControlTemplate(typeof(CellValuePresenter));

            // Define the views to lookup for
            FrameworkElementFactory spViewChoser = new FrameworkElementFactory(editor.GetType());
            // Each cell's editor gets the row's DataItem.Reference as its DataContext, two-way, so
            // edits in the editor are written back to the scenario's reference.
            Binding binding = new Binding("DataItem.Reference");
            binding.Mode = BindingMode.TwoWay;
            spViewChoser.SetBinding(FrameworkElement.DataContextProperty, binding);

            // Set to visual tree
            ctView.VisualTree = spViewChoser;

            Setter viewChoserSetter = new Setter
            {
                Property = Control.TemplateProperty,
                Value = ctView,
            };
            style.Setters.Add(viewChoserSetter);

            // Set the style to settings
            settings.CellValuePresenterStyle = style;

            // Applies only to the field named "Name" in the grid's first field layout.
            SchedulerConfiguratorGrid.FieldLayouts[0].Fields["Name"].Settings = settings;
        }
    }
}
