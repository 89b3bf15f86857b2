using System.Windows.Controls;

namespace CTEdit.Layer_GUI
{
    /// <summary>
    /// The project's layers in three sections: main (top) layers, other layers and hidden layers.
    /// Layers can be dragged between the main and the other section.
    /// </summary>
    public partial class LayerStructure : UserControl
    {
        public LayerStructure()
        {
            InitializeComponent();
        }
    }
}
