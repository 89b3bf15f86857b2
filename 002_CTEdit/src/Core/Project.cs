/*
 * Holds the editable state of one device project: its languages, channels, scenes, menu layers,
 * scheduler data, and the device's ETS parameters and communication objects. After construction or
 * deserialization, Init fills in any missing collections and only then hooks the collection-change
 * handlers. Those handlers keep channel and scene names linked to languages, renumber layer
 * positions, and clear scheduler intervals and layer items that point at a removed scene. ETS
 * parameter values live in three places that the read and write methods keep in step: the
 * library's device parameter table, the working _ETSParameters collection with its key index, and
 * the persisted _ETSParameters2Save subset. A ConfigEncoder, built from a checksum of the visible
 * communication object keys and the assembly version, is written into the versioning parameter by
 * SetConfigID before parameters are pushed to the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Collections.Specialized;
using CTEdit.Persistence;
using Ets.Plugin.Helper.Project;
using Ets.Plugin.Helper.Project.eib;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using System.ComponentModel;
using IconConverter;
using System.Reflection;
using System.Windows;
using Ets.Plugin.Helper.ETS;
using Ets.Plugin.Helper.ChecksumUtils;
using CTEdit.Controls.Scheduler;

namespace CTEdit.Core
{
    /// <summary>
    /// Data contract serialization writes only the DataMember members, so fields such as mLibrary,
    /// mWorkspaceOptions, _FileName and the working ETS collection are not stored. An instance
    /// created by the serializer does not run the constructor, which leaves those fields unset
    /// until Init, AfterDeserialized and the Library setter fill them.
    /// </summary>
    [Serializable, DataContract]
    public class Project
    {
        [NonSerialized]
        public const int MAX_ETS_COMOBJ_NAME_LENGTH = 50;

        [NonSerialized]
        public const int MAX_SCENE_NR = 64;

        [NonSerialized]
        public const string Heating_Category_Key = "Heating";

        [NonSerialized]
        public const string Scene_Category_Key = "Scene";

        [NonSerialized]
        public const string Channel_Category_Key = "Channel";

        private string _FileName;

        /// <summary>
        /// Not persisted; only ActiveSkinName is stored, and InitCheck normalizes that name through
        /// the library when no skin object is set.
        /// </summary>
        [NonSerialized]
        private Skin _ActiveSkin;

        /// <summary>
        /// Filled lazily from the workspace options by the ActiveLanguage getter the first time it
        /// is read while null.
        /// </summary>
        [NonSerialized]
        private string _ActiveLanguage;

        /// <summary>
        /// Working set of ETS parameters, one entry per device parameter key read from the device;
        /// it is rebuilt on each read and is not persisted.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ETSParameter> _ETSParameters;

        /// <summary>
        /// Maps ETSParameter.Key to its entry in _ETSParameters for constant-time lookup in
        /// GetEtsParameter and WriteEtsParameters. It must be rebuilt through
        /// BuildETSParameterIndex whenever _ETSParameters is replaced by a new collection object.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, ETSParameter> _ETSParametersIndex;

        /// <summary>
        /// Persisted subset of parameters: ReadEtsParameters fills it with the visible device
        /// parameters plus the versioning parameter. WriteEtsParameters expands each entry back
        /// onto every device parameter that shares its Name.
        /// </summary>
        [DataMember]
        private ObservableCollection<ETSParameter> _ETSParameters2Save;

        [NonSerialized]
        private ProjectModifiers _ProjectModifiers;

        /// <summary>
        /// Built lazily by the ConfigEncoder getter through ConfigEncoderRefresh, or replaced from
        /// the stored parameter string by SyncConfigEncoder.
        /// </summary>
        [NonSerialized]
        private ConfigEncoder mConfigEncoder;

        private Persistence.Library mLibrary;

        private WorkspaceOptions mWorkspaceOptions;

        /// <summary>
        /// The ETS indicator is not persisted and starts false on every load, while the SD card
        /// indicator below is a data member and survives saving.
        /// </summary>
        [NonSerialized]
        private bool _ETSProgrammingRequired = false;

        [DataMember]
        private bool _SDcardProgrammingRequired = false;

        /// <summary>
        /// Fixed format number that the constructor copies into Version; a deserialized project's
        /// Version holds whatever value it was saved with, which can differ from this one.
        /// </summary>
        public int ProjectVersion { get { return 9; } }

        public ObservableCollection<ETSParameter> ETSParameters2Save { get { return _ETSParameters2Save; } }

        /// <summary>
        /// Write-only setter that lets a caller supply the library to an instance whose mLibrary
        /// was not restored by deserialization.
        /// </summary>
        public Library Library
        {
            set { mLibrary = value; }
        }

        #region Init

        /// <summary>
        /// Creates every collection empty, so a new project needs no repair from InitCheck.
        /// Modifiers and SchedulerData receive this instance, so they are created after the
        /// collections they may reach through it.
        /// </summary>
        public Project(Library library, WorkspaceOptions workspaceOptions)
        {
            mLibrary = library;
            mWorkspaceOptions = workspaceOptions;
            Version = ProjectVersion;
            Languages = new ObservableCollection<Language>();
            // Collapses duplicate languages on every Add; this subscription is made only here, not
            // in Init or after deserialization.
            Languages.CollectionChanged += new NotifyCollectionChangedEventHandler(RemoveDuplicateLanguages);
            ActiveSkin = new Skin(mLibrary, mWorkspaceOptions);
            Channels = new ObservableCollection<Channel>();
            Scenes = new ObservableCollection<Scene>();
            Layers = new ObservableCollection<Layer>();
            _ETSParameters = new ObservableCollection<ETSParameter>();
            // Creates an empty index and subscribes the change handler to the new collection, so
            // later additions go into the index.
            BuildETSParameterIndex();
            _ETSParameters2Save = new ObservableCollection<ETSParameter>();
            EtsDeviceCommunicationObjects = new List<Ets.Plugin.Helper.ETS.CommunicationObject>();
            Modifiers = new ProjectModifiers(this, mWorkspaceOptions, mLibrary);
            SchedulerData = new SchedulerData(this);
        }

        /// <summary>
        /// InitCheck runs before ProjectEventSetup, so the default language that InitCheck may add
        /// does not pass through Languages_CollectionChanged. Handlers are added without removing
        /// any first, so each call to Init attaches another set.
        /// </summary>
        public void Init()
        {
            InitCheck();
            ProjectEventSetup();
        }

        #endregion
        #region ETSParameter Handling

        /// <summary>
        /// Reuses the dictionary when one exists and refills it from the current collection.
        /// Dictionary.Add throws ArgumentException when two entries share a Key, so _ETSParameters
        /// must hold unique keys at this point. Every call subscribes the handler to the collection
        /// currently in _ETSParameters, so it is meant to run once per new collection object.
        /// </summary>
        private void BuildETSParameterIndex()
        {
            if (_ETSParametersIndex == null)
            {
                _ETSParametersIndex = new Dictionary<string, ETSParameter>();
            }
            else
            {
                _ETSParametersIndex.Clear();
            }

            if (_ETSParameters != null)
            {
                foreach (ETSParameter p in _ETSParameters)
                {
                    _ETSParametersIndex.Add(p.Key, p);
                }

                _ETSParameters.CollectionChanged += new NotifyCollectionChangedEventHandler(_ETSParameters_CollectionChanged);
            }
        }

        /// <summary>
        /// Mirrors each change of _ETSParameters into the key index. Move needs no handling because
        /// moving an item does not change its key.
        /// </summary>
        private void _ETSParameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ETSParameter p in e.NewItems)
                {
                    // On Add, an existing key is overwritten rather than rejected, so the most
                    // recently added object for a key is the one returned by lookups.
                    if (!_ETSParametersIndex.ContainsKey(p.Key))
                    {
                        _ETSParametersIndex.Add(p.Key, p);
                    }
                    else
                    {
                        _ETSParametersIndex[p.Key] = p;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removal is by key, so removing an object also drops any other entry that was
                // indexed under the same key.
                foreach (ETSParameter p in e.OldItems) _ETSParametersIndex.Remove(p.Key);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (ETSParameter p in e.OldItems) _ETSParametersIndex.Remove(p.Key);
                foreach (ETSParameter p in e.NewItems) _ETSParametersIndex.Add(p.Key, p);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Clear raises Reset, which carries no item lists; the index is rebuilt from the
                // collection's current contents, which is empty after a Clear.
                _ETSParametersIndex.Clear();
                if (_ETSParameters != null)
                {
                    foreach (ETSParameter p in _ETSParameters) _ETSParametersIndex.Add(p.Key, p);
                }
            }
        }

        #endregion

        public ProjectModifiers Modifiers
        {
            get { return _ProjectModifiers; }
            set { _ProjectModifiers = value; }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public string DeviceKey { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        /// <summary>
        /// Besides storing the skin, the setter records its name for persistence and asks the skin
        /// to attach its symbols to the current Layers; setting null only clears the stored name.
        /// </summary>
        public Skin ActiveSkin
        {
            get { return _ActiveSkin; }
            set
            {
                _ActiveSkin = value;
                if (value != null)
                {
                    ActiveSkinName = _ActiveSkin.Name;
                    AttachSymbols();
                }
                else
                {
                    ActiveSkinName = null;
                }
            }
        }

        [DataMember]
        public string ActiveSkinName { get; set; }

        /// <summary>
        /// Falls back to the workspace-wide language on first read and then keeps that value until
        /// it is set explicitly.
        /// </summary>
        public string ActiveLanguage
        {
            get 
            {
                if (_ActiveLanguage == null)
                {
                    _ActiveLanguage = mWorkspaceOptions.Language;
                }
                return _ActiveLanguage;
            }
            set { _ActiveLanguage = value; }
        }

        [DataMember]
        public ObservableCollection<Language> Languages { get; set; }

        [DataMember]
        public ObservableCollection<Channel> Channels { get; set; }

        [DataMember]
        public ObservableCollection<Scene> Scenes { get; private set; }

        [DataMember]
        public ObservableCollection<Layer> Layers { get; private set; }

        [DataMember]
        public SchedulerData SchedulerData { get; private set; }

        public ObservableCollection<ETSParameter> ETSParameters
        {
            get { return _ETSParameters; }
            set { _ETSParameters = value; }
        }

        [DataMember]
        public List<CommunicationObject> EtsDeviceCommunicationObjects { get; private set; }

        /// <summary>
        /// Creates the encoder on first access from the current library's communication objects;
        /// later reads return the same object until ConfigEncoderRefresh or SyncConfigEncoder
        /// replaces it.
        /// </summary>
        public ConfigEncoder ConfigEncoder
        {
            get
            {
                if (mConfigEncoder == null)
                {
                    ConfigEncoderRefresh(mLibrary);
                }

                return mConfigEncoder;
            }
            private set { mConfigEncoder = value; }
        }

        #region ProgrammingIndicators
        public bool IndicatorETSProgrammingRequired
        {
            get { return _ETSProgrammingRequired; }
            set { _ETSProgrammingRequired = value; }
        }

        public bool IndicatorSDcardProgrammingRequired
        {
            get { return _SDcardProgrammingRequired; }
            set { _SDcardProgrammingRequired = value; }
        }

        /// <summary>
        /// Marks only the ETS indicator; the SD card indicator keeps its value.
        /// </summary>
        public void SyncIndicators()
        {
            IndicatorETSProgrammingRequired = true;
        }
        #endregion

        /// <summary>
        /// Repairs a project after load: any collection the serializer left null is created empty.
        /// At least one language is guaranteed, taken from the workspace defaults.
        /// </summary>
        public void InitCheck()
        {
            if (Languages == null)
            {
                Languages = new ObservableCollection<Language>();
            }
            if (this.Languages.Count == 0)
            {
                this.Languages.Add(mWorkspaceOptions.GetDefaultLanguage(this));
            }

            // Without a skin object, only the stored skin name is passed through the library
            // check; ActiveSkin itself is not assigned here.
            if (ActiveSkin == null)
            {
                ActiveSkinName = this.mLibrary.CheckSkinName(ActiveSkinName);
            }

            if (Channels == null)
            {
                Channels = new ObservableCollection<Channel>();
            }

            if (Scenes == null)
            {
                Scenes = new ObservableCollection<Scene>();
            }

            if (Layers == null)
            {
                Layers = new ObservableCollection<Layer>();
            }


            // A newly created working collection needs its index and change subscription,
            // otherwise GetEtsParameter would find no entries.
            if (_ETSParameters == null)
            {
                _ETSParameters = new ObservableCollection<ETSParameter>();
                BuildETSParameterIndex();
            }

            if (_ETSParameters2Save == null)
            {
                _ETSParameters2Save = new ObservableCollection<ETSParameter>();
            }

            if (SchedulerData == null)
            {
                SchedulerData = new SchedulerData(this);
            }

            if (Modifiers == null)
            {
                Modifiers = new ProjectModifiers(this, mWorkspaceOptions, mLibrary);
            }

            if (EtsDeviceCommunicationObjects == null)
            {
                EtsDeviceCommunicationObjects = new List<Ets.Plugin.Helper.ETS.CommunicationObject>();
            }

            // Runs last because it needs SchedulerData, which the check just above guarantees is
            // not null.
            SchedulerData.InitForProcessing();
        }

        /// <summary>
        /// Copies the items first, so that passing Layers itself, or a lazy query over it, does not
        /// change the collection while it is being enumerated, which would throw. Each Remove
        /// raises a separate Remove notification; a null argument does nothing.
        /// </summary>
        public void DeleteLayers(IEnumerable<Layer> layers)
        {
            if (layers != null)
            {
                ObservableCollection<Layer> temp = new ObservableCollection<Layer>();

                foreach (Layer layer in layers)
                {
                    temp.Add(layer);
                }

                foreach (Layer layer in temp)
                {
                    Layers.Remove(layer);
                }
            }
        }

        /// <summary>
        /// Asks every layer to refresh its text; the result depends only on each layer's own
        /// SyncText.
        /// </summary>
        public void SyncLayersText()
        {
            foreach (Layer layer in Layers)
            {
                layer.SyncText();
            }
        }

        /// <summary>
        /// Attaches the change handlers for languages, channels, scenes and layers; Init calls this
        /// after InitCheck, so these collections are not null here.
        /// </summary>
        private void ProjectEventSetup()
        {
            Languages.CollectionChanged += new NotifyCollectionChangedEventHandler(Languages_CollectionChanged);
            Channels.CollectionChanged += new NotifyCollectionChangedEventHandler(Channels_CollectionChanged);
            Scenes.CollectionChanged += new NotifyCollectionChangedEventHandler(Scenes_CollectionChanged);
            Layers.CollectionChanged += new NotifyCollectionChangedEventHandler(Layers_CollectionChanged);
        }

        private void Channels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only single removals trigger cleanup; Clear raises Reset, which this switch ignores, so
        /// no DeleteSceneCleanUp call is made for scenes removed that way.
        /// </summary>
        private void Scenes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    foreach(Scene scene in e.OldItems)
                    {
                        DeleteSceneCleanUp(scene);
                    }
                    break;
            }
        }

        /// <summary>
        /// Pairwise scan that keeps the first occurrence by Language.Equals and removes later ones.
        /// The ii-- step re-examines the element that slides into the freed slot. Example: [de, en,
        /// de, de] at i=0 removes index 2, steps back, finds the next de now at index 2 and removes
        /// it, leaving [de, en].
        /// </summary>
        private void RemoveDuplicateLanguages(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                for (int i = 0; i < this.Languages.Count; i++)
                {
                    Language outerItem = this.Languages[i];
                    for (int ii = i + 1; ii < this.Languages.Count; ii++)
                    {
                        Language innerItem = this.Languages[ii];
                        if (innerItem.Equals(outerItem))
                        {
                            this.Languages.RemoveAt(ii);
                            ii--;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Keeps the per-language entries of every channel and scene name collection in step with
        /// Languages: added languages are linked and removed ones unlinked. Replace and Reset are
        /// not handled.
        /// </summary>
        private void Languages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (Language lang in e.NewItems)
                    {
                        AssignLanguages(lang, true);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (Language lang in e.OldItems)
                    {
                        AssignLanguages(lang, false);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only layers added after Init get this subscription; layers already present when Init
        /// runs, and layers that arrive through Replace, are not subscribed.
        /// </summary>
        private void Layers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (Layer layer in e.NewItems)
                    {
                        layer.PropertyChanged += new PropertyChangedEventHandler(this.LayerItem_PropertyChanged);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reacts only to LayerGuiPosition changes. It sets the next layer of the same type to its
        /// own index plus one. When that assignment raises the same notification, the handler runs
        /// again for the following layer, so the renumbering ripples to the end. Example with
        /// same-type layers A, B, C: a change on B (index 1) sets C to 2; C's change finds index 2,
        /// which is the last, and stops.
        /// </summary>
        private void LayerItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is Layer)
            {
                Layer layer = (Layer)sender;

                switch (e.PropertyName)
                {
                    case "LayerGuiPosition":

                        // Positions are compared within the layers of the same type, taken in the
                        // order they appear in Layers.
                        ObservableCollection<Layer> layers = GetLayersByType(layer.Type);

                        if (layers != null && layers.Count > 0)
                        {
                            int position = layers.IndexOf(layer);
                            if (position < (layers.Count - 1))
                            {
                                layers[position + 1].LayerGuiPosition = position + 1;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// A scene counts as used when a scheduler interval holds that exact Scene object, compared
        /// by reference. It also counts as used when any layer item's function has the same Key as
        /// one of the scene's functions. A null scene gives false.
        /// </summary>
        public bool IsSceneUsed(Scene scene)
        {
            // check scheduler for scene
            if (scene != null)
            {
                if (SchedulerData != null && SchedulerData.Scenarios != null)
                {
                    foreach (SchedulerScenario scenario in SchedulerData.Scenarios)
                    {
                        foreach (SchedulerInterval interval in scenario.Intervals)
                        {
                            if (interval.Value is Scene)
                            {
                                Scene schedulerScene = interval.Value as Scene;
                                if (schedulerScene != null)
                                {
                                    if (schedulerScene == scene)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (Layer layer in Layers)
                {
                    foreach (LayerItem layerItem in layer.Childs)
                    {
                        if (layerItem.Function != null)
                        {
                            foreach (Function function in scene.Functions)
                            {
                                if (function.Key.Equals(layerItem.Function.Key))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A channel counts as used in three cases: a scene holds a ChannelValue for its key that
        /// is marked IsUsed, a scheduler scenario references that exact Channel object, or a layer
        /// item uses one of the channel's functions by key. The first case found returns true; a
        /// null channel gives false.
        /// </summary>
        public bool IsChannelUsed(Channel channel)
        {
            if (channel != null)
            {
                if (Scenes != null)
                {
                    foreach (Scene scene in Scenes)
                    {
                        if (scene.Channels != null)
                        {
                            // Only the count is needed, so any single matching value is enough for
                            // true.
                            IEnumerable<ChannelValue> values =
                                from chValue in scene.Channels
                                where channel.Key.Equals(chValue.ChannelKey)
                                && chValue.IsUsed == true
                                select chValue;

                            if (values.Count() > 0)
                            {
                                return true;
                            }
                        }
                    }
                }

                if (SchedulerData != null && SchedulerData.Scenarios != null)
                {
                    foreach (SchedulerScenario scenario in SchedulerData.Scenarios)
                    {
                        if (scenario.Reference is Channel)
                        {
                            Channel schedulerChannel = scenario.Reference as Channel;
                            if (schedulerChannel != null)
                            {
                                if (schedulerChannel == channel)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                foreach (Layer layer in Layers)
                {
                    foreach (LayerItem layerItem in layer.Childs)
                    {
                        if (layerItem.Function != null)
                        {
                            foreach (Function myfunction in channel.GetFunctions())
                            {
                                if (myfunction.Key.Equals(layerItem.Function.Key))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Cleans up the dependencies of a deleted scene before it has been deleted.
        /// </summary>
        /// <param name="delScene"></param>
        private void DeleteSceneCleanUp(Scene delScene)
        {
            // Runs from the Scenes Remove notification, so the scene is already out of Scenes when
            // this is called. Scheduler intervals that hold the same Scene object are emptied.
            // Layer items whose function key matches one of the scene's functions lose their
            // function; the break stops at the first match for each item.
            if (delScene == null)
                return;

            // cleanup scheduler scenarios
            if (SchedulerData != null && SchedulerData.Scenarios != null)
            {
                foreach (SchedulerScenario scenario in SchedulerData.Scenarios)
                {
                    foreach (SchedulerInterval interval in scenario.Intervals)
                    {
                        if (interval.Value is Scene)
                        {
                            Scene schedulerScene = interval.Value as Scene;
                            if (schedulerScene != null)
                            {
                                if (schedulerScene == delScene)
                                {
                                    interval.Value = null;
                                }
                            }
                        }
                    }
                }
            }

            foreach (Layer layer in Layers)
            {
                foreach (LayerItem layerItem in layer.Childs)
                {
                    // remove the functions used
                    if (layerItem.Function != null)
                    {
                        foreach (Function myfunction in delScene.Functions)
                        {
                            if (myfunction.Key.Equals(layerItem.Function.Key))
                            {
                                layerItem.Function = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cleans up the dependencies of a deactivated channel.
        /// This could be any function of a specifc channel.
        /// </summary>
        /// <param name="delCh"></param>
        public void DeactivateChannelCleanUp(Channel delCh)
        {
            // Works in three passes. First, for every layer item whose function belongs to the
            // channel: on a normal layer the function is cleared, while on a hidden layer the
            // layer's GroupKey is recorded and the rest of that hidden layer is skipped. Second,
            // items on non-hidden layers that link to a recorded group lose their function, symbol
            // and text. Third, the channel's values in every scene are marked unused and emptied.
            // A null channel does nothing.
            if (delCh != null)
            {
                // find all group keys of hidden layers which are used
                // and remove the functions from these layers
                // the result can be seen only for the items
                // which are anchored on that layer on the layers which
                // open that hiddenlayer
                List<string> tempHiddenLayerGroupKeys = new List<string>();
                foreach (Layer layer in Layers)
                {
                    foreach (LayerItem layerItem in layer.Childs)
                    {
                        // remove the functions used
                        if (layerItem.Function != null)
                        {
                            // Set when the match is on a hidden layer, so the outer item loop
                            // stops too; one match is enough to mark the whole group.
                            bool nextLayerIsDone = false;

                            foreach (Function myfunction in delCh.GetFunctions())
                            {
                                if (myfunction.Key.Equals(layerItem.Function.Key))
                                {
                                    if (LayerType.HiddenLayer.Equals(layer.Type))
                                    {
                                        // Keeps each group key once, even when several hidden
                                        // layers of the same group use the channel.
                                        if (tempHiddenLayerGroupKeys.Contains(layer.GroupKey) == false)
                                        {
                                            tempHiddenLayerGroupKeys.Add(layer.GroupKey);
                                        }

                                        // LayerItems on HiddenLayers will be removed
                                        // afterwards to clean up all the LayerItems
                                        // related with this HiddenLayer

                                        nextLayerIsDone = true;
                                        break;
                                    }
                                    else
                                    {
                                        layerItem.Function = null;
                                    }
                                    break;
                                }
                            }

                            if (nextLayerIsDone)
                            {
                                // Leaves the item loop for this hidden layer; the items on the
                                // hidden layer itself keep their functions, and only the linking
                                // items are cleared in the next pass.
                                break;
                            }
                        }
                    }
                }

                // All layeritems are removed which are
                // related with an unused HiddenLayer
                if (tempHiddenLayerGroupKeys.Count() > 0)
                {
                    // Matches are collected first and cleared afterwards, so the layer and item
                    // collections are only read during the scan. Hidden layers are skipped here
                    // because the clearing targets the items that open a hidden group.
                    List<LayerItem> itemCache = new List<LayerItem>();
                    foreach (Layer layer in Layers)
                    {
                        if (LayerType.HiddenLayer.Equals(layer.Type) == false)
                        {
                            foreach (LayerItem layerItem in layer.Childs)
                            {
                                foreach (String groupkey in tempHiddenLayerGroupKeys)
                                {
                                    if (groupkey.Equals(layerItem.LinkedLayerGroupKey))
                                    {
                                        itemCache.Add(layerItem);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    foreach (LayerItem layerItem in itemCache)
                    {
                        layerItem.Function = null;
                        layerItem.Symbol = null;
                        layerItem.Text = "";
                    }
                }

                // remove values from scenes

                if (Scenes != null)
                {
                    foreach (Scene scene in Scenes)
                    {
                        if (scene.Channels != null)
                        {
                            // Matches every value for the channel key, whether or not it was
                            // marked used, unlike the IsUsed filter in IsChannelUsed.
                            IEnumerable<ChannelValue> values =
                                from chValue in scene.Channels
                                where delCh.Key.Equals(chValue.ChannelKey)
                                select chValue;

                            foreach (ChannelValue chvalue in values)
                            {
                                chvalue.IsUsed = false;
                                chvalue.FunctionValues.Clear();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Syncs the Heating modes to the active ones
        /// </summary>
        public void SyncHeatingModes()
        {
            // Does nothing unless heating modes are shown. For scenarios in the Heating category,
            // each Temperature interval value is passed through the library's CheckMode. The
            // interval gets a new Temperature only when the checked value differs, so values that
            // are already valid keep their existing objects.
            if (SchedulerDefaultSetup.DisplayHeatingModes == false)
                return;

            if (SchedulerData != null && SchedulerData.Scenarios != null)
            {
                foreach (SchedulerScenario scenario in SchedulerData.Scenarios)
                {
                    if (Heating_Category_Key.Equals(scenario.Category))
                    {
                        foreach (SchedulerInterval interval in scenario.Intervals)
                        {
                            if (interval.Value is Temperature)
                            {
                                float val = ((Temperature)interval.Value).Value;
                                float valNew = mLibrary.CheckMode(val);
                                if (val != valNew)
                                {
                                    interval.Value = new Temperature(valNew);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the shared scheduler heating mode list from the library's active modes, adding
        /// one HeatingMode and one ColorSetup per mode with its value cast to float. Nothing
        /// happens when heating modes are hidden or the list is null.
        /// </summary>
        public void SchedulerUpdateDisplayHeatingModes()
        {
            if (SchedulerDefaultSetup.DisplayHeatingModes == true &&
                SchedulerDefaultSetup.Instance.HeatingModes != null)
            {
                SchedulerDefaultSetup.Instance.HeatingModes.Clear();

                foreach (HeatingModeSetup hmSetup in mLibrary.ActiveHeatingModes)
                {
                    SchedulerDefaultSetup.Instance.HeatingModes.Add(
                        new HeatingMode(hmSetup.Name, (float)hmSetup.Value));
                    SchedulerDefaultSetup.Instance.Colors.Add(
                        new ColorSetup(hmSetup.Color, (float)hmSetup.Value));
                }
            }
        }

        /// <summary>
        /// Recomputes navigation targets for the project's own layers.
        /// </summary>
        public void ReassignTargetLayer()
        {
            ReassignTargetLayer(this.Layers);
        }

        /// <summary>
        /// Orders the top layers by LayerGuiPosition and treats the first one as home. The first
        /// layer is processed with no home, while every other layer gets the first one as its home
        /// target. Null or empty input, or no top layers, changes nothing.
        /// </summary>
        public void ReassignTargetLayer(ObservableCollection<Layer> layers)
        {
            if (layers == null || layers.Count == 0)
            {
                return;
            }

            IOrderedEnumerable<Layer> topLayers =
                from layer in layers
                where (layer.Type == LayerType.TopLayer)
                orderby layer.LayerGuiPosition ascending
                select layer;

            if (topLayers.Count() < 1)
            {
                return;
            }

            Layer leadlayer = topLayers.ElementAt(0);

            ReassignTargetLayer(leadlayer, 0, topLayers, null);

            for (int i = 1; i < topLayers.Count(); i++)
            {
                Layer layer = topLayers.ElementAt(i);
                ReassignTargetLayer(layer, i, topLayers, leadlayer);
            }
        }

        /// <summary>
        /// Sets navigation targets for the menu items on one top layer, where i is that layer's
        /// index in the ordered sequence. Example with three top layers at i=2: GotoNext finds no
        /// index 3, so it gets null and is flagged Ignore; GotoPrevious points at index 1. At i=0,
        /// GotoPrevious gets null and GotoHome gets the null home that the caller passes for the
        /// first layer.
        /// </summary>
        private void ReassignTargetLayer(Layer layer, int i, IOrderedEnumerable<Layer> topLayers, Layer home)
        {
            foreach (LayerItem layeritem in layer.Childs)
            {
                if (layeritem.IsMenuItem == true && layeritem.Function != null)
                {
                    switch (layeritem.Function.Key)
                    {
                        case "GotoNext":
                            int next = i + 1;
                            if (next < topLayers.Count())
                            {
                                layeritem.TargetLayer = topLayers.ElementAt(next);
                                // Ignore is reset whenever a next layer exists, so an item that
                                // was ignored becomes active again after layers are added.
                                layeritem.Ignore = false;
                            }
                            else
                            {
                                layeritem.TargetLayer = null;
                                layeritem.Ignore = true;
                            }
                            break;

                        case "GotoHome":
                            layeritem.TargetLayer = home;
                            break;

                        case "GotoPrevious":
                            int prev = i - 1;
                            if (prev < 0)
                            {
                                layeritem.TargetLayer = null;
                            }
                            else
                            {
                                layeritem.TargetLayer = topLayers.ElementAt(prev);
                            }

                            break;

                        default:
                            break;
                    }
                }
            }
        }


        #region Read Only Data for Gui use and validation

        /// <summary>
        /// Returns the Ids of the active languages in collection order, or an empty list (never
        /// null) when there are none.
        /// </summary>
        public List<string> GetActiveLanguageIDs()
        {
            if (this.Languages.Count > 0)
            {
                IEnumerable<string> actLangs = from lang in this.Languages
                                               where lang.IsActive == true
                                               select lang.Id;

                if (actLangs.Count() > 0)
                {
                    return actLangs.ToList();
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// Returns the first language whose Id equals id, or null for a null id or no match.
        /// </summary>
        public Language GetLanguage(string id)
        {
            if (id != null && this.Languages.Count > 0)
            {
                IEnumerable<Language> langs = from lang in this.Languages
                                              where id.Equals(lang.Id)
                                              select lang;

                if (langs.Count() > 0)
                {
                    return langs.First();
                }
            }
            return null;
        }

        /// <summary>
        /// Guards the Index property against collisions. When another language already has the
        /// Index that the sender currently reports, the sender's Index is set back to the event's
        /// OldValue, which must be an int for the cast to succeed.
        /// </summary>
        public void Language_BeforePropertyChanged(object sender, BeforePropertyChangedEventArgs e)
        {
            if (sender is Language == false)
                return;

            Language language = (Language)sender;
            switch (e.PropertyName)
            {
                case "Index":
                    if (this.Languages != null)
                    {
                        foreach (Language l in this.Languages)
                        {
                            if (l != language)
                            {
                                if (l.Index == language.Index)
                                {
                                    language.Index = (int)e.OldValue;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Linear search returning the first channel with an equal Key; null or empty keys return
        /// null.
        /// </summary>
        public Channel GetChannel(string key)
        {
            if (string.IsNullOrEmpty(key) == false && Channels != null)
            {
                foreach (Channel c in this.Channels)
                {
                    if (c.Key.Equals(key))
                    {
                        return c;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// IsActive is nullable; channels whose value is null are treated as inactive and left out.
        /// </summary>
        public ObservableCollection<Channel> GetActiveChannels()
        {
            ObservableCollection<Channel> collection = new ObservableCollection<Channel>();

            if (Channels != null)
            {
                foreach (Channel c in Channels)
                {
                    if (c.IsActive != null)
                    {
                        if (c.IsActive.Value)
                        {
                            collection.Add(c);
                        }
                    }
                }
            }

            return collection;
        }

        /// <summary>
        /// Returns a new collection, so changes to it do not affect Layers, though it holds the
        /// same Layer objects.
        /// </summary>
        public ObservableCollection<Layer> GetLayersByType(LayerType t)
        {
            ObservableCollection<Layer> layers = new ObservableCollection<Layer>();

            foreach (Layer layer in Layers)
            {
                if (layer.Type == t)
                {
                    layers.Add(layer);
                }
            }

            return layers;
        }

        /// <summary>
        /// Returns the first layer with an equal Key, or null.
        /// </summary>
        public Layer GetLayer(string key)
        {
            if (key != null)
            {
                IEnumerable<Layer> layers =
                    from layer in Layers
                    where key.Equals(layer.Key)
                    select layer;

                if (layers.Count() > 0)
                {
                    return layers.First();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a lazy query over Layers that is evaluated each time it is enumerated, so it
        /// reflects later changes to Layers; a null group key returns null rather than an empty
        /// sequence.
        /// </summary>
        public IEnumerable<Layer> GetLayersByGroup(string groupkey)
        {
            if (groupkey != null)
            {
                IEnumerable<Layer> newLayers =
                    from layer in Layers
                    where groupkey.Equals(layer.GroupKey)
                    select layer;

                return newLayers;
            }
            return null;
        }

        /// <summary>
        /// True if there is an other item on any layer, which is referring
        /// to that layer. This function checks all layers of a loaded project
        /// if they are in use ==> no delete is needed
        /// </summary>
        /// <param name="groupkey"></param>
        /// <returns></returns>
        public bool OtherLayerItemsAreUsingGroup(string groupkey, LayerItem ignoreItem)
        {
            // The ignored item is compared by reference, which lets a caller ask whether any item
            // other than the one being edited still links to the group.
            foreach (Layer tmplayer in Layers)
            {
                IEnumerable<LayerItem> items =
                    from item in tmplayer.Childs
                    where groupkey.Equals(item.LinkedLayerGroupKey)
                    && item != ignoreItem
                    select item;

                if (items.Count() > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first layer built from the given template key, or null.
        /// </summary>
        public Layer GetLayerByTemplateKey(string templateKey)
        {
            if (templateKey != null)
            {
                IEnumerable<Layer> layers =
                    from layer in Layers
                    where templateKey.Equals(layer.LayerTemplate)
                    select layer;

                if (layers.Count() > 0)
                {
                    return layers.First();
                }
            }

            return null;
        }

        /// <summary>
        /// Every layer type except HiddenLayer counts as visible.
        /// </summary>
        public ObservableCollection<Layer> GetVisibleLayers()
        {
            ObservableCollection<Layer> layers = new ObservableCollection<Layer>();

            foreach (Layer layer in Layers)
            {
                if (layer.Type != LayerType.HiddenLayer)
                {
                    layers.Add(layer);
                }
            }

            return layers;
        }

        /// <summary>
        /// returns the hardcoded Entry Layer for each Skin/Color/Subline
        /// combination
        /// </summary>
        /// <returns></returns>
        public Layer GetHomeLayer()
        {
            // Uses the same ordering as ReassignTargetLayer, so the home layer here is the same
            // one given as the GotoHome target.
            IOrderedEnumerable<Layer> home =
                from layer in Layers
                where LayerType.TopLayer.Equals(layer.Type)
                orderby layer.LayerGuiPosition ascending
                select layer;

            if (home.Count() > 0)
            {
                Layer layer = home.ElementAt(0);
                return layer;
            }
            return null;
        }

        /// <summary>
        /// delivers scenes referenced in a project const Key
        /// </summary>
        public SortedDictionary<int, Scene> GetUsedScenesInProject()
        {
            // Collects scenes referenced by save-scenario or write-scenario-to-bus functions,
            // keyed by the scene number taken from the function's first parameter.
            // SortedDictionary returns them in ascending number order. Example: items with
            // parameters "5" and "2", each matching a scene key, give entries 2 then 5.
            SortedDictionary<int, Scene> usedScenes = new SortedDictionary<int, Scene>();

            foreach (Layer layer in Layers)
            {
                foreach (LayerItem layerItem in layer.Childs)
                {
                    if (layerItem.Function != null)
                    {
                        if (layerItem.Function.FunctionType.ID == FunctionIDs.SaveSzenario ||
                            layerItem.Function.FunctionType.ID == FunctionIDs.WriteSzenarioToBus)
                        {
                            if (layerItem.Function.Parameters != null && layerItem.Function.Parameters.Count > 0)
                            {
                                // The parameter value is matched as a string against Scene.Key and
                                // then converted; Convert.ToInt32 runs only after a scene key
                                // matches, and it throws FormatException if that shared value is
                                // not numeric.
                                string sceneNr = layerItem.Function.Parameters[0].Value;
                                foreach (Scene scene in this.Scenes)
                                {
                                    if (scene.Key.Equals(sceneNr))
                                    {
                                        // A scene referenced by several items is added once, under
                                        // its first occurrence.
                                        if (!usedScenes.ContainsKey(Convert.ToInt32(sceneNr)))
                                        {
                                            usedScenes.Add(Convert.ToInt32(sceneNr), scene);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return usedScenes;
        }

        /// <summary>
        /// Keeps scene order and includes only scenes whose HasUsedChannels reports true.
        /// </summary>
        public ObservableCollection<Scene> GetScenesWithUsedChannels()
        {
            ObservableCollection<Scene> scenes = new ObservableCollection<Scene>();

            foreach (Scene scene in Scenes)
            {
                if (scene.HasUsedChannels() == true)
                {
                    scenes.Add(scene);
                }
            }

            return scenes;
        }

        /// <summary>
        /// restores default function values of channels
        /// after editing a channel function
        /// </summary>
        public void ValidateChannelValues()
        {
            // Scene channel values are validated through each scene. Scheduler intervals holding a
            // ChannelValue directly are validated on their own, because they are not reached
            // through any scene.
            foreach (Scene scene in Scenes)
            {
                scene.ValidateChannelValues();
            }

            if (SchedulerData != null && SchedulerData.Scenarios != null)
            {
                foreach (SchedulerScenario scenario in SchedulerData.Scenarios)
                {
                    foreach (SchedulerInterval interval in scenario.Intervals)
                    {
                        ChannelValue chValue = interval.Value as ChannelValue;
                        if (chValue != null)
                        {
                            chValue.ValidateValues();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// returns a channel referred by function
        /// </summary>
        /// <param name="functionKey"></param>
        /// <returns></returns>
        public Channel GetFunctionDataReference(string functionKey)
        {
            // Returns the first channel that claims the function key, so if two channels claim the
            // same key the earlier one in Channels wins.
            if (string.IsNullOrEmpty(functionKey) || this.Channels == null)
                return null;

            foreach (Channel channel in this.Channels)
            {
                if (channel.IsFunctionForThisChannel(functionKey))
                {
                    return channel;
                }
            }

            return null;
        }

        /// <summary>
        /// Called from the ActiveSkin setter; passes the current Layers collection to the skin.
        /// </summary>
        private void AttachSymbols()
        {
            if (ActiveSkin != null)
            {
                this.ActiveSkin.AttachSymbols(this.Layers);
            }
        }

        /// <summary>
        /// Full resync of every channel and scene name collection against the current language
        /// list, unlike the per-language overload below.
        /// </summary>
        internal void AssignLanguages()
        {
            foreach (Channel ch in Channels)
            {
                ch.Names.SyncLanguage(Languages);
            }

            foreach (Scene sc in Scenes)
            {
                sc.Names.SyncLanguage(Languages);
            }
        }

        /// <summary>
        /// link true attaches the language to every channel and scene name collection, and false
        /// detaches it; Languages_CollectionChanged calls this with one language at a time.
        /// </summary>
        internal void AssignLanguages(Language lang, bool link)
        {
            foreach (Channel ch in Channels)
            {
                if (link)
                {
                    ch.Names.LinkLanguage(lang);
                }
                else
                {
                    ch.Names.UnlinkLanguage(lang);
                }
            }

            foreach (Scene sc in Scenes)
            {
                if (link)
                {
                    sc.Names.LinkLanguage(lang);
                }
                else
                {
                    sc.Names.UnlinkLanguage(lang);
                }
            }
        }

        #endregion

        #region ETS Specific

        /// <summary>
        /// Pushes the persisted parameter values to the device. The working set is emptied first.
        /// Then, for each saved parameter, every device parameter with the same Name, in SortText
        /// order, receives the saved value, and a clone carrying that device key joins the working
        /// set. Example: one saved entry named P with two device parameters named P produces two
        /// working entries, one per key.
        /// </summary>
        internal void WriteEtsParameters()
        {
            if (_ETSParameters != null)
            {
                // Clear raises Reset, which empties the index through the change handler, so the
                // ContainsKey check below starts from nothing.
                _ETSParameters.Clear();
            }
            else
            {
                _ETSParameters = new ObservableCollection<ETSParameter>();
                BuildETSParameterIndex();
            }

            foreach (ETSParameter param1 in _ETSParameters2Save)
            {
                IOrderedEnumerable<DeviceParameter> sortedDevParams = from dp in mLibrary.ETSDevice.DeviceParameters.Values
                                                                      where dp.Name.Equals(param1.Name)
                                                                      orderby dp.SortText ascending
                                                                      select dp;

                foreach (DeviceParameter param2 in sortedDevParams)
                {
                    mLibrary.ETSDevice.SetParameterValue(param2.Key, param1.Value);

                    ETSParameter newParameter = (ETSParameter)param1.Clone();
                    newParameter.Key = param2.Key;
                    // Prevents a second working entry for a key when two saved parameters share a
                    // Name and so expand onto the same device parameters; the device value is
                    // still overwritten, by the later saved entry.
                    if (!_ETSParametersIndex.ContainsKey(newParameter.Key))
                    {
                        _ETSParameters.Add(newParameter);
                    }
                }
            }

            // Caches the device parameter values after all of them have been set.
            mLibrary.ETSDevice.CacheParameterValues();
        }

        /// <summary>
        /// Asks each channel to preserve its ETS dependency parameters; the order follows Channels.
        /// </summary>
        internal void SyncronyzeDependencyParameters()
        {
            foreach (Channel channel in Channels)
            {
                channel.PreserveETSDependencyParameters();
            }
        }

        /// <summary>
        /// After deserialization the index field is null, because it is not serialized. This
        /// creates it, and because the working collection is also unset at that point the index
        /// stays empty until InitCheck or a read creates and indexes the collection.
        /// </summary>
        [OnDeserialized]
        void AfterDeserialized(StreamingContext context)
        {
            BuildETSParameterIndex();
        }

        /// <summary>
        /// Rebuilds the working set and the persisted subset from the library's device parameters
        /// in SortText order. Both are built in temporary collections and swapped in at the end.
        /// While the loop runs, GetEtsParameter still consults and extends the old working set, so
        /// objects that already exist for a key are reused and keep their other properties.
        /// </summary>
        internal void ReadEtsParameters(Ets.Plugin.Helper.Interface.IModifyDevice modifyDevice)
        {
            if (_ETSParameters2Save != null)
            {
                // The previous saved list is emptied before being replaced; other holders of that
                // collection object see it empty.
                _ETSParameters2Save.Clear();
            }

            ObservableCollection<ETSParameter> tmpParameters = new ObservableCollection<ETSParameter>();
            ObservableCollection<ETSParameter> tmpParameters2Save = new ObservableCollection<ETSParameter>();

            IOrderedEnumerable<KeyValuePair<string, DeviceParameter>> sortedDevParams = from p in mLibrary.ETSDevice.DeviceParameters
                                                                                        orderby p.Value.SortText ascending
                                                                                        select p;

            foreach (KeyValuePair<string, DeviceParameter> param in sortedDevParams)
            {
                // Returns the indexed object for this key, or creates one and adds it to the
                // current working collection; either way it then gets the device's current value.
                ETSParameter newParam = this.GetEtsParameter(param.Value);
                newParam.Value = param.Value.Value;
                tmpParameters.Add(newParam);

                // The persisted subset holds the visible parameters plus the versioning parameter
                // even when that one is hidden, so SetConfigID and WriteEtsParameters can find it
                // after reload.
                if (param.Value.Visible || param.Value.Name.Equals(mLibrary.VersioningETSParamName) == true)
                {
                    tmpParameters2Save.Add(newParam);
                }
            }
            if (modifyDevice is CTEdit.GUI.Helper.Ets3DeviceAdapter)
            {
                (modifyDevice as CTEdit.GUI.Helper.Ets3DeviceAdapter).DumpEtsParams();
            }

            // The new collection gets its own index and subscription. The saved list is swapped
            // afterwards because nothing in the index build depends on it.
            _ETSParameters = tmpParameters;
            BuildETSParameterIndex();
            _ETSParameters2Save = tmpParameters2Save;
        }

        /// <summary>
        /// Looks up by device parameter key and returns null when the key is unknown, instead of
        /// throwing.
        /// </summary>
        public string GetEtsParameterValue(string key)
        {
            if (mLibrary.ETSDevice.DeviceParameters.TryGetValue(key, out DeviceParameter myParam))
            {
                return myParam.Value;
            }
            return null;
        }

        /// <summary>
        /// Finds the first device parameter with the given Name. With useRealValue false, the
        /// stored value is returned as is. With it true, the stored value is read as an integer
        /// index into the parameter type's enumeration and that entry's RealValue is returned.
        /// Example: stored "2" returns EnumValues[2].RealValue as text. No match, an empty value or
        /// a non-numeric value each throw with a localized message.
        /// </summary>
        public string GetEtsParamValueByName(string name, Boolean useRealValue)
        {
            IEnumerable<DeviceParameter> parameters =
                from dp in mLibrary.ETSDevice.DeviceParameters.Values
                where dp.Name.Equals(name)
                select dp;

            if (parameters.Count() >= 1)
            {
                DeviceParameter parameter = parameters.First();
                if (useRealValue == true)
                {
                    if (!string.IsNullOrEmpty(parameter.Value))
                    {
                        int index;
                        try
                        {
                            index = Convert.ToInt32(parameter.Value);
                        }
                        catch
                        {
                            throw new Exception(Properties.Resources.Project_InvalidEnumerationIndexForParameter + name);
                        }
                        return parameter.Parameter.ParamType.EnumValues[index].RealValue.ToString();
                    }
                    else
                    {
                        throw new Exception(Properties.Resources.Project_RealValueWasNotFoundForParameter + name);
                    }
                }
                else
                {
                    return parameter.Value;
                }
            }
            throw new Exception(Properties.Resources.Project_TheNumberOfParametersFoundForTheNamePart1 + name + Properties.Resources.Project_TheNumberOfParametersFoundForTheNamePart2);
        }

        /// <summary>
        /// Returns the indexed entry for the device parameter's key, or creates one. Only
        /// multilingual and pointer base types are marked modifiable, and the versioning parameter
        /// never is.
        /// </summary>
        public ETSParameter GetEtsParameter(DeviceParameter devParam)
        {
            string key = devParam.Key;

            ETSParameter param = null;

            if (_ETSParametersIndex.ContainsKey(key))
            {
                param = _ETSParametersIndex[key];
            }

            if (param == null)
            {
                bool isModifiable = false;
                if (devParam.Parameter.ParamType.BaseType.Equals(ParameterBaseType.ptMultilingual)
                    || devParam.Parameter.ParamType.BaseType.Equals(ParameterBaseType.Pointer))
                {
                    if (!devParam.Name.Equals(mLibrary.VersioningETSParamName))
                    {
                        isModifiable = true;
                    }
                }

                // new Parameter
                param = new ETSParameter(devParam.Key, devParam.Name, devParam.Value, isModifiable, this);
                // Adding to ETSParameters makes the change handler insert the new entry into the
                // index, so later calls for the same key return this same object.
                ETSParameters.Add(param);
            }

            return param;
        }

        /// <summary>
        /// Creates the working entry when it is missing, so setting a value also registers the
        /// parameter.
        /// </summary>
        public void SetETSParameterValue(DeviceParameter devParam, string value)
        {
            ETSParameter param = this.GetEtsParameter(devParam);
            if (param != null)
            {
                param.Value = value;
            }
        }

        /// <summary>
        /// Reads communication objects only when the list is empty, so a list restored from the
        /// project file is kept rather than reread. The device is first asked to read its visible
        /// objects; then one object per key in the library's device table is fetched and added. A
        /// null device does nothing.
        /// </summary>
        internal void ReadEtsCommunicationObjects(Ets.Plugin.Helper.Interface.IModifyDevice device)
        {
            if (device == null)
            {
                return;
            }

            if (EtsDeviceCommunicationObjects.Count == 0)
            {
                device.ReadVisibleCommunicationObjects();
                foreach (DeviceCommunicationObject myDevice in mLibrary.ETSDevice.DeviceCommunicationObjects.Values)
                {
                    EtsDeviceCommunicationObjects.Add(device.GetCommunicationObject(myDevice.Key));
                }
            }
        }

        /// <summary>
        /// Pushes every stored communication object back to the device in list order.
        /// </summary>
        internal void WriteEtsCommunicationObjects(Ets.Plugin.Helper.Interface.IModifyDevice device)
        {
            if (EtsDeviceCommunicationObjects == null)
            {
                return;
            }

            foreach (CommunicationObject comObject in EtsDeviceCommunicationObjects)
            {
                device.SetCommunicationObject(comObject);
            }
        }

        /// <summary>
        /// This will sync all ETS Parameters with their right values
        /// before the project is saved to the ets
        /// i.e.: status mask dependencies on actuator type
        /// </summary>
        public void SynchronizeETSParameters(Ets.Plugin.Helper.Interface.IModifyDevice device)
        {
            // always set EncoderVersion first because this
            // will trigger other parameters recalculations

            SetConfigID();

            // Selects device parameters whose Target begins with "ets" in any letter case and
            // sends their values to the device. Each channel then synchronizes its own parameters,
            // after the project-wide ones are set.
            IEnumerable<DeviceParameter> params1 = from dp in mLibrary.ETSDevice.DeviceParameters.Values
                                                   where string.Compare(dp.Target.Substring(0, 3), "ets", true) == 0
                                                   select dp;

            foreach (DeviceParameter param1 in params1)
            {
                device.SetParameterValue(param1.Key, param1.Value);
            }

            foreach (Channel channel in Channels)
            {
                channel.SynchronizeETSParameters(device);
            }
        }

        #region ALARM

        /// <summary>
        /// Collects the active alarm channels, inserting each one at a position chosen by priority,
        /// so the result is sorted by ascending alarm priority. Channels with equal priority keep
        /// their order from Channels.
        /// </summary>
        public ObservableCollection<Channel> GetAlarmChannels()
        {
            ObservableCollection<Channel> alarmsChannels = new ObservableCollection<Channel>();

            foreach (Channel ch in Channels)
            {
                if (ch.IsActive != null)
                {
                    if (ch.IsActive.Value && ch.IsAlarmChannel)
                    {
                        alarmsChannels.Insert(GetAlarmPosition(ch, alarmsChannels), ch);
                    }
                }
            }

            return alarmsChannels;
        }

        /// <summary>
        /// Splits the priority-sorted alarm list by whether AlarmOutputHandler treats each channel
        /// as an alarm function; the filter keeps the sorted order.
        /// </summary>
        public List<Channel> GetAlarmChannels(bool isAlarm)
        {
            List<Channel> sortedAlarmChannels = new List<Channel>();
            foreach (Channel ch in GetAlarmChannels())
            {
                if (isAlarm)
                {
                    if (AlarmOutputHandler.IsAlarmFunction(ch))
                    {
                        sortedAlarmChannels.Add(ch);
                    }
                }
                else
                {
                    if (!AlarmOutputHandler.IsAlarmFunction(ch))
                    {
                        sortedAlarmChannels.Add(ch);
                    }
                }
            }

            return sortedAlarmChannels;
        }

        /// <summary>
        /// Scans from the end for the last channel whose priority is less than or equal to the new
        /// one and inserts after it. Example with priorities [1, 3, 3]: a new 3 goes to index 3 at
        /// the end, a new 2 goes to index 1, and a new 0 finds no match and goes to index 0. An
        /// empty list gives 0.
        /// </summary>
        private int GetAlarmPosition(Channel ch, ObservableCollection<Channel> alarmList)
        {
            if (alarmList.Count == 0)
            {
                return alarmList.Count;
            }

            int prio = AlarmOutputHandler.GetAlarmPriority(ch);

            for (int i = alarmList.Count - 1; i >= 0; i--)
            {
                if (AlarmOutputHandler.GetAlarmPriority(alarmList[i]) <= prio)
                {
                    return i + 1;
                }
            }

            return 0;
        }

        #endregion  ALARM

        /// <summary>
        /// Rebuilds the encoder from the string already stored in the versioning device parameter.
        /// Nothing happens when the library names no versioning parameter or the device has none.
        /// When the parameter's value is null, a warning box is shown and the current encoder is
        /// kept.
        /// </summary>
        public void SyncConfigEncoder()
        {
            string configID = mLibrary.VersioningETSParamName;
            if (configID == null) return;

            DeviceParameter configIDParam = mLibrary.ETSDevice.DeviceParameters.Values.FirstOrDefault(dp => configID.Equals(dp.Name));

            if (configIDParam != null)
            {
                if (configIDParam.Value != null)
                {
                    mConfigEncoder = new ConfigEncoder();
                    mConfigEncoder.FromETSParameterString(configIDParam.Value);
                }
                else
                {
                    MessageBox.Show(string.Format(Properties.Resources.UnableReadEtsParam, mLibrary.VersioningETSParamName),
                            Properties.Resources.Warning_ProjectLoad, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// rebuilds the config encoder from the visible communication objects
        /// </summary>
        public void ConfigEncoderRefresh(Library library)
        {
            // The signature is the visible communication object keys, sorted ascending and joined
            // with ";" (for example visible keys B and A give "A;B"), run through CreateChecksum.
            // That checksum is combined with the executing assembly's version, so changing either
            // which objects are visible or the program version yields a different encoder.
            System.Version version = Assembly.GetExecutingAssembly().GetName().Version;

            string visComObj = string.Join(";", // to create string out of all the visComObj strings
                library.ETSDevice.DeviceCommunicationObjects
                    .Where(kv => kv.Value.Visible) //filter visible (equivalent to SQL's Where)
                    .OrderBy(kv => kv.Key) //sort ascending by key (equivalent to SQL's Order By)
                    .Select(kv => kv.Key) //equivalent to SQL's select
                    .ToArray()
                );

            // create checksum, hash, signature
            string ComObjChksum = CreateChecksum.Create(visComObj);

            // Create ConfigEncoder
            mConfigEncoder = new ConfigEncoder(ComObjChksum, version);
        }

        /// <summary>
        /// Writes the encoder's parameter string into every parameter named as the versioning
        /// parameter in three places: the device table, the working set and the persisted subset.
        /// In the two ETS collections the localized values are updated as well.
        /// SynchronizeETSParameters calls this first, so the device receives the current string.
        /// </summary>
        public void SetConfigID()
        {
            // Reading the property builds the encoder on demand when none exists yet, so this line
            // can trigger ConfigEncoderRefresh.
            string configId = ConfigEncoder.ToETSParameterString();

            string configID = mLibrary.VersioningETSParamName;
            if (configID == null) return;

            // step 1 - device
            IEnumerable<DeviceParameter> setConfigIdADR =
                from dp in mLibrary.ETSDevice.DeviceParameters.Values
                where configID.Equals(dp.Name)
                select dp;

            foreach (DeviceParameter configConfigIDParam in setConfigIdADR)
            {
                configConfigIDParam.Value = configId;
            }

            // step 2 - gui visible
            IEnumerable<ETSParameter> setConfigIdETSUI =
                from dp in this.ETSParameters
                where configID.Equals(dp.Name)
                select dp;

            foreach (ETSParameter configConfigIDParam in setConfigIdETSUI)
            {
                configConfigIDParam.Value =  configId;
                foreach (LocalizedItem item in configConfigIDParam.LocalizedValue)
                {
                    item.Value =  configId;
                }
            }

            // step 3 - parameters to save
            IEnumerable<ETSParameter> setConfigIdETS =
                from dp in this._ETSParameters2Save
                where configID.Equals(dp.Name)
                select dp;
            foreach (ETSParameter configConfigIDParam in setConfigIdETS)
            {
                configConfigIDParam.Value = configId;
                foreach (LocalizedItem item in configConfigIDParam.LocalizedValue)
                {
                    item.Value = configId;
                }
            }
        }

        /// <summary>
        /// Copies the project ETS parameter values to the device parameters
        /// </summary>
        internal void RefreshLocalizedItems()
        {
            // For multilingual and pointer parameters only, copies the working-set value back onto
            // the device parameter, in SortText order. GetEtsParameter creates a working entry
            // from the device value when none exists, so that case writes back the same value.
            IOrderedEnumerable<KeyValuePair<string, DeviceParameter>> sortedDevParams = from p in mLibrary.ETSDevice.DeviceParameters
                                                                                        orderby p.Value.SortText ascending
                                                                                        select p;

            foreach (KeyValuePair<string, DeviceParameter> param in sortedDevParams)
            {
                if (param.Value.Parameter.ParamType.BaseType.Equals(ParameterBaseType.ptMultilingual)
                    || param.Value.Parameter.ParamType.BaseType.Equals(ParameterBaseType.Pointer))
                {
                    ETSParameter newParam = this.GetEtsParameter(param.Value);
                    if (newParam != null)
                    {
                        param.Value.Value = newParam.Value;
                    }
                }
            }
        }

        #endregion
    }
}
