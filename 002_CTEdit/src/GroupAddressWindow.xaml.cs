/*
 * A dialog that edits whether a device creates a group address, and which one. The address has
 * three parts: main (0–15), middle (0–7) and detail (0–255). Each part is clamped to its range as
 * it is typed, and an emptied field is set back to 0 when it loses focus. On OK the three values
 * are built into a linked main/middle/detail chain and stored on the device, or null is stored if
 * the box is unchecked.
 */
using Ets.Plugin.Helper.Interface;
using Log;
using System.Windows;
using System.Windows.Controls;
using Ets.Plugin.Helper.ETS;

namespace CTEdit
{
    /// <summary>
    /// Interaction logic for GroupAddressWindow.xaml
    /// </summary>
    public partial class GroupAddressWindow : Window
    {
        public GroupAddressWindow( IModifyDevice device )
        {
            InitializeComponent();

            // The same device object is read here and written back in btnOK_Click.
            mDevice = device;

            // With no existing address the box starts unchecked and the fields keep their XAML
            // defaults.
            checkGenerateGroupAddresses.IsChecked = mDevice.CreateGroupAddresses != null;

            if( checkGenerateGroupAddresses.IsChecked.Value )
            {
                textMain.Text = mDevice.CreateGroupAddresses.MiddleGroup.MainGroup.Address.ToString();
                textMiddle.Text = mDevice.CreateGroupAddresses.MiddleGroup.Address.ToString();
                textDetail.Text = mDevice.CreateGroupAddresses.Address.ToString();
            }
        }

        /// <summary>
        /// Blank text is allowed while typing; it is only replaced with "0" on leaving the field.
        /// </summary>
        private void OnTextMainLostFocus( object sender, RoutedEventArgs e )
        {
            if( string.IsNullOrEmpty( textMain.Text ) )
                textMain.Text = ( (short)0 ).ToString();
        }

        private void OnTextMiddleLostFocus( object sender, RoutedEventArgs e )
        {
            if( string.IsNullOrEmpty( textMiddle.Text ) )
                textMiddle.Text = ( (short)0 ).ToString();
        }

        private void OnTextDetailLostFocus( object sender, RoutedEventArgs e )
        {
            if( string.IsNullOrEmpty( textDetail.Text ) )
                textDetail.Text = ( (short)0 ).ToString();
        }

        /// <summary>
        /// Each field's TextChanged handler passes its own range to CheckCorrectAddress.
        /// </summary>
        private void OnTextMainChanged( object sender, TextChangedEventArgs e )
        {
            CheckCorrectAddress( textMain, 0, 15 );
        }

        private void OnTextMiddleChanged( object sender, TextChangedEventArgs e )
        {
            CheckCorrectAddress( textMiddle, 0, 7 );
        }

        private void OnTextDetailChanged( object sender, TextChangedEventArgs e )
        {
            CheckCorrectAddress( textDetail, 0, 255 );
        }

        private void CheckCorrectAddress( TextBox box, short minValue, short maxValue )
        {
            // If parsing fails, a non-empty field is reset to minValue; an empty field is
            // filled with 0 on LostFocus instead.
            short address = minValue;

            try
            {
                address = short.Parse( box.Text );
            }
            catch( System.Exception ex )
            {
                _log.LogByLine( System.Diagnostics.TraceLevel.Error, "RCEdit\\RCEdit\\GroupAddressWindow.xaml.cs", 86u, ex, "exception caught", new object[0] );
                if( !string.IsNullOrEmpty( box.Text ) )
                    box.Text = minValue.ToString();
                return;
            }

            // Example: typing "20" in the main field clamps to 15 and rewrites Text. That raises
            // TextChanged again, and the second pass finds 15 in range.
            if( address < minValue )
            {
                address = minValue;
            }
            else if( address > maxValue )
            {
                address = maxValue;
            }
            else
            {
                // In-range values return without writing Text, which stops the handler from
                // re-triggering itself.
                return;
            }

            box.Text = address.ToString();
        }

        private void btnOK_Click( object sender, RoutedEventArgs e )
        {
            GroupAddress address = null;

            // When unchecked, address stays null, so OK clears any address on the device.
            if( checkGenerateGroupAddresses.IsChecked.Value )
            {
                // The parts are built in order because each middle group refers to its main group,
                // and the group address refers to its middle group.
                MainGroup mainGroup = new MainGroup( "", null, short.Parse( textMain.Text ) );
                MiddleGroup midGroup = new MiddleGroup( "", null, mainGroup, short.Parse( textMiddle.Text ) );
                address = new GroupAddress( "", null, midGroup, short.Parse( textDetail.Text ) );
            }

            mDevice.CreateGroupAddresses = address;

            Close();
        }


        private static Log.Logger _log = new Logger( "GroupAddressWindow" );

        private IModifyDevice mDevice = null;
    }
}
