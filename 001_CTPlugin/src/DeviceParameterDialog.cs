using CT.Plugin.Properties;
using CTEdit;
using EIBA.Interop.EtecDOM;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using _RemotableHandle = EIBA.Interop.EtecDOM._RemotableHandle;

namespace CT.Plugin
{
    [Guid("3C9C6993-5400-4F81-8200-CBCDF88A4318")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DeviceParameterDialog : IDeviceParameterDialog
    {
        /// <summary>
        /// define your source path
        /// in oder get only log from wrapper use the same  base path as in the "logging.config" file in your csproj
        /// use "line information" only if your are working on the logging wrapper
        /// </summary>
        private const string SolutionPathForLoggingOnly = @"E:\RoomController\RoomController\ETSPlugin\";
        
        private IDevice _editDevice;
        private uint _objectCount;
        private Log.Logger _log;

        /// <summary>
        /// Logging is set up once per process; later dialog instances reuse it and only create
        /// their own logger.
        /// </summary>
        public DeviceParameterDialog()
        {
            // only use this if your are working on the logging wrapper for logging in ETS without the wrapper
            if (!Log.Logger.IsInitialized)
            {
                Log.Logger.InitializeLogging(
                   System.Diagnostics.TraceLevel.Verbose,  // minimum trace level
                   false,  // trace message with sorting order like in VS -> for debugging the wrapper only 
                   false, // add filters for limiting messages to a project -> for debugging the wrapper only
                   true,     // use this if your are working on the logging wrapper
                   true,   // use this if your are working on the logging wrapper
                   "ContouchPlugIn",                 // used in log messages to identify the base path above 
                   SolutionPathForLoggingOnly,
                   new Log.ILogListener[] { new Ets3Log.Ets3LogListener("ContouchPlugIn") }); // for logging in ETS
            }

            _log = new Log.Logger("PlugInWrapper"); 
        }

        #region IDeviceParameterDialog Members
        /// <summary>
        /// Only stores the arguments; the count and device type are checked in ShowModal, so bad
        /// input surfaces there as an error message.
        /// </summary>
        public void SetObjects(uint cObjects, ref object ppUnk)
        {
            _objectCount = cObjects;
            _editDevice = ppUnk as IDevice;
        }

        public void ShowModal(ref _RemotableHandle hWndOwner)
        {
            try
            {
                // The editor works on a single device, so any count other than one is rejected
                // before the DOM is touched.
                if (_objectCount != 1)
                {
                    throw new ArgumentException("cObjects must be exactly 1", "cObjects");
                }
                if (_editDevice == null)
                {
                    throw new ArgumentException("the ppUnk object must implement IDevice ", "ppUnk");
                }

                // -1 marks "not found"; the first manufacturer whose name equals the device's
                // manufacturer name wins.
                int manufacturerId = -1;
                foreach (IManufacturer man in (IManufacturers)((IDomRoot)_editDevice.DomRoot).Manufacturers)
                {
                    if (man.Name == _editDevice.ManufacturerName)
                    {
                        manufacturerId = man.ID;
                        break;
                    }
                }
                if (manufacturerId == -1)
                    throw new Exception("Manufacturer id not found " + _editDevice.ManufacturerName);

                Assembly asm = Assembly.GetExecutingAssembly();
                AssemblyName asmName = asm.GetName();
                string version = asmName.Version.ToString();

                CTEdit.Core.WorkspaceOptions workspaceOptions = new CTEdit.Core.WorkspaceOptions();

                // The extra files live in different places depending on how the assembly was
                // loaded, so the workspace is initialised from one of two folders.
                if (asm.GlobalAssemblyCache)
                {
                    // assembly was loaded from GAC
                    var basePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                    var additionalFilesPath = Path.Combine(basePath, @"EIBA sc\Baggage\" + manufacturerId + @"\Contouch\" + version);
                    _log.LogByLine(System.Diagnostics.TraceLevel.Verbose, @"RCEdit.Plugin\RC.Plugin\UiPluginAdapter.cs", 94, "Assembly loaded from GAC - additional fliles path {0}", additionalFilesPath);
                    workspaceOptions.InitFromPlugIn(additionalFilesPath);
                }
                else
                {
                    // assembly was not loaded from GAC - probably a local debug version
                    string path = Path.GetDirectoryName(asm.Location); // local folder where the dll is located
                    _log.LogByLine(System.Diagnostics.TraceLevel.Verbose, @"RCEdit.Plugin\RC.Plugin\UiPluginAdapter.cs", 101, "Assembly loaded from GAC - additional fliles path {0}", path);
                    // Outside the GAC the files are copied next to the dll first, so the same
                    // folder can then serve as the workspace source.
                    Ets.Plugin.Helper.Utils.CopyFilesForDevelopment(path); // only for development - EIBA helper 
                    workspaceOptions.InitFromPlugIn(path);
                }

                _log.LogByLine(System.Diagnostics.TraceLevel.Verbose, @"RCEdit.Plugin\RC.Plugin\UiPluginAdapter.cs", 107, "editing device {0}", _editDevice.Name ?? "Name is null");

                CTEdit.Core.DataCollection dataRoot = new CTEdit.Core.DataCollection();
                // The project is built with the same options object that is set on the root, so
                // both share one configuration.
                dataRoot.Project = new CTEdit.Core.Project(null, workspaceOptions);
                dataRoot.WorkspaceOptions = workspaceOptions;

                DeviceParameterEditor editor = new DeviceParameterEditor(dataRoot);
                editor.ShowModal(ref hWndOwner, _editDevice);
                editor = null;
                
            }
            catch (Exception ex)
            {
                // Every failure, including the argument checks above, ends here as a message box
                // instead of propagating back to the COM host.
                System.Windows.Forms.MessageBox.Show(null, CT.Plugin.Properties.Resources.InternalErrorText + Environment.NewLine + ex, CT.Plugin.Properties.Resources.InternalErrorCaption);
            }
            finally
            {
                // Flushing in finally writes out the log whether the editor closed normally or
                // failed.
                Log.Logger.Flush();
            }
        }
        #endregion
    }
}
