using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace CTEdit.Controls.CommonControls
{
    /// <summary>
    /// Text box for whole numbers: typed input other than digits and the minus sign is ignored.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (e.Text.Any(c => !char.IsDigit(c) && c != '-'))
            {
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }
    }
}
