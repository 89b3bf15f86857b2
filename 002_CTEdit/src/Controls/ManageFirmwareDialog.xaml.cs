/*
 * Lets the user copy the library's default firmware onto removable drives. The constructor checks
 * once for a non-empty firmware and enables the copy button only if one exists. The click handler
 * offers the ready removable drives, unpacks the firmware to the root of each chosen drive, and
 * reports either the drives written or the first error.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using CTEdit.Core;

namespace CTEdit.Controls
{
    /// <summary>
    /// Shows whether the library holds a default firmware and copies it onto SD cards chosen in
    /// the drive selector.
    /// </summary>
    public partial class ManageFirmwareDialog : Window
    {
        private readonly DataCollection _activeData;

        public ManageFirmwareDialog(DataCollection activeData)
        {
            InitializeComponent();
            _activeData = activeData;

            bool hasFirmware = HasFirmware;
            txtStatus.Text = hasFirmware ? "Default firmware available." : Properties.Resources.Message_Generate_EmptyDefaultFirmware;
            btnCopy.IsEnabled = hasFirmware;
        }

        private bool HasFirmware
        {
            get
            {
                return _activeData != null && _activeData.Library != null && _activeData.Library.DefaultFirmware != null && !_activeData.Library.DefaultFirmware.IsEmpty;
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            DriveSelector selector = new DriveSelector();
            selector.Owner = this;
            // Only removable drives that are ready are offered for selection.
            selector.DataContext = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady).ToList();
            if (selector.ShowDialog() != true)
            {
                return;
            }

            try
            {
                string written = string.Empty;
                foreach (DriveInfo drive in selector.Drives)
                {
                    _activeData.Library.DefaultFirmware.UnpackToDir(drive.RootDirectory.FullName);
                    // For drives E:\ and F:\, the success text is followed by one line per drive
                    // name.
                    written = written + Environment.NewLine + drive.Name;
                }
                MessageBox.Show(Properties.Resources.Message_Generate_Copy_OK + written, Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // A failure stops the loop, so drives written before it keep the firmware but are
                // not listed.
                MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
