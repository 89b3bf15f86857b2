// Stand-in for the commercial Infragistics WPF control suite: the value editors that the grid puts
// into its cells (text and check box), and their constraint.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// Base of the cell editors. Editing starts when keyboard focus enters the editor and ends when it
    /// leaves or EndEditMode is called; the hosting cell presenter then commits or reverts the value.
    /// </summary>
    public abstract class ValueEditor : Control
    {
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(ValueEditor));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(ValueEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty ValueConstraintProperty = DependencyProperty.Register(
            "ValueConstraint", typeof(ValueConstraint), typeof(ValueEditor));

        private object _originalValue;

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public ValueConstraint ValueConstraint
        {
            get { return (ValueConstraint)GetValue(ValueConstraintProperty); }
            set { SetValue(ValueConstraintProperty, value); }
        }

        /// <summary>The element that hosts the editor: the cell's CellValuePresenter.</summary>
        public object Host { get; internal set; }

        internal bool IsInEditMode { get; private set; }

        /// <summary>Leaves edit mode. With acceptChanges the host writes the value into the cell;
        /// without it, or when the host refuses the value, the value from before the edit comes back.
        /// A refused value is always reverted, so force changes nothing here.</summary>
        public void EndEditMode(bool acceptChanges, bool force)
        {
            if (!IsInEditMode)
                return;
            IsInEditMode = false;
            CellValuePresenter host = Host as CellValuePresenter;
            bool committed = acceptChanges && host != null && host.CommitEdit(Value);
            if (!committed)
                Value = host != null ? host.CellValue : _originalValue;
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if ((bool)e.NewValue)
            {
                if (!IsInEditMode)
                {
                    IsInEditMode = true;
                    _originalValue = Value;
                }
            }
            else
            {
                EndEditMode(true, false);
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValueEditor editor = (ValueEditor)d;
            editor.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
            CellValuePresenter host = editor.Host as CellValuePresenter;
            if (editor.IsInEditMode && host != null)
                host.OnEditorValueChanged(editor);
        }

        /// <summary>Builds a template holding one control whose given property is bound two-way to Value.</summary>
        internal static ControlTemplate CreateTemplate<T>(DependencyProperty valueTarget, UpdateSourceTrigger trigger)
        {
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(T));
            factory.SetBinding(valueTarget, new Binding("Value")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = trigger,
            });
            return new ControlTemplate(typeof(ValueEditor)) { VisualTree = factory };
        }
    }

    /// <summary>Text editor: a TextBox bound to Value whose length the ValueConstraint limits.</summary>
    public class XamTextEditor : ValueEditor
    {
        private static readonly ControlTemplate s_template = CreateTextTemplate();

        public XamTextEditor()
        {
            Template = s_template;
        }

        private static ControlTemplate CreateTextTemplate()
        {
            ControlTemplate template = CreateTemplate<TextBox>(TextBox.TextProperty, UpdateSourceTrigger.PropertyChanged);
            // Without a constraint the binding falls back to 0, which TextBox reads as "no limit".
            template.VisualTree.SetBinding(TextBox.MaxLengthProperty, new Binding("ValueConstraint.MaxLength")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                FallbackValue = 0,
            });
            template.Seal();
            return template;
        }
    }

    /// <summary>Check box editor for boolean cells.</summary>
    public class XamCheckEditor : ValueEditor
    {
        private static readonly ControlTemplate s_template =
            CreateTemplate<CheckBox>(CheckBox.IsCheckedProperty, UpdateSourceTrigger.PropertyChanged);

        public XamCheckEditor()
        {
            Template = s_template;
        }
    }

    /// <summary>Limits what an editor accepts; the text editor honours MaxLength (0: no limit).</summary>
    public class ValueConstraint
    {
        public int MaxLength { get; set; }
    }
}
