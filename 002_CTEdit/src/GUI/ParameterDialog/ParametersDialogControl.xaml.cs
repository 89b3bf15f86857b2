/*
 * Pairs a list of parameters with an editor for the selected one. Choosing an item in the top list
 * makes that item the editor's DataContext. Leaving the editor with Tab advances the list
 * selection, so tabbing walks through the parameters in order.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace CTEdit.GUI.ParameterDialog
{
    /// <summary>
    /// Interaction logic for ParametersDialogControl.xaml
    /// </summary>
    public partial class ParametersDialogControl : UserControl
    {
        public ParametersDialogControl()
        {
            InitializeComponent();
        }

        public ParametersEditor ParamEditorControl
        {
            get
            {
                return ParamEditor;
            }
        }

        /// <summary>
        /// Tag is copied to the top list only while a DataContext is present; clearing the
        /// DataContext leaves the earlier Tag in place.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                TopParametersEditor.Tag = this.Tag;
            }
        }

        private void TopParametersEditor_SelectionEvent(object sender, System.EventArgs e)
        {
            ParamEditor.DataContext = TopParametersEditor.SelectedListItem;
        }

        private void ParamEditor_ParameterExitOnTab(object sender, System.EventArgs e)
        {
            TopParametersEditor.SelectNextItem();
        }

        public void ResetDefaults()
        {
            this.ParamEditor.ResetToDefaultValues();
        }
    }
}
