using System.Windows;
using CTEdit.Core;

namespace CTEdit.Controls
{
    /// <summary>
    /// Lists the errors and warnings found before generating. Continue closes the window with
    /// DialogResult true, Cancel with false.
    /// </summary>
    public partial class ErrorWindow : Window
    {
        public ErrorWindow()
        {
            InitializeComponent();
        }

        public GenerationErrorHandler Errors
        {
            get { return errList.Errors; }
            set { errList.Errors = value; }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
