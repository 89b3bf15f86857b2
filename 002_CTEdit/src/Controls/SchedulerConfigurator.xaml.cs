using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CTEdit.Controls.Scheduler;
using CTEdit.Core;

namespace CTEdit.Controls
{
    /// <summary>
    /// Scheduler tab. For every category it shows the scenario grid (SchedulerCategoryControl)
    /// next to the time line of each of the category's scenarios (IntervalsView); the interval
    /// editor edits the interval selected on a time line. It registers itself as the workspace's
    /// ControlReference, through which the scheduler parts reach the categories and scenarios.
    /// </summary>
    public partial class SchedulerConfigurator : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Heating scenarios hold temperatures and scene scenarios start scenes; both are named
        /// and a weekday belongs to one scenario of the category. Channel scenarios set values of
        /// a channel, and a weekday belongs to one scenario of the same channel.
        /// </summary>
        private readonly List<SchedulerCategory> _categoryDefinitions = new List<SchedulerCategory>
        {
            new SchedulerCategory { Key = SchedulerDataCategory.Heating.ToString(), ReferenceType = typeof(ScenarioName), IntervalValueType = typeof(Temperature), HasPresence = true, HasContinousState = true, SingleWeekDaySetup = true },
            new SchedulerCategory { Key = SchedulerDataCategory.Scene.ToString(), ReferenceType = typeof(ScenarioName), IntervalValueType = typeof(Scene), SingleWeekDaySetup = true },
            new SchedulerCategory { Key = SchedulerDataCategory.Channel.ToString(), ReferenceType = typeof(Channel), IntervalValueType = typeof(ChannelValue), GroupWeekDaySetup = true },
        };
        private readonly Dictionary<string, SchedulerCategoryControl> _categoryControls = new Dictionary<string, SchedulerCategoryControl>();
        private readonly Dictionary<string, StackPanel> _intervalPanels = new Dictionary<string, StackPanel>();
        private ObservableCollection<SchedulerScenario> _scenarios = new ObservableCollection<SchedulerScenario>();
        private DataCollection _activeData;

        public SchedulerConfigurator()
        {
            // The scheduler parts look the configurator up through the workspace, so it is
            // registered before any of them exists.
            SchedulerWorkspace.Instance.ControlReference = this;
            InitializeComponent();

            foreach (SchedulerCategory category in _categoryDefinitions)
            {
                Grid row = new Grid();
                row.Margin = new Thickness(0, 0, 0, 6);
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                SchedulerCategoryControl categoryControl = new SchedulerCategoryControl();
                categoryControl.DataContext = category;
                row.Children.Add(categoryControl);

                StackPanel intervals = new StackPanel();
                intervals.Margin = new Thickness(4, 0, 0, 0);
                Grid.SetColumn(intervals, 1);
                row.Children.Add(intervals);

                categoriesPanel.Children.Add(row);
                _categoryControls.Add(category.Key, categoryControl);
                _intervalPanels.Add(category.Key, intervals);
            }
            _scenarios.CollectionChanged += Scenarios_CollectionChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The categories in display order: Heating, Scene, Channel.
        /// </summary>
        public IList<SchedulerCategory> CategoryDefinitions
        {
            get { return _categoryDefinitions; }
        }

        /// <summary>
        /// Largest number of intervals a scenario may have; 0 means no limit.
        /// </summary>
        public int MaxIntervals { get; set; }

        /// <summary>
        /// The application data; it is handed on to every category.
        /// </summary>
        public DataCollection ActiveData
        {
            get { return _activeData; }
            set
            {
                _activeData = value;
                foreach (SchedulerCategory category in _categoryDefinitions)
                {
                    category.ActiveData = value;
                }
            }
        }

        /// <summary>
        /// All scenarios of the project. Setting them rebinds every category and time line.
        /// </summary>
        public ObservableCollection<SchedulerScenario> Scenarios
        {
            get { return _scenarios; }
            set
            {
                if (_scenarios != null)
                {
                    _scenarios.CollectionChanged -= Scenarios_CollectionChanged;
                }
                _scenarios = value ?? new ObservableCollection<SchedulerScenario>();
                _scenarios.CollectionChanged += Scenarios_CollectionChanged;
                OnPropertyChanged("Scenarios");
                RefreshIntervalViews();
            }
        }

        public SchedulerCategory GetSchedulerCategory(string key)
        {
            SchedulerCategory found = _categoryDefinitions.FirstOrDefault(category => category.Key == key);
            // A category takes its template for new scenarios from the setup file the first time it is asked for.
            if (found != null && found.TemplateNewScenario == null)
            {
                found.TemplateNewScenario = SchedulerDefaultSetup.Instance.GetTemplateFromSetupFile(key);
            }
            return found;
        }

        public SchedulerCategoryControl GetControlForKey(string key)
        {
            SchedulerCategoryControl control;
            _categoryControls.TryGetValue(key, out control);
            return control;
        }

        /// <summary>
        /// Redraws the categories and time lines. A full refresh (another project) also drops the
        /// selection, which belonged to the old scenarios.
        /// </summary>
        public void RefreshScheduler(bool full)
        {
            if (full)
            {
                SchedulerWorkspace.Instance.SelectedScenario = null;
                SchedulerWorkspace.Instance.SelectedInterval = null;
            }
            OnPropertyChanged("Scenarios");
            RefreshIntervalViews();
        }

        private void Scenarios_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshIntervalViews();
        }

        /// <summary>
        /// One time line per scenario, in the order of the scenarios.
        /// </summary>
        private void RefreshIntervalViews()
        {
            foreach (KeyValuePair<string, StackPanel> panel in _intervalPanels)
            {
                panel.Value.Children.Clear();
                foreach (SchedulerScenario scenario in _scenarios.Where(s => s.Category == panel.Key))
                {
                    IntervalsView view = new IntervalsView();
                    view.Height = 24;
                    view.Margin = new Thickness(0, 1, 0, 1);
                    view.DataContext = scenario.Intervals;
                    panel.Value.Children.Add(view);
                }
            }
        }
    }
}
