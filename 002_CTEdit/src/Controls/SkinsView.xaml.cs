/*
 * Fills a list with the library's skins and the project's active skin selected; when the user
 * picks another name, it attaches that skin to the project and reports any failure in a message
 * box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CTEdit.Core;

namespace CTEdit.Controls
{
    /// <summary>
    /// Skins tab: lists the skins of the library with the project's active skin selected; choosing
    /// another one attaches it to the project. DataContext is the DataCollection.
    /// </summary>
    public partial class SkinsView : UserControl
    {
        /// <summary>
        /// Set only while Loaded fills the list, so the SelectionChanged raised by those
        /// assignments returns early instead of attaching a skin.
        /// </summary>
        private bool _isRefreshing;

        public SkinsView()
        {
            InitializeComponent();
        }

        private DataCollection ActiveData
        {
            get { return DataContext as DataCollection; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer, or without a DataCollection holding library and project, the list
            // stays empty.
            if (UiUtils.IsInDesignMode() || ActiveData == null || ActiveData.Library == null || ActiveData.Project == null)
            {
                return;
            }
            _isRefreshing = true;
            lstSkins.ItemsSource = ActiveData.Library.SkinNames;
            lstSkins.SelectedItem = ActiveData.Project.ActiveSkinName;
            _isRefreshing = false;
        }

        private void lstSkins_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string skinName = lstSkins.SelectedItem as string;
            // Picking the already active skin does nothing.
            if (_isRefreshing || skinName == null || ActiveData == null || skinName.Equals(ActiveData.Project.ActiveSkinName))
            {
                return;
            }
            try
            {
                Cursor = System.Windows.Input.Cursors.Wait;
                ActiveData.WorkspaceOptions.AttachSkin(ActiveData.Project, ActiveData.Library, skinName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.Skin_Load, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Setting null hands the cursor back to the parent's, after success or failure
                // alike.
                Cursor = null;
            }
        }
    }
}
