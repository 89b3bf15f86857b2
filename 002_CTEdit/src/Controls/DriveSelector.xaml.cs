/*
 * Shows a list of drives with a checkbox each and lets the user pick some of them. The list shows
 * whatever List<DriveInfo> the caller puts in DataContext. On Loaded, each checkbox in the item
 * templates is tagged with the DriveInfo at the same index. The Checked and Unchecked handlers
 * then add that drive to Drives or remove it. OK closes the dialog with true only when at least
 * one drive is selected.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CTEdit.Core;
using System.IO;


namespace CTEdit.Controls
{
    /// <summary>
    /// Interaction logic for DriveSelector.xaml
    /// </summary>
    public partial class DriveSelector : Window
    {

        public DriveSelector()
        {
            InitializeComponent();            
            if (UiUtils.IsInDesignMode())
                return;
            Drives = new List<DriveInfo>();

            // Binding to this window's own DataContext property means the list refills whenever
            // DataContext changes; SetCheckBoxesList reads the same value back as a
            // List<DriveInfo>.
            System.Windows.Data.Binding b = new System.Windows.Data.Binding("DataContext");
            b.Source = this;
            DriveList.SetBinding(ListBox.ItemsSourceProperty, b);
        }



        List<CheckBox> CheckBoxes = new List<CheckBox>();

        public List<DriveInfo> Drives { get; set; }

        /// <summary>
        /// Relies on index i of DriveList.Items matching index i of the DataContext list, which
        /// holds because the items come from binding to that list.
        /// </summary>
        private void SetCheckBoxesList()
        {
            List<DriveInfo> dataContextList = this.DataContext as List<DriveInfo>;
            if (dataContextList == null)
                return;

            for (int i = 0; i < DriveList.Items.Count; i++)
            {
                ListBoxItem myListBoxItem = (ListBoxItem)(DriveList.ItemContainerGenerator.ContainerFromIndex(i));                
                ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(myListBoxItem);                
                DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;                
                CheckBox checkB = (CheckBox)myDataTemplate.FindName("CheckB", myContentPresenter);
                checkB.Tag = dataContextList[i];
                if (checkB != null)
                    CheckBoxes.Add(checkB);
            }
        }

        /// <summary>
        /// Searches depth-first: each child is tested, and if it is not of the wanted type its own
        /// subtree is searched before the next sibling; null means no match.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
      where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs at Loaded because the item containers and their template parts only exist once the
        /// list has been laid out.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode())
                return;
            SetCheckBoxesList();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // With no drive checked the dialog closes with false, the same as Cancel, so callers
            // only get true with a non-empty Drives.
            if (Drives != null && Drives.Count > 0)
            {
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = false;
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// The Tag is set in SetCheckBoxesList, so a checkbox without a DriveInfo tag changes
        /// nothing.
        /// </summary>
        private void CheckB_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                DriveInfo driveInfo = checkBox.Tag as DriveInfo;
                if (driveInfo != null)
                {
                    Drives.Add(driveInfo);
                }
            }
        }

        private void CheckB_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                DriveInfo driveInfo = checkBox.Tag as DriveInfo;
                if (driveInfo != null)
                {
                    Drives.Remove(driveInfo);
                }
            }
        }
    }
}
