using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using CTEdit.Persistence;
using Log;
using Infragistics.Windows.DataPresenter.Events;
using Microsoft.Win32;
using Ets.Plugin.Helper.Project.eib;
using System.Windows;
using Ets.Plugin.Helper.Exceptions;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;

namespace CTEdit.Core
{
    /// <summary>
    /// This class represents the runtime environment and global options.
    /// </summary>
    [Localizable(false)]
    public class WorkspaceOptions : INotifyPropertyChanged
    {
        #region Warn user for changed parameters

        /// <summary>
        /// EventHandler that is called when a not-visible/unavailable parameter is changed in ETS.
        /// </summary>
        public static event WarnUserEventHandler WarnUserChanged;

        /// <summary>
        /// Resets the current status of all parameters. 
        /// </summary>
        internal void ResetParametersStatus(Project project, Library library)
        {
            ResetParametersStatus(ParameterTargetType.sdcard, project, library);
            ResetParametersStatus(ParameterTargetType.ets, project, library);
        }

        internal void ResetParametersStatus(ParameterTargetType targetType, Project project, Library library)
        {
            Dictionary<string, ETSParameter> tmp = new Dictionary<string, ETSParameter>();
            // The old snapshot is dropped first, because Add throws on a key that already exists.
            if (ParametersStatus.ContainsKey(targetType))
            {
                ParametersStatus.Remove(targetType);
            }
            ParametersStatus.Add(targetType, tmp);
            foreach (KeyValuePair<string, DeviceParameter> devParam in library.ETSDevice.GetVisibleParameters())
            {
                // check if the complete set of Parameter should be checked
                if (devParam.Value.Target.Contains(targetType.ToString()))
                {
                    ETSParameter value;
                    // Picture files are compared later against project.GetEtsParameter, so the
                    // project's value is stored here. A clone is kept instead of the returned
                    // object itself.
                    if (devParam.Value.Parameter.ParamType.BaseType == ParameterBaseType.PictureFile)
                    {
                        // store real value from ets
                        value = (ETSParameter)project.GetEtsParameter(devParam.Value).Clone();
                    }
                    else
                    {
                        value = new ETSParameter(devParam.Key, devParam.Value.Name, devParam.Value.Value, false, project);
                    }
                    // Throws ArgumentException if two visible parameters produce the same key.
                    tmp.Add(value.Key, value);
                }
            }
            // at the end, stop the warning 
            OnUserWarnChanged(this, targetType, false, false);
        }

        /// <summary>
        /// Update the active parameter list (for SDCard and ETS) to access if there are too much unavailable
        /// parameters which could lead to problems.
        /// </summary>
        /// <param name="project"> Project to get project specific parameter. </param>
        public void CheckParameterStatus(List<ParameterTargetType> parameterTypes, bool isChannel, Project project, Library library)
        {
            // Only target types that have a snapshot from ResetParametersStatus are checked. A
            // type that was never reset is silently ignored.
            foreach (ParameterTargetType targetType in ParametersStatus.Keys)
            {
                if (parameterTypes.Contains(targetType))
                {
                    String targetTypeString = targetType.ToString();
                    foreach (KeyValuePair<string, ETSParameter> param in ParametersStatus[targetType])
                    {
                        DeviceParameter para = null;
                        // Parameters that are no longer in the device, or no longer aimed at this
                        // target, are skipped instead of warned about.
                        if (library.ETSDevice.DeviceParameters.TryGetValue(param.Key, out para) && para.Target.Contains(targetTypeString))
                        {
                            // Warns when the parameter is now hidden, when a picture file differs
                            // from the project's current ETS value, when any other value differs
                            // from the snapshot, or when the value became null while the snapshot
                            // held one.
                            if (!para.Visible || ((para.Value != null && para.Parameter.ParamType.BaseType == ParameterBaseType.PictureFile && !param.Value.Equals((ETSParameter)project.GetEtsParameter(para)))
                                || (para.Value != null && para.Parameter.ParamType.BaseType != ParameterBaseType.PictureFile && !para.Value.Equals(param.Value.Value)) || (para.Value == null && param.Value.Value != null)))
                            {
                                // show the warning
                                OnUserWarnChanged(this, targetType, true, isChannel);
                                // Only the first mismatch per target type raises the warning. The
                                // outer loop still goes on to the other target types.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the active parameter list (for SDCard and ETS) to access if there are too much unavailable
        /// parameters which could lead to problems.
        /// </summary>
        /// <param name="project"> Project to get project specific parameter. </param>
        public void CheckParameterStatus(Project project, Library library)
        {
            CheckParameterStatus(false, project, library);
        }

        /// <summary>
        /// Update the active parameter list (for SDCard and ETS) to access if there are too much unavailable
        /// parameters which could lead to problems.
        /// </summary>
        /// <param name="isChannel">Is the method called in the channel context?</param>
        /// <param name="project"> Project to get project specific parameter. </param>
        public void CheckParameterStatus(bool isChannel, Project project, Library library)
        {
            // Set on every call, before and regardless of whether any mismatch is found.
            ProjectParamWarning = true;
            List<ParameterTargetType> parameterTypes = new List<ParameterTargetType>();
            foreach (ParameterTargetType targetType in Enum.GetValues(typeof(ParameterTargetType)))
            {
                // The ets target is checked only in the plugin or in ETS development mode. Every
                // other target type is always checked.
                if (IsPlugin || ETSDevelopmentMode || !targetType.Equals(ParameterTargetType.ets))
                { 
                    parameterTypes.Add(targetType);
                }
            }
            CheckParameterStatus(parameterTypes, isChannel, project, library);
        }
        #endregion Warn user for changed parameters 

        /// <summary>
        /// Anchored and using *, so the whole string must consist of the listed characters:
        /// printable ASCII and the Latin-1 range from ¡ to ÿ, including the soft hyphen. An empty
        /// string matches.
        /// </summary>
        public const string LATIN_1_REG_CODE = "^[[\\]\\\\ !\"#$%&'()*+,\\-./0-9:;<=>?@A-ZZ\\^_`a-z{|}~¡¢£¤¥¦§¨©ª«¬\u00AD®¯°±²³´µ¶·¸¹º»¼½¾¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖ×ØÙÚÛÜÝÞßàáâãäåæçèéêëìíîïðñòóôõö÷øùúûüýþÿ]*$";

        /// <summary>
        /// Gets a value indicating whether the application runs as plugin.
        /// </summary>
        public bool IsPlugin { get; private set; }

        /// <summary>
        /// Gets the basepath.
        /// </summary>
        public String BasePath { get; private set; }

        /// <summary>
        /// Gets the path to the directory for output.
        /// </summary>
        public String OutputPath { get { return _outputPath; } }

        /// <summary>
        /// Gets or sets a value indicating whether warnings should be shown.
        /// </summary>
        public bool ShowWarnings
        {
            get { return mShowWarnings; }
            set 
            { 
                mShowWarnings = value;
                NotifyPropertyChanged("ShowWarnings");
            }
        }

        public int WeatherDisplayModeID
        {
            get;
            set;
        }

        public String WeatherDisplayInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the default language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public string Language
        {
            get
            {
                // Cached on the first read, so later input language switches do not affect it.
                // Setting null makes the next read derive it again.
                if (mLanguage == null)
                {
                    // if no language is set, use the default
                    mLanguage = DefaultLanguage;
                }

                return mLanguage;
            }
            set
            {
                mLanguage = value;
                NotifyPropertyChanged("Language");
            }
        }

        /// <summary>
        /// Gets the default language from the system.
        /// </summary>
        public string DefaultLanguage
        {
            get 
            {
                // The user culture can have neutral params (like en)
                // so we have to get the right culture specific one
                CultureInfo curInputLang = System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture;
                // Climbs to the topmost culture below the invariant one, so a specific culture
                // becomes its neutral parent, e.g. "de-CH" → "de".
                while (curInputLang.Parent.LCID != CultureInfo.InvariantCulture.LCID) 
                {
                    curInputLang = curInputLang.Parent;
                }
                return curInputLang.IetfLanguageTag; 
            }
        }

        /// <summary>
        /// Gets Language object for the default language.
        /// </summary>
        public Language GetDefaultLanguage(Project project) 
        {
            // Creates a new object on every call. project must not be null, or subscribing the
            // handler throws.
            Language lang = new Language(DefaultLanguage, true);
            lang.Index = 0;
            lang.BeforePropertyChanged += new Language.BeforePropertyChangedEventHandler(project.Language_BeforePropertyChanged);
            return lang; 
        }

        /// <summary>
        /// Gets or sets the culture for the UI.
        /// </summary>
        /// <value>
        /// The culture.
        /// </value>
        public CultureInfo Culture
        {
            get
            {
                // Cached on the first read from the thread's UI culture. Later changes to the
                // thread culture are not picked up.
                if (mCulture == null)
                {
                    // if culture is not set, use the current UI culture
                    mCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                }

                return mCulture;
            }
            set
            {
                mCulture = value;
            }
        }

        /// <summary>
        /// Gets the active skin.
        /// </summary>
        public Skin ActiveSkin { get; private set; }

        /// <summary>
        /// Attaches the specified skin.
        /// </summary>
        /// <param name="newSkinName">The name of the skin.</param>
        public void AttachSkin(Project project, Library library, string newSkinName)
        {
            if (project == null)
            {
                throw new ArgumentNullException("Project is null!");
            }
            // Cleared first. It is set again at the end only when a skin object exists.
            project.ActiveSkin = null;
            string skinName = library.CheckSkinName(newSkinName);
            if (string.IsNullOrEmpty(skinName))
            {
                throw new ArgumentNullException("Skin name not available!");
            }
            // The project takes the new name even when loading the skin fails afterwards.
            if (!skinName.Equals(project.ActiveSkinName))
            {
                project.ActiveSkinName = skinName;
            }
            Skin theSkin = this.ActiveSkin;
            // The current skin is reused only if its name matches the requested one.
            if (theSkin != null && !skinName.Equals(theSkin.Name))
            {
                theSkin = null;
            }
            if (theSkin == null)
            {
                // Each skin is extracted and loaded once per name, then served from mLoadedSkins.
                bool found = mLoadedSkins.TryGetValue(skinName, out theSkin);
                try
                {
                    if (!found)
                    {
                        // load the seleted skin by default, the others will be loaded
                        // on demand

                        // get the package from resources, because it may be packaged
                        // also the library gets added to it

                        // Extract the package files to the working directory
                        byte[] skinPackage = (byte[])CTEdit.Properties.Resources.ResourceManager.GetObject(skinName);
                        // If no resource has this name, GetObject yields null and the MemoryStream
                        // constructor throws. The catch below reports that.
                        Stream skinPackageStream = new MemoryStream(skinPackage, false);

                        // create path to be used to extract package
                        string thisSkinName = Path.Combine(
                                this.GetSkinWorkingBaseDir(),
                                skinName);

                        theSkin = new Skin(library, this, skinName, skinPackageStream, thisSkinName);

                        theSkin.Load();
                        // Added only after Load succeeds, so a failed skin is tried again on the
                        // next attach.
                        mLoadedSkins.Add(theSkin.Name, theSkin);
                    }

                    ActiveSkin = theSkin;

                    // Runs for cached skins too, so symbols always refer to the skin being
                    // attached.
                    library.AttachSymbols(theSkin);
                }
                catch (Exception ex)
                {
                    // this should NEVER happen

                    string msg = string.Format(Properties.Resources.Error_Skin_Load, skinName) + "\n\n" + ex.Message;
                    if (ex.InnerException != null)
                    {
                        msg += "\n" + ex.InnerException.Message;
                    }

                    // Errors are shown but not rethrown, so the caller continues as if the attach
                    // completed.
                    System.Windows.Forms.MessageBox.Show(
                        msg,
                        Properties.Resources.Skin_Load,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            if (theSkin != null)
            {
                project.ActiveSkin = theSkin;
            }
        }

        /// <summary>
        /// Store the skin name for settings serialization
        /// </summary>
        public string SkinName
        {
            get;
            set;
        }

        /// <summary>
        /// Base dir used to extract skins and store its resource images.
        /// /Output/Temp/Skins
        /// </summary>
        public string GetSkinWorkingBaseDir()
        {
            // The trailing backslash keeps the result a directory path, e.g.
            // <OutputPath>\Temp\Skins\.
            return Path.Combine(this.OutputPath, @"Temp\Skins\");
        }

        public string GetSkinTempExtractDir()
        {
            return Path.Combine(this.OutputPath, @"Temp\Extract\");
        }

        /// <summary>
        /// Indicates whether or not to run in development mode
        /// </summary>
        public bool DevelopmentMode { get { return mConfig.DevelopmentMode; } }

        /// <summary>
        /// Indicates whether or not to run in ets development mode
        /// </summary>
        public bool ETSDevelopmentMode { get { return mConfig.ETSDevelopmentMode; } }

        /// <summary>
        /// Indicates whether or not to show test objects in the editor
        /// </summary>
        public bool ShowTestObjects { get { return mConfig.ShowTestObjects; } }

        /// <summary>
        /// Indicates whether or not the ETS blob should be saved as file
        /// </summary>
        public bool SaveEtsBlobAsFile { get { return false; } }

        /// <summary>
        /// Directory path to which all skin's package files are to be
        ///  unpacked during load.
        /// </summary>
        public string UnpackedSkinsFolder
        {
            get 
            { 
                string path =mConfig.UnpackedSkinsFolder;
                // Only a leading placeholder triggers substitution. Replace then substitutes every
                // occurrence, e.g. "|ApplicationData|\Skins" → "%APPDATA%\Skins" with the real
                // folder.
                if (path != null && path.StartsWith("|ApplicationData|"))
                {
                    string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    path = path.Replace("|ApplicationData|", appDataFolder);
                    return path;
                }
                return path;
            }
        }

        /// <summary>
        /// Gets the configured GUI language
        /// </summary>
        public string GetGUILanguage()
        {
            return mConfig.GUILanguage;
        }

        /// <summary>
        /// Gets the library file that is to be used during runtime.
        /// </summary>
        /// <returns>
        /// Filename of the library without path.
        /// </returns>
        public string GetLibraryFile()
        {
            // A missing or empty LibraryFile setting falls back to the default name.
            string retVal = ConfigurationManager.AppSettings["LibraryFile"];
            if (String.IsNullOrEmpty(retVal))
            {
                // Set the default setting
                retVal = "Library.xml";
            }
            return retVal;
        }

        /// <summary>
        /// Loads app settings from the setup base directory.
        /// Only at the first call
        /// </summary>
        private void LoadAppSettings(String setupBaseDirectory)
        {
            // only once
            if (mConfig == null)
            {
                // Only the first call loads. A later Init with another base directory keeps the
                // first configuration. Properties that read mConfig throw until one of the Init
                // methods has run.
                mConfig = new AppConfig();
                mConfig.Load(setupBaseDirectory);
                _log.LogByLine(TraceLevel.Verbose, "AppSettings.DevelopmentMode={0}", mConfig.DevelopmentMode);
                _log.LogByLine(TraceLevel.Verbose, "AppSettings.ETSDevelopmentMode={0}", mConfig.ETSDevelopmentMode);
                _log.LogByLine(TraceLevel.Verbose, "AppSettings.GUILanguage={0}", mConfig.GUILanguage);
            }
        }

        /// <summary>
        /// Load
        /// </summary>
        private void Load()
        {
            // Goes through the setter, so PropertyChanged is raised during initialization.
            this.ShowWarnings = Properties.Settings.Default.ShowWarnings;
            this.SkinName = Properties.Settings.Default.SkinName;
            this.WeatherDisplayModeID = Properties.Settings.Default.WeatherDisplayModeID;
            this.WeatherDisplayInfo = Properties.Settings.Default.WeatherDisplayInfos;
        }

        /// <summary>
        /// Save the settings of the opbtions class
        /// </summary>
        public void Save(Project project, Library library)
        {
            Properties.Settings.Default.ShowWarnings = this.ShowWarnings;
            // Saves the project's current skin name, not the SkinName property.
            Properties.Settings.Default.SkinName = project.ActiveSkinName;
            WeatherDisplayMode mode = library.WeatherSettings.CurrentDisplayMode;

            // -1 is stored when no display mode is active.
            if (mode != null)
            {
                int n = mode.ID;
                Properties.Settings.Default.WeatherDisplayModeID = n;
            }
            else
                Properties.Settings.Default.WeatherDisplayModeID = -1;

            string tmp = "";

            // IDs are joined with a trailing comma, e.g. IDs 3 and 7 → "3,7,". No displayed info →
            // "".
            foreach (WeatherInfo m in library.WeatherSettings.GetDisplayedInfo())
                tmp = tmp + m.ID + ",";

            Properties.Settings.Default.WeatherDisplayInfos = tmp;

            // Nothing is persisted until this call. The assignments above only change the
            // in-memory settings.
            Properties.Settings.Default.Save();
        }


        /// <summary>
        /// Notifies the change of the property.
        /// </summary>
        /// <param name="info">PropertyName</param>
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region members

        private bool mShowWarnings;
        private String mLanguage;
        private CultureInfo mCulture;
        private AppConfig mConfig;
        private Dictionary<string, Skin> mLoadedSkins = new Dictionary<string, Skin>();

        #endregion  // members

        #region file/directory cleanup

        public void CleanupTemDir(String tempDir)
        {
        }
        #endregion

        #region parameter status 

        /// <summary>
        /// Event catcher central
        /// </summary>
        public static void OnUserWarnChanged(Object sender, ParameterTargetType warnType, bool isActive, bool isChannel)
        {

            // With no subscriber, EtsWarning and SDCardWarning stay unchanged. Other target types
            // only raise the event.
            if (CTEdit.Core.WorkspaceOptions.WarnUserChanged != null)
            {
                switch (warnType)
                {
                    case ParameterTargetType.ets:
                        EtsWarning = isActive;
                        break;
                    case ParameterTargetType.sdcard:
                        SDCardWarning = isActive;
                        break;
                    default:
                        break;
                }
                // rise the event
                CTEdit.Core.WorkspaceOptions.WarnUserChanged(sender, new WarnUserEventArgs(warnType, isActive, isChannel));
            }

        }
        /// <summary>
        /// projects Parameter status 
        /// </summary>
        private Dictionary<ParameterTargetType, Dictionary<string, ETSParameter>> ParametersStatus = new Dictionary<ParameterTargetType, Dictionary<string, ETSParameter>>();

        /// <summary>
        /// Show ets warning status
        /// </summary>
        public static bool EtsWarning = false;

        /// <summary>
        /// Show sdcard warning status
        /// </summary>
        public static bool SDCardWarning = false;

        /// <summary>
        /// Show project parameter warning
        /// </summary>
        public static bool ProjectParamWarning = false;
        #endregion Parameter status

        #region folder helper

        private static Logger _log = new Log.Logger("WorkspaceOptions");

        private String _outputPath;

        private String _tmpDirectory;

        /// <summary>
        /// Set the path-values e.g. the config-folder.
        /// </summary>
        private void SetOutputPath()
        {
            // Set only once per instance. The random segment gives each instance its own folder,
            // e.g. %TEMP%\Siemens\Contouch\<random 8.3 name>. The folder is not created here.
            if (_outputPath == null)
            {

                _outputPath = Path.Combine(
                            Path.GetTempPath(),
                            @"Siemens\Contouch");
                _outputPath = Path.Combine(
                                _outputPath,
                                Path.GetRandomFileName());
                // GetDumpPath and GetEtsProjectPath rely on this. They fail until an Init method
                // has set it.
                _tmpDirectory = Path.GetTempPath();

                _log.LogByLine(TraceLevel.Verbose, "RootOutputDir={0}", _outputPath);
            }
        }

        internal string GetDumpPath(string fileName)
        {
            // A new folder for each call, named by the UTC time to the millisecond. Two calls
            // within the same millisecond share one folder.
            var folder = Path.Combine(_tmpDirectory, @"Siemens\Contouch\Dump\" + DateTime.UtcNow.ToString("yyyy-MM-dd--HH-mm-ss-fff", CultureInfo.InvariantCulture));
            var dir = new DirectoryInfo(folder);
            if (!dir.Exists)
            {
                dir.Create();
            }
            return Path.Combine(folder,fileName);
        }

       

        internal string GetEtsProjectPath(string filePostfix)
        {
            var folder = Path.Combine(_tmpDirectory, @"Siemens\Contouch\Project");
            
            var dir = new DirectoryInfo(folder);
            if (!dir.Exists)
            {
                dir.Create();
            }
            // The postfix is appended directly to the timestamp with no separator, so it should
            // carry its own dot or prefix.
            return Path.Combine(folder, DateTime.UtcNow.ToString("yyyy-MM-dd--HH-mm-ss-fff", CultureInfo.InvariantCulture) + filePostfix);
        }
        #endregion folder helper

        #region start modus

        /// <summary>
        /// Init method from CTEdit.
        /// </summary>
        public void InitFromStandalone(string path)
        {
            IsPlugin = false;
            BasePath = path;

            // Must come before anything that reads OutputPath, such as the skin folders.
            SetOutputPath();

            // Reads the configuration from the base path set just above.
            this.LoadAppSettings(this.BasePath);

            this.Load();
        }

        /// <summary>
        /// Init from plugin.
        /// </summary>
       public void InitFromPlugIn(string path)
        {
            IsPlugin = true;
            BasePath = path;

            SetOutputPath();

            LoadAppSettings(BasePath);

            this.Load();
        }

       /// <summary>
       /// Unit test init.
       /// </summary>
        public void InitFromUnitTests(bool isPlugIn, string basePath, string outputDirectory, string tmpDirectory)
        {
            IsPlugin = isPlugIn;
            BasePath = basePath;
            // Sets the folders directly, so no random output folder is created for tests.
            _outputPath = outputDirectory;
            _tmpDirectory = tmpDirectory;
            LoadAppSettings(BasePath);
            this.Load();
        }
        #endregion
    }
}
