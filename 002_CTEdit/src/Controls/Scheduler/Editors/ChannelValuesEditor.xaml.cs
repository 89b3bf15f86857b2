using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CTEdit.Controls;
using CTEdit.Controls.Attributes;
using CTEdit.Controls.Scheduler.Editors;
using CTEdit.Core;

namespace CTEdit.SchedulerEditors
{
    /// <summary>
    /// Edits the function values a scene or a scheduler interval holds for one channel. The
    /// DataContext is the ChannelValue (null for an interval without a value yet) and Tag is the
    /// Channel. StackCannelVals holds one editor control per function of the channel that can be
    /// used in scenes.
    /// </summary>
    [EditorFor(typeof(ChannelValue))]
    public partial class ChannelValuesEditor : RCUserControl, ICustomEditor
    {
        /// <summary>
        /// Set while this control writes a value, so the DataContext it assigns itself does not
        /// rebuild the editor that has the focus.
        /// </summary>
        private bool _isUpdating;
        private bool _isUsageCheckVisible;

        public ChannelValuesEditor()
        {
            InitializeComponent();
        }

        public event EventHandler ContentValueChanged;

        public void RaiseContentValueChanged(EventArgs e)
        {
            if (ContentValueChanged != null)
            {
                ContentValueChanged(this, e);
            }
        }

        /// <summary>
        /// Names the cell this editor belongs to, for example "channel=.. scene=..".
        /// </summary>
        public string Reference { get; set; }

        /// <summary>
        /// When true, building the editor on load leaves the project's modified state as it was.
        /// </summary>
        public bool ResetProjectModifiersOnLoad { get; set; }

        /// <summary>
        /// Shows the check box that switches the channel's use in the scene.
        /// </summary>
        public bool IsUsageCheckVisible
        {
            get { return _isUsageCheckVisible; }
            set
            {
                _isUsageCheckVisible = value;
                chkUsed.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// True while the focus is on a value editor that is not the last one, so that Tab moves
        /// on inside this control instead of leaving the cell.
        /// </summary>
        public bool KeepFocus { get; private set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode() || ActiveData == null || ActiveData.Project == null)
            {
                return;
            }
            if (ResetProjectModifiersOnLoad)
            {
                ActiveData.Project.Modifiers.SaveState();
                BuildEditors();
                ActiveData.Project.Modifiers.ResetToSavedState();
            }
            else
            {
                BuildEditors();
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!_isUpdating && IsLoaded && ActiveData != null)
            {
                BuildEditors();
            }
        }

        /// <summary>
        /// One editor per function: a list for list values, a whole number editor within the
        /// format's Min..Max for numbers, and a text box for floating point numbers.
        /// </summary>
        private void BuildEditors()
        {
            StackCannelVals.Children.Clear();
            KeepFocus = false;

            Channel channel = Tag as Channel;
            ChannelValue value = DataContext as ChannelValue;
            chkUsed.IsChecked = value != null && value.IsUsed;
            if (channel == null)
            {
                return;
            }
            IEnumerable<Function> functions = channel.GetFunctionsUsedInScene();
            if (functions == null)
            {
                return;
            }

            foreach (Function function in functions)
            {
                Function fct = function;
                FunctionValueFormat format = ActiveData.Library.GetFunctionValueFormat(fct.TypeKey);
                ChannelFunctionValue fctValue = value == null ? null : value.FunctionValues.FirstOrDefault(v => fct.Key.Equals(v.FunctionKey));
                string current = fctValue == null ? null : fctValue.Val;

                Control editor;
                if (format != null && format.EditorType == FunctionValueEditorType.List && format.ListValues != null)
                {
                    ComboBox combo = new ComboBox();
                    combo.ItemsSource = format.ListValues;
                    combo.DisplayMemberPath = "Name";
                    combo.SelectedValuePath = "Value";
                    combo.SelectedValue = current;
                    combo.SelectionChanged += (s, e) => SetFunctionValue(fct, combo.SelectedValue as string);
                    editor = combo;
                }
                else if (format != null && format.EditorType == FunctionValueEditorType.FloatingPointNumber)
                {
                    TextBox text = new TextBox();
                    text.Text = current;
                    text.LostFocus += (s, e) => SetFunctionValue(fct, text.Text);
                    text.KeyDown += (s, e) => { if (e.Key == Key.Enter) SetFunctionValue(fct, text.Text); };
                    editor = text;
                }
                else
                {
                    EditorValueControl number = format == null ? new EditorValueControl(null, 0, int.MaxValue) : new EditorValueControl(format.ValueFormat, format.Min, format.Max);
                    number.TextValue = current;
                    number.TextChanged += (s, e) => SetFunctionValue(fct, number.TextValue);
                    editor = number;
                }
                editor.MinWidth = 50;
                editor.Margin = new Thickness(0, 0, 2, 0);
                editor.ToolTip = fct.Header;
                StackCannelVals.Children.Add(editor);
            }
        }

        /// <summary>
        /// Returns the ChannelValue to write to. An interval without a value gets a new one for the
        /// channel, handed back through the two-way bound DataContext.
        /// </summary>
        private ChannelValue GetOrCreateValue()
        {
            ChannelValue value = DataContext as ChannelValue;
            Channel channel = Tag as Channel;
            if (value == null && channel != null && ActiveData != null)
            {
                value = new ChannelValue(ActiveData.Project, ActiveData.Library);
                value.ChannelKey = channel.Key;
                _isUpdating = true;
                DataContext = value;
                _isUpdating = false;
            }
            return value;
        }

        private void SetFunctionValue(Function function, string text)
        {
            ChannelValue value = GetOrCreateValue();
            if (value == null || string.IsNullOrEmpty(text))
            {
                return;
            }
            ChannelFunctionValue fctValue = value.FunctionValues.FirstOrDefault(v => function.Key.Equals(v.FunctionKey));
            if (fctValue != null && text.Equals(fctValue.Val))
            {
                return;
            }
            if (fctValue == null)
            {
                fctValue = new ChannelFunctionValue();
                fctValue.FunctionKey = function.Key;
                value.FunctionValues.Add(fctValue);
            }
            fctValue.Val = text;
            // A channel that gets a value is used.
            value.IsUsed = true;
            chkUsed.IsChecked = true;
            RaiseContentValueChanged(EventArgs.Empty);
        }

        private void chkUsed_Click(object sender, RoutedEventArgs e)
        {
            ChannelValue value = GetOrCreateValue();
            if (value == null)
            {
                return;
            }
            value.IsUsed = chkUsed.IsChecked == true;
            RaiseContentValueChanged(EventArgs.Empty);
        }

        private void StackCannelVals_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DependencyObject focused = e.NewFocus as DependencyObject;
            for (int i = 0; i < StackCannelVals.Children.Count; i++)
            {
                UIElement child = StackCannelVals.Children[i];
                if (focused != null && (child == focused || child.IsAncestorOf(focused)))
                {
                    KeepFocus = i < StackCannelVals.Children.Count - 1;
                    return;
                }
            }
        }

        private void StackCannelVals_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!StackCannelVals.IsKeyboardFocusWithin)
            {
                KeepFocus = false;
            }
        }
    }
}
