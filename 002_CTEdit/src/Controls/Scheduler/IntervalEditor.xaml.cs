/*
 * Edits one scheduler interval: its start and end times, its value editor and an optional
 * no-action flag, all taken from the shared SchedulerWorkspace selection. Load subscribes to the
 * workspace's PropertyChanged and Unload removes it. Each change of the selected interval rebinds
 * the control, sets which time fields may be edited and rebuilds the value editor inside
 * ValueEditorDock. Time edits from the text boxes and the up/down buttons pass through ParseTime
 * and the IsValid checks. Valid text is then pushed to the binding source, and invalid text is
 * replaced by the bound value. ReverseBoolConverter negates nullable booleans for bindings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CTEdit.Core;
using CTEdit.Properties;

using CTEdit.Controls.Scheduler.Editors;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Markup;
using System.Runtime.Serialization.Formatters;


namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// Interaction logic for IntervalEditor.xaml
    /// </summary>
    public partial class IntervalEditor : RCUserControl
    {
        #region Constructors

        public IntervalEditor()
        {
            InitializeComponent();

            // In the designer there is no workspace, so events and the value editor are skipped.
            if (UiUtils.IsInDesignMode() == true)
                return;

            this.DataContextChanged += new DependencyPropertyChangedEventHandler(IntervalEditor_DataContextChanged);
            // Resolved from the selected scenario's category and may be null. AddIntervalEditor
            // then adds a collapsed placeholder label, so the dock still has a last slot that
            // CreateAddIntervalEditor can replace.
            Type editorType = IntervalValueType;

            // An editor is built here. Loaded hooks its ContentValueChanged.
            FrameworkElement editor = EditorManager.CreateEditors(editorType);            
            AddIntervalEditor(editor);
        }

        private void IntervalEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // With no interval bound, the whole control and both action buttons are disabled.
            if (this.DataContext == null)
            {
                this.IsEnabled = false;
                this.SplitButton.IsEnabled = false;
                this.DeleteButton.IsEnabled = false;                
            }
            else
            {
                this.IsEnabled = true;
                // Split is not simply enabled, because the scenario may already hold its maximum
                // number of intervals.
                EnableDisableSplitButton();
                this.DeleteButton.IsEnabled = true;
            }

        }

        #endregion Constructors

        #region Events
        #region Button Up/Down events

        /// <summary>
        /// Moves a time up by one 15-minute step. 10:15 becomes 10:30, and 10:45 rolls over to hour
        /// 11 with zero minutes. From 23:45 or later it clamps to 23:59. 23:59 is the top limit,
        /// and 00:00 is refused. Text that TimeSpan.Parse rejects shows the timeline error and
        /// leaves the box unchanged.
        /// </summary>
        private void IncreaseTimeValue(System.Windows.Controls.TextBox textBox)
        {
            string startTime = textBox.Text;
            int hours = 0;
            int minutes = 0;

            try
            {
                TimeSpan ts = TimeSpan.Parse(startTime);

                if (ts.Hours == 23 && ts.Minutes == 59)
                {
                    MessageBox.Show(Properties.Resources.scheduler_msg_timeline_top_limit);
                    return;
                }
                else if (ts.Hours == 0 && ts.Minutes == 0)
                {
                    MessageBox.Show(Properties.Resources.scheduler_msg_not_allowed);
                    return;
                }
                else if (ts.Hours == 23 && ts.Minutes >= 45)
                {
                    hours = 23;
                    minutes = 59;
                }
                else if (ts.Minutes == 45)
                {
                    hours = ts.Hours + 1;
                    minutes = 00;
                }
                else
                {
                    hours = ts.Hours;
                    minutes = ts.Minutes + 15;
                }

                // Hours are zero-padded to two digits, e.g. 9 becomes "09".
                string hourString = (hours < 10) ? "0" + hours.ToString() : hours.ToString();
                string minuteString = minutes.ToString();

                textBox.Text = hourString + ":" + minuteString + ":00";
            }
            catch (Exception e)
            {
                MessageBox.Show(Properties.Resources.scheduler_msg_timeline_error);
                return;
            }
        }

        /// <summary>
        /// Moves a time down by one 15-minute step. 10:00 becomes 09:45, and 10:30 becomes 10:15.
        /// 00:00 is the bottom limit and 23:59 is refused. 00:15 steps down to 00:00.
        /// </summary>
        private void DecreaseTimeValue(System.Windows.Controls.TextBox textBox)
        {
            string startTime = textBox.Text;
            int hours = 0;
            int minutes = 0;
            
            try
            {
                TimeSpan ts = TimeSpan.Parse(startTime);

                if (ts.Hours == 0 && ts.Minutes == 0)
                {
                    MessageBox.Show(Properties.Resources.scheduler_msg_timeline_bottom_limit);
                    return;
                }
                else if (ts.Hours == 23 && ts.Minutes == 59)
                {
                    MessageBox.Show(Properties.Resources.scheduler_msg_not_allowed);
                    return;
                }
                else if (ts.Minutes == 0)
                {
                    hours = ts.Hours - 1;
                    minutes = 45;
                }
                else
                {
                    hours = ts.Hours;
                    minutes = ts.Minutes - 15;
                }

                string hourString = (hours < 10) ? "0" + hours.ToString() : hours.ToString();
                string minuteString = minutes.ToString();

                textBox.Text = hourString + ":" + minuteString + ":00";
            }
            catch (Exception e)
            {
                MessageBox.Show(Properties.Resources.scheduler_msg_timeline_error);
                return;
            }
        }

        private void startUpButton_Click(object sender, RoutedEventArgs e)
        {
            // The step only changes the text. ValidateStartTime then commits it to the binding or
            // restores the previous bound value.
            IncreaseTimeValue(this.txtStartTime);
            ValidateStartTime();
        }

        private void startDownButton_Click(object sender, RoutedEventArgs e)
        {
            DecreaseTimeValue(this.txtStartTime);
            ValidateStartTime();
        }

        private void endUpButton_Click(object sender, RoutedEventArgs e)
        {
            IncreaseTimeValue(this.txtEndTime);
            ValidateEndTime();
        }

        private void endDownButton_Click(object sender, RoutedEventArgs e)
        {
            DecreaseTimeValue(this.txtEndTime);
            ValidateEndTime();
        }

        #endregion Button Up/Down events

        /// <summary>
        /// Shows the no-action panel only when all of these hold: the scenario category is
        /// "Channel" or "Scene", the scenario has a Reference, and the selected interval starts at
        /// exactly 00:00:00. In every other case, including a missing selection, the panel is
        /// hidden.
        /// </summary>
        private void SetNoActionVisibility()
        {
            SchedulerScenario selectedScenario = SchedulerWorkspace.Instance.SelectedScenario;
            SchedulerInterval selectedInterval = SchedulerWorkspace.Instance.SelectedInterval;

            this.NoActionPanel.Visibility = System.Windows.Visibility.Hidden;
            if (selectedScenario != null && selectedInterval != null)
            {
                if ("Channel".Equals(selectedScenario.Category) || "Scene".Equals(selectedScenario.Category))
                {
                    if (selectedScenario.Reference != null)
                    {
                        if (selectedInterval.Start.Equals(new TimeSpan(0, 0, 0)))
                        {
                            this.NoActionPanel.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }
            }
        }

        private void NoActionCbx_Checked(object sender, RoutedEventArgs e)
        {
            CheckUncheckNoAction();
        }

        private void NoActionCbx_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckUncheckNoAction();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode() == true)
                return;

            // Paired with the removal in UserControl_Unloaded. Delegates created from the same
            // method and target compare equal, so the removal matches this subscription.
            SchedulerWorkspace.Instance.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Scheduler_PropertyChanged);
            this.DataContext = SchedulerWorkspace.Instance.SelectedInterval;

            // The value editor is always the last child of the dock, whether it was added in the
            // constructor or by CreateAddIntervalEditor.
            FrameworkElement editor = ValueEditorDock.Children[ValueEditorDock.Children.Count - 1] as FrameworkElement;

            // The handler is removed before it is added, so repeated Load events leave a single
            // subscription.
            if (editor is ICustomEditor)
            {
                ((ICustomEditor) editor).ContentValueChanged -= new EventHandler(IntervalEditor_ContentValueChanged);
                ((ICustomEditor) editor).ContentValueChanged += new EventHandler(IntervalEditor_ContentValueChanged);
            }
            SetNoActionVisibility();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            SchedulerWorkspace.Instance.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Scheduler_PropertyChanged);
        }

        /// <summary>
        /// When the selected scenario's Reference changes, the value editor is rebuilt, because
        /// AddIntervalEditor stores that Reference in the editor's Tag.
        /// </summary>
        void SelectedScenario_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ("Reference".Equals(e.PropertyName) && sender.Equals(SchedulerWorkspace.Instance.SelectedScenario))
            {
                CreateAddIntervalEditor();
            }
        }

        /// <summary>
        /// The current selection is written back to itself through the workspace setter whenever
        /// the value editor reports a change.
        /// </summary>
        private void IntervalEditor_ContentValueChanged(object sender, EventArgs e)
        {
            SchedulerWorkspace.Instance.SelectedInterval = SchedulerWorkspace.Instance.SelectedInterval;
        }

        private void Scheduler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The order matters here. Setting DataContext can raise DataContextChanged, which
                // enables Delete. The single-interval check below must therefore run afterwards so
                // it can disable Delete again. SetNoActionVisibility must run before
                // CreateAddIntervalEditor, because AddIntervalEditor binds the checkbox only while
                // the panel is visible.
                case "SelectedInterval":
                    SchedulerInterval si = SchedulerWorkspace.Instance.SelectedInterval;

                    this.DataContext = si;
                    this.txtStartTime.IsEnabled = true;
                    this.txtEndTime.IsEnabled = true;
                    this.startUpButton.IsEnabled = true;
                    this.startDownButton.IsEnabled = true;
                    this.endUpButton.IsEnabled = true;
                    this.endDownButton.IsEnabled = true;
                    SetNoActionVisibility();
                    if (SchedulerWorkspace.Instance.SelectedScenario != null && SchedulerWorkspace.Instance.SelectedScenario.Intervals.Count == 1)
                        this.DeleteButton.IsEnabled = false;
                
                    // Every field is enabled first, and then the day boundaries are locked. A
                    // start of 00:00:00 and an end of 23:59:59 cannot be edited.
                    if (si != null)
                    {
                        if (TimeSpan.Compare(si.Start, new TimeSpan(0, 0, 0)) == 0)
                        {
                            this.txtStartTime.IsEnabled = false;
                            this.startUpButton.IsEnabled = false;
                            this.startDownButton.IsEnabled = false;
                        }

                        if (TimeSpan.Compare(si.End, new TimeSpan(23, 59, 59)) == 0)
                        {
                            this.txtEndTime.IsEnabled = false;
                            this.endUpButton.IsEnabled = false;
                            this.endDownButton.IsEnabled = false;
                        }

                        CreateAddIntervalEditor();
                    }
                    break;

                case "SelectedScenario":
                    if (SchedulerWorkspace.Instance.SelectedScenario != null)
                    {
                        // The handler is removed before it is added, so reselecting the same
                        // scenario does not subscribe twice.
                        SchedulerWorkspace.Instance.SelectedScenario.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(SelectedScenario_PropertyChanged);
                        SchedulerWorkspace.Instance.SelectedScenario.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SelectedScenario_PropertyChanged);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// An interval must be longer than 15 minutes to split, so an interval of exactly 15
        /// minutes is refused. SplitInterval returns the index of the new interval, and that
        /// interval becomes the selection.
        /// </summary>
        private void SplitButton_Click(object sender, RoutedEventArgs e)
        {
            // Check minimum interval length
            if((SchedulerWorkspace.Instance.SelectedInterval.End - SchedulerWorkspace.Instance.SelectedInterval.Start).TotalMinutes <= 15)
            {
                MessageBox.Show(Properties.Resources.scheduler_msg_minimum_interval_length_error);
            }
            else
            {
                int newInterval = SchedulerWorkspace.Instance.SelectedScenario.SplitInterval(SchedulerWorkspace.Instance.SelectedInterval);
                SchedulerInterval si = SchedulerWorkspace.Instance.SelectedScenario.Intervals[newInterval];
                SchedulerWorkspace.Instance.SelectedInterval = si;
                EnableDisableSplitButton();
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            SchedulerScenario s = SchedulerWorkspace.Instance.SelectedScenario;

            if (s != null)
            {
                // DeleteInterval returns the index of the interval to select next, or -1 when
                // there is none, in which case the selection is left as it is.
                int i = s.DeleteInterval(SchedulerWorkspace.Instance.SelectedInterval);
                if (i > -1)
                    SchedulerWorkspace.Instance.SelectedInterval = s.Intervals[i];

                // The last remaining interval cannot be deleted.
                if (SchedulerWorkspace.Instance.SelectedScenario.Intervals.Count == 1)
                    this.DeleteButton.IsEnabled = false;

                EnableDisableSplitButton();
            }
        }

        /// <summary>
        /// A MaxIntervals of zero or less means no cap. With MaxIntervals 4 and 4 intervals, Split
        /// is disabled, and with 3 intervals it is enabled. With no selected scenario, Split stays
        /// enabled.
        /// </summary>
        private void EnableDisableSplitButton()
        {
            SchedulerScenario selectedScenario = SchedulerWorkspace.Instance.SelectedScenario;

            if((selectedScenario != null) &&
                (SchedulerWorkspace.Instance.ControlReference.MaxIntervals > 0) && 
                (SchedulerWorkspace.Instance.ControlReference.MaxIntervals <= selectedScenario.Intervals.Count))
            {
                this.SplitButton.IsEnabled = false;
            }
            else
            {
                this.SplitButton.IsEnabled = true;
            }
        }

        private void txtStartTime_LostFocus(object sender, RoutedEventArgs e)
        {
            ValidateStartTime();
        }

        /// <summary>
        /// Computes end minus start from the hour and minute parts only, borrowing an hour when the
        /// end's minutes are smaller, and returns true if the result is at least 15 minutes. For
        /// end 11:00 and start 10:45, 0 &lt; 45 gives (11-10-1) hours and (0+60-45) minutes, which
        /// is 15 minutes, so the result is true. For end 23:59 and start 23:45 the gap is 14
        /// minutes, so the result is false. Seconds are ignored.
        /// </summary>
        private bool CompareTime(TimeSpan end, TimeSpan start)
        {
            TimeSpan interval = new TimeSpan();
            if(end.Minutes < start.Minutes)
            {
                interval = new TimeSpan(end.Hours - start.Hours - 1, ( end.Minutes + 60) - start.Minutes, 0);
            }
            else
            {
                interval = new TimeSpan(end.Hours - start.Hours, end.Minutes - start.Minutes, 0);
            }

            if (TimeSpan.Compare(interval, new TimeSpan(0, 15, 0)) >= 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// A start is valid when it is strictly before the interval's end, lies on the quarter-hour
        /// pattern and leaves at least 15 minutes before the end.
        /// </summary>
        private bool IsValidStartTime(TimeSpan startTime)
        {
            if (TimeSpan.Compare(SchedulerWorkspace.Instance.SelectedInterval.End, startTime) > 0 && 
                IsMinutesPattern(startTime) && CompareTime(SchedulerWorkspace.Instance.SelectedInterval.End, startTime))
                return true;
            else
                return false;
        }

        /// <summary>
        /// An end is valid under the mirror-image rule: strictly after the start, on the pattern
        /// and at least 15 minutes after the start.
        /// </summary>
        private bool IsValidEndTime(TimeSpan endTime)
        {
            if (TimeSpan.Compare(SchedulerWorkspace.Instance.SelectedInterval.Start, endTime) < 0 && 
                IsMinutesPattern(endTime) && CompareTime(endTime, SchedulerWorkspace.Instance.SelectedInterval.Start))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Accepts minutes of 0, 15, 30 or 45. It also accepts exactly 23:59, the end-of-day value
        /// that IncreaseTimeValue clamps to.
        /// </summary>
        private bool IsMinutesPattern(TimeSpan time)
        {
            int stepMinute = 15;

            if (time.Minutes == 0)
                return true;

            if (time.Hours == 23 && time.Minutes == 59)
                return true;

            if (time.Minutes % stepMinute == 0)
                return true;

            return false;

        }

        /// <summary>
        /// Only text of 7 or 8 characters is accepted, such as "9:00:00" or "09:00:00". Shorter
        /// forms like "9:00" return null. Text that TimeSpan.Parse rejects also returns null.
        /// </summary>
        private TimeSpan? ParseTime(string text)
        {
            // [D'.']hh':'mm[':'ss]	
            if (text.Length < 7 || text.Length > 8)
                return null;
            
            TimeSpan ret;
            TimeSpan.TryParse(text, out ret);

            try 
	        {	        
                TimeSpan.Parse(text);
	        }
	        catch (Exception)
	        {
                return null;
	        }

            // The result keeps only hours, minutes and seconds, so any day part or fraction that
            // TimeSpan.Parse accepted is dropped.
            return new TimeSpan(ret.Hours, ret.Minutes, ret.Seconds);
        }

        private void txtEndTime_LostFocus(object sender, RoutedEventArgs e)
        {
            ValidateEndTime();
        }

        private void txtStartTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                ValidateStartTime();
        }

        private void txtEndTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                ValidateEndTime();
        }

        /// <summary>
        /// Valid text is pushed to the bound interval with UpdateSource. Otherwise a message is
        /// shown and UpdateTarget rewrites the box from the bound value, discarding the edit. Text
        /// that parses but breaks the ordering, 15-minute or pattern rule shows the minimum-length
        /// message. Text that does not parse shows the timeline error.
        /// </summary>
        private void ValidateStartTime()
        {
            TimeSpan? t = ParseTime(txtStartTime.Text);
            if (t != null)
            {
                if (IsValidStartTime((TimeSpan)t))
                {
                    BindingExpression binding = BindingOperations.GetBindingExpression(txtStartTime, TextBox.TextProperty);
                    binding.UpdateSource();

                    return;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.scheduler_msg_minimum_interval_length_error);
                    BindingExpression binding = BindingOperations.GetBindingExpression(txtStartTime, TextBox.TextProperty);
                    binding.UpdateTarget();
                    return;
                }
            }
            else
            {
                MessageBox.Show(Properties.Resources.scheduler_msg_timeline_error);
                BindingExpression binding = BindingOperations.GetBindingExpression(txtStartTime, TextBox.TextProperty);
                binding.UpdateTarget();
                return;
            }
        }

        /// <summary>
        /// Mirrors ValidateStartTime for the end box, using IsValidEndTime.
        /// </summary>
        private void ValidateEndTime()
        {
            TimeSpan? t = ParseTime(txtEndTime.Text);
            if (t != null)
            {
                if (IsValidEndTime((TimeSpan)t))
                {
                    BindingExpression binding = BindingOperations.GetBindingExpression(txtEndTime, TextBox.TextProperty);
                    binding.UpdateSource();

                    return;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.scheduler_msg_minimum_interval_length_error);
                    BindingExpression binding = BindingOperations.GetBindingExpression(txtEndTime, TextBox.TextProperty);
                    binding.UpdateTarget();
                    return;
                }
            }
            else
            {
                MessageBox.Show(Properties.Resources.scheduler_msg_timeline_error);
                BindingExpression binding = BindingOperations.GetBindingExpression(txtEndTime, TextBox.TextProperty);
                binding.UpdateTarget();
                return;
            }
        }
   
        #endregion Events

        #region Private methods	

        /// <summary>
        /// Replaces the value editor for the current selection. The last child is removed only when
        /// the dock has more than one child, so the first child stays in place. The new editor is
        /// subscribed before AddIntervalEditor places it in the last slot.
        /// </summary>
        private void CreateAddIntervalEditor()
        {
            FrameworkElement intervalEditorElement = EditorManager.CreateEditors(IntervalValueType);

            if (ValueEditorDock.Children.Count > 1)
            {
                ValueEditorDock.Children.RemoveAt(ValueEditorDock.Children.Count - 1);
            }
            if (intervalEditorElement is ICustomEditor)
            {
                ((ICustomEditor)intervalEditorElement).ContentValueChanged -= new EventHandler(IntervalEditor_ContentValueChanged);
                ((ICustomEditor)intervalEditorElement).ContentValueChanged += new EventHandler(IntervalEditor_ContentValueChanged);
            }
            AddIntervalEditor(intervalEditorElement);
        }

        /// <summary>
        /// Binds the editor's DataContext two-way to the selected interval's Value property and
        /// docks it to the left.
        /// </summary>
        private void AddIntervalEditor(System.Windows.FrameworkElement intervEditor)
        {
            if (intervEditor != null)
            {
                Binding neededBinding = new Binding("Value");
                neededBinding.Source = SchedulerWorkspace.Instance.SelectedInterval;
                neededBinding.Mode = BindingMode.TwoWay;
                intervEditor.SetBinding(FrameworkElement.DataContextProperty, neededBinding);

                intervEditor.Tag = SchedulerWorkspace.Instance.SelectedScenario.Reference;
                intervEditor.SetValue(DockPanel.DockProperty, Dock.Left);
                this.ValueEditorDock.Children.Add(intervEditor);

                // The checkbox is bound to IgnoreValue only while the no-action panel is visible.
                // CheckUncheckNoAction then applies the current check state to the editor's
                // visibility.
                if (this.NoActionPanel.Visibility == System.Windows.Visibility.Visible && SchedulerWorkspace.Instance.SelectedInterval != null)
                {
                    Binding b = new Binding("IgnoreValue");
                    b.Source = SchedulerWorkspace.Instance.SelectedInterval;
                    b.Mode = BindingMode.TwoWay;
                    this.NoActionCbx.SetBinding(CheckBox.IsCheckedProperty, b);

                    CheckUncheckNoAction();
                }
            }
            else//add default Editor
            {
                // A collapsed label keeps a child in the last slot when no editor type exists, so
                // later replacement and index-based access still find a child there.
                Label label = new Label();
                label.Visibility = System.Windows.Visibility.Collapsed; ;
                this.ValueEditorDock.Children.Add(label);
            }
        }

        /// <summary>
        /// A checked box hides the child at index 1, the slot following the first child, and an
        /// unchecked box shows it again. An indeterminate (null) state changes nothing, and nothing
        /// happens when the dock has only one child.
        /// </summary>
        private void CheckUncheckNoAction()
        {
            if (this.NoActionCbx.IsChecked != null)
            {
                bool value = (bool)this.NoActionCbx.IsChecked;

                if (ValueEditorDock.Children.Count > 1)
                {
                    if (value)
                    {
                        // Hidden rather than Collapsed, so the editor keeps its space in the
                        // layout.
                        ValueEditorDock.Children[1].Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        ValueEditorDock.Children[1].Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        #endregion Private methods	

        #region Properties

        /// <summary>
        /// Looks up the interval value type in three steps: the selected scenario's category, the
        /// configurator control found for this element, and the SchedulerCategory for that
        /// category. The result is null if any step yields nothing.
        /// </summary>
        private Type IntervalValueType
        {
            get
            {
                SchedulerScenario scenario = SchedulerWorkspace.Instance.SelectedScenario;
                SchedulerConfigurator config = null;

                if (scenario != null)
                {
                    string category = scenario.Category;

                    config = SchedulerWorkspace.GetConfiguratorControl(this);

                    if (config != null)
                    {
                        SchedulerCategory sc = config.GetSchedulerCategory(category);
                        if (sc != null)
                            return sc.IntervalValueType;
                    }
                }

                return null;
            }
        }

        #endregion Properties	
    }

    /// <summary>
    /// Negates a nullable boolean in both directions: true gives false and false gives true. Null
    /// input returns null. A non-null value that is not a bool also returns null, because the "as"
    /// cast yields null and negating null stays null.
    /// </summary>
    internal class ReverseBoolConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                bool? b = value as bool?;
                return !b;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                bool? b = value as bool?;
                return !b;
            }
            return null;
        }
    }
}
