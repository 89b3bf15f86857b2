/*
 * Hosts the room-controller editor as a WPF user control. On Loaded it gets a DataCollection,
 * either from the host device or from a new standalone workspace. It then loads the library and
 * the project, wires workspace, language, scheduler and parameter events, and finally raises
 * OnControlLoaded. Button and menu handlers open, save, dump and generate the project through
 * ProjectLoad, ProjectSave and BinaryGenerator, all working on the shared ActiveData. The static
 * fields (the device, the scheduler flags and the assembly-resolution state) are shared by every
 * instance of the control. UserControl_Unloaded saves options and layout and removes the handlers
 * that Loaded attached, so the two must stay paired.
 */
namespace CTEdit
{
    using System;
    using System.Collections;
    using Ets.Plugin.Helper.RcEditUnitTests;
    using CTEdit.Controls;
    using CTEdit.Core;
    using CTEdit.GUI.ParameterDialog;
    using CTEdit.Persistence;
    using CTEdit.Controls.Scheduler;
    using CTEdit.Controls.Scheduler.Editors;
    using Ets.Plugin.Helper.Interface;
    using Ets.Plugin.Helper.Project.eib;
    using Ets.Plugin.Helper.Project.eib.DeviceParameter;
    using Log;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Reflection;
    using System.IO;
    using System.Windows.Media.Imaging;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using Cursors = System.Windows.Input.Cursors;

    /// <summary>
    /// Interaction logic for RoomControllerEditor.xaml
    /// </summary>
    /// <date>21.10.2013 11:53:20</date>
    public partial class RoomControllerEditor : CTEdit.Controls.RCUserControl
    {
        /// <summary>
        /// Static logger shared by all instances; each LogByLine call passes its own source path
        /// and number as plain arguments.
        /// </summary>
        private static Logger _log = new Logger("RoomControllerEditor");
        /// <summary>
        /// Static, so one device interface is shared by every editor instance; the ModifyDevice
        /// property reads and writes this same field, and open, save and load pass it on directly.
        /// </summary>
        private static IModifyDevice modifyDevice = null;
        /// <summary>
        /// Set once by ctrlScheduler_Loaded after default colors and heating-mode display are
        /// prepared; being static, it stays true for later loads in the same process.
        /// </summary>
        private static bool isSchedulerDataInitialized = false;
        /// <summary>
        /// Written only by ComputeMemoryStatus: true when pre-generation errors exist or the memory
        /// calculation throws, false after a successful calculation.
        /// </summary>
        private static bool isMemoryError = false;
        /// <summary>
        /// Reset to false in every UserControl_Loaded so that the next ctrlScheduler_Loaded runs
        /// InitSchedulerSetup again for the freshly loaded data.
        /// </summary>
        private static bool isSchedulerControlsInitialized = false;
        /// <summary>
        /// Guards the call to ParametersMapping so the icon and read-only mappings are added only
        /// on the first Loaded of this instance, not again on each reload.
        /// </summary>
        private bool _IsLoadedFlag;
        /// <summary>
        /// Heating device parameter value captured when the parameters tab is selected;
        /// tabParameters_Unselected compares it with the current value to decide whether heating
        /// modes must be resynchronized.
        /// </summary>
        private string keepParamHeatingModes;

        #region Constructor

        /// <summary>
        /// Only builds the XAML tree; all data setup waits for the Loaded event, because
        /// DataContext is not yet available here.
        /// </summary>
        public RoomControllerEditor()
        {
            InitializeComponent();
        }
        #endregion Constructor

        #region Destructor

        /// <summary>
        /// Attached in UserControl_Loaded. It first clears the three DataContexts of the parameter
        /// dialog so their bindings let go of the device, and only then leaves early in design
        /// mode.
        /// </summary>
        private void RoomControllerEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            ParamDialog.DataContext = null;
            ParamDialog.TopParametersEditor.DataContext = null;
            ParamDialog.ParamEditorControl.DataContext = null;

            if (UiUtils.IsInDesignMode())
            {
                return;
            }

            // Outside design mode, the project's communication-object list is emptied when the
            // control unloads, if that list exists.
            if (ActiveData.Project.EtsDeviceCommunicationObjects != null)
            {
                ActiveData.Project.EtsDeviceCommunicationObjects.Clear();
            }
        }

        #endregion Destructor

        #region Properties

        /// <summary>
        /// Signature of OnControlLoaded, raised at the end of a successful UserControl_Loaded.
        /// </summary>
        public delegate void ControlLoaded();

        /// <summary>
        /// Library root taken from workspace options; LoadLibrary hands it to LibraryLoad.Load when
        /// no loaded library exists yet.
        /// </summary>
        public string LibraryPath
        {
            get
            {
                return ActiveData.WorkspaceOptions.BasePath;
            }
        }

        /// <summary>
        /// Instance access to the static modifyDevice field, so a value set through one editor is
        /// seen by all of them.
        /// </summary>
        public IModifyDevice ModifyDevice
        {
            get
            {
                return modifyDevice;
            }

            set
            {
                modifyDevice = value;
            }
        }

        /// <summary>
        /// Reflects Modifiers.Modified; UserControl_Loaded calls ResetModifiedAll at its end, so
        /// this reads false straight after loading.
        /// </summary>
        public bool ProjectModified
        {
            get
            {
                return ActiveData.Project.Modifiers.Modified;
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Mapped parameter type with a icon
        /// </summary>
        /// <param name="paramEditorCtrl">The parameter control</param>
        /// <param name="activeData">Context of application, static place for data</param>
        public static void ParametersMapping(ParametersEditor paramEditorCtrl, DataCollection activeData)
        {
            // Without an active skin no mapping is added at all, and the editor shows no target
            // icons.
            Skin activeSkin = activeData.Project.ActiveSkin;
            if (activeSkin != null)
            {
                activeSkin.AlarmSymbolMapping(paramEditorCtrl.SymbolMapping);
                AssemblyName assemblyName = Assembly.GetAssembly(activeSkin.GetType()).GetName();
                string resAssemblyName = string.Format("{0};v{1};{2}", assemblyName.Name,
                    assemblyName.Version.ToString(), BitConverter.ToString(assemblyName.GetPublicKeyToken()).Replace("-", string.Empty));
                string imgUriPathBase = string.Format("/{0};component/Resources/Images/", resAssemblyName);

                // Maps each parameter target string to its icon under that prefix; the combined
                // "ets/sdcard" target has an icon of its own.
                paramEditorCtrl.TypeMapping.Add("ets/sdcard", imgUriPathBase + "param_ets_sd.png");
                paramEditorCtrl.TypeMapping.Add("sdcard", imgUriPathBase + "param_sd.png");
                paramEditorCtrl.TypeMapping.Add("ets", imgUriPathBase + "param_ets.png");

                // Only when neither plugin mode nor development mode is on are the "ets" and
                // "ets/sdcard" targets made read-only, so a standalone user cannot edit values
                // meant for the device configuration.
                bool isPluginOrDevelopmentMode = activeData.WorkspaceOptions.IsPlugin || activeData.WorkspaceOptions.ETSDevelopmentMode;
                if (!isPluginOrDevelopmentMode)
                {
                    paramEditorCtrl.ReadOnlyTarget.Add("ets");
                    paramEditorCtrl.ReadOnlyTarget.Add("ets/sdcard");
                }
            }
        }
        #endregion Methods

        #region Events

        /// <param name="sender">Current control</param>
        /// <param name="e">event parameter</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A direct cast, so a DataContext of another type throws here, while a null one takes
            // the standalone branch. When the host supplies a DataCollection with a Device, the
            // editor switches to that device's ActiveData.
            DataCollection ac = (DataCollection)(this.DataContext);
            if (ac != null && ac.Device != null)
            {
                this.DataContext = ac.Device.ActiveData;
            }
            else
            {
                // Standalone start: workspace options are initialized from the folder of the
                // executing assembly, and an empty project is created with no library; LoadLibrary
                // attaches the library later.
                WorkspaceOptions wsOptions = new WorkspaceOptions();
                string entryAssemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                wsOptions.InitFromStandalone(entryAssemblyLocation);

                this.DataContext = new DataCollection
                {
                    Project = new Project(null, wsOptions),
                    WorkspaceOptions = wsOptions
                };
            }
            // ActiveData and DataContext now refer to the same object, which every handler below
            // reads.
            ActiveData = this.DataContext as DataCollection;

            // init first scheduler Controls after loading database
            isSchedulerControlsInitialized = false;
            // The interval editor and the scheduler get the same DataCollection before the
            // design-mode check, so they have data even in the designer.
            ctrlScheduler.ctrlIntervalEditor.ActiveData = ActiveData;
            ctrlScheduler.ActiveData = ActiveData;

            if (UiUtils.IsInDesignMode())
            {
                return;
            }

            // Registers this assembly and the one holding TemperatureEditor with EditorManager, so
            // editors defined in both can be found.
            EditorManager.RegisterAssembly(Assembly.GetExecutingAssembly());
            EditorManager.RegisterAssembly(Assembly.GetAssembly(typeof(TemperatureEditor)));
            Unloaded += new RoutedEventHandler(RoomControllerEditor_Unloaded);

            if (UiUtils.IsInDesignMode())
            {
                return;
            }

            // The rest of loading runs inside one SingleCallContext, which is disposed when the
            // block ends, even if a step throws.
            using (new SingleCallContext())
            {
                // The scheduler setup file sits in the workspace output path. A failure only shows
                // a message box, and loading continues with the steps below.
                try
                {
                    // first init scheduler default setup over active data
                    SchedulerDefaultSetup.SetupFile = Path.Combine(ActiveData.WorkspaceOptions.OutputPath, "SchedulerConfig.xml");
                }
                catch (Exception setupEx)
                {
                    System.Windows.MessageBox.Show(setupEx.Message, Properties.Resources.Title_Settings_Load, MessageBoxButton.OK, MessageBoxImage.Stop);
                }

                _log.LogByLine(TraceLevel.Verbose, @"RCEdit\RCEdit\RoomControllerEditor.xaml.cs", 251, "Load: pluging mode={0}", ActiveData.WorkspaceOptions.IsPlugin);

                // Window layout is restored only in plugin mode; any exception is logged and
                // ignored so that the editor still loads.
                if (ActiveData.WorkspaceOptions.IsPlugin)
                {
                    try
                    {
                        // load window layout and geometry
                        WindowLayout.LoadWindowLayout(this);
                        // Must follow LoadWindowLayout, because it lets the layer control adjust
                        // itself to the restored layout.
                        LayoutSettingsAfterLoad();
                    }
                    catch (Exception ex)
                    {
                        _log.LogByLine(TraceLevel.Error, @"RCEdit\RCEdit\RoomControllerEditor.xaml.cs", 264, ex, "exception caught");
                    }
                }

                // Removed again in UserControl_Unloaded; Workspace_PropertyChanged keeps the
                // project language and the scheduler in step with the workspace language.
                ActiveData.WorkspaceOptions.PropertyChanged += new PropertyChangedEventHandler(Workspace_PropertyChanged);
                this.chkWarnings.IsChecked = ActiveData.WorkspaceOptions.ShowWarnings;

                // WarnUserChanged is a static event, so this subscription keeps the control
                // reachable until UserControl_Unloaded removes it.
                WorkspaceOptions.WarnUserChanged += new WarnUserEventHandler(WorkspaceOptions_WarnUserChanged);

                // The library is loaded before the project because InitNewProject and LoadProject
                // read ActiveData.Library.
                LoadLibrary();

                try
                {
                    // The handler is subscribed before LoadProject so that any ProjectLoaded
                    // raised during loading reaches this control.
                    ProjectLoad.ProjectLoaded += new ProjectEventHandler(ProjectLoad_ProjectLoaded);
                    LoadProject();

                    // The skin is attached only after a project exists, and the language list is
                    // built from that project. The modified flags are then reset so that loading
                    // itself does not count as a user change.
                    ActiveData.WorkspaceOptions.AttachSkin(ActiveData.Project, ActiveData.Library, ActiveData.Project.ActiveSkinName);
                    InitLanguageListControl();
                    this.ActiveData.Project.Modifiers.ResetModifiedAll();
                    if (ModifyDevice != null)
                    {
                        // The device-programming indicator is true when the host reports the
                        // configuration as not saved.
                        this.ActiveData.Project.IndicatorETSProgrammingRequired = !ModifyDevice.ConfigurationSaved;
                    }
                }
                catch (Exception projectEx)
                {
                    // A project load failure is logged and shown, but Loaded still goes on to wire
                    // languages and buttons.
                    _log.LogByLine(TraceLevel.Error, @"RCEdit\RCEdit\RoomControllerEditor.xaml.cs", 313, "UserControl_Loaded: error=" + projectEx.Message);
                    System.Windows.MessageBox.Show(projectEx.Message, Properties.Resources.Title_Project_Load, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                // CollectionChanged und PropertyChanged for Language changes fire Update
                ctrlLanguages.LanguagesUpdated += new EventHandler(ctrlLanguages_LanguagesUpdated);

                // Generate is always shown, and automatic group addresses are enabled only in
                // plugin mode. In plugin mode Save is hidden, and Open and Save As are relabelled
                // as import and export.
                btnGenerate.Visibility = Visibility.Visible;
                menuAutoGroupAddresses.IsEnabled = ActiveData.WorkspaceOptions.IsPlugin;
                if (ActiveData.WorkspaceOptions.IsPlugin)
                {
                    btnSave.Visibility = Visibility.Collapsed;
                    textOpen.Text = Properties.Resources.btnImport;
                    textSaveAs.Text = Properties.Resources.btnExport;
                }

                if (!_IsLoadedFlag)
                {
                    // ParametersMapping needs ActiveData.Project.ActiveSkin, which AttachSkin set
                    // above.
                    RoomControllerEditor.ParametersMapping(ParamDialog.ParamEditorControl, ActiveData);
                    _IsLoadedFlag = true;
                }

                // Ensures the project always has at least one scene, with key "0", even after an
                // empty or failed load.
                if (ActiveData.Project.Scenes.Count == 0)
                {
                    ActiveData.Project.Scenes.Add(new CTEdit.Core.Scene("0", ActiveData.Project, ActiveData.Library));
                }

                // Heating-mode list changes rebuild the heating template scenario; the handler is
                // removed in UserControl_Unloaded when the list exists.
                if (SchedulerDefaultSetup.Instance.HeatingModes != null)
                {
                    SchedulerDefaultSetup.Instance.HeatingModes.CollectionChanged += HeatingModes_CollectionChanged;
                }

                // last step in Loaded
                ActiveData.Project.Modifiers.ResetModifiedAll();
                // Modified flags are reset a second time after the scene insertion and the other
                // steps above, and the programming indicator is recomputed, so the project reads
                // as unmodified once loading completes.
                if (ModifyDevice != null)
                {
                    this.ActiveData.Project.IndicatorETSProgrammingRequired = !ModifyDevice.ConfigurationSaved;
                }

                // tell the parent onControlLoaded
                if (OnControlLoaded != null)
                {
                    // Raised only on the non-design path after every step above; subscribers see a
                    // project that is fully loaded.
                    OnControlLoaded();
                }

                // Collapsing NoMouseImg is the last step of Loaded.
                NoMouseImg.Visibility = Visibility.Collapsed;
            }
        }

        public event ControlLoaded OnControlLoaded;

        /// <param name="sender">Current control</param>
        /// <param name="e">event parameter</param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // In design mode nothing is saved or detached, which matches the early return of
            // Loaded.
            if (UiUtils.IsInDesignMode())
            {
                return;
            }

            // Options are stored and the temporary directories cleaned up; any exception is logged
            // and swallowed so that closing never fails.
            try
            {
                // always store workspace options when closing
                ActiveData.WorkspaceOptions.Save(ActiveData.Project, ActiveData.Library);

                // cleanup temporary skin data
                CleanupTemDirs();
            }
            catch (Exception ex)
            {
                _log.LogByLine(TraceLevel.Error, @"RCEdit\RCEdit\RoomControllerEditor.xaml.cs", 420, "UserControl_Unloaded: error=" + ex.Message);
                // ignore error on closing dialog
            }

            // save window layout and geometry
            try
            {
                // Layout saving mirrors LoadWindowLayout in Loaded; its errors are ignored.
                WindowLayout.SaveWindowLayout(this);
            }
            catch (Exception)
            {
                // ignore error on closing dialog
            }

            // New delegate instances are used for removal; this works because delegates compare
            // equal when target and method match.
            ctrlLanguages.LanguagesUpdated -= new EventHandler(ctrlLanguages_LanguagesUpdated);
            ActiveData.WorkspaceOptions.PropertyChanged -= new PropertyChangedEventHandler(Workspace_PropertyChanged);
            CTEdit.Core.WorkspaceOptions.WarnUserChanged -= new WarnUserEventHandler(WorkspaceOptions_WarnUserChanged);
            ProjectLoad.ProjectLoaded -= new ProjectEventHandler(ProjectLoad_ProjectLoaded);

            if (SchedulerDefaultSetup.Instance.HeatingModes != null)
            {
                SchedulerDefaultSetup.Instance.HeatingModes.CollectionChanged -= HeatingModes_CollectionChanged;
            }

            // The layer control's cleanup runs last, after every subscription made in Loaded has
            // been removed.
            layerCtrl.CleanupAfterClosing();
        }

        /// <summary>
        /// Property Renderer for Warn messages
        /// </summary>
        /// <param name="sender">Current control</param>
        /// <param name="e">event parameter</param>
        private void WorkspaceOptions_WarnUserChanged(object sender, WarnUserEventArgs e)
        {
        }

        /// <summary>
        /// After loading window layout, do settings
        /// </summary>
        public void LayoutSettingsAfterLoad()
        {
            // Forwards to the layer control; Loaded calls this right after
            // WindowLayout.LoadWindowLayout in plugin mode.
            layerCtrl.LayoutSettingsAfterLoad();
        }

        private string CreateFileBrowserFilter()
        {
            // Inserts the product project extension at the {0} placeholder of the filter resource;
            // open and save-as both use this filter.
            return string.Format(Properties.Resources.RoomControllerEditor_FileBrowserFilter, GlobalResources.ProductProjectExtension);
        }

        private bool IsContouchProjectFile(string filePath)
        {
            // Case-insensitive comparison of the extension: with extension "abc", a path ending in
            // "x.ABC" yields ".ABC", which matches ".abc", so the result is true.
            return String.Compare(System.IO.Path.GetExtension(filePath), "." + GlobalResources.ProductProjectExtension, true) == 0;
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // When there are unsaved changes, the user is asked first; answering No leaves the
            // current project untouched.
            if (ActiveData.Project.Modifiers.Modified && System.Windows.MessageBox.Show(Properties.Resources.Question_DiscardChanges, Properties.Resources.Title_Project_Load, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
            {
                return;
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = CreateFileBrowserFilter();
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            // CheckFileExists makes the dialog accept only existing files.
            openFileDialog.CheckFileExists = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    this.Cursor = Cursors.Wait;
                    // The host device is cleared before loading, so values from the old project do
                    // not stay on it.
                    if (this.ModifyDevice != null)
                    {
                        this.ModifyDevice.Clear();
                    }

                    ProjectLoad loader = new ProjectLoad(ActiveData);

                    // Files with the product project extension load through LoadFromXml, which
                    // also receives the device; any other file goes through Load.
                    if (IsContouchProjectFile(openFileDialog.FileName))
                    {
                        loader.LoadFromXml(openFileDialog.FileName, modifyDevice);
                    }
                    else
                    {
                        loader.Load(openFileDialog.FileName);
                    }

                    // In plugin mode an import marks both the project and the SD data as modified,
                    // so the host sees that there is something to save.
                    if (ActiveData.WorkspaceOptions.IsPlugin)
                    {
                        this.ActiveData.Project.Modifiers.Modified = true;
                        this.ActiveData.Project.Modifiers.SDModified = true;
                    }
                }
                catch (Exception ex)
                {
                    // Load errors only show a message; the finally block always restores the arrow
                    // cursor.
                    System.Windows.MessageBox.Show(ex.Message, Properties.Resources.Title_Project_Load, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                finally
                {
                    this.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Lazily built map from assembly simple name to version. It is filled once, on the first
        /// call to GetAssemblyVersion, from the assemblies loaded at that moment.
        /// </summary>
        private static Dictionary<string, System.Version> s_assemblyVersions = null;
        /// <summary>
        /// Full name of the assembly being resolved at the moment; it lets
        /// OnAssemblyResolutionFailure notice when it is re-entered for the same request.
        /// </summary>
        private static string s_currentLoadAssembly = null;
        /// <summary>
        /// Set while the retry by simple name is in progress; a second re-entry while it is set
        /// ends in an exception.
        /// </summary>
        private static bool s_currentLoadAssemblyByFile = false;

        private static System.Version GetAssemblyVersion(string name)
        {
            // Assemblies loaded after the first call are never added; if a name appears twice, the
            // first assembly found keeps its version.
            if (s_assemblyVersions == null)
            {
                s_assemblyVersions = new Dictionary<string, Version>();

                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblies)
                {
                    var ass = assembly.GetName();
                    if (!s_assemblyVersions.ContainsKey(ass.Name))
                    {
                        s_assemblyVersions.Add(ass.Name, ass.Version);
                    }
                }
            }

            if (s_assemblyVersions.ContainsKey(name))
            {
                return s_assemblyVersions[name];
            }

            // An unknown name returns null, which string.Format in the resolver writes as empty
            // text after "Version=".
            return null;
        }

        private System.Reflection.Assembly OnAssemblyResolutionFailure(object sender, ResolveEventArgs args)
        {
            // Resolver with the ResolveEventHandler signature; the first comma-separated part of
            // the requested full name is its simple name.
            string fullName = args.Name; // The Name of the Assembly is { get; }  
            string[] name = fullName.Split(',');
            string assemblyName = name[0];

            // workaround
            // bug: loading first assemmbly failes i.e. try again with file load
            if (s_currentLoadAssembly == fullName)
            {
                if (s_currentLoadAssemblyByFile)
                {
                    s_currentLoadAssemblyByFile = false;
                    throw new Exception(string.Format(Properties.Resources.RoomControllerEditor_Can_not_resolve_library_from_file, assemblyName));
                }
                else
                {
                    s_currentLoadAssemblyByFile = true;
                    var assembly = Assembly.Load(assemblyName);
                    // State is cleared after the retry so that a later request starts fresh.
                    s_currentLoadAssembly = null;
                    s_currentLoadAssemblyByFile = false;

                    if (assembly == null)
                    {
                        throw new Exception(string.Format(Properties.Resources.RoomControllerEditor_Can_not_load_library, assemblyName));
                    }

                    return assembly;
                }
            }
            // The name is recorded before the mapping below, so re-entry detection compares
            // against the name that was originally requested.
            s_currentLoadAssembly = fullName;


            // Each listed alias is rewritten to a full name with the version taken from the loaded
            // assemblies; unlisted names keep the requested full name. The exact "CTEdit.Helper"
            // test comes before the "CTEdit" prefix test, so the helper is not mapped to the main
            // assembly.
            if (assemblyName.Equals("fenvarexONE.EtsPlugin.Helper"))
            {
                fullName = string.Format("CTEdit.Helper, Version={0}, Culture=neutral, PublicKeyToken=6738a27cbdd38efa", GetAssemblyVersion("CTEdit.Helper"));
            }
            else if (assemblyName.Equals("fenvarexONE.EtsPlugin"))
            {
                fullName = string.Format("fenvarexONE.EtsPlugin, Version={0}, Culture=neutral, PublicKeyToken=936d85f62c95581c", GetAssemblyVersion("fenvarexONE.EtsPlugin"));
            }
            else if (assemblyName.Equals("CTEdit.Helper"))
            {
                fullName = string.Format("CTEdit.Helper, Version={0}, Culture=neutral, PublicKeyToken=6738a27cbdd38efa", GetAssemblyVersion("CTEdit.Helper"));
            }
            else if (assemblyName.StartsWith("CTEdit"))
            {
                fullName = string.Format("CTEdit, Version={0}, Culture=neutral, PublicKeyToken=ee085131db28b754", GetAssemblyVersion("CTEdit"));
            }
            else if (assemblyName.StartsWith("Butler"))
            {
                fullName = string.Format("CTEdit, Version={0}, Culture=neutral, PublicKeyToken=ee085131db28b754", GetAssemblyVersion("CTEdit"));
            }
            else if (assemblyName.Equals("Contouch.EtsPlugin.Helper"))
            {
                fullName = string.Format("CTEdit.Helper, Version={0}, Culture=neutral, PublicKeyToken=6738a27cbdd38efa", GetAssemblyVersion("CTEdit.Helper"));
            }
            else if (assemblyName.Equals("Contouch.EtsPlugin"))
            {
                fullName = string.Format("Contouch.EtsPlugin, Version={0}, Culture=neutral, PublicKeyToken=a28d50fe0ab60555", GetAssemblyVersion("Contouch.EtsPlugin"));
            }
            else if (assemblyName.Equals("Ets.Plugin.Helper"))
            {
                fullName = string.Format("CTEdit.Helper, Version={0}, Culture=neutral, PublicKeyToken=6738a27cbdd38efa", GetAssemblyVersion("CTEdit.Helper"));
            }

            try
            {
                // A successful load clears the re-entry state. Failure clears it too, and the
                // exception is wrapped with the simple name.
                var assembly = Assembly.Load(fullName);
                s_currentLoadAssembly = null;

                if (assembly == null)
                {
                    throw new Exception(string.Format(Properties.Resources.RoomControllerEditor_Can_not_load_library, fullName));
                }

                return assembly;
            }
            catch (Exception ex)
            {
                s_currentLoadAssembly = null;
                throw new Exception(string.Format(Properties.Resources.RoomControllerEditor_Can_not_load_library, name[0]), ex);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no file name yet, saving falls through to Save As, which sets one and calls
            // back here.
            if (ActiveData.Project.FileName != null)
            {
                try
                {
                    this.Cursor = Cursors.Wait;
                    // Both modified flags are captured before saving. SDModified is restored in
                    // every mode, but Modified only in plugin mode, because the host tracks the
                    // status there; in standalone mode the value left by the save stands.
                    bool projectModified = ActiveData.Project.Modifiers.Modified;
                    bool sdModified = ActiveData.Project.Modifiers.SDModified;

                    ProjectSave pSave = new ProjectSave();

                    // The same extension test as in open chooses SaveToXml or the other format.
                    if (IsContouchProjectFile(ActiveData.Project.FileName))
                    {
                        pSave.SaveToXml(ActiveData, ActiveData.Project.FileName, modifyDevice);
                    }
                    else
                    {
                        pSave.Save(ActiveData, ActiveData.Project.FileName, modifyDevice);
                    }

                    ActiveData.Project.Modifiers.SDModified = sdModified;

                    // Status info handled by host in IModifyDevice
                    if (ActiveData.WorkspaceOptions.IsPlugin)
                    {
                        ActiveData.Project.Modifiers.Modified = projectModified;
                    }
                }
                catch (Exception ex)
                {
                    // Save errors only show a message; the finally block restores the cursor.
                    System.Windows.MessageBox.Show(ex.Message, Properties.Resources.Title_Project_Save, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                finally
                {
                    this.Cursor = Cursors.Arrow;
                }
            }
            else
            {
                btnSaveAs_Click(sender, e);
            }
        }

        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // The dialog starts in the directory of the current project file.
                saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(ActiveData.Project.FileName);
                saveFileDialog.Filter = CreateFileBrowserFilter();
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.CheckFileExists = false;

                // The flags are read before FileName is assigned and written back after it, so
                // changing the name does not lose the modified status. btnSave_Click then takes
                // its save branch, because FileName is now set.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // preserve the modified status, it must not get lost
                    bool projectModified = ActiveData.Project.Modifiers.Modified;
                    bool sdModified = ActiveData.Project.Modifiers.SDModified;

                    ActiveData.Project.FileName = saveFileDialog.FileName;
                    ActiveData.Project.Modifiers.SDModified = sdModified;
                    ActiveData.Project.Modifiers.Modified = projectModified;

                    btnSave_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, errors here are rethrown wrapped rather than shown in
                // a message box.
                throw new Exception("Error while save the project.", ex);
            }

            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The error tab is hidden at the start of every run and shown again only when
                // generation is cancelled.
                tabErrors.Visibility = Visibility.Collapsed;
                this.Cursor = Cursors.Wait;
                // When the scheduler tab is not the current tab, heating modes are synchronized
                // here, so generation always uses an up-to-date heating-mode schedule.
                if (!tabScheduler.IsSelected)
                {
                    // for sure build heatingmode scheduler, not everytime I tab over
                    ActiveData.Project.SyncHeatingModes();
                    ActiveData.Project.SchedulerUpdateDisplayHeatingModes();
                }


                // Passing false collects warnings as well as errors, unlike ComputeMemoryStatus.
                GenerationErrorHandler errors = GetPreGenerationErrors(false);

                ActiveData.Project.ConfigEncoderRefresh(ActiveData.Library);
                bool doContinueWithGenerate = true;

                // Any entry opens ErrorWindow, and generation continues only when the dialog
                // returns true; a false or null result cancels it.
                if (errors.Count > 0)
                {
                    ErrorWindow errWindow = new ErrorWindow();
                    errWindow.Errors = errors;
                    bool? dialogResult = errWindow.ShowDialog();
                    doContinueWithGenerate = dialogResult.GetValueOrDefault() && dialogResult != null;

                    if (!doContinueWithGenerate)
                    {
                        // On cancel, the entries go to the error list; errors.IsError picks the
                        // error or warning icon and message for the tab.
                        mErrList.Errors = errors;

                        if (errors.IsError)
                        {
                            image.Source = new BitmapImage(new Uri("pack://application:,,,/CTEdit2;component/Resources/Images/icon_error_64x64.png"));
                            msgBox.Text = Properties.Resources.Message_Errors_TabGenerate;
                        }
                        else
                        {
                            image.Source = new BitmapImage(new Uri("pack://application:,,,/CTEdit2;component/Resources/Images/icon_warning_64x64.png"));
                            msgBox.Text = Properties.Resources.Message_Warnings_TabGenerate;
                        }

                        tabErrors.Visibility = Visibility.Visible;
                    }
                }

                if (doContinueWithGenerate)
                {
                    // Output mode writes the real data, after which the memory status is updated
                    // from this generator.
                    BinaryGenerator generator = new BinaryGenerator(ActiveData);
                    generator.Generate(GenerationMode.Output);
                    UpdateMemoryStatus(generator, false);

                    // check if drives have been written
                    string copyMsg;
                    // The message depends on the copy result. If the data was copied, an
                    // empty-firmware note is added when no firmware was copied; otherwise every
                    // updated drive is listed on its own line.
                    if (generator.IsDataCopiedToSDcard)
                    {
                        copyMsg = Properties.Resources.Message_Generate_Copy_OK;
                        if (!generator.IsFirmwareCopiedToSDcard)
                        {
                            copyMsg = copyMsg + System.Environment.NewLine + System.Environment.NewLine + Properties.Resources.Message_Generate_EmptyDefaultFirmware;
                        }
                        else
                        {
                            foreach (string drive in generator.UpdatedDrives)
                            {
                                copyMsg = copyMsg + System.Environment.NewLine + drive;
                            }
                        }
                    }
                    else
                    {
                        // OutputPath is joined directly with "bin\sd-card\": for example "C:\out\"
                        // becomes "C:\out\bin\sd-card\", so the path is expected to end with a
                        // separator.
                        copyMsg = string.Format(Properties.Resources.Message_Generate_Copy_Fail, generator.OutputPath + @"bin\sd-card\");
                    }

                    // After any completed generation both SD indicators are cleared, whether or
                    // not the copy to the SD card succeeded.
                    ActiveData.Project.IndicatorSDcardProgrammingRequired = false;
                    ActiveData.Project.Modifiers.SDModified = false;
                    System.Windows.MessageBox.Show(copyMsg, Properties.Resources.Title_Generate_OK, MessageBoxButton.OK, generator.IsDataCopiedToSDcard ? MessageBoxImage.Information : MessageBoxImage.Warning);
                }
                else
                {
                    // With hasErrors true, UpdateMemoryStatus skips the generator call.
                    UpdateMemoryStatus(null, true);
                }
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.LogByLine(TraceLevel.Error, @"RCEdit\RCEdit\RoomControllerEditor.xaml.cs", 896, "Generate: " + ex.Message);
                }
                // The message joins the exception with only its first inner exception; the stack
                // trace is added only in development mode.
                string message = ex.Message;

                if (ex.InnerException != null)
                {
                    message = message + System.Environment.NewLine + ex.InnerException.Message;
                }

                if (ActiveData.WorkspaceOptions.DevelopmentMode)
                {
                    message = message + System.Environment.NewLine + ex.StackTrace;
                }


                System.Windows.MessageBox.Show(message, Properties.Resources.Title_Generate_Failure, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        private void btnManageFirmWare_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the firmware dialog as a modal window on the shared ActiveData.
            ManageFirmwareDialog manageDialog = new ManageFirmwareDialog(ActiveData);
            manageDialog.ShowDialog();
        }

        private void menuAbout_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AboutDialog aboutDialog = new AboutDialog();
            aboutDialog.ShowDialog();
        }

        private void OnMenuAutoGroupAddresses_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // After the modal window closes, the menu check reflects whether the device now has a
            // CreateGroupAddresses value.
            GroupAddressWindow window = new GroupAddressWindow(ModifyDevice);
            window.ShowDialog();
            menuAutoGroupAddresses.IsChecked = ModifyDevice.CreateGroupAddresses != null;
        }

        /// <summary>
        /// Eventhandler Project was loaded from xml like sd.xml.
        /// Copies variables from project specific to general.
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">.</param>
        private void ProjectLoad_ProjectLoaded(object sender, ProjectEventArgs e)
        {
            // The loaded project replaces the current one, and the language list is rebuilt for
            // it.
            ActiveData.Project = e.Project;
            InitLanguageListControl();

            // update scheduler
            if (tabScheduler.IsLoaded)
            {
                // The scheduler is refreshed only if its tab is loaded; otherwise
                // ctrlScheduler_Loaded assigns the scenarios when the tab loads.
                ctrlScheduler.Scenarios = ActiveData.Project.SchedulerData.Scenarios;
                ctrlScheduler.RefreshScheduler(true);
            }

            // Dynamic layers are synchronized before the memory status is computed, which depends
            // on them.
            ControlLayerHandler.SynchronizeDynamicLayersForOutput(ActiveData);

            ComputeMemoryStatus();
        }

        /// <summary>
        /// Opens a new project in the model.
        /// </summary>
        private void InitNewProject()
        {
            // A new project gets the library and options, and receives the default language when
            // Init leaves it with none.
            ActiveData.Project = new Project(ActiveData.Library, ActiveData.WorkspaceOptions);
            ActiveData.Project.Init();

            if (ActiveData.Project.Languages.Count == 0)
            {
                ActiveData.Project.Languages.Add(ActiveData.WorkspaceOptions.GetDefaultLanguage(ActiveData.Project));
            }

            // One project Channel is created for each channel definition in the library, with the
            // same key and a reference to that definition.
            foreach (ChannelDefinition cds in ActiveData.Library.Channels)
            {
                Channel c = new Channel(ActiveData.Project, ActiveData.Library);
                c.Key = cds.Key;
                c.Definition = cds;
                ActiveData.Project.Channels.Add(c);
            }

            // When the library has a "Home" template layer, a clone becomes the top layer at GUI
            // position 0, and target layers are then reassigned.
            Layer templateLayer = ActiveData.Library.GetTemplateLayer("Home");
            if (templateLayer != null)
            {
                Layer newLayer = (Layer)templateLayer.Clone();
                newLayer.Type = LayerType.TopLayer;
                newLayer.LayerGuiPosition = 0;
                ActiveData.Project.Layers.Add(newLayer);
                ActiveData.Project.ReassignTargetLayer();
            }

            ActiveData.Project.SyncronyzeDependencyParameters();
            // A new project needs both device and SD-card programming, so both indicators start as
            // true.
            ActiveData.Project.IndicatorETSProgrammingRequired = true;
            ActiveData.Project.IndicatorSDcardProgrammingRequired = true;
        }

        /// <summary>
        /// Loads the model of the currently open project.
        /// </summary>
        private void LoadProject()
        {
            // Standalone mode always starts with a new project. Plugin mode tries the host device
            // first and falls back to a new project when there is no device, the load returns
            // false, or an exception is thrown.
            if (!ActiveData.WorkspaceOptions.IsPlugin)
            {
                InitNewProject();
            }
            else
            {
                ProjectLoad loader = new ProjectLoad(ActiveData);
                try
                {
                    if (this.ModifyDevice != null && loader.LoadProjectFromDevice(this.ModifyDevice))
                    {
                        // The project's parameter values are read from the device and then pushed
                        // back one by one as its initial values.
                        this.ActiveData.Project.ReadEtsParameters(modifyDevice);

                        if (this.ActiveData.Project.ETSParameters.Count() > 0)
                        {
                            foreach (var cpp in this.ActiveData.Project.ETSParameters)
                            {
                                this.ModifyDevice.SetInitialParameterValue(cpp.Key, cpp.Value);
                            }
                        }

                        // what if one channel is not activated in the xml file?
                        // we need a hidden param
                        foreach (var channel in ActiveData.Project.Channels)
                        {
                            // A channel that is not active, or whose IsActive is null, has its
                            // parameter set to "0".
                            if (!channel.IsActive.GetValueOrDefault())
                            {
                                // A channel whose IsActive is false or null gets its parameter set
                                // to "0".
                                ModifyDevice.SetInitialParameterValue(channel.Definition.ParameterKey.ToString(), "0");
                            }
                        }
                    }
                    else
                    {
                        InitNewProject();
                    }
                }
                catch (Exception)
                {
                    InitNewProject();
                }
            }

            // The dialog's Tag receives the channel keys, or null when there are no channels.
            ParamDialog.Tag = GetHiddenTopParametersDecriptions();

            // The parameter dialog is bound to the library's device.
            ParamDialog.DataContext = ActiveData.Library.ETSDevice;
        }

        private void LoadLibrary()
        {
            try
            {
                LibraryLoad _libLoader = new LibraryLoad(ActiveData);

                // A full library load runs only when there is no library or it is not loaded, and
                // the project is then pointed at the new library. Otherwise only the device part
                // is reloaded.
                if (ActiveData.Library == null || !ActiveData.Library.IsLoaded)
                {
                    _libLoader.Load(LibraryPath);
                    if (ActiveData.Project != null)
                    {
                        ActiveData.Project.Library = ActiveData.Library;
                    }
                }
                else
                {
                    _libLoader.LoadETSDEvice();
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;

                // Every inner exception is appended on its own line; outer "A" with inner "B"
                // shows "A", a newline, then "B".
                for (Exception innerException = ex.InnerException; innerException != null; innerException = innerException.InnerException)
                {
                    message += Environment.NewLine + innerException.Message;
                }

                System.Windows.MessageBox.Show(message, Properties.Resources.Title_Library_Load, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private System.Collections.Generic.List<string> GetHiddenTopParametersDecriptions()
        {
            var decriptions = new System.Collections.Generic.List<string>();
            // Returns the channel keys in project order, or null rather than an empty list when
            // the project has no channels.
            if (ActiveData.Project.Channels != null && ActiveData.Project.Channels.Count > 0)
            {
                foreach (Channel ch in ActiveData.Project.Channels)
                {
                    decriptions.Add(ch.Key);
                }

                return decriptions;
            }
            else
            {
                return null;
            }
        }

        /**
        * Init Scheduler common Setup
        */
        private void InitSchedulerSetup()
        {
            // special situation "Heating" category
            string categoryName = "Heating";
            // The heating default interval value is 19, unless heating modes are displayed and at
            // least one exists, in which case the first mode's Value is used.
            SchedulerCategory scHeating = ctrlScheduler.GetSchedulerCategory(categoryName);
            if (scHeating != null)
            {
                // create default interval value for new scenario
                float value = 19;
                if (SchedulerDefaultSetup.DisplayHeatingModes && SchedulerDefaultSetup.Instance.HeatingModes != null && SchedulerDefaultSetup.Instance.HeatingModes.Count() > 0)
                {
                    value = SchedulerDefaultSetup.Instance.HeatingModes[0].Value;
                }

                scHeating.DefaultIntervalValue = new Temperature(value);
                // The template for new heating scenarios is built from the current heating setup.
                scHeating.TemplateNewScenario = SchedulerDefaultSetup.CreateTemperatureTemplateScenario(categoryName);
            }

            // special situation "Scene" category
            categoryName = "Scene";
            // New scene scenarios get a ScenarioName reference with the name "new schema".
            SchedulerCategory scScene = ctrlScheduler.GetSchedulerCategory(categoryName);
            if (scScene != null)
            {
                SchedulerScenario ss = scScene.TemplateNewScenario;
                ScenarioName name = new ScenarioName();
                name.Name = "new schema";
                ss.Reference = name;
            }
        }

        private void HeatingModes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            string categoryName = "Heating";
            // Only the heating template is rebuilt here; DefaultIntervalValue keeps the value set
            // by InitSchedulerSetup.
            SchedulerCategory scHeating = ctrlScheduler.GetSchedulerCategory(categoryName);
            if (scHeating != null)
            {
                scHeating.TemplateNewScenario = SchedulerDefaultSetup.CreateTemperatureTemplateScenario(categoryName);
            }
        }

        private void InitLanguageListControl()
        {
            // The current selection is read before ItemsSource is replaced, so it can be restored
            // afterwards.
            Language selLang = lstLanguages.SelectedItem as Language;

            // InitLanguageListControl is called after loading, then there are no languages
            // in this case take a default
            var project = ActiveData.Project;
            // An empty language list gets the workspace default language, so the list always has
            // at least one entry.
            if (project.Languages.Count == 0)
            {
                project.Languages.Add(ActiveData.WorkspaceOptions.GetDefaultLanguage(ActiveData.Project));
            }

            // Select only active languages in list box
            ObservableCollection<Language> onlySelectedLanguages = project.Languages;

            // A deferred Where query over project.Languages, so the list, Count() and First() each
            // evaluate the IsActive filter again.
            IEnumerable<Language> lang = onlySelectedLanguages.Where(lang1 => lang1.IsActive.Equals(true));
            lstLanguages.ItemsSource = lang;

            if (lang.Count() > 0)
            {
                // The previously selected language is kept when its Id is still active; otherwise
                // the first active language is chosen. With no active language, nothing is
                // selected.
                Language languageToSelect = lang.First();
                if (selLang != null)
                {
                    IEnumerable<Language> lang2 = lang.Where(lang3 => lang3.Id.Equals(selLang.Id));
                    if (lang2.Count() > 0)
                    {
                        languageToSelect = lang2.First();
                    }
                }

                lstLanguages.SelectedItem = languageToSelect;
            }

            // Attach event for every language
            foreach (Language languageItem in onlySelectedLanguages)
            {
                // The handler is removed and then added for every language, active or not, so
                // repeated calls leave exactly one subscription per language; removing a handler
                // that is not attached does nothing.
                languageItem.BeforePropertyChanged -= project.Language_BeforePropertyChanged;
                languageItem.BeforePropertyChanged += project.Language_BeforePropertyChanged;
            }
        }

        private void ctrlLanguages_LanguagesUpdated(object sender, EventArgs e)
        {
            // The list is rebuilt and the layer texts are synchronized after each languages
            // update.
            InitLanguageListControl();
            ActiveData.Project.SyncLayersText();
        }

        private void lstLanguages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first added item's Id becomes the workspace language. When there is none, for
            // example after the selection is cleared, the default language is used.
            if (e.AddedItems.Count > 0)
            {
                Language selectedLang = e.AddedItems[0] as Language;

                if (selectedLang != null)
                {
                    ActiveData.WorkspaceOptions.Language = selectedLang.Id;
                    return;
                }
            }

            ActiveData.WorkspaceOptions.Language = ActiveData.WorkspaceOptions.DefaultLanguage;
        }

        /// <summary>
        /// Show Warnings Changed temporary
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">.</param>
        private void chkWarnings_Checked(object sender, RoutedEventArgs e)
        {
            // Skipped in design mode and before Loaded has set ActiveData.
            if (UiUtils.IsInDesignMode() || ActiveData == null)
            {
                return;
            }

            System.Windows.Controls.CheckBox cbx = sender as System.Windows.Controls.CheckBox;
            // The box's current state is copied into the ShowWarnings workspace option.
            ActiveData.WorkspaceOptions.ShowWarnings = cbx.IsChecked.Value;
        }

        /// <summary>
        /// Global handler for property changed in WorkspaceOptions.
        /// </summary>
        /// <param name="sender">.</param>
        /// <param name="e">.</param>
        private void Workspace_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "Language" is handled. The project's active language follows the workspace, and
            // the scheduler refreshes with false, whereas ProjectLoad_ProjectLoaded refreshes with
            // true.
            switch (e.PropertyName)
            {
                case "Language":
                    ActiveData.Project.ActiveLanguage = ActiveData.WorkspaceOptions.Language;
                    ctrlScheduler.RefreshScheduler(false);
                    break;
            }
        }

        /**
         * initialize Scheduler after loaded
         */
        private void ctrlScheduler_Loaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode())
            {
                return;
            }
            
            // Scenarios are reassigned on every load of the scheduler control, so it always shows
            // the current project.
            ctrlScheduler.Scenarios = ActiveData.Project.SchedulerData.Scenarios;            

            // on loading project or adding a new one
            if (!isSchedulerDataInitialized)
            {
                // One-time setup in the process: missing alternate colors get two default entries,
                // and the heating modes are placed in the scheduler display.
                if (SchedulerDefaultSetup.Instance.AlternateColors == null)
                {
                    SchedulerDefaultSetup.Instance.AlternateColors = new ObservableCollection<ColorSetup>();
                }

                if (SchedulerDefaultSetup.Instance.AlternateColors.Count == 0)
                {
                    // for new scenes
                    SchedulerDefaultSetup.Instance.AlternateColors.Add(new ColorSetup(Properties.Resources.RoomControllerEditor_SchedulerDefaultSetup_AlternateColor1, 0));
                    SchedulerDefaultSetup.Instance.AlternateColors.Add(new ColorSetup(Properties.Resources.RoomControllerEditor_SchedulerDefaultSetup_AlternateColor2, 0));
                }

                // keep heatingmode on top
                ActiveData.Project.SchedulerUpdateDisplayHeatingModes();
                isSchedulerDataInitialized = true;
            }

            // on project close controls must be reinitialized
            if (!isSchedulerControlsInitialized)
            {
                // Runs once after each editor Loaded, because Loaded resets the flag.
                InitSchedulerSetup();
                isSchedulerControlsInitialized = true;
            }
        }

        private void tabScheduler_Selected(object sender, RoutedEventArgs e)
        {
            // Channel values are validated every time the scheduler tab is selected.
            ActiveData.Project.ValidateChannelValues();
        }

        /// <summary>
        /// Erase all old directories in temp folder of this application.
        /// </summary>
        private void CleanupTemDirs()
        {
            // always delete skin extraction directory, because it might be changed.
            ActiveData.WorkspaceOptions.CleanupTemDir(ActiveData.WorkspaceOptions.GetSkinTempExtractDir());

            // The skin extraction directory is always removed; the skin working base directory is
            // removed only in standalone mode.
            if (!ActiveData.WorkspaceOptions.IsPlugin)
            {
                ActiveData.WorkspaceOptions.CleanupTemDir(ActiveData.WorkspaceOptions.GetSkinWorkingBaseDir());
            }
        }

        /// <summary>
        /// Calculates Memory Status, (Channels genrating output memory are calulated only).
        /// </summary>
        public void ComputeMemoryStatus()
        {
            // Only error-level entries are checked. With none, the generator runs in
            // memory-calculation mode. Errors, or an exception during the calculation, set
            // isMemoryError to true.
            isMemoryError = false;

            BinaryGenerator generator = new BinaryGenerator(ActiveData);
            GenerationErrorHandler errors = GetPreGenerationErrors(true);

            if (errors.Count == 0)
            {
                try
                {
                    generator.Generate(GenerationMode.MemoryCalculate);
                    isMemoryError = false;
                    UpdateMemoryStatus(generator, isMemoryError);
                }
                catch (Exception ex)
                {
                    _log.LogByLine(TraceLevel.Error, @"RCEdit\RCEdit\RoomControllerEditor.xaml.cs", 1438, ex, "exception caught");
                    isMemoryError = true;
                    UpdateMemoryStatus(null, isMemoryError);
                }
            }
            else
            {
                isMemoryError = true;
            }
        }

        /// <summary>
        /// Update controls in generate tab page after changed channel selection.
        /// </summary>
        private void UpdateMemoryStatus(BinaryGenerator generator, bool hasErrors)
        {
            try
            {
                // The generator is asked for used output memory only when there are no errors and
                // a generator exists; any exception is ignored.
                if (!hasErrors && generator != null)
                {
                    generator.GetUsedOutputMemory();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fetch error list from model for calculating output memory and generator.
        /// </summary>
        private GenerationErrorHandler GetPreGenerationErrors(bool onlyErrors)
        {
            // With onlyErrors true, only entries whose IsError is true are kept. With false, every
            // channel and layer entry is added, plus scene warnings.
            GenerationErrorHandler errors = new GenerationErrorHandler();

            // check channels
            foreach (Channel ch in ActiveData.Project.Channels)
            {
                if (onlyErrors)
                {
                    foreach (GenerationError err in ch.GetAlarmChannelErrors())
                    {
                        if (err.IsError)
                        {
                            errors.Add(err);
                        }
                    }
                }
                else
                {
                    errors.AddRange(ch.GetAlarmChannelErrors());
                }
            }

            // check pages
            foreach (Layer page in ActiveData.Project.Layers)
            {
                // Hidden layers are never checked.
                if (page.Type != LayerType.HiddenLayer)
                {
                    if (onlyErrors)
                    {
                        foreach (GenerationError err in page.GetLayerErrors())
                        {
                            if (err.IsError)
                            {
                                errors.Add(err);
                            }
                        }
                    }
                    else
                    {
                        errors.AddRange(page.GetLayerErrors());
                    }
                }
            }

            // check scenes
            foreach (Scene scene in ActiveData.Project.GetScenesWithUsedChannels())
            {
                // Scene consistency is checked only when warnings are requested. The label adds
                // one to the numeric key, so key "0" is shown as scene 1; a non-numeric key makes
                // Convert.ToInt32 throw.
                if (!onlyErrors && !scene.IsConsistent())
                {
                    GenerationError ge = new GenerationError(Convert.ToString(Properties.Resources.ResourceManager.GetString("Scene", Properties.Resources.Culture)) + " " + (Convert.ToInt32(scene.Key) + 1), string.Empty, false, Convert.ToString(Properties.Resources.ResourceManager.GetString("Warning_InconsistentScene", Properties.Resources.Culture)));
                    errors.Add(ge);
                }
            }

            return errors;
        }

        private void tabParameters_Loaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode())
            {
                return;
            }

            ((Device)ActiveData.Library.ETSDevice).TopParameters.CollectionChanged += new NotifyCollectionChangedEventHandler(TopParameters_CollectionChanged);
            // Subscribes to device top-parameter and dialog context changes, then starts tracking
            // the top parameter currently shown; tabParameters_Unloaded removes both handlers.
            ParamDialog.DataContextChanged += new DependencyPropertyChangedEventHandler(ParamDialog_DataContextChanged);

            TopParameter tp = ParamDialog.ParamEditorControl.DataContext as TopParameter;
            SetSelectedTopParameter(tp);
        }

        private void ParamDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On each context change the tracked top parameter is switched to the one now shown.
            TopParameter tp = ParamDialog.ParamEditorControl.DataContext as TopParameter;
            SetSelectedTopParameter(tp);
        }

        /// <summary>
        /// The top parameter whose ValueParameters collection is being observed right now.
        /// </summary>
        private TopParameter selectedTopParameter = null;

        private void SetSelectedTopParameter(TopParameter newSelectedTopParameter)
        {
            // The handler moves from the old collection to the new one, so at most one
            // ValueParameters collection is observed at a time; passing null only detaches.
            if (selectedTopParameter != null && selectedTopParameter.ValueParameters != null)
            {
                selectedTopParameter.ValueParameters.CollectionChanged -= ValueParameters_CollectionChanged;
            }

            selectedTopParameter = newSelectedTopParameter;

            if (selectedTopParameter != null && selectedTopParameter.ValueParameters != null)
            {
                selectedTopParameter.ValueParameters.CollectionChanged += ValueParameters_CollectionChanged;
            }
        }

        private void tabParameters_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode())
            {
                return;
            }
            // Detaches from the tracked collection first, then removes the handlers added in
            // tabParameters_Loaded.
            SetSelectedTopParameter(null);
            ParamDialog.DataContextChanged -= new DependencyPropertyChangedEventHandler(ParamDialog_DataContextChanged);
            ((Device)ActiveData.Library.ETSDevice).TopParameters.CollectionChanged -= TopParameters_CollectionChanged;
        }

        private void tabParameters_Selected(object sender, RoutedEventArgs e)
        {
            if (SchedulerDefaultSetup.DisplayHeatingModes)
            {
                // keep old mechanism
                DeviceParameter heating = ActiveData.Library.GetHeatingDeviceParameter();
                // The heating parameter value is captured on entry, only when heating modes are
                // displayed.
                if (heating != null)
                {
                    keepParamHeatingModes = heating.Value;
                }
            }
        }

        private void tabParameters_Unselected(object sender, RoutedEventArgs e)
        {
            if (SchedulerDefaultSetup.DisplayHeatingModes)
            {
                // keep old mechanism
                DeviceParameter heating = ActiveData.Library.GetHeatingDeviceParameter();
                // On leaving the tab, heating modes are resynchronized only when the captured
                // value is not empty and differs from the current one.
                if (heating != null && !string.IsNullOrEmpty(keepParamHeatingModes))
                {
                    if (!keepParamHeatingModes.Equals(heating.Value))
                    {
                        ActiveData.Project.SyncHeatingModes();
                        ActiveData.Project.SchedulerUpdateDisplayHeatingModes();
                    }
                }
            }
        }

        private void TopParameters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any top-parameter change re-reads the dialog's context so the tracked collection
            // matches the one shown.
            TopParameter tp = ParamDialog.ParamEditorControl.DataContext as TopParameter;
            SetSelectedTopParameter(tp);
        }

        private void ValueParameters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any change to the value parameters makes the workspace recheck parameter status for
            // the project and library.
            ActiveData.WorkspaceOptions.CheckParameterStatus(ActiveData.Project, ActiveData.Library);
        }

        private void tabScenes_Selected(object sender, RoutedEventArgs e)
        {
            // Scenes get the same channel validation as the scheduler tab.
            ActiveData.Project.ValidateChannelValues();
        }

        /// <param name="sender">Current control</param>
        /// <param name="e">event parameter</param>
        private void btnDump_Click(object sender, RoutedEventArgs e)
        {
            // Writes a recursive dump of the project to the chosen file and then opens it with
            // Process.Start.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(ActiveData.Project.FileName);
            saveFileDialog.Filter = Properties.Resources.RoomControllerEditor_DumpFileBrowserFilter;
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.CheckFileExists = false;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                RecursiveDump recDumper = new RecursiveDump();
                recDumper.Dump(ActiveData.Project).Save(saveFileDialog.FileName);
                System.Diagnostics.Process.Start(saveFileDialog.FileName);
            }
        }

        private void OnMenuCalculateMemory_Click(object sender, RoutedEventArgs e)
        {
            // Passing true forces a garbage collection before reading, so the box shows managed
            // heap bytes, not the project's output memory.
            long xx = GC.GetTotalMemory(true);
            System.Windows.MessageBox.Show("TotalMemory " + xx, "Memory");
        }

        #endregion Events
    }
}
