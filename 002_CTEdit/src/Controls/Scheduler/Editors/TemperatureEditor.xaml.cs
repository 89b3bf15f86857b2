/*
 * Edits a heating interval's temperature, either by choosing a heating mode or by typing a number,
 * depending on the scheduler's default setup. Refresh reads the bound Temperature into the
 * controls, with _isRefreshing set so that its own selection changes are not taken as user input.
 * The mode list and the text box both end in SetTemperature, which writes the value, or sets a new
 * Temperature as DataContext, and then raises ContentValueChanged. The DataContextChanged handler
 * runs Refresh again.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CTEdit.Controls.Attributes;

namespace CTEdit.Controls.Scheduler.Editors
{
    /// <summary>
    /// Edits the Temperature of a heating interval (DataContext). With heating modes displayed the
    /// value is chosen from the modes, otherwise it is typed in.
    /// </summary>
    [EditorFor(typeof(Temperature))]
    public partial class TemperatureEditor : UserControl, ICustomEditor
    {
        private bool _isRefreshing;

        public TemperatureEditor()
        {
            InitializeComponent();
            txtSuffix.Text = Properties.Resources.Temperature_TempSuffix;
            // Runs before any DataContext is set, so the editor starts with empty text and no
            // selected mode.
            Refresh();
        }

        public event EventHandler ContentValueChanged;

        public void RaiseContentValueChanged(EventArgs e)
        {
            if (ContentValueChanged != null)
            {
                ContentValueChanged(this, e);
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Shows the current value: the matching heating mode, or the number.
        /// </summary>
        private void Refresh()
        {
            _isRefreshing = true;
            Temperature temperature = DataContext as Temperature;
            // Modes are used only when the setup asks for them and also holds a list.
            bool useModes = SchedulerDefaultSetup.DisplayHeatingModes && SchedulerDefaultSetup.Instance.HeatingModes != null;

            cboModes.Visibility = useModes ? Visibility.Visible : Visibility.Collapsed;
            txtValue.Visibility = useModes ? Visibility.Collapsed : Visibility.Visible;
            txtSuffix.Visibility = txtValue.Visibility;

            if (useModes)
            {
                cboModes.ItemsSource = SchedulerDefaultSetup.Instance.HeatingModes;
                // Clearing the selection first leaves no mode shown when none matches. Selection
                // changes made here reach cboModes_SelectionChanged while _isRefreshing is set, so
                // they are not written back.
                cboModes.SelectedItem = null;
                if (temperature != null)
                {
                    foreach (HeatingMode mode in SchedulerDefaultSetup.Instance.HeatingModes)
                    {
                        // This is an exact float match: a value of 20.5 selects only a mode whose
                        // value is 20.5.
                        if (mode.Value == temperature.Value)
                        {
                            cboModes.SelectedItem = mode;
                            break;
                        }
                    }
                }
            }
            // The text is filled in mode display as well. It uses the current culture so that
            // CommitText can parse it back.
            txtValue.Text = temperature != null ? temperature.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            _isRefreshing = false;
        }

        /// <summary>
        /// Writes the value into the bound Temperature; an interval without a value gets a new one
        /// through the two-way bound DataContext.
        /// </summary>
        private void SetTemperature(float value)
        {
            Temperature temperature = DataContext as Temperature;
            if (temperature != null)
            {
                // An unchanged value raises no event, so pressing Enter and then leaving the box
                // reports only one change.
                if (temperature.Value == value)
                {
                    return;
                }
                temperature.Value = value;
            }
            else
            {
                // No Temperature is bound yet, so a new one is set as DataContext instead of being
                // written into.
                DataContext = new Temperature(value);
            }
            RaiseContentValueChanged(EventArgs.Empty);
        }

        private void cboModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HeatingMode mode = cboModes.SelectedItem as HeatingMode;
            if (!_isRefreshing && mode != null)
            {
                SetTemperature(mode.Value);
            }
        }

        private void CommitText()
        {
            float value;
            if (float.TryParse(txtValue.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                SetTemperature(value);
            }
            else
            {
                // Text that does not parse is replaced again by the stored value.
                Refresh();
            }
        }

        private void txtValue_LostFocus(object sender, RoutedEventArgs e)
        {
            CommitText();
        }

        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CommitText();
            }
        }
    }
}
