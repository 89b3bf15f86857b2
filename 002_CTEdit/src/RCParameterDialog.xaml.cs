using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using CTEdit.GUI.Helper;
using CTEdit.Core;
using System.Diagnostics;
using System.Windows.Interop;
using System.Media;
using System.Runtime.InteropServices;
using CTEdit.Properties;
using System.Windows.Markup;
using System.ComponentModel;

namespace CTEdit
{
    /// <summary>
    /// This is the dialog for setting the parameters for the ETS connection and saving the value to the ETS.
    /// </summary>
    public partial class RCParameterDialog : Window, IDisposable
    {
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Specifies the path where data is stored in the registry
        /// </summary>
        private string RegistryPath { get { return @"SOFTWARE\fenvarex\RoomController ETS plugin"; } }

        /// <summary>
        /// The connection parameter to ETS.
        /// </summary>
        private Ets3DeviceAdapter ets3Adapter = null;

        /// <summary>
        /// Initialize a new instance of <code>RCParameterDialog</code>
        /// </summary>
        public RCParameterDialog(Ets3DeviceAdapter ets3Adapter)
        {
            this.InitializeComponent();

            DataCollection dataCollection = new DataCollection() { Device = ets3Adapter };

            this.DataContext = dataCollection;
            WindowInteropHelper helper = new WindowInteropHelper(this);
            // Makes the dialog owned by the host process's main window through its native handle,
            // as it may have no WPF owner.
            helper.Owner = Process.GetCurrentProcess().MainWindowHandle;

            // The editor and this dialog share the adapter held by the data context, so edits and
            // the later write go to one device.
            rcEditor.ModifyDevice = this.ets3Adapter = dataCollection.Device;
            this.Title = this.ets3Adapter.Title;
        }

        /// <summary>
        /// Show a message box if <c>RoomControllerEditor.ProjectModified</c> is true.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // A cancel already requested by base.OnClosing or another handler is kept, and the
            // discard question is then skipped.
            if (!e.Cancel && this.rcEditor != null && this.rcEditor.ProjectModified)
            {
                // Answering No sets Cancel and keeps the window open; answering Yes lets it close
                // and the unsaved editor changes are dropped.
                e.Cancel = System.Windows.MessageBox.Show(Properties.Resources.Question_DiscardChangesAndExit, Properties.Resources.Title_Exit, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No;
            }
            // The position is stored on every closing attempt, including ones cancelled by the
            // question above or by base.OnClosing.
            WindowPosition.Store(this, this.RegistryPath);
        }

        /// <summary>
        /// The click event for the OK button. This function save the paraemter to ETS and
        /// close the dialog.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            bool isChannelNameInvalid = false;
            bool hasErrors;
            string errMessage;
            foreach(Channel channel in rcEditor.ActiveData.Project.Channels)
            {
                hasErrors = false;
                // Only the hasErrors result is used here; the message text is ignored and one
                // shared error is shown instead.
                channel.IsChannelNameValid(out hasErrors, out errMessage);
                if(hasErrors)
                {
                    isChannelNameInvalid = true;
                    // The first invalid channel is enough to block saving, so the rest are not
                    // checked.
                    break;
                }
            }
            if (isChannelNameInvalid)
            {
                MessageBox.Show(Properties.Resources.ResourceManager.GetString("Channel_Name_Error", Properties.Resources.Culture), "", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The encoder configuration is refreshed against the library before the data is handed
            // to the adapter, so the write sees current values.
            this.rcEditor.ActiveData.Project.ConfigEncoderRefresh(this.rcEditor.ActiveData.Library);

            ets3Adapter.ActiveData = rcEditor.ActiveData;
            ets3Adapter.WriteParametersComobjectAndBlobToEts("Contouch", rcEditor.ModifyDevice);
            this.DialogResult = true;
            this.Close();
        }
        
        /// <summary>
        /// Set a false result for this dialog. 
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public void Dispose()
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Set the window position and size after all controls are loaded.
        /// </summary>
        private void rcEditor_OnControlLoaded()
        {
            // The state is reset to Normal first so that the stored position and size take effect.
            WindowState = WindowState.Normal;

            WindowPosition.Read(this, RegistryPath);
        }
    }
}
