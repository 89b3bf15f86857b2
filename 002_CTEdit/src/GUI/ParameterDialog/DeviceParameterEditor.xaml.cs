using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;
using CTEdit.GUI.ParameterDialog.Utils;
using System.Windows.Input;
using CTEdit.Controls;
using CTEdit.Controls.CommonControls;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using CTEdit.Core;

namespace CTEdit.GUI.ParameterDialog {
	/// <summary>
	/// Interaction logic for DeviceParameterEditor.xaml
	/// </summary>
	public partial class DeviceParameterEditor : RCUserControl {
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceParameterEditor"/> class.
		/// </summary>
		public DeviceParameterEditor() {
			InitializeComponent();
		}

		#endregion Constructor

		#region Class members

                /// <summary>
                /// This is a static reference to the help window singleton
                /// </summary>
                private static HelpWindow s_helpWindow = null;

                /// <summary>
                /// Regular expression used to extract help keys
                /// </summary>
                private static Regex s_helpKeyRegex = new Regex( @"(?<KeyName>.*)_(?<Channel>[\d]+)", RegexOptions.Compiled );

                /// <summary>
                /// This is the help key for the current parameter
                /// </summary>
                private string m_helpKeyName;

                /// <summary>
                /// This is the description of the current parameter
                /// </summary>
                private string m_parameterDescription;

                #region IsLoaded

				/// <summary>
				/// true if the this control is loaded
				/// </summary>
				bool isLoaded;

				#endregion IsLoaded


				#region TypeMapping

				/// <summary>
				/// Contains the TypeMapping of all devices
				/// </summary>
				public static readonly DependencyProperty TypeMappingProperty = DependencyProperty.Register("TypeMapping", typeof(Dictionary<string, string>), typeof(DeviceParameterEditor));

				/// <summary>
				/// Gets or sets the TypeMapping of this control
				/// </summary>
				public Dictionary<string, string> TypeMapping {
					get {
						return (Dictionary<string, string>)GetValue( TypeMappingProperty );
					}
					set {
						SetValue( TypeMappingProperty, value );
					}
				}

				#endregion TypeMapping

				#region ReadOnlyTarget

				/// <summary>
				/// Contains the list of readonly targets
				/// </summary>
				public static readonly DependencyProperty ReadOnlyTargetProperty = DependencyProperty.Register("ReadOnlyTarget", typeof( List<string> ), typeof(DeviceParameterEditor));

				/// <summary>
				/// Gets or sets the readonly targets
				/// </summary>
				public List<string> ReadOnlyTarget {
					get {
						return (List<string>)GetValue( ReadOnlyTargetProperty );
					}
					set {
						SetValue( ReadOnlyTargetProperty, value );
					}
				}

				#endregion ReadOnlyTarget

				#endregion Class members

				#region EditableDeviceParamGotFocus Event

				/// <summary>
				/// Event is called, when devParam has got focus
				/// </summary>
				public event EventHandler<DevParametersEventArgs> EditableDeviceParamGotFocus;

				/// <summary>
				/// Raises the <see cref="E:EditableDeviceParamGotFocus"/> event.
				/// </summary>
				/// <param name="e">The <see cref="DevParametersEventArgs"/> instance containing the event data.</param>
				private void RaiseGotFocusEvent( DevParametersEventArgs e ) {
					if ( EditableDeviceParamGotFocus != null )
						EditableDeviceParamGotFocus( this, e );
				}

				#endregion EditableDeviceParamGotFocus Event

				#region EditableDeviceParamLostFocus Event

				/// <summary>
				/// Event is called, when devParam has lost focus
				/// </summary>
				public event EventHandler<DevParamNewValueEventArgs> EditableDeviceParamLostFocus;

				/// <summary>
				/// Raises the EditableDeviceParamLostFocus event
				/// </summary>
				/// <param name="e">Event data</param>
				private void RaiseLostFocusEvent( DevParamNewValueEventArgs e ) {
					if ( EditableDeviceParamLostFocus != null )
						EditableDeviceParamLostFocus( this, e );
				}

				#endregion EditableDeviceParamLostFocus Event
				
				#region Event handlers

				/// <summary>
				/// Handles the Loaded event of the Grid control.
				/// </summary>
				/// <param name="sender">The source of the event.</param>
				/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
				private void Grid_Loaded( object sender, RoutedEventArgs e ) {
					if(UiUtils.IsInDesignMode()) {
						return;
					}
					
					// The isLoaded flag makes the editor build its input once, even though WPF
					// raises Loaded again whenever the control is re-added to a visual tree (for
					// example after scrolling or re-templating). Without it each reload would
					// stack a second editor and type image into the grid.
					if ( !isLoaded ) {
						var devParam = ((Grid)sender).DataContext as DeviceParameter;
						if( devParam != null ) {
							#region Helper

							ParameterBaseType valueType = devParam.Parameter.ParamType.BaseType;

							SetHelpKey( devParam.Name, devParam.Description );

							string hint = devParam.Parameter.ParamType.Hint;

							//TypeMapping
							string typeImagePath;
							// The image column has width 0 in XAML, so the icon only takes space
							// when the parameter's target has an entry in TypeMapping. The mapped
							// string is used as a relative or absolute URI to the image.
							if ( !string.IsNullOrEmpty( devParam.Target ) && TypeMapping != null && TypeMapping.TryGetValue( devParam.Target, out typeImagePath ) ) {
								Image typeImage = new Image();
								typeImage.Source = new BitmapImage( new Uri( typeImagePath, UriKind.RelativeOrAbsolute ) );
								typeImage.VerticalAlignment = VerticalAlignment.Center;
								typeImage.HorizontalAlignment = HorizontalAlignment.Center;
								typeImage.Margin = new Thickness( 0, 0, 2, 4 );
								typeImage.Height = 16;

								// widen the first column to hold the type image
								( (Grid)sender ).ColumnDefinitions[ 0 ].Width = new GridLength( 18 );
								Grid.SetColumn( typeImage, 0 );
								( (Grid)sender ).Children.Add( typeImage );
							}

							#endregion Helper

							#region Symbols

							// A "Symbols=" hint takes precedence over the base type, so such a
							// parameter always gets the symbol picker whatever its
							// ParameterBaseType is.
							if ( !string.IsNullOrEmpty( hint ) && hint.StartsWith( "Symbols=" ) ) {
								ComboBox symbolsCombo = CreateSymbolsCombo( devParam );

								var symbolsStackPanel = new StackPanel();
								symbolsStackPanel.Orientation = Orientation.Horizontal;
								symbolsStackPanel.Children.Add( symbolsCombo );

								//add it to the grid
								Grid.SetColumn( symbolsStackPanel, 2 );
								( (Grid)sender ).Children.Add( symbolsStackPanel );

								DisableReadOnlyParameters( symbolsCombo, devParam );
							}

							#endregion Symbols

							else {
								switch (valueType) {
									#region TEXTBOX
									case ParameterBaseType.BTString:
										TextBox textControl = new TextBox();
										Binding bindingText = new Binding( "Value" );
										bindingText.Source = devParam;
										bindingText.Mode = BindingMode.TwoWay;

										textControl.SetBinding( TextBox.TextProperty, bindingText );
										// Removing each handler before adding it keeps a handler
										// from being attached twice on the same control.
										textControl.GotFocus -= new RoutedEventHandler( tB_GotFocus );
										textControl.GotFocus += new RoutedEventHandler( tB_GotFocus );
										// KeyUp raises the lost-focus event too, so listeners
										// receive the current text after every key release, not
										// only when focus leaves the box.
										textControl.KeyUp -= new System.Windows.Input.KeyEventHandler( tB_KeyUp );
										textControl.KeyUp += new System.Windows.Input.KeyEventHandler( tB_KeyUp );
										textControl.LostFocus -= new RoutedEventHandler( tB_LostFocus );
										textControl.LostFocus += new RoutedEventHandler( tB_LostFocus );
										textControl.MinWidth = 100;
										textControl.TabIndex = 1;

										// MaximumValue is read as a maximum character count here.
										// A value that does not parse as a positive integer leaves
										// MaxLength at its default, so the text length is then not
										// limited.
										if ( devParam.Parameter.ParamType.MaximumValue != null ) {
											int maxLength;
											int.TryParse( devParam.Parameter.ParamType.MaximumValue.ToString(), out maxLength );
											if ( maxLength > 0 )
												textControl.MaxLength = maxLength;
										}

										var textStackPanel = new StackPanel();
										textStackPanel.Orientation = Orientation.Horizontal;
										textStackPanel.Children.Add( textControl );

										//add it to the grid
										Grid.SetColumn( textStackPanel, 2 );
										( (Grid)sender ).Children.Add( textStackPanel );

										DisableReadOnlyParameters( textControl, devParam );

										break; 
									#endregion TEXTBOX

									#region COMBOBOX
									case ParameterBaseType.BTEnum:
									case ParameterBaseType.BTLongEnum:
			
										ComboBox prebuildValuesComboBox = new ComboBox();
										Binding prebuildValuesBinding = new Binding("Parameter.ParamType.EnumValues");
										prebuildValuesBinding.Source = devParam;
										prebuildValuesComboBox.SetBinding( ComboBox.ItemsSourceProperty, prebuildValuesBinding );
										prebuildValuesComboBox.DisplayMemberPath = "DisplayedValue";
										prebuildValuesComboBox.VerticalAlignment = VerticalAlignment.Center;

										Binding prebuildValueBinding = new Binding( "Value" );
										prebuildValueBinding.Source = devParam;
										prebuildValueBinding.Mode = BindingMode.TwoWay;

										StringToParameterEnumerationValueConverter myEnumerationConverter = new StringToParameterEnumerationValueConverter();                                        
										prebuildValueBinding.Converter = myEnumerationConverter;

										// The enum list is passed as converter parameter so the
										// converter can map the stored string Value to the
										// matching list item and back.
										prebuildValueBinding.ConverterParameter = devParam.Parameter.ParamType.EnumValues;
										prebuildValuesComboBox.SetBinding( ComboBox.SelectedItemProperty, prebuildValueBinding );										
                                        
										prebuildValuesComboBox.TabIndex = 1;

										var valueStackPanel = new StackPanel();
										valueStackPanel.Orientation = Orientation.Horizontal;
										valueStackPanel.Children.Add( prebuildValuesComboBox );

										//add it to the grid
										Grid.SetColumn( valueStackPanel, 2 );
										( (Grid)sender ).Children.Add( valueStackPanel );

										DisableReadOnlyParameters( prebuildValuesComboBox, devParam );
										break; 
									#endregion COMBOBOX

									#region TIME
									// Time values are edited as plain text, bound the same way as
									// text parameters, with MaximumValue again limiting the
									// character count.
									case ParameterBaseType.TimeParameter:
										TextBox timeControl = new TextBox();
										Binding bindingTimeText = new Binding("Value");
										bindingTimeText.Source = devParam;
										bindingTimeText.Mode = BindingMode.TwoWay;

										timeControl.SetBinding(TextBox.TextProperty, bindingTimeText);
										timeControl.GotFocus -= new RoutedEventHandler(tB_GotFocus);
										timeControl.GotFocus += new RoutedEventHandler(tB_GotFocus);
										timeControl.KeyUp -= new System.Windows.Input.KeyEventHandler(tB_KeyUp);
										timeControl.KeyUp += new System.Windows.Input.KeyEventHandler(tB_KeyUp);
										timeControl.LostFocus -= new RoutedEventHandler(tB_LostFocus);
										timeControl.LostFocus += new RoutedEventHandler(tB_LostFocus);
										timeControl.MinWidth = 100;
										timeControl.TabIndex = 1;

										if (devParam.Parameter.ParamType.MaximumValue != null)
										{
											int maxLength;
											int.TryParse(devParam.Parameter.ParamType.MaximumValue.ToString(), out maxLength);
											if (maxLength > 0)
												timeControl.MaxLength = maxLength;
										}

										var timeStackPanel = new StackPanel();
										timeStackPanel.Orientation = Orientation.Horizontal;
										timeStackPanel.Children.Add(timeControl);

										//add it to the grid
										Grid.SetColumn( timeStackPanel, 2 );
										( (Grid)sender ).Children.Add( timeStackPanel );

										DisableReadOnlyParameters( timeControl, devParam );
									
										break;
									#endregion TIME
				
									#region SIGNED_NUMERIC
									case ParameterBaseType.BTSigned:
										CTEdit.Controls.CommonControls.NumericUpDown signedUpDown = CreateSignedUnsignedSpinControl( devParam );

										var signedSp = new StackPanel();
										signedSp.Orientation = Orientation.Horizontal;
										signedSp.Children.Add( signedUpDown );

										//add it to the grid
										Grid.SetColumn( signedSp, 2 );
										( (Grid)sender ).Children.Add( signedSp );
										DisableReadOnlyParameters( signedUpDown, devParam );

										break; 
									#endregion SIGNED_NUMERIC

									#region UNSIGNED_NUMERIC
									case ParameterBaseType.BTUnsigned:
										CTEdit.Controls.CommonControls.NumericUpDown unsignedUpDown = CreateSignedUnsignedSpinControl( devParam );

										var unsignedSp = new StackPanel();
										unsignedSp.Orientation = Orientation.Horizontal;
										unsignedSp.Children.Add( unsignedUpDown );

										//add it to the grid
										Grid.SetColumn( unsignedSp, 2 );
										( (Grid)sender ).Children.Add( unsignedSp );
										DisableReadOnlyParameters( unsignedUpDown, devParam );

										break; 
									#endregion UNSIGNED_NUMERIC

									#region CALENDAR_DAY
									// Calendar-day and float parameters share the numeric spinner;
									// for floats the number of decimals comes only from a
									// "DecimalPlaces=" hint.
									case ParameterBaseType.CalendarDayParameter:
									case ParameterBaseType.BT2ByteFloat:
									case ParameterBaseType.BT4ByteFloat:

										CTEdit.Controls.CommonControls.NumericUpDown day = CreateSignedUnsignedSpinControl( devParam );

										var calendarSp = new StackPanel();
										calendarSp.Orientation = Orientation.Horizontal;
										calendarSp.Children.Add( day );

										//add it to the grid
										Grid.SetColumn( calendarSp, 2 );
										( (Grid)sender ).Children.Add( calendarSp );
										DisableReadOnlyParameters( day, devParam );

										break; 
									#endregion CALENDAR_DAY

									// Any other base type gets no input control, so only the
									// description and the help button are shown.
									default: break;
								}
							}


							isLoaded = true;
						}
					}
				}

				/// <summary>
				/// Sets the help key corresponding the current parameter
				/// </summary>
				/// <param name="parameterName">Name of the parameter</param>
				/// <param name="parameterDescription">Parameter description</param>
				private void SetHelpKey( string parameterName, string parameterDescription ) {
					// Regular expressionto catch the keyName of the parameter (ex: PI for PI_1, PI_2,...)

					// helpKey
					string keyName = null;
					// The pattern is greedy, so only the last "_digits" suffix is stripped: "PI_1"
					// gives key "PI", "A_B_2" gives "A_B". A name without such a suffix does not
					// match, so the whole name is used as the key.
					Match match = s_helpKeyRegex.Match( parameterName );
					if ( match.Groups["KeyName"].Success ) {
						keyName = match.Groups["KeyName"].Value;
					} else {
						keyName = parameterName;
					}
					// Spaces become underscores, so "Set Point_3" yields the help key "Set_Point".
					// A null parameter name would throw in Match before this point.
					m_helpKeyName = keyName.Replace( ' ', '_' );
					m_parameterDescription = parameterDescription;


					// the help button is only enabled if there is a help key
					if ( !string.IsNullOrEmpty( m_helpKeyName ) ) {
						// The button starts disabled in XAML and is only ever switched on here,
						// never back off.
						helpButton.IsEnabled = true;
					}
				}

				/// <summary>
				/// Handles the LostFocus event of the tB control.
				/// </summary>
				/// <param name="sender">The source of the event.</param>
				/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
				private void tB_LostFocus( object sender, RoutedEventArgs e ) {
					// These handlers pass a null parameter to listeners when the DataContext is
					// not a DeviceParameter.
					if ( this.DataContext != null ) {
						TextBox tB = sender as TextBox;
						if ( tB != null ) {
							RaiseLostFocusEvent( new DevParamNewValueEventArgs( this.DataContext as DeviceParameter, tB.Text ) );
						}
					}
				}

				/// <summary>
				/// Handles the KeyUp event of the tB control.
				/// </summary>
				/// <param name="sender">The source of the event.</param>
				/// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
				private void tB_KeyUp( object sender, System.Windows.Input.KeyEventArgs e ) {
					if ( this.DataContext != null ) {
						TextBox tB = sender as TextBox;
						if ( tB != null ) {
							RaiseLostFocusEvent( new DevParamNewValueEventArgs( this.DataContext as DeviceParameter, tB.Text ) );
						}
					}
				}

				/// <summary>
				/// Handles the GotFocus event of the tB control.
				/// </summary>
				/// <param name="sender">The source of the event.</param>
				/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
				private void tB_GotFocus( object sender, RoutedEventArgs e ) {
					if ( this.DataContext != null ) {
						RaiseGotFocusEvent( new DevParametersEventArgs( this.DataContext as DeviceParameter ) );
					}
				}

				#endregion Event handlers

				#region Helpers

				/// <summary>
				/// Creates the symbols combo.
				/// </summary>
				/// <param name="devParam">Reference to the parameter</param>
				/// <returns>Instance of a new created ComboBox</returns>
				private ComboBox CreateSymbolsCombo( DeviceParameter devParam ) {
					var cb = new ComboBox();

					// The symbol source is taken from Tag; when Tag is not a SymbolMapping an
					// empty, unbound ComboBox is returned and still added to the row.
					if( this.Tag != null ) {
						SymbolMapping symbolMapping = this.Tag as SymbolMapping;

						if(symbolMapping != null) {
							cb.MaxHeight = 25;
							cb.TabIndex = 1;

							// assigning values
							string type = devParam.Parameter.ParamType.Hint.Replace( "Symbols=", "" );
							cb.ItemsSource = symbolMapping.GetSymbols( type );

							// Items panel
							FrameworkElementFactory fefSimple = new FrameworkElementFactory( typeof( WrapPanel ) );
							fefSimple.SetValue( WrapPanel.IsItemsHostProperty, true );
							fefSimple.SetValue( WrapPanel.ItemWidthProperty, 24.0 );
							fefSimple.SetValue( WrapPanel.ItemHeightProperty, 24.0 );

							ItemsPanelTemplate ipt = new ItemsPanelTemplate( fefSimple );

							cb.ItemsPanel = ipt;

							//Define the item template showing the symbol image
							DataTemplate dtPanel = new DataTemplate();
							FrameworkElementFactory fImage = new FrameworkElementFactory( typeof( Image ) );
							Binding myBinding = new Binding( "SymbolPath" );
							fImage.SetBinding( Image.SourceProperty, myBinding );
							dtPanel.VisualTree = fImage;
							cb.ItemTemplate = dtPanel;

							Binding symbolBinding = new Binding("Value");
							symbolBinding.Source = devParam;

							StringToParameterSymbolConverter symbolConverter = new StringToParameterSymbolConverter();
							symbolBinding.Converter = symbolConverter;

							// The ComboBox itself is the converter parameter, so the converter can
							// look up the matching symbol in the combo's items.
							symbolBinding.ConverterParameter = cb;
							cb.SetBinding( ComboBox.SelectedItemProperty, symbolBinding );
						}
					}
					return cb;
				}

				/// <summary>
				/// Creates the signed and unsigned spin control.
				/// </summary>
				/// <param name="devParam">Reference to the parameter</param>
				/// <returns>Instance of a new created NumericUpDown</returns>
				private CTEdit.Controls.CommonControls.NumericUpDown CreateSignedUnsignedSpinControl( DeviceParameter devParam ) {
					var spinControl = new CTEdit.Controls.CommonControls.NumericUpDown();

					// assign minimum and maximum values
					if ( devParam.Parameter.ParamType.MinimumValue != null )
						spinControl.Minimum = devParam.Parameter.ParamType.MinimumValue.ToString();
					if ( devParam.Parameter.ParamType.MaximumValue != null )
						spinControl.Maximum = devParam.Parameter.ParamType.MaximumValue.ToString();

					// assign the number of decimal places
					string hint = devParam.Parameter.ParamType.Hint;
					// With the hint "DecimalPlaces=2", two decimals are shown. A non-numeric rest
					// parses to 0, which sets zero decimal places.
					if ( !string.IsNullOrEmpty( hint ) && hint.StartsWith( "DecimalPlaces=" ) ) {
						var decPlaceValue = hint.Replace( "DecimalPlaces=", "" );
						int result;
						int.TryParse( decPlaceValue, out result );
						spinControl.DecimalPlaces = result;
					}

					Binding binding = new Binding("Value");
					binding.Source = devParam;
					binding.Mode = BindingMode.TwoWay;

					spinControl.SetBinding( CTEdit.Controls.CommonControls.NumericUpDown.ValueProperty, binding );
					spinControl.TabIndex = 1;
					return spinControl;
				}

				/// <summary>
				/// Disable control if this parameter is to disable
				/// </summary>
				/// <param name="elem">Control that has to be disabled</param>
				/// <param name="devParam">Reference to the parameter</param>
				private void DisableReadOnlyParameters( FrameworkElement elem, DeviceParameter devParam ) {
					// Parameters are locked by target: the control is disabled when the
					// parameter's target appears in ReadOnlyTarget. An empty target is never
					// locked.
					if ( ReadOnlyTarget != null && ReadOnlyTarget.Count() > 0 && !string.IsNullOrEmpty( devParam.Target ) && ReadOnlyTarget.Contains( devParam.Target ) ) {
						elem.IsEnabled = false;
					}
				}

				#endregion Helpers

				#region HelpButton

				/// <summary>
				/// Opens the associated help window
				/// </summary>
				/// <param name="sender">Sender of the event</param>
				/// <param name="e">Parameters belonging to the event</param>
				private void helpButton_Click( object sender, RoutedEventArgs e ) {
					// One help window is shared by all editors; the first click creates it and
					// later clicks reuse it with this parameter's description and key.
					if ( s_helpWindow == null ) {
						s_helpWindow = new HelpWindow();
						s_helpWindow.Closed += s_helpWindow_Closed;
					}

					s_helpWindow.ParameterName = m_parameterDescription;
					s_helpWindow.Show( ActiveData, m_helpKeyName );
				}

				/// <summary>
				/// Called when the help window closes
				/// </summary>
				/// <param name="sender">Sender of the event</param>
				/// <param name="e">Parameters belonging to the event</param>
				private void s_helpWindow_Closed( object sender, EventArgs e ) {
					// The Closed handler clears the shared reference, so the next click creates a
					// fresh window rather than showing a closed one.
					if ( s_helpWindow != null ) {
						s_helpWindow.Closed -= s_helpWindow_Closed;
						s_helpWindow = null;
					}
				} 
				#endregion HelpButton

				#region ParameterExitOnTab

				/// <summary>
				/// If the event handler is called while tab is pressed, the helpButton loses the focus.
				/// The ParameterExitOnTab event is raised so that the next control can receive the focus.
				/// </summary>
				/// <param name="sender">Sender of the event</param>
				/// <param name="e">Parameters belonging to the event</param>
				private void helpButton_LostKeyboardFocus( object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e ) {
					// Only a focus loss caused by Tab counts as leaving the parameter; losing
					// focus by mouse click raises nothing.
					if ( e.KeyboardDevice.IsKeyDown( Key.Tab ) ) {
						RaiseParameterExitOnTabEvent();
					}
				}

				/// <summary>
				/// Raises the PrameterExitOnTab event
				/// </summary>
				private void RaiseParameterExitOnTabEvent() {
					if ( this.DataContext != null ) {
						if ( ParameterExitOnTab != null ) {
							// A DataContext that is not a DeviceParameter is passed on as null.
							ParameterExitOnTab( this, new DevParametersEventArgs( this.DataContext as DeviceParameter ) );
						}
					}
				}

				/// <summary>
				/// Event is raised whenn the user exits on tab
				/// </summary>
				public event EventHandler<DevParametersEventArgs> ParameterExitOnTab;

				#endregion ParameterExitOnTab
                }
}
