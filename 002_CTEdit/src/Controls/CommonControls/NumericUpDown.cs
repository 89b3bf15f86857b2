/*
 * A WPF numeric spin control that keeps its value, bounds, step and display text as strings, held
 * at a fixed number of decimal places. Setting Value, Minimum, Maximum or DecimalPlaces re-runs
 * coercion, so Value stays rounded and clamped. Each Value change writes ValueString, and a
 * ValueString change feeds back into Value; WPF ends that loop once the two agree. Up and Down
 * keys run per-instance routed commands that add or subtract Change using scaled big-integer
 * arithmetic. The templated TextBox filters typed characters and commits its text on focus loss or
 * Enter, restoring the previous value if anything throws.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Globalization;
using System.Windows.Threading;

namespace CTEdit.Controls.CommonControls
{
    /// <summary>
    /// OnApplyTemplate looks up the TextBox by this name. Typing, character filtering and the
    /// commit on focus loss only work once that TextBox is found.
    /// </summary>
    [TemplatePart(Name = PART_EditableTextBox, Type = typeof(TextBox))]
    public class NumericUpDown : Control
    {
        #region Template parts
        internal const string PART_EditableTextBox = "PART_EditableTextBox";
        #endregion


        #region Validation of numeric form parameters

        #region Parameter defaults
        /// <summary>
        /// Defaults are text, handled the same way as user input. Value starts at 0 in the range 0
        /// to 100, stepping by 1 with no decimal places.
        /// </summary>
        private const string DefaultMinValue = "0";
        private const string DefaultValue = "0";
        private const string DefaultMaxValue = "100";
        private const string DefaultChange = "1";
        private const int DefaultDecimalPlaces = 0;
        #endregion
        #endregion

        #region resource dictionary for generic.xaml

        /// <summary>
        /// Loaded once in the static constructor and shared. Each instance merges this same
        /// dictionary into its own Resources.
        /// </summary>
        private static ResourceDictionary s_resourceDict = null;

        #endregion

        #region Dependency propertiesS

        #region Value dependency property

        /// <summary>
        /// Every write to Value passes CoerceValue, which rounds the text to DecimalPlaces and
        /// checks it against Minimum and Maximum. After that, OnValueChanged raises ValueChanged
        /// and syncs ValueString.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
            typeof(string), typeof(NumericUpDown), new FrameworkPropertyMetadata(
                DefaultValue,
                new PropertyChangedCallback(OnValueChanged),
                new CoerceValueCallback(CoerceValue)));
        #endregion

        #region Minimum dependency property

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", 
            typeof(string), typeof(NumericUpDown), new FrameworkPropertyMetadata(
                DefaultMinValue,
                new PropertyChangedCallback(OnMinimumChanged),
                new CoerceValueCallback(CoerceMinimum)));
        #endregion

        #region Maximum dependency property

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum",
            typeof(string), typeof(NumericUpDown), new FrameworkPropertyMetadata(
                DefaultMaxValue,
                new PropertyChangedCallback(OnMaximumChanged),
                new CoerceValueCallback(CoerceMaximum)));
        #endregion

        #region Change dependency property

        /// <summary>
        /// Change is the step used by the Up and Down commands. ValidateChange rejects values that
        /// are not above zero, and CoerceChange rounds the step to DecimalPlaces.
        /// </summary>
        public static readonly DependencyProperty ChangeProperty = DependencyProperty.Register("Change",
            typeof(string), typeof(NumericUpDown), new FrameworkPropertyMetadata(
                DefaultChange,
                new PropertyChangedCallback(OnChangeChanged),
                new CoerceValueCallback(CoerceChange)), new ValidateValueCallback(ValidateChange));
        #endregion

        #region DecimalPlaces dependency property

        /// <summary>
        /// Changing DecimalPlaces re-coerces Change, Minimum, Maximum and Value, so every other
        /// property is rounded against this one. Negative counts fail validation.
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces",
            typeof(int), typeof(NumericUpDown), new FrameworkPropertyMetadata(DefaultDecimalPlaces,
                new PropertyChangedCallback(OnDecimalPlacesChanged)), new ValidateValueCallback(ValidateDecimalPlaces));
        #endregion

        #region ValueString dependency property

        /// <summary>
        /// ValueString is the displayed text. It is coerced from Value and feeds back into it. A
        /// string that fails ValidateValueString makes SetValue throw ArgumentException.
        /// </summary>
        public static readonly DependencyProperty ValueStringProperty = DependencyProperty.RegisterAttached(
            "ValueString", typeof(String), typeof(NumericUpDown), new PropertyMetadata(
                DefaultValue.ToString(CultureInfo.InvariantCulture),
                new PropertyChangedCallback(OnValueStringChanged), new CoerceValueCallback(CoerceValueString)),
            new ValidateValueCallback(ValidateValueString));
        #endregion

        #region IsEditable dependency property
        /// <summary>
        /// IsEditable is true by default and gates both character filtering and the commit on focus
        /// loss. The Up and Down commands ignore it.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable",
            typeof(bool), typeof(NumericUpDown), new UIPropertyMetadata(true));
  
        #endregion IsEditable dependency property

        #endregion

        #region Routed events
        #region ValueChanged routed event handling

        /// <summary>
        /// The event bubbles, so handlers on ancestor elements also see value changes of this
        /// control.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(NumericUpDown));

        
        public event RoutedPropertyChangedEventHandler<string> ValueChanged
        {
            add{this.AddHandler(ValueChangedEvent, (Delegate)value);}
            remove{this.RemoveHandler(ValueChangedEvent, (Delegate)value);}
        }
        #endregion ValueChanged routed event


        #region ValueStringChanged routed event handling

        public static readonly RoutedEvent ValueStringChangedEvent = EventManager.RegisterRoutedEvent("ValueStringChanged",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(NumericUpDown));

        public event RoutedPropertyChangedEventHandler<string> ValueStringChanged
        {
            add { this.AddHandler(ValueStringChangedEvent, (Delegate)value); }
            remove { this.RemoveHandler(ValueStringChangedEvent, (Delegate)value); }
        }
        #endregion ValueStringChanged routed event
        #endregion Routed events

        #region Commands

        #region IncreaseCommand

        /// <summary>
        /// Filled per instance by InitializeCommands, so each control owns its own command objects
        /// instead of sharing static ones.
        /// </summary>
        public static readonly DependencyProperty IncreaseCommandProperty = DependencyProperty.Register("IncreaseCommand",
            typeof(RoutedCommand), typeof(NumericUpDown));

        public RoutedCommand IncreaseCommand
        {
            get
            {
                return GetValue(IncreaseCommandProperty) as RoutedCommand;
            }
            set
            {
                SetValue(IncreaseCommandProperty, value);
            }
        }
        #endregion

        #region DecreaseCommand
        public static readonly DependencyProperty DecreaseCommandProperty = DependencyProperty.Register("DecreaseCommand",
            typeof(RoutedCommand), typeof(NumericUpDown));
        
        public RoutedCommand DecreaseCommand
        {

            get
            {
                return GetValue(DecreaseCommandProperty) as RoutedCommand;
            }
            set
            {
                SetValue(DecreaseCommandProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Bindings are added to this control, so Up and Down step the value only while keyboard
        /// focus is inside it. The CommandBinding passes this control as the sender to the
        /// handlers.
        /// </summary>
        private void InitializeCommands()
        {

            // increase command initialization
            IncreaseCommand = new RoutedCommand("IncreaseCommand", typeof(NumericUpDown));
            CommandBindings.Add(new CommandBinding(IncreaseCommand, OnIncreaseCommand));
            InputBindings.Add(new KeyBinding(IncreaseCommand, new KeyGesture(Key.Up)));

            // decrease command initialization
            DecreaseCommand = new RoutedCommand("DecreaseCommand", typeof(NumericUpDown));
            CommandBindings.Add(new CommandBinding(DecreaseCommand, OnDecreaseCommand));
            InputBindings.Add(new KeyBinding(DecreaseCommand, new KeyGesture(Key.Down)));
        }
        /// <summary>
        /// The sender is the element that owns the CommandBinding, which is this control. The type
        /// test only skips any other sender.
        /// </summary>
        private static void OnIncreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDown control = sender as NumericUpDown;
            if (control is NumericUpDown)
            {
                control.OnIncrease();
            }
        }
        private static void OnDecreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDown control = sender as NumericUpDown;
            if (control is NumericUpDown)
            {
                control.OnDecrease();
            }
        }
        #endregion


        /// <summary>
        /// Runs once for the type. It loads the shared resource dictionary and overrides
        /// DefaultStyleKey, so WPF looks up the style keyed by NumericUpDown.
        /// </summary>
        static NumericUpDown()
        {
            s_resourceDict = new ResourceDictionary();
            s_resourceDict.Source = new Uri(
                "pack://application:,,,/CTEdit2;component/Controls/CommonControls/generic.xaml",
                UriKind.Absolute);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown),
                new FrameworkPropertyMetadata(typeof(NumericUpDown)));
        }

        /// <summary>
        /// updateValueString runs first, so ValueString starts from the default Value before any
        /// binding or template touches the text.
        /// </summary>
        public NumericUpDown()
        {
            updateValueString();
            InitializeCommands();
            // Registered with handledEventsToo set to true, so this handler still runs after an
            // inner element has already handled the mouse press.
            AddHandler(Mouse.MouseDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
            // Merging makes the shared generic.xaml resources resolvable from inside this
            // control's template and content.
            Resources.MergedDictionaries.Add(s_resourceDict);
        }


        #region Value dependecy property accessors

        /// <summary>
        /// Property accessor for Value dependency property. It holds the
        /// value of the numeric form
        /// </summary>
        public string Value
        {
            get
            {
                return (string)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        // Callback of the Value dependency property. InvokedWhen the Value property is changed
        // and raises the ValueChanged event. The event is executed after the change notification
        // so that event handlers assume that the value is already changed.
        private static void OnValueChanged(DependencyObject obj,
             DependencyPropertyChangedEventArgs args)
        {
            NumericUpDown numericUpDown = (NumericUpDown)obj;
            string oldValue = (string)args.OldValue;
            string newValue = (string)args.NewValue;
            RoutedPropertyChangedEventArgs<string>
                events = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue, ValueChangedEvent);
            // ValueChanged is raised before ValueString is updated. Handlers therefore see the new
            // Value but may still see the old ValueString.
            numericUpDown.OnValueChanged(events);
            try
            {
                numericUpDown.updateValueString();
            }
            catch
            {
                // If writing ValueString throws, for example because ValidateValueString rejects
                // the text and SetValue raises ArgumentException, Value is set back to the old
                // text. That write re-enters this callback and raises ValueChanged a second time.
                numericUpDown.SetValue(ValueProperty, oldValue);
            }
        }
        /// <summary>
        /// Overridable method called when Value dependency property changes. It raises the ValueChanged
        /// event.
        /// </summary>
        /// <param name="args">Routed event arguments of the event that should be raised</param>
        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<string> args)
        {
            RaiseEvent(args);
        }
        /// <summary>
        /// Callback of the Value dependency property. It invokes when the value goinng to change
        /// and allows it to be coerced before. 
        /// </summary>
        /// <remarks>As with the other coerce funcions, It clamps the Value the way it fits in
        /// the range between minimum and maximum limits</remarks>
        /// <param name="element">NumericUpDown that holds this Value dependency property</param>
        /// <param name="value">New value that should be coerced</param>
        /// <returns>Coerced value that is going to be set as a new vakue of the Value property</returns>
        private static object CoerceValue(DependencyObject element, object value)
        {
            string newValue = (string)value;
            NumericUpDown numericUpDown = (NumericUpDown)element;
            // Dispatches to the virtual instance method, so a derived class can replace the
            // clamping rule used by every coerce path.
            newValue = numericUpDown.CoerceValue(newValue);
            return newValue;
        }
        /// <summary>
        /// Virtual method that clamps the Value the way it fits in the range
        /// between minimum and maximum limits from Minimum and Maximum dependency properties.
        /// This method is called when the value of Value dependency property changes and
        /// should be overided if it is needed for a specific class to have another limits or
        /// different coercion mechanism.
        /// </summary>
        /// <param name="value">Value that is about to be coerced</param>
        /// <returns>Coerced value. The value of Value clamped the way it fits in the range</returns>
        protected virtual string CoerceValue(string Value)
        {
            // Null or empty text is passed through unrounded and unclamped. updateValueString then
            // leaves ValueString untouched.
            if ((string.IsNullOrEmpty(Value)))
            {
                return Value;
            }
            Value = UsefullStringOperations.ToCurrencySeparator(Value);
            // Minimum is tested before Maximum, so when both comparisons hold, the rounded Minimum
            // wins. Every result, clamped or not, comes back rounded to DecimalPlaces.
            if(UsefullStringOperations.CompareStrings(Minimum, Value, DecimalPlaces))
            {
                return UsefullStringOperations.RoundToDecimalPlaces(Minimum, DecimalPlaces);
            }
            if (UsefullStringOperations.CompareStrings(Value, Maximum, DecimalPlaces))
            {
                return UsefullStringOperations.RoundToDecimalPlaces(Maximum, DecimalPlaces);
            }
            return UsefullStringOperations.RoundToDecimalPlaces(Value, DecimalPlaces);
        }
        #endregion Value dependency property accesorrs



        #region Minimum dependency property accessors
        /// <summary>
        /// Dependency property that defines the smallest value that the Value property
        /// of the NumericUpDown control can take.
        /// </summary>
        public string Minimum
        {
            get
            {
                return (string)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        // Callback of the Minimum dependency property. Invokes when
        // the Minimum property value changes.
        private static void OnMinimumChanged(DependencyObject element,
            DependencyPropertyChangedEventArgs args)
        {
            // it should be allowed to set minimum greater than maximum and 
            // value less than minimum, that is why those coerce values are called.
            element.CoerceValue(MaximumProperty);
            // Value is re-coerced after Maximum, so it is checked against both current bounds.
            // CoerceMaximum only converts the separator and rounds, so a Minimum above Maximum is
            // kept as is.
            element.CoerceValue(ValueProperty);
        }
        private static object CoerceMinimum(DependencyObject element, object value)
        {
            string newValue = (string)value;
            newValue = UsefullStringOperations.ToCurrencySeparator(newValue);
            NumericUpDown numericUpDown = (NumericUpDown)element;
            // Uses the same separator conversion and rounding as Value and Maximum. The checks in
            // CoerceValue therefore compare texts of equal precision.
            return UsefullStringOperations.RoundToDecimalPlaces(newValue, numericUpDown.DecimalPlaces);
        }
        #endregion Minimum dependency property accessors



        #region Maximum dependency property accessors
        /// <summary>
        /// Dependency property that defines the biggest value that the Value
        /// property of the NumericUpDown control can take
        /// </summary>
        public string Maximum
        {
            get
            {
                return (string)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        // Callback of the Maximum dependency property. This callback
        // is invoked when the Maximum property value changes.
        private static void OnMaximumChanged(DependencyObject element,
            DependencyPropertyChangedEventArgs args)
        {
            // Only Value depends on Maximum here. Minimum is left unchanged even if it now exceeds
            // Maximum.
            element.CoerceValue(ValueProperty);
        }
        // Callback of the Maximum dependency property. This callback
        // is invoked when the Maximum property is about to change. Allows
        // it to be coerced before the change. Rounds the value to the
        // number of decimal places.
        private static object CoerceMaximum(DependencyObject element, object value)
        {
            NumericUpDown numericUpDown = (NumericUpDown)element;
            string newValue = (string)value;
            newValue = UsefullStringOperations.ToCurrencySeparator(newValue);
            return UsefullStringOperations.RoundToDecimalPlaces(newValue, numericUpDown.DecimalPlaces);
        }
        #endregion Maximum dependency property accessors

        #region Change dependency property accesors

        public string Change
        {
            get
            {
                return (string)GetValue(ChangeProperty);
            }
            set
            {
                SetValue(ChangeProperty, value);
            }
        }
        // Validates the value of Change dependency property.
        // Only values greater than zero are valid.
        private static bool ValidateChange(Object value)
        {
            // The text must parse as a double in the current culture, and only results above zero
            // pass, so "0" and "-1" are rejected.
            double dValue = double.Parse((string)value);
            return dValue > 0.0;
        } 

        private static void OnChangeChanged(DependencyObject element,
            DependencyPropertyChangedEventArgs args)
        {
        }
        private static object CoerceChange(DependencyObject element, object value)
        {
            string newValue = (string)value;
            NumericUpDown numericUpDown = (NumericUpDown)element;
            string coercedValue = UsefullStringOperations.RoundToDecimalPlaces(newValue, numericUpDown.DecimalPlaces);
            // The raw text is compared with its rounded form. When that comparison holds, the step
            // is replaced by the smallest positive value for DecimalPlaces, for example 0.01 at
            // two places.
            if (UsefullStringOperations.CompareStrings(newValue, coercedValue, numericUpDown.DecimalPlaces))
            {
                coercedValue = smallestForDecimalPlaces(numericUpDown.DecimalPlaces);
            }
            return coercedValue;
        }
        // Returns the smallest positive value that can be shown with the given
        // number of decimal places
        private static string smallestForDecimalPlaces(int decimalPlaces)
        {
            // Negative counts are refused here. The DecimalPlaces validator already blocks them on
            // the property path.
            if (decimalPlaces < 0)
            {
                throw new ArgumentException("decimalPlaces");
            }
            // Divides 1.0 by ten once per place, so two places gives 0.01. ToString formats the
            // result in the current culture.
            double smallest = 1.0;
            for (int i = 0; i < decimalPlaces; i++)
            {
                smallest /= 10.0;
            }
            return smallest.ToString();
        }
        #endregion Change dependency property accesors

        #region DecimalPlaces dependency property accessors
        /// <summary>
        /// Property accessor for DecimalPlaces dependency property that
        /// holds the number of decimal plases after the floating point
        /// upon output presented in the numeric upDown.
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                return (int)GetValue(DecimalPlacesProperty);
            }
            set
            {
                SetValue(DecimalPlacesProperty, value);
            }
        }

        // Callback that is invoked when the value of the DecimalPlaces dependency
        // property changes. Coerces the dependent properties.
        private static void OnDecimalPlacesChanged(DependencyObject element,
            DependencyPropertyChangedEventArgs args)
        {
            NumericUpDown numericUpDown = (NumericUpDown)element;
            // Order matters. Change and both bounds are re-rounded first, so coercing Value checks
            // it against bounds at the new precision. ValueString is refreshed last, from the
            // final Value.
            numericUpDown.CoerceValue(ChangeProperty);
            numericUpDown.CoerceValue(MinimumProperty);
            numericUpDown.CoerceValue(MaximumProperty);
            numericUpDown.CoerceValue(ValueProperty);
            numericUpDown.updateValueString();
        }
        private static bool ValidateDecimalPlaces(Object value)
        {
            int iValue = (int)value;
            return iValue >= 0;
        }
        #endregion DecimalPlaces dependency property accessors


        #region ValueString dependency property accesors
        #region ValueString dependency property implementation
        public string ValueString
        {
            get{return (string)GetValue(ValueStringProperty);}
            set{SetValue(ValueStringProperty, value);}
        }
        #endregion ValueString dependency property implementation

        #region updateValueString method
        /// <summary>
        /// Method that converts the value of Value property to string and update the ValueString
        /// property with the resulted string
        /// </summary>
        private void updateValueString()
        {
            // Null or empty Value leaves the displayed text as it was. Otherwise the write goes
            // through CoerceValueString and ValidateValueString and can throw; OnValueChanged
            // catches that.
            string value = Value;
            if (!string.IsNullOrEmpty(value))
            {
                SetValue(ValueStringProperty, value);
            }
        }
        #endregion updateValueString method

    
        #region ValueToString method
        /// <summary>
        /// A derived class can override this to change how Value is shown. The base version only
        /// rounds to DecimalPlaces.
        /// </summary>
        protected virtual string ValueToString(string value) 
        {
            return UsefullStringOperations.RoundToDecimalPlaces(value as string, DecimalPlaces);
        }
        #endregion ValueToString method


        #region OnValueStringChanged callback of the ValueString dependecy property
        // OnValueStringChanged callback of the ValueString dependecy property
        private static void OnValueStringChanged(DependencyObject obj,
             DependencyPropertyChangedEventArgs args)
        {
            NumericUpDown numericUpDown = (NumericUpDown)obj;
            string oldValue = (string)(args.OldValue);
            string newValue = (string)args.NewValue;
            RoutedPropertyChangedEventArgs<string>
                events = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue, ValueStringChangedEvent);
            numericUpDown.OnValueStringChanged(events);
            // After ValueStringChanged is raised, the text is pushed back into Value. That
            // triggers OnValueChanged, which writes the same text to ValueString. The loop stops
            // because WPF skips change callbacks when the effective value does not change.
            numericUpDown.SetValue(ValueProperty, numericUpDown.TextToValue(newValue, numericUpDown.Value));
        }
        protected virtual void OnValueStringChanged(RoutedPropertyChangedEventArgs<string> args)
        {
            RaiseEvent(args);
        }

        #endregion OnValueStringChanged callback of the ValueString dependecy property


        #region CoerceValueString callback of the ValueString dependency property


        // CoerceValueString callback of the ValueString dependency property
        // Converts the text that is set to the ValueString to a value, coerces
        // it the way the Value dependency property is coerced and returns it
        // formatted as string
        private static object CoerceValueString(DependencyObject element, object value)
        {
            string newValueString = (string)value;
            NumericUpDown numericUpDown = (NumericUpDown)element;
            string newValue = numericUpDown.TextToValue(newValueString, numericUpDown.Value);
            newValue = numericUpDown.CoerceValue(newValue);
            string coercedValueString = numericUpDown.ValueToString(newValue);
            return (coercedValueString);	 
        }



        /// <summary>
        /// Rejects null, integer parts with a leading zero, "-0" with a zero fraction, a fraction
        /// with no integer part, and a bare minus sign. The text must then parse as a double in the
        /// current culture. With "." as separator, "05", "-05", ".5", "-" and "-0.0" fail, while
        /// "0", "-0.5" and "12.25" pass.
        /// </summary>
        public static bool ValidateValueString(Object value)
        {
            string s = value as string;

            if (s == null)
            {
                return false;
            }

            double d;

            string inetegr = GetIntegerValue(s);
            // Only integer parts longer than one character are checked, so a single "0" passes.
            // For a signed part such as "-05", the digit after the sign is checked.
            if(!string.IsNullOrEmpty(inetegr))
                if( inetegr.Length > 1)
                {
                    if(inetegr.StartsWith("-") && inetegr.Length > 2)
                    {
                        if('0'.Equals(inetegr[1]))
                        {
                            return false;
                        }
                    }
                    if('0'.Equals(inetegr[0]))
                    {
                        return false;
                    }
                }            
            string fractionalPart = GetFractionalValue(s);
            CultureInfo culture = CultureInfo.CurrentCulture;
            string dcpString = culture.NumberFormat.CurrencyDecimalSeparator.ToString() + "0";
            if("-0".Equals(inetegr) && dcpString.Equals(fractionalPart))
            {
                return false;
            }
            // Text that starts at the separator, such as ".5", splits into an empty integer part
            // and is rejected here.
            if(string.IsNullOrEmpty(inetegr) && !string.IsNullOrEmpty(fractionalPart))
            {
                return false;
            }

            if("-".Equals(inetegr))
            {
                return false;

            }
            // it doenst matter if it can parse one or none of chars before or after
            // the floating point. ei ".0" and "0." are valid doubles for double.TryParse
            if (s.Contains("e") || s.Contains("E"))
            {
                return double.TryParse(s, NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign
                    | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol,
                    CultureInfo.CurrentCulture, out d);
            }
            else
            {
                return double.TryParse(s, NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign
                    | NumberStyles.AllowDecimalPoint | NumberStyles.AllowCurrencySymbol, 
                    CultureInfo.CurrentCulture, out d);
            }
        }
        #endregion CoerceValueString callback of the ValueString dependency property
        #endregion ValueString dependency property accesors

        #region IsEditable dependency property accessors
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        #endregion IsEditable dependency property accessors


        #region Method which are excessed from user by the commands


        protected virtual void OnIncrease()
        {
            // Moving focus off the TextBox fires its LostFocus handler first, which commits any
            // typed text to Value. The step therefore starts from what the user sees.
            if (textBox.IsFocused)
            {
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
            }
            string resulted = IncreaseValue();
            // The sum passes through the virtual CoerceValue before assignment, so the Minimum and
            // Maximum checks and rounding apply to stepped values too.
            Value = CoerceValue(resulted);
        }
        /// <summary>
        /// Mirrors OnIncrease: pending text is committed before Change is subtracted.
        /// </summary>
        protected virtual void OnDecrease()
        {
            if (textBox.IsFocused)
            {
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
            }
            string resulted = DecreaseValue();
            Value = CoerceValue(resulted);
        }
        #endregion Method which are excessed from user by the commands


        #region protected properties (utils for derived classes). Value-Change-DecimalPoint

        /// <summary>
        /// Value and Change are stepped as whole numbers scaled by DecimalPlaces, as text. Example
        /// at two places: Value "2.50", Change "1.00" gives 250 - 100 = 150, then "1.50".
        /// </summary>
        string DecreaseValue()
        {
            // A null Value yields "0" without applying Change.
            if(Value == null)
            {
                return "0";
            }
            string integerValue = Value;
            string integerChange = Change;
            // At zero places both texts are used as integers directly. Otherwise they are scaled
            // to whole numbers, so the arithmetic stays in integers rather than floating point.
            if(DecimalPlaces > 0)
            {
                integerValue = ToScaledInteger(Value); 
                integerChange = ToScaledInteger(Change);
            }
            
            BigInteger valueInt = new BigInteger(integerValue, 10);
            BigInteger changeInt = new BigInteger(integerChange, 10);
            BigInteger result = valueInt - changeInt;
            if(DecimalPlaces > 0)
            {
                // Crossing zero works through the sign. At two places, "0.05" minus "0.10" scales
                // to 005 and 010, giving -5, which FromScaledInteger turns into "-0.05".
                return FromScaledInteger(result.ToString());
            }
            return result.ToString(); ;
        }


        /// <summary>
        /// Same scaled arithmetic as DecreaseValue, but adding. At two places, "9.99" plus "0.01"
        /// is 999 + 1 = 1000, formatted as "10.00". A null Value yields an empty string, which
        /// CoerceValue passes through unchanged.
        /// </summary>
        string IncreaseValue()
        {
            if(Value == null)
            {
                return "";
            }
            string integerValue = Value;
            string integerChange = Change;
            if(DecimalPlaces > 0)
            {
                integerValue = ToScaledInteger(Value); 
                integerChange = ToScaledInteger(Change);
            }

            BigInteger valueInt = new BigInteger(integerValue, 10);
            BigInteger changeInt = new BigInteger(integerChange, 10);
            BigInteger result = valueInt + changeInt;
            if (DecimalPlaces > 0)
            {
                return FromScaledInteger(result.ToString());
            }
            return result.ToString();

        }

        // Returns the text as integer text scaled by DecimalPlaces, e.g. "-0.5" at two places gives "-050".
        private string ToScaledInteger(string value)
        {
            // Only the first DecimalPlaces fraction digits are kept, without rounding, and a
            // missing fraction is padded with zeros. At two places, "1.239" gives "123", "2.5"
            // gives "250" and "7" gives "700".
            string separator = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
            string fraction = GetFractionalValue(value);
            if (!string.IsNullOrEmpty(fraction))
            {
                // The fraction text starts with the separator, so the separator's length is
                // skipped to keep only the digits.
                fraction = fraction.Substring(separator.Length);
            }
            fraction = (fraction ?? "").PadRight(DecimalPlaces, '0').Substring(0, DecimalPlaces);
            return GetIntegerValue(value) + fraction;
        }

        // Inserts the separator back into integer text scaled by DecimalPlaces, e.g. "-50" at two places gives "-0.50".
        private string FromScaledInteger(string digits)
        {
            // The sign is removed first so it is not counted as a digit. Padding to DecimalPlaces
            // + 1 guarantees at least one integer digit: at two places, "5" becomes "005" and then
            // "0.05".
            bool negative = digits.StartsWith("-");
            if (negative)
            {
                digits = digits.Substring(1);
            }
            digits = digits.PadLeft(DecimalPlaces + 1, '0');
            int split = digits.Length - DecimalPlaces;
            string text = digits.Substring(0, split)
                + CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator + digits.Substring(split);
            return negative ? "-" + text : text;
        }

        /// <summary>
        /// Splits on each character of the currency decimal separator and keeps the first piece.
        /// With "." as separator, "12.5" gives "12", ".5" gives "" and text with no separator comes
        /// back whole. Null or empty input is returned as is.
        /// </summary>
        public static string GetIntegerValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            CultureInfo culture = CultureInfo.CurrentCulture;
            string[] splittedValue = value.Split(culture.NumberFormat.CurrencyDecimalSeparator.ToCharArray());
            if (splittedValue.Length > 1)
            {
                value = splittedValue[0];
            }
            return value;
        }

        /// <summary>
        /// Returns the separator plus the second piece. With "." as separator, "12.5" gives ".5"
        /// and "12." gives ".". Text with no separator gives "", pieces after a second separator
        /// are dropped, and null or empty input is returned as is.
        /// </summary>
        public static string GetFractionalValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            CultureInfo culture = CultureInfo.CurrentCulture;
            string[] splittedValue = value.Split(culture.NumberFormat.CurrencyDecimalSeparator.ToCharArray());
            if (splittedValue.Length > 1)
            {
                value = splittedValue[1];
                return culture.NumberFormat.CurrencyDecimalSeparator + value;
            }
            return "";
        }
        #endregion protected properties (utils for derived classes). Value-Change-DecimalPoint


        #region Mouse actions
        /// <summary>
        /// Hooked to Mouse.MouseDownEvent, so a press of any button, not only the left one, moves
        /// focus into the control when it lacks focus. The press is marked handled only if Focus
        /// succeeds or it was already handled.
        /// </summary>
        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NumericUpDown numericUpDown = (NumericUpDown)sender;
            if (!numericUpDown.IsKeyboardFocusWithin)
            {
                e.Handled = numericUpDown.Focus() || e.Handled;
            }
        }
        #endregion Mouse actions

       
        #region OnApplyTemplate
        /// <summary>
        /// Null until OnApplyTemplate finds a TextBox part. It is replaced each time the template
        /// is applied.
        /// </summary>
        TextBox textBox = null;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Object box = Template.FindName(PART_EditableTextBox, this);
            // Events are detached from the previous TextBox before the new lookup. A re-applied
            // template then leaves no handlers on the old box and does not add this control's
            // GotFocus handler twice.
            DetachTextBoxEvents();
            if (box is TextBox)
            {
                textBox = (TextBox)box;
                AttachTextBoxEvents();
            }
            else
            {
                textBox = null;
            }
        }        
        private void AttachTextBoxEvents()
        {
            if (textBox == null)
            {
                return;
            }
            textBox.PreviewTextInput += new TextCompositionEventHandler(textBox_PreviewTextInput);
            textBox.PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown);
            textBox.LostFocus += new RoutedEventHandler(textBox_LostFocus);
            textBox.KeyDown +=new KeyEventHandler(textBox_KeyDown);
            this.GotFocus += new RoutedEventHandler(NumericUpDown_GotFocus);            
            // The TextBox takes the control's TabIndex as it is when the template is applied.
            // Later TabIndex changes are not copied.
            textBox.TabIndex = TabIndex;
        }

        /// <summary>
        /// Forwards focus from the control to its TextBox, so tabbing or clicking onto the control
        /// lands in the editable text.
        /// </summary>
        void NumericUpDown_GotFocus(object sender, RoutedEventArgs e)
        {
            textBox.Focus();
        }
        /// <summary>
        /// Removal works with new delegate instances because delegates with the same target and
        /// method compare equal.
        /// </summary>
        private void DetachTextBoxEvents()
        {
            if (textBox == null)
            {
                return;
            }
            textBox.PreviewTextInput -= new TextCompositionEventHandler(textBox_PreviewTextInput);
            textBox.PreviewKeyDown -= new KeyEventHandler(textBox_PreviewKeyDown);
            textBox.LostFocus -= new RoutedEventHandler(textBox_LostFocus);
            textBox.KeyDown -= new KeyEventHandler(textBox_KeyDown);
            this.GotFocus -= new RoutedEventHandler(NumericUpDown_GotFocus);
        }
        #endregion OnApplyTemplate

        #region Textbox event handling
        // handle the Enter key. Make the textbox lost focus to update the Value
        void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus away, which fires textBox_LostFocus and commits the text, the same
            // way the Up and Down commands do.
            if (e.Key == Key.Return)
            {
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
            }
        }
        void textBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Filtering applies only while IsEditable is true. Otherwise characters reach the
            // TextBox unchecked.
            if (IsEditable)
            {
                // Setting Handled drops the whole composition if any character is rejected, so
                // "1a" is refused as a unit.
                e.Handled = !AreCharsAccepltable(e.Text);
            }
        }
        void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed at key level, before the TextBox can insert it.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The prior Value is captured so that any exception during the commit, such as
            // ValueString validation failing, restores Value, ValueString and the box text to it.
            string initValue = Value;
            try
            {
                if (IsEditable)
                {
                    // Value is coerced first, then ValueString is formatted from it and written
                    // back to the box. The box then shows the rounded, checked text rather than
                    // what was typed.
                    Value = TextToValue(textBox.Text, Value);
                    ValueString = ValueToString(Value);
                    textBox.Text = ValueString;
                }
            }
            catch
            {
                Value = initValue;
                ValueString = initValue;
                textBox.Text = initValue;
            }
        }
       
        /// <summary>
        /// The base conversion is just the Value coercion, run through the static callback so
        /// overrides of CoerceValue apply. A derived class can replace this to parse other text.
        /// </summary>
        protected virtual string TextToValue(string text, string fallback)
        {
            string newValue = text;
            return (string)CoerceValue(this, newValue);
        }
        protected virtual bool AreCharsAccepltable(string text)
        {
           // Empty text is accepted.
           if(string.IsNullOrEmpty(text))
            {
                return true;
            }
            NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;         
            
            foreach (char c in text)
            {
                // Each character must be a decimal separator (only when DecimalPlaces is above
                // zero), a group separator, a digit, or a sign the bounds allow. The first
                // character of any other kind rejects the whole text.
                if (nfi.NumberDecimalSeparator.Contains(new string(c, 1))
                    && DecimalPlaces > 0)
                {
                    continue;
                }
                else if (nfi.NumberGroupSeparator.Contains(new string(c, 1)))
                {
                    continue;
                }
                else if (char.IsDigit(c))
                {
                    continue;
                }
                // the negative sign is accepted only if Minimum is below zero
                else if (nfi.NegativeSign.Contains(new string(c, 1))
                    && UsefullStringOperations.CompareStrings("0", Minimum, DecimalPlaces))
                {
                    continue;
                }
                // the positive sign is accepted only if Maximum is above zero
                else if ((nfi.PositiveSign.Contains(new string(c, 1)))
                    && UsefullStringOperations.CompareStrings(Maximum, "0", DecimalPlaces))
                {
                    continue;
                }
                return false;

            }
            return true;

        }
        #endregion
    }
}
