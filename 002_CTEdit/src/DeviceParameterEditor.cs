using System;
using System.Windows.Interop;
using CTEdit.Core;
using CTEdit.GUI.Helper;
using EIBA.Interop.EtecDOM;

namespace CTEdit
{
    /// <summary>
    /// Link from the plug-in to the editor: opens the parameter dialog for one device of the
    /// installation tool, working on the data collection the plug-in prepared.
    /// </summary>
    public class DeviceParameterEditor
    {
        private DataCollection mDataRoot;

        public DeviceParameterEditor(DataCollection dataRoot)
        {
            mDataRoot = dataRoot;
        }

        /// <summary>
        /// Shows the editor modally, owned by the tool's window. On OK the dialog writes the
        /// parameters, communication objects, group addresses and the project back to the device.
        /// </summary>
        public void ShowModal(ref _RemotableHandle hWndOwner, IDevice device)
        {
            using (Ets3DeviceAdapter adapter = new Ets3DeviceAdapter(device, mDataRoot))
            using (RCParameterDialog dialog = new RCParameterDialog(adapter))
            {
                IntPtr owner = new IntPtr(hWndOwner.u.hInproc);
                if (owner != IntPtr.Zero)
                    new WindowInteropHelper(dialog).Owner = owner;
                dialog.ShowDialog();
            }
        }
    }
}
