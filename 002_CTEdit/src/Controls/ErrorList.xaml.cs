/*
 * Shows the errors of a GenerationErrorHandler in a grid. Setting Errors stores the handler and
 * makes it the grid's DataSource, so a new handler shows only after it is assigned.
 */
using System.Windows.Controls;
using CTEdit.Core;

namespace CTEdit.Controls
{
    /// <summary>
    /// Interaction logic for ErrorList.xaml
    /// </summary>
    public partial class ErrorList : UserControl
    {
        public ErrorList()
        {
            InitializeComponent();
        }

        GenerationErrorHandler _Errors;
        public GenerationErrorHandler Errors
        {
            get
            {
                return _Errors;
            }
            set
            {
                _Errors = value;
                this.grid.DataSource = _Errors;
            }
        }
    }
}
