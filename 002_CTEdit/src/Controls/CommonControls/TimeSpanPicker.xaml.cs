using System.Windows;
using System.Windows.Controls;

namespace CTEdit.Controls.CommonControls
{
    /// <summary>
    /// Interaction logic for TimeSpanPicker.xaml
    /// </summary>
    public partial class TimeSpanPicker : UserControl
    {
        public TimeSpanPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the header. 
        /// </summary>
        public void SetHeader(string header)
        {
            lHeader.Content = header;
            lHeader.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Gets the timespan without using any validators. .Net will automatically convert invalid timespans to valid.
        /// </summary>
        public System.TimeSpan GetTimeSpan()
        {
            // int.Parse throws on empty, non-numeric or overflowing field text. Fields are not
            // range-checked, so 90 minutes simply adds up to 1 h 30 min. The order of addition
            // does not change the sum.
            System.TimeSpan temp = System.TimeSpan.FromSeconds(int.Parse(numSecs.Text));
            temp = temp.Add(System.TimeSpan.FromMinutes(int.Parse(numMins.Text)));
            temp = temp.Add(System.TimeSpan.FromDays(int.Parse(numDays.Text)));
            temp = temp.Add(System.TimeSpan.FromHours(int.Parse(numHours.Text)));
            return temp;
        }

        /// <summary>
        /// Sets the timepsan.
        /// </summary>
        public void SetTimeSpan (System.TimeSpan temp)
        {
            // Only days, hours, minutes and seconds are written, so milliseconds are lost on a
            // round trip. A negative span puts negative values in each field.
            numDays.Text = temp.Days.ToString();
            numHours.Text = temp.Hours.ToString();
            numMins.Text = temp.Minutes.ToString();
            numSecs.Text = temp.Seconds.ToString();
        }
   
    }
}
