using System.Windows;
using System.Windows.Controls;
using CTEdit.Core;

namespace CTEdit.Layer_GUI
{
    /// <summary>
    /// Asks for the template and the name of a new layer. OK closes with DialogResult true only
    /// when a template is chosen and a name is given.
    /// </summary>
    public partial class LayerSelectionWindow : Window
    {
        public LayerSelectionWindow(DataCollection activeData)
        {
            InitializeComponent();
            if (activeData != null && activeData.Library != null)
            {
                cboLayers.ItemsSource = activeData.Library.GetVisibleTemplates();
            }
        }

        /// <summary>
        /// The template's name is offered as the name while none has been typed.
        /// </summary>
        private void cboLayers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Layer template = cboLayers.SelectedItem as Layer;
            if (template != null && string.IsNullOrEmpty(txtLayer.Text))
            {
                txtLayer.Text = template.Name;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (cboLayers.SelectedItem is Layer && !string.IsNullOrEmpty(txtLayer.Text))
            {
                DialogResult = true;
            }
        }
    }
}
