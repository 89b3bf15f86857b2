/*
 * Shows a status icon with a hover tooltip for one item. SetStatusControl maps an ItemStatus to a
 * warning or error image with tooltip text, or clears both for Ok. The two icons are static, so
 * every instance shares images loaded once from the application's pack resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;

namespace CTEdit.Controls
{
    /// <summary>
    /// Interaktionslogik für StateItemControl.xaml
    /// </summary>
    public partial class StateItemControl : UserControl
    {
        public StateItemControl()
        {
            InitializeComponent();

            // Starts hidden, so no tooltip host shows until a Warning or Error status arrives.
            imgToolTip.Visibility = Visibility.Collapsed;
        }

        private ToolTip mToolTip = new ToolTip();
        static BitmapImage s_iconWarning = new BitmapImage(new Uri("pack://application:,,,/CTEdit2;component/Resources/Images/icon_warning.gif"));
        static BitmapImage s_iconError = new BitmapImage(new Uri("pack://application:,,,/CTEdit2;component/Resources/Images/icon_error.gif"));

        private void setToolTip(string txt)
        {
            BulletDecorator myBullet = new BulletDecorator();
            TextBlock tb2 = new TextBlock(); 
            tb2.Text = txt;
            myBullet.Child = tb2;

            // Each call replaces the previous content with a new bullet and text block, so only
            // the latest text is shown.
            imgToolTip.Content = myBullet;
        }
        public void SetStatusControl(ItemStatus status, string toolTipText)
        {
            switch (status)
            {
                // Any other status value leaves the image, text and visibility as they were.
                default:
                    break;
                case ItemStatus.Ok:
                    imgToolTip.Visibility = Visibility.Collapsed;
                    this.stateItemImage.Source = null;
                    break;
                case ItemStatus.Warning:
                    imgToolTip.Visibility = Visibility.Visible;
                    this.setToolTip(toolTipText); 
                    this.stateItemImage.Source = s_iconWarning;
                    break;
                case ItemStatus.Error:
                    imgToolTip.Visibility = Visibility.Visible;
                    this.setToolTip(toolTipText); 
                    this.stateItemImage.Source = s_iconError;
                    break;
            }
        }
    }
}
