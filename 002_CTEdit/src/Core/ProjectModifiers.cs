/*
 * Tracks whether a project has changed since three reference points: the saved project, the SD
 * card output and the ETS export. It stores checksum strings of project parts and compares them
 * with fresh ones. Each flag's setter records current checksums when set false and clears them
 * when set true. Each getter reports a change when a workspace warning is set, a stored checksum
 * is missing or one differs. SaveState and ResetToSavedState snapshot and restore the flags with
 * checksums cached during each call.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Ets.Plugin.Helper;
using ChecksumUtils = Ets.Plugin.Helper.ChecksumUtils;
using CTEdit.Persistence;
using System.Runtime.Serialization;

namespace CTEdit.Core
{
    [DataContract()]
    public class ProjectModifiers
    {
        #region private members
        /// <summary>
        /// Checksum cache keyed by the CheckDataType name, used only while UseCache is true and
        /// recreated empty around each cached call.
        /// </summary>
        [DataMember()]
        private Dictionary<string, string> mKeepStatus;

        [DataMember()]
        private string mMD5Languages;

        [DataMember()]
        private string mMD5Channels;

        [DataMember()]
        private string mMD5Scenes;

        [DataMember()]
        private string mMD5Layers;

        [DataMember()]
        private string mMD5SchedulerData;

        [DataMember()]
        private string mSDLanguages;

        [DataMember()]
        private string mSDChannels;

        [DataMember()]
        private string mSDScenes;

        [DataMember()]
        private string mSDLayers;

        [DataMember()]
        private string mSDSchedulerData;

        [DataMember()]
        private string mSDSkin;

        /// <summary>
        /// The ETS baseline covers channels only.
        /// </summary>
        [DataMember()]
        private string mETSChannels;

        /// <summary>
        /// These are not data members, so they are not part of the data contract.
        /// </summary>
        private Project mProject;
        private Library mLibrary;
        private WorkspaceOptions mWorkspaceOptions;

        private bool UseCache { get; set; }

        #endregion

        #region constructor + init

        /// <summary>
        /// object constructor
        /// </summary>
        public ProjectModifiers(Project project, WorkspaceOptions workspaceOptions, Library library)
        {
            this.mProject = project;
            this.mLibrary = library;
            this.mWorkspaceOptions = workspaceOptions;

            UseCache = false;
        }

        private enum CheckDataType
        {
            Languages,
            Channels,
            Scenes,
            Layers,
            SchedulerData,
            Skin
        }

        /// <summary>
        /// get the status
        /// </summary>
        private string GetStatus(CheckDataType type)
        {
            // UseCache is tested first, so mKeepStatus, which is null until SaveState or
            // ResetToSavedState first runs, is not touched outside those calls.
            if (UseCache && mKeepStatus.ContainsKey(type.ToString()))
            {
                return mKeepStatus[type.ToString()];
            }

            string status = null;
            switch (type)
            {
                case CheckDataType.Languages:
                    {
                        ChecksumUtils.CreateChecksum checksum = new ChecksumUtils.CreateChecksum();
                        status = checksum.Create(new List<ChecksumUtils.ObjectNamePair>() { new ChecksumUtils.ObjectNamePair(mProject.Languages, "Languages") });
                        break;
                    }
                case CheckDataType.Channels:
                    {
                        ChecksumUtils.CreateChecksum checksum = new ChecksumUtils.CreateChecksum();
                        status = checksum.Create(new List<ChecksumUtils.ObjectNamePair>() { new ChecksumUtils.ObjectNamePair(mProject.Channels, "Channels") });
                        break;
                    }
                case CheckDataType.Scenes:
                    {
                        ChecksumUtils.CreateChecksum checksum = new ChecksumUtils.CreateChecksum();
                        status = checksum.Create(new List<ChecksumUtils.ObjectNamePair>() { new ChecksumUtils.ObjectNamePair(mProject.Scenes, "Scenes") });
                        break;
                    }
                case CheckDataType.Layers:
                    {
                        ChecksumUtils.CreateChecksum checksum = new ChecksumUtils.CreateChecksum();
                        status = checksum.Create(new List<ChecksumUtils.ObjectNamePair>() { new ChecksumUtils.ObjectNamePair(mProject.Layers, "Layers") });
                        break;
                    }
                case CheckDataType.SchedulerData:
                    {
                        ChecksumUtils.CreateChecksum checksum = new ChecksumUtils.CreateChecksum();
                        status = checksum.Create(new List<ChecksumUtils.ObjectNamePair>() { new ChecksumUtils.ObjectNamePair(mProject.SchedulerData, "SchedulerData") });
                        break;
                    }
                case CheckDataType.Skin:
                    {
                        // With no active skin the status is null; a skin whose name is null is
                        // hashed as "".
                        if (mProject.ActiveSkin != null)
                        {
                            status = ChecksumUtils.CreateChecksum.Create(mProject.ActiveSkin.Name ?? "");
                        }
                        else
                        {
                            status = null;
                        }
                        break;
                    }
            }

            // Null results are cached too, so the skin status is not recomputed within one cached
            // call.
            if (UseCache)
            {
                mKeepStatus[type.ToString()] = status;	
            }
            return status;
        }

        #endregion

        /// <summary>
        /// workaround: zum speichern der laderoutine, die von verschiedenen stellen verwendet wird.
        /// </summary>
        public void SaveState()
        {
            // Caching lets the three getters share one checksum per data type, since Modified and
            // SDModified both need channels, layers, languages, scenes and scheduler data.
            UseCache = true;
            mKeepStatus = new Dictionary<string, string>();

            ProjectModifiedState = Modified;
            SDModifiedState = SDModified;
            ETSModifiedState = ETSModified;
                
            // Caching is switched off and the cache emptied, so later reads see current project
            // data.
            UseCache = false;
            mKeepStatus = new Dictionary<string, string>();
        }

        /// <summary>
        /// workaround: zum speichern der laderoutine, die von verschiedenen stellen verwendet wird.
        /// </summary>
        public void ResetToSavedState()
        {
            UseCache = true;
            mKeepStatus = new Dictionary<string, string>();

            // Restoring goes through the setters, so a flag saved as unmodified is rebaselined on
            // the project data present now, not at SaveState. For such flags the SD and ETS
            // parameter status is also reset.
            Modified = ProjectModifiedState;
            SDModified = SDModifiedState;
            ETSModified = ETSModifiedState;

            UseCache = false;
            mKeepStatus = new Dictionary<string, string>();
        }

        #region properties
                    
        private bool ProjectModifiedState { get; set; }
        private bool SDModifiedState { get; set; }
        private bool ETSModifiedState { get; set; }
      
        public bool Modified 
        { 
            get
            {
                // The warning flag and missing checksums are checked before any checksum is
                // computed; the skin is not part of this flag.
                return WorkspaceOptions.ProjectParamWarning
                    || mMD5Channels == null || mMD5Layers == null || mMD5Languages == null || mMD5Scenes == null || mMD5SchedulerData == null
                    || mMD5Channels != GetStatus(CheckDataType.Channels) 
                    || mMD5Layers != GetStatus(CheckDataType.Layers)
                    || mMD5Languages != GetStatus(CheckDataType.Languages)
                    || mMD5Scenes != GetStatus(CheckDataType.Scenes)
                    || mMD5SchedulerData != GetStatus(CheckDataType.SchedulerData);
            }
            set
            {
              // For example, Modified = false stores current checksums and clears
              // ProjectParamWarning, so the getter returns false until data changes. Modified =
              // true nulls them, keeping the getter true until the next false.
              this.mMD5Languages = value ? null : GetStatus(CheckDataType.Languages);
              this.mMD5Channels = value ? null : GetStatus(CheckDataType.Channels);
              this.mMD5Scenes = value ? null : GetStatus(CheckDataType.Scenes);
              this.mMD5Layers = value ? null : GetStatus(CheckDataType.Layers);
              this.mMD5SchedulerData = value ? null : GetStatus(CheckDataType.SchedulerData);

              WorkspaceOptions.ProjectParamWarning = value;
            }
        }
            
        public bool SDModified 
        { 
            get
            {
                // Also covers the skin. With no active skin the stored and current skin status are
                // both null, and the null check keeps this flag true.
                return WorkspaceOptions.SDCardWarning 
                    || (mSDChannels == null || mSDLayers == null || mSDLanguages == null || mSDScenes == null || mSDSchedulerData == null || mSDSkin == null)
                    || mSDChannels != GetStatus(CheckDataType.Channels) 
                    || mSDLayers != GetStatus(CheckDataType.Layers)
                    || mSDLanguages != GetStatus(CheckDataType.Languages)
                    || mSDScenes != GetStatus(CheckDataType.Scenes)
                    || mSDSchedulerData != GetStatus(CheckDataType.SchedulerData) 
                    || mSDSkin != GetStatus(CheckDataType.Skin);
            }
            set
            {
                this.mSDLanguages = value ? null : GetStatus(CheckDataType.Languages);
                this.mSDChannels = value ? null : GetStatus(CheckDataType.Channels);
                this.mSDScenes = value ? null : GetStatus(CheckDataType.Scenes);
                this.mSDLayers = value ? null : GetStatus(CheckDataType.Layers);
                this.mSDSchedulerData = value ? null : GetStatus(CheckDataType.SchedulerData);
                this.mSDSkin = value ? null : GetStatus(CheckDataType.Skin);

                // Only marking the SD card as current resets its parameter status; marking it
                // modified leaves that status alone.
                if (value == false)
                {
                    mWorkspaceOptions.ResetParametersStatus(ParameterTargetType.sdcard, mProject, mLibrary);
                }
            }
        }

        public bool ETSModified 
        { 
            get
            {
                // No null check is needed here, because a cleared baseline differs from any
                // non-null channel checksum.
                return WorkspaceOptions.EtsWarning || (mETSChannels != GetStatus(CheckDataType.Channels));
        
            }
            set
            {
                this.mETSChannels = value ? null : GetStatus(CheckDataType.Channels);
                if (value == false)
                {
                    mWorkspaceOptions.ResetParametersStatus(ParameterTargetType.ets, mProject, mLibrary);
                }
            }
        }


        #endregion
        #region public Methods

        /// <summary>
        /// set all modified flags to same full way
        /// </summary>
        public void ResetModifiedAll()
        {
            // Each setter computes its checksums afresh, since caching is off here; the SD and ETS
            // parameter status are both reset.
            this.Modified = false;
            this.SDModified = false;
            this.ETSModified = false;
        }

        #endregion
    }
}
