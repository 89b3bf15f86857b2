using System.Windows;

namespace CTEdit.Controls
{
    /// <summary>
    /// Shows the notices of the open source packages; the caller loads the text into RichTextBox1.
    /// </summary>
    public partial class ReadmeOSSDialog : Window
    {
        public ReadmeOSSDialog()
        {
            InitializeComponent();
        }
    }
}
