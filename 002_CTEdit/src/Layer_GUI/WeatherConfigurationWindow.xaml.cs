/*
 * Fills a combo with the display modes and one check box per weather information item from the
 * library's weather settings. OK counts the ticked boxes against the chosen mode's MaxInfo, and
 * only if they fit writes the mode and every IsUsed flag back into those settings. Closing any
 * other way writes nothing. Without library data the window stays empty and OK closes with false.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CTEdit.Core;

namespace CTEdit.Layer_GUI
{
    /// <summary>
    /// Chooses the weather display mode and the weather information shown. The changes are taken
    /// over only on OK; a mode allows at most MaxInfo pieces of information.
    /// </summary>
    public partial class WeatherConfigurationWindow : Window
    {
        private readonly WeatherSetup _weather;

        public WeatherConfigurationWindow(DataCollection activeData)
        {
            InitializeComponent();
            // Here _weather stays null, which btnOK_Click checks.
            if (activeData == null || activeData.Library == null)
            {
                return;
            }
            _weather = activeData.Library.WeatherSettings;
            cboDisplayModes.ItemsSource = _weather.DisplayModes;
            cboDisplayModes.SelectedItem = _weather.CurrentDisplayMode;
            foreach (WeatherInfo info in _weather.DisplayInfo)
            {
                CheckBox check = new CheckBox();
                check.Content = info.Name;
                check.IsChecked = info.IsUsed;
                // Tag holds the WeatherInfo, so OK writes each box's state back without matching
                // names.
                check.Tag = info;
                check.Margin = new Thickness(0, 1, 0, 1);
                infoPanel.Children.Add(check);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (_weather == null)
            {
                DialogResult = false;
                return;
            }
            WeatherDisplayMode mode = cboDisplayModes.SelectedItem as WeatherDisplayMode;
            // IsChecked is bool?, so only true counts as ticked.
            int used = infoPanel.Children.OfType<CheckBox>().Count(c => c.IsChecked == true);
            // MaxInfo of 0 or less means no limit; with MaxInfo 3 and four boxes ticked the
            // warning shows, the window stays open and nothing is written.
            if (mode != null && mode.MaxInfo > 0 && used > mode.MaxInfo)
            {
                MessageBox.Show(string.Format("The display mode '{0}' shows at most {1} pieces of information.", mode.Name, mode.MaxInfo), Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // With no mode selected the current mode is kept, but the information flags are still
            // written.
            if (mode != null)
            {
                _weather.CurrentDisplayMode = mode;
            }
            foreach (CheckBox check in infoPanel.Children.OfType<CheckBox>())
            {
                ((WeatherInfo)check.Tag).IsUsed = check.IsChecked == true;
            }
            DialogResult = true;
        }
    }
}
