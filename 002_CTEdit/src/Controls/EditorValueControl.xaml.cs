/*
 * An integer editor shown inside an optional format string and kept within Min and Max. Validation
 * runs when Enter is pressed or focus is lost. A valid value is re-formatted and stored as
 * LastValue, and TextChanged is raised. An out-of-range or non-numeric value shows a warning and
 * puts LastValue back. Setting TextValue from code updates the text and LastValue without raising
 * the event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using WELROTRO.XmlLib;
using CTEdit.Core;

namespace CTEdit.Controls
{
    public delegate void EditorEventHandler(object sender, EventArgs e);
    /// <summary>
    /// Interaction logic for EditorValueControl.xaml
    /// </summary>
    public partial class EditorValueControl
    {
        /// <summary>
        /// The format of a value letter.
        /// </summary>
        string valueFormat;

        /// <summary>
        /// valFormat is used with String.Format, so it should contain a {0} placeholder; an empty
        /// format shows the bare number. In design mode the early return leaves LastValue and the
        /// limits unset.
        /// </summary>
        public EditorValueControl(string valFormat, int min, int max)
        {
            //Note: Don't change then order!
            InitializeComponent();
            if (UiUtils.IsInDesignMode())
                return;
            valueFormat = valFormat;
            LastValue = "";
            Min = min;
            Max = max;
            this.Focusable = true;

            this.GotFocus += new RoutedEventHandler(EditorValueControl_GotFocus);
        }

        /// <summary>
        /// Passes focus on to the inner text box, so focusing the control puts the caret in the
        /// editor.
        /// </summary>
        void EditorValueControl_GotFocus(object sender, RoutedEventArgs e)
        {
            valueText.Focus();
        }

        /// <summary>
        /// Reports the inner text box's focus, not the control's own.
        /// </summary>
        public Boolean IsFocused
        {
            get
            {
                return valueText.IsFocused;
            }
        }

        public int Min { get; set; }
        public int Max { get; set; }

        /// <summary>
        /// The getter returns the value taken out of the format, not the displayed text.
        /// </summary>
        public string TextValue
        {
            get
            {
                return ExtractValue();
            }
            set
            {
                if (String.IsNullOrEmpty(valueFormat))
                    valueText.Text = value;
                else
                    valueText.Text = String.Format(valueFormat, value);
                LastValue = valueText.Text;
            }
        }

        /// <summary>
        /// Gets or sets the last value.
        /// Used for validations.
        /// </summary>
        string LastValue { get; set; }

        /// <summary>
        /// Extracts the value from the valueText based on the valueFormat property.
        /// </summary>
        /// <returns>The value inside the value format.</returns>
        private string ExtractValue()
        {
            if (String.IsNullOrEmpty(valueFormat))
                return valueText.Text;
            else
            {
                string[] vals = valueText.Text.ParseExact(valueFormat);
                if (vals.Length > 0)
                    return vals[0];
                else return valueText.Text;
            }
        }

        /// <summary>
        /// Example with Min 1, Max 10 and no format: "12" parses but is out of range, so a warning
        /// is shown and the old text comes back; "007" gives 7 and is shown as "7". Text equal to
        /// LastValue is skipped, so pressing Enter twice raises TextChanged once.
        /// </summary>
        private void ValidateText()
        {
            if (!String.IsNullOrEmpty(valueText.Text))
            {
                if (!LastValue.Equals(valueText.Text))
                {
                    //extract the value from the formated text
                    string val = ExtractValue();
                    int n;
                    //validation the value
                    bool isValid = int.TryParse(val, out n);

                    if (isValid)
                    {
                        if (n > Max || n < Min)
                        {
                            MessageBox.Show(Properties.Resources.InvalidValue + String.Format(Environment.NewLine + Properties.Resources.NeededValue, Min, Max),
                        Properties.Resources.InvalidOperation, MessageBoxButton.OK, MessageBoxImage.Warning);
                            valueText.Text = LastValue;
                            return;
                        }
                        else
                        {
                            //if the value is ok
                            //Do some operations based on the value
                            if (String.IsNullOrEmpty(valueFormat))
                                valueText.Text = n.ToString();
                            else valueText.Text = String.Format(valueFormat, n.ToString());
                            LastValue = valueText.Text;
                            OnTextChanged(new EventArgs());
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.InvalidValue + String.Format(Environment.NewLine + Properties.Resources.NeededValue, Min, Max),
                    Properties.Resources.InvalidOperation, MessageBoxButton.OK, MessageBoxImage.Warning);
                        valueText.Text = LastValue;
                    }
                }
            }
            else OnTextChanged(new EventArgs());
        }

        private void valueText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                ValidateText();
        }

        private void valueText_LostFocus(object sender, RoutedEventArgs e)
        {
            ValidateText();
        }


        public event EditorEventHandler TextChanged;
        public void OnTextChanged(EventArgs e)
        {
            if (TextChanged != null)
                TextChanged(this, e);
        }
    }
}
