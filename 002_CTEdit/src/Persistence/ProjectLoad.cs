/*
 * Loads an editor project into the shared DataCollection from one of three sources: a
 * binary-serialized file, a checksum-checked XML file, or an XML blob taken from a device's user
 * data stream. Both XML paths parse into the ConTouch tree, and LoadContouch copies that tree
 * section by section into a new Project. Languages are copied first so that localized items can
 * resolve their language. A successful load then passes through ProjectSetup, which rejects a
 * project built for another device, links channels and layers to the library, raises ProjectLoaded
 * and clears the modified flags. LoadType, set by the entry method, decides how the device
 * description is handled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml;
using CTEdit.Controls.Scheduler;
using CTEdit.Core;
using CTEdit.GUI.Helper;
using CTEdit.ProjectData;
using CTEdit.ProjectData.interfaces;
using Ets.Plugin.Helper.ETS;
using Ets.Plugin.Helper.Exceptions;
using Ets.Plugin.Helper.Interface;
using Ets.Plugin.Helper.Project.eib.Enumerations;
using Log;
using XmlLib;
using LayerType = CTEdit.Core.LayerType;

namespace CTEdit.Persistence
{
    /// <summary>
    /// An instance binds one DataCollection and records which kind of source it is loading. The
    /// ProjectLoaded event and the IsProjectLoading flag are static, so they are shared by every
    /// instance.
    /// </summary>
    public class ProjectLoad
    {
        /// <summary>
        /// Backing delegate for the static ProjectLoaded event. The event accessors update it
        /// without a lock.
        /// </summary>
        private static ProjectEventHandler _projectLoaded;
        /// <summary>
        /// One logger shared by all instances and by the static helpers.
        /// </summary>
        private static Logger _log = new Logger("ProjectLoad");

        /// <summary>
        /// Both accessors use the same retry loop. Each reads the current delegate, builds the
        /// combined or reduced list, and stores it only if the field still holds what was read.
        /// This way two threads subscribing at once cannot overwrite each other's change.
        /// </summary>
        public static event ProjectEventHandler ProjectLoaded
        {
            add
            {
                var handler = _projectLoaded;
                ProjectEventHandler assumed;
                do
                {
                    assumed = handler;
                    var combined = (ProjectEventHandler)Delegate.Combine(assumed, value);
                    // CompareExchange returns the value it actually found. If that value differs
                    // from the assumed one, another thread changed the field in between, and the
                    // loop repeats with that newer value.
                    handler = Interlocked.CompareExchange(ref _projectLoaded, combined, assumed);
                } while (handler != assumed);
            }

            remove
            {
                var handler = _projectLoaded;
                ProjectEventHandler assumed;
                do
                {
                    assumed = handler;
                    // Delegate.Remove takes out the last occurrence of the handler. If the handler
                    // was never subscribed, it returns the list unchanged, and the loop still ends
                    // after one pass.
                    var removed = (ProjectEventHandler)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange(ref _projectLoaded, removed, assumed);
                } while (handler != assumed);
            }
        }

        /// <summary>
        /// The sender is null because the event is static. The ProjectEventArgs carry the loaded
        /// project. With no subscribers, nothing happens.
        /// </summary>
        public static void OnProjectLoaded(ProjectEventArgs e)
        {
            if (_projectLoaded != null)
                _projectLoaded(null, e);
        }

        #region member access functions

        /// <summary>
        /// The shared workspace data. The load paths read Library and WorkspaceOptions from it, and
        /// each successful load replaces its Project.
        /// </summary>
        public DataCollection ActiveData { get; private set; }

        /// <summary>
        /// Set by the entry methods before LoadContouch runs. LoadContouch throws on Undefined.
        /// </summary>
        public ProjectLoadType LoadType { get; private set; }

        /// <summary>
        /// True only while ProjectSetup runs. A finally block clears it again even when setup
        /// throws.
        /// </summary>
        public static bool IsProjectLoading = false;

        #endregion

        /// <summary>
        /// LoadType stays Undefined until LoadFromXml or LoadProjectFromDevice sets it. A fresh
        /// instance therefore cannot reach LoadContouch through LoadProjectFromDeviceAsXml alone.
        /// </summary>
        public ProjectLoad(DataCollection ActiveData)
        {
            this.ActiveData = ActiveData;
            LoadType = ProjectLoadType.Undefined;
        }

        #region load functions

        /// <summary>
        /// Deserializes a whole Project graph from the file. Only SerializationException is wrapped
        /// in UnableToLoadProjectFileException. File errors and a failed cast to Project reach the
        /// caller unchanged. ProjectSetup runs before ActiveData.Project is replaced, so
        /// ProjectLoaded handlers still find the previous project there.
        /// </summary>
        public void Load(string filename)
        {
            Project project = null;
            try
            {
                using (var file = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    // ProjectTypesBinder resolves every type named in the stream. It throws
                    // SerializationException for any type it rejects, and the catch below wraps
                    // that exception.
                    var formatter = new BinaryFormatter { Binder = new ProjectTypesBinder() };
                    project = (Project)formatter.Deserialize(file);
                }
            }
            catch (SerializationException ex)
            {
                _log.LogByLine(TraceLevel.Error, $"Exception caught", ex);
                throw new UnableToLoadProjectFileException("unable to load file: " + filename, ex);
            }

            // If ProjectSetup throws, for example because the project belongs to another device,
            // the two lines after it are skipped and ActiveData keeps its old project.
            ProjectSetup(filename, project);
            ControlLayerHandler.SynchronizeDynamicLayersForOutput(ActiveData);
            ActiveData.Project = project;
        }

        /// <summary>
        /// Steps, in order: verify the file's checksum, read and if needed upgrade the Version
        /// attribute, parse into ConTouch, and copy the data into a new Project. After that come
        /// ProjectSetup, publishing the project, syncing the dynamic layers and calling Init.
        /// Unlike Load, the project is assigned to ActiveData before
        /// SynchronizeDynamicLayersForOutput runs.
        /// </summary>
        public void LoadFromXml(string filePath, IModifyDevice modifyDevice)
        {
            // The new project's ProjectVersion is the tool's current format version. The file's
            // Version attribute is compared against it.
            var project = new Project(ActiveData.Library, ActiveData.WorkspaceOptions);
            // Must be set before LoadContouch, which copies the device description onto
            // modifyDevice only for this load type.
            LoadType = ProjectLoadType.LoadFromExternalProjectFile;

            #region check integrity of project xml

            try
            {
                // Creates an XmlLib.Checksum instance through reflection from the assembly that
                // holds Utils, then calls its non-public static Check method with the path and
                // Sha512. The returned object is read as an ErrorCode.
                var flags = BindingFlags.NonPublic | BindingFlags.Static;
                var object1 = typeof(Utils).Assembly.CreateInstance("XmlLib.Checksum");
                var method = object1.GetType().GetMethod("Check", flags);
                var result = method.Invoke(object1,
                    new object[] { filePath, Algorithm.Sha512 });
                // Only Ok continues. ConvertError and SignatureError produce the same
                // content-error message. These plain Exceptions, and the
                // ArgumentOutOfRangeException for any other code, are not caught by the
                // SerializationException handler, so they reach the caller unwrapped.
                switch ((ErrorCode)result)
                {
                    case ErrorCode.FileNotFound:
                        throw new Exception(Properties.Resources.LoadErrorFileNotFound);
                    case ErrorCode.ConvertError:
                        throw new Exception(Properties.Resources.LoadErrorFileContentError);
                    case ErrorCode.SignatureError:
                        throw new Exception(Properties.Resources.LoadErrorFileContentError);
                    case ErrorCode.Ok:
                        var xml = new XmlDocument();
                        // With a null resolver, loading the document resolves no external DTDs or
                        // entities.
                        xml.XmlResolver = null;
                        xml.Load(filePath);

                        // If the attribute is missing, GetAttribute returns an empty string and
                        // Convert.ToInt32 throws FormatException. Example: with file version 7 and
                        // tool version 9, ConvertProject upgrades the document. With file version
                        // 10 and tool version 9, the load stops with a SerializationException.
                        var strVersion = xml.DocumentElement.GetAttribute("Version");
                        int version = Convert.ToInt32(strVersion);
                        if (version != project.ProjectVersion)
                        {
                            if (version > project.ProjectVersion)
                            {
                                Logger.SLogByLine(TraceLevel.Info, "LoadFromXml",
                                    "incmopatible project version File({0}) Tool({1})", version,
                                    ActiveData.Project.ProjectVersion);
                                // This SerializationException is wrapped by the handler below into
                                // UnableToLoadProjectFileException, which carries the path.
                                throw new SerializationException("incmpatible poject version");
                            }

                            Logger.SLogByLine(TraceLevel.Info, "LoadFromXml",
                                "incompatible project version conversion required File({0}) Tool({1})", version,
                                ActiveData.Project.ProjectVersion);
                            // Upgrades the loaded document one step at a time until it reaches the
                            // tool's version, before the document is parsed into ConTouch.
                            ConvertProject(version, xml, project.ProjectVersion);
                        }

                        // ConTouch parses the whole root element into typed section collections.
                        // LoadContouch then maps those onto Project objects.
                        var ct = new ProjectData.ConTouch();
                        ct.Load(xml.DocumentElement);
                        LoadContouch(project, ct, modifyDevice);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (SerializationException ex)
            {
                _log.LogByLine(TraceLevel.Error, $"Exception caught", ex);
                throw new UnableToLoadProjectFileException("unable to load file: " + filePath, ex);
            }

            #endregion

            // The file path becomes project.FileName inside ProjectSetup. Init runs only after the
            // project is published to ActiveData.
            ProjectSetup(filePath, project);
            ActiveData.Project = project;
            ControlLayerHandler.SynchronizeDynamicLayersForOutput(ActiveData);

            ActiveData.Project.Init();
        }

        /// <summary>
        /// Copies the root attributes and then every section into the project. The section order
        /// matters. Languages come first because the later sections look up languages by key.
        /// Channels and scenes precede the scheduler data because scenarios and intervals look up
        /// channels by key and scenes by name in the project.
        /// </summary>
        private void LoadContouch(Project project, ProjectData.ConTouch ct, IModifyDevice modifyDevice)
        {
            project.ActiveSkinName = ct.Attributes.ActiveSkinName.Value;
            project.DeviceKey = ct.Attributes.DeviceKey.Value;
            project.DeviceName = ct.Attributes.DeviceName.Value;
            project.Version = ct.Attributes.Version.Value;
            project.IndicatorSDcardProgrammingRequired = ct.Attributes.SDcardProgrammingRequired.Value;

            // An external file sets EtsDeviceDescription on modifyDevice, using an empty string
            // when the attribute has no value. A device blob leaves the description untouched.
            // Undefined throws, so an entry method must set LoadType first.
            switch (LoadType)
            {
                case ProjectLoadType.LoadFromExternalProjectFile:
                    if (ct.Attributes.DeviceDescription.ValueHasValue)
                    {
                        if (modifyDevice != null)
                            modifyDevice.EtsDeviceDescription = ct.Attributes.DeviceDescription.Value;
                    }
                    else
                    {
                        if (modifyDevice != null)
                            modifyDevice.EtsDeviceDescription = "";
                    }
                    break;

                case ProjectLoadType.LoadFromBlob:
                    break;
                case ProjectLoadType.Undefined:
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Later helpers rely on project.Languages being filled by this first call.
            LoadLanguages(project, ct);
            LoadChannels(project, ct);
            LoadDeviceCommunicationObjects(project, ct, modifyDevice);
            LoadLayers(project, ct);
            LoadScenes(project, ct);
            LoadSchedulerData(project, ct);
            LoadETSParameters2Save(project, ct);
        }

        /// <summary>
        /// Reads ct.Channels[0] with no count check, so the XML must contain a Channels element.
        /// The optional sections below check their counts first.
        /// </summary>
        private void LoadChannels(Project project, ProjectData.ConTouch ct)
        {
            foreach (var channel1 in ct.Channels[0].RCEditCoreChannel.ElementList)
            {
                var channelType = (RCEditCoreChannelType)channel1;
                var newChannel = new Channel(project, ActiveData.Library);
                newChannel.Key = channelType.Attributes.Key.Value;
                newChannel.IsActive = channelType.Attributes.IsActive.Value;
                newChannel.Value = channelType.Attributes.Value.Value;
                // A name whose language key is not among the project languages is dropped, because
                // GetLanguageByKey returns null for it.
                if (channelType.Names.Count > 0)
                {
                    foreach (var name1 in channelType.Names[0].LocalizedItem.ElementList)
                    {
                        var localizedItemType = (ILocalizedItem)name1;
                        var language = GetLanguageByKey(project, localizedItemType.LanguageKey);
                        if (language != null)
                        {
                            var item = new LocalizedItem(language, localizedItemType.LanguageValue);
                            newChannel.Names.Add(item);
                        }
                    }
                }

                // At this point the channel holds only key, active state and value. SyncChannels
                // links it to its library definition later.
                project.Channels.Add(newChannel);
            }
        }

        /// <summary>
        /// When modifyDevice is given, it must be an Ets3DeviceAdapter. It is cast with as and
        /// asked to dump its communication objects under the given name before any data is read.
        /// </summary>
        private void LoadDeviceCommunicationObjects(Project project, ProjectData.ConTouch ct,
            IModifyDevice modifyDevice)
        {
            if (modifyDevice != null)
                (modifyDevice as Ets3DeviceAdapter).DumpEtsComObjs("EtsComObjDump_Load");

            // The section is optional, and a missing one leaves the project's list as constructed.
            if (ct.EtsDeviceCommunicationObjects.Count == 0)
                return;
            foreach (var cObj1 in ct.EtsDeviceCommunicationObjects[0].CommunicationObject.ElementList)
            {
                var cObj = (CommunicationObjectType)cObj1;
                var comObject = new CommunicationObject(cObj.Attributes.Key.Value);
                comObject.Description = cObj.Attributes.Description.Value;
                comObject.Name = cObj.Attributes.Name.Value;
                comObject.CommunicationEnabled = cObj.Attributes.CommunicationEnabled.Value;
                comObject.ConfigurationValid = cObj.Attributes.ConfigurationValid.Value;
                comObject.ReadEnabled = cObj.Attributes.ReadEnabled.Value;
                comObject.WriteEnabled = cObj.Attributes.WriteEnabled.Value;
                comObject.UpdateEnabled = cObj.Attributes.UpdateEnabled.Value;
                comObject.ReadOnInitEnabled = cObj.Attributes.ReadOnInitEnabled.Value;
                comObject.TransmissionEnabled = cObj.Attributes.TransmissionEnabled.Value;
                // An unknown priority value makes ConvertTransmissionPriority throw a
                // SerializationException, which ends the whole load.
                comObject.TransmissionPriority =
                    ConvertTransmissionPriority(cObj.Attributes.TransmissionPriority.Value);
                comObject.Function = cObj.Attributes.Function.Value;
                // Only the first element is used at each nesting level: Associations,
                // GroupAddress, MiddleGroup and MainGroup. Each deeper level is built only when
                // present, so for example an association without a group address keeps
                // GroupAddress unset.
                if (cObj.Associations.Count > 0)
                {
                    foreach (var assoc1 in cObj.Associations[0].Association.ElementList)
                    {
                        var assocType = (AssociationType)assoc1;
                        var assoc = new Association();
                        // An empty or missing description, key or name on an association becomes
                        // null. The group address fields below are copied as they are.
                        assoc.Description =
                            string.IsNullOrEmpty(assocType.Attributes.Description.Value)
                                ? null
                                : assocType.Attributes.Description.Value;
                        assoc.Key = string.IsNullOrEmpty(assocType.Attributes.Key.Value)
                            ? null
                            : assocType.Attributes.Key.Value;
                        assoc.Name = string.IsNullOrEmpty(assocType.Attributes.Name.Value)
                            ? null
                            : assocType.Attributes.Name.Value;
                        assoc.Send = assocType.Attributes.Send.Value;
                        if (assocType.GroupAddress.Count > 0)
                        {
                            var ga = new GroupAddress();
                            ga.Description = assocType.GroupAddress[0].Attributes.Description.Value;
                            ga.Key = assocType.GroupAddress[0].Attributes.Key.Value;
                            ga.Name = assocType.GroupAddress[0].Attributes.Name.Value;
                            ga.Address = assocType.GroupAddress[0].Attributes.Address.Value;
                            if (assocType.GroupAddress[0].MiddleGroup.Count > 0)
                            {
                                var mg = new MiddleGroup();
                                mg.Description = assocType.GroupAddress[0].MiddleGroup[0].Attributes.Description.Value;
                                mg.Key = assocType.GroupAddress[0].MiddleGroup[0].Attributes.Key.Value;
                                mg.Name = assocType.GroupAddress[0].MiddleGroup[0].Attributes.Name.Value;
                                mg.Address = assocType.GroupAddress[0].MiddleGroup[0].Attributes.Address.Value;
                                if (assocType.GroupAddress[0].MiddleGroup[0].MainGroup.Count > 0)
                                {
                                    var mainGroup = new MainGroup();
                                    mainGroup.Description =
                                        assocType.GroupAddress[0].MiddleGroup[0].MainGroup[0].Attributes.Description
                                            .Value;
                                    mainGroup.Key = assocType.GroupAddress[0].MiddleGroup[0].MainGroup[0].Attributes.Key
                                        .Value;
                                    mainGroup.Name = assocType.GroupAddress[0].MiddleGroup[0].MainGroup[0].Attributes.Name
                                        .Value;
                                    mainGroup.Address =
                                        assocType.GroupAddress[0].MiddleGroup[0].MainGroup[0].Attributes.Address.Value;
                                    mg.MainGroup = mainGroup;
                                }

                                ga.MiddleGroup = mg;
                            }

                            assoc.GroupAddress = ga;
                        }

                        comObject.Associations.Add(assoc);
                    }
                }

                project.EtsDeviceCommunicationObjects.Add(comObject);
            }
        }

        /// <summary>
        /// Copies each layer's attributes and child items. The layer type and item type go through
        /// the converters, which throw on unknown values. Item texts with unknown languages are
        /// dropped. When the layer has a template in the library, SyncLayers later overwrites the
        /// item layout copied here.
        /// </summary>
        private void LoadLayers(Project project, ProjectData.ConTouch ct)
        {
            if (ct.Layers.Count == 0)
                return;
            foreach (var layerItem1 in ct.Layers[0].Layer.ElementList)
            {
                var layerType = (ProjectData.LayerType)layerItem1;
                var item = new Layer();
                item.ClearScreen = layerType.Attributes.ClearScreen.Value;
                item.DisplaySize = layerType.Attributes.DisplaySize.Value;
                item.GroupKey = layerType.Attributes.GroupKey.Value;
                item.Height = layerType.Attributes.Height.Value;
                item.Key = layerType.Attributes.Key.Value;
                item.LayerGuiPosition = layerType.Attributes.LayerGuiPosition.Value;
                item.LayerTemplate = layerType.Attributes.LayerTemplate.Value;
                item.Name = layerType.Attributes.Name.Value;
                // Maps the XML enumeration onto CTEdit.Core.LayerType, which the alias at the top
                // gives the short name. ProjectData.LayerType, used above, is the XML element
                // type.
                item.Type = ConvertLayerType(layerType.Attributes.Type.Value);
                item.Width = layerType.Attributes.Width.Value;
                item.IsInEditMode = layerType.Attributes.IsInEditMode.Value;
                if (layerType.Children.Count > 0)
                {
                    foreach (var layerItem11 in layerType.Children[0].LayerItem.ElementList)
                    {
                        var itemType = (LayerItemType)layerItem11;
                        // Each item is bound to the shared DataCollection.
                        var layerItem = new LayerItem(ActiveData);
                        layerItem.AdminOnly = itemType.Attributes.AdminOnly.Value;
                        layerItem.ControlLayerKey = itemType.Attributes.ControlLayerKey.Value;
                        layerItem.EditByCustomer = itemType.Attributes.EditByCustomer.Value;
                        layerItem.FunctionKey = itemType.Attributes.FunctionKey.Value;
                        layerItem.Height = itemType.Attributes.Height.Value;
                        layerItem.Key = itemType.Attributes.Key.Value;
                        layerItem.LinkedLayerGroupKey = itemType.Attributes.LinkedLayerGroupKey.Value;
                        layerItem.ReverseInvertFlag = itemType.Attributes.ReverseInvertFlag.Value;
                        layerItem.SymbolFileName = itemType.Attributes.SymbolFileName.Value;
                        layerItem.TargetLayerKey = itemType.Attributes.TargetLayerKey.Value;
                        layerItem.Type = ConvertLayerItemType(itemType.Attributes.Type.Value);
                        layerItem.Width = itemType.Attributes.Width.Value;
                        layerItem.X = itemType.Attributes.X.Value;
                        layerItem.Y = itemType.Attributes.Y.Value;
                        if (itemType.Texts.Count > 0)
                        {
                            foreach (var localizedItem1 in itemType.Texts[0].LocalizedItem.ElementList)
                            {
                                var localizedItemType = (ILocalizedItem)localizedItem1;
                                var language = GetLanguageByKey(project, localizedItemType.LanguageKey);
                                if (language != null)
                                {
                                    var item1 = new LocalizedItem(language, localizedItemType.LanguageValue);
                                    layerItem.Texts.Add(item1);
                                }
                            }
                        }

                        item.Childs.Add(layerItem);
                    }
                }

                project.Layers.Add(item);
            }
        }

        /// <summary>
        /// Creates each scene from its key and fills its localized names and its channel values.
        /// Names whose language is not in the project are dropped.
        /// </summary>
        private void LoadScenes(Project project, ProjectData.ConTouch ct)
        {
            if (ct.Scenes.Count == 0)
                return;
            foreach (var sceneItem1 in ct.Scenes[0].Scene.ElementList)
            {
                var sceneType = (SceneType)sceneItem1;
                var scene = new Scene(sceneType.Attributes.Key.Value, project, ActiveData.Library);
                if (sceneType.Names.Count > 0)
                {
                    foreach (var localizedItem1 in sceneType.Names[0].LocalizedItem.ElementList)
                    {
                        var localizedItemType = (ILocalizedItem)localizedItem1;
                        var language = GetLanguageByKey(project, localizedItemType.LanguageKey);
                        if (language != null)
                        {
                            var item = new LocalizedItem(language, localizedItemType.LanguageValue);
                            scene.Names.Add(item);
                        }
                    }
                }

                if (sceneType.Channels.Count > 0)
                {
                    foreach (var channelValue1 in sceneType.Channels[0].ChannelValue.ElementList)
                    {
                        var channelValue = (IChannelValue)channelValue1;
                        var projectChannelValue = new ChannelValue(project, ActiveData.Library);
                        // LoadChannelValue copies the channel key, the IsUsed flag and every
                        // function value pair.
                        LoadChannelValue(channelValue, projectChannelValue);
                        scene.Channels.Add(projectChannelValue);
                    }
                }

                project.Scenes.Add(scene);
            }
        }

        /// <summary>
        /// Nothing is loaded unless both SchedulerData and its Scenarios element are present. A
        /// scenario's reference is either a project channel, found by key, or a new ScenarioName.
        /// Any other reference type throws SerializationException. The Period weekday flags are
        /// copied only when a Period element exists.
        /// </summary>
        private void LoadSchedulerData(Project project, ProjectData.ConTouch ct)
        {
            if (ct.SchedulerData.Count == 0 || ct.SchedulerData[0].Scenarios.Count == 0)
                return;
            foreach (var scenario1 in ct.SchedulerData[0].Scenarios[0].SchedulerScenario.ElementList)
            {
                var scenario = (SchedulerScenarioType)scenario1;
                var schedulerScenario = new SchedulerScenario();
                schedulerScenario.Category = scenario.Attributes.Category.Value;
                schedulerScenario.Presence = scenario.Attributes.PresenceFlag.Value;
                if (scenario.Reference.Count > 0 && scenario.Reference[0].Choice.Count > 0)
                {
                    var typeContainer = scenario.Reference[0].Choice[0];
                    if (typeContainer is Channel1Type)
                    {
                        // Channels were loaded earlier, so the key is matched against
                        // project.Channels. If no channel matches, FirstOrDefault yields null and
                        // the reference stays null without an error.
                        var channel =
                            project.Channels.Where(
                                    ch => ch.Key == ((Channel1Type)typeContainer).Attributes.Key.Value)
                                .FirstOrDefault();
                        schedulerScenario.Reference = channel;
                    }
                    else if (typeContainer is ScenarioNameType)
                    {
                        var scenarioName = new ScenarioName();
                        scenarioName.Name = ((ScenarioNameType)typeContainer).Attributes.Name.Value;
                        schedulerScenario.Reference = scenarioName;
                    }
                    else
                    {
                        _log.LogByLine(TraceLevel.Error, $"exception caught");
                        throw new SerializationException("unexpected scheduler reference type");
                    }
                }

                if (scenario.Intervals.Count > 0)
                {
                    foreach (var interval1 in scenario.Intervals[0].SchedulerInterval.ElementList)
                    {
                        var interval = (SchedulerIntervalType)interval1;
                        var schedulerInterval = new SchedulerInterval();
                        // TimeSpan.Parse reads text such as "06:45" as 6 hours 45 minutes. A
                        // malformed value throws FormatException, which is not a
                        // SerializationException.
                        schedulerInterval.Start = TimeSpan.Parse(interval.Attributes.Start.Value);
                        schedulerInterval.End = TimeSpan.Parse(interval.Attributes.End.Value);
                        schedulerInterval.IgnoreValue = interval.Attributes.IgnoreValue.Value;
                        if (interval.ValueElement.Count > 0)
                        {
                            // Takes the first choice of the first value element. The kind of that
                            // choice decides the value: a parsed channel value, a project scene
                            // matched by Name, or a temperature. Anything else throws.
                            var element = interval.ValueElement[0].Choice[0];
                            if (element is ChannelValue2Type)
                            {
                                var channelValueType = (IChannelValue)element;
                                var channelValue = new ChannelValue(project, ActiveData.Library);
                                LoadChannelValue(channelValueType, channelValue);
                                schedulerInterval.Value = channelValue;
                            }
                            else if (element is Scene1Type)
                            {
                                // The first scene whose Name equals the attribute is used. If none
                                // matches, the interval value becomes null.
                                var scene = project.Scenes.Where(sc => sc.Name == 
                                    ((Scene1Type)element).Attributes.Name.Value)
                                    .FirstOrDefault();
                                schedulerInterval.Value = scene;
                            }
                            else if (element is Temperature1Type)
                            {
                                var tempVal = new Temperature();
                                tempVal.Value = ((Temperature1Type)element).Attributes.Value.Value;
                                schedulerInterval.Value = tempVal;
                            }
                            else
                            {
                                _log.LogByLine(TraceLevel.Error, $"exception caught");
                                throw new SerializationException("unexpected scheduler interval value type");
                            }
                        }

                        schedulerScenario.Intervals.Add(schedulerInterval);
                    }
                }

                if (scenario.Period.Count > 0)
                {
                    schedulerScenario.Period.MondayActive = scenario.Period[0].Attributes.Monday.Value;
                    schedulerScenario.Period.TuesdayActive = scenario.Period[0].Attributes.Tuesday.Value;
                    schedulerScenario.Period.WednesdayActive = scenario.Period[0].Attributes.Wednesday.Value;
                    schedulerScenario.Period.ThursdayActive = scenario.Period[0].Attributes.Thursday.Value;
                    schedulerScenario.Period.FridayActive = scenario.Period[0].Attributes.Friday.Value;
                    schedulerScenario.Period.SaturdayActive = scenario.Period[0].Attributes.Saturday.Value;
                    schedulerScenario.Period.SundayActive = scenario.Period[0].Attributes.Sunday.Value;
                }

                project.SchedulerData.Scenarios.Add(schedulerScenario);
            }
        }

        /// <summary>
        /// Copies the channel key, the IsUsed flag and each function key and value into the
        /// project's channel value, keeping the XML order.
        /// </summary>
        private static void LoadChannelValue(IChannelValue channelValue, ChannelValue projectChannelValue)
        {
            projectChannelValue.ChannelKey = channelValue.Key;
            projectChannelValue.IsUsed = channelValue.IsUsed;
            if (channelValue.Values.Count == 0)
                return;
            foreach (var value in channelValue.Values)
            {
                var functionValue = new ChannelFunctionValue();
                functionValue.FunctionKey = value.FunctionKey;
                functionValue.Val = value.Val;
                projectChannelValue.FunctionValues.Add(functionValue);
            }
        }

        /// <summary>
        /// Each parameter takes Value from its attribute first. A localized entry in the project's
        /// first language then overrides it. Example: with languages L1 and L2, attribute "X", and
        /// localized values L1="A" and L2="B", Value ends as "A". Every localized entry whose
        /// language exists is also added to LocalizedValue.
        /// </summary>
        private void LoadETSParameters2Save(Project project, ProjectData.ConTouch ct)
        {
            if (ct.ETSParameters2Save.Count == 0)
                return;
            foreach (var parameter1 in ct.ETSParameters2Save[0].ETSParameter.ElementList)
            {
                var parameter = (ETSParameterType)parameter1;
                var etsParameter = new ETSParameter(project);
                etsParameter.Name = parameter.Attributes.Name.Value;
                etsParameter.UseLocalization = parameter.Attributes.UseLocalization.Value;
                etsParameter.Value = parameter.Attributes.Value.Value;
                if (parameter.LocalizedValue.Count > 0)
                {
                    foreach (var localizedItem1 in parameter.LocalizedValue[0].LocalizedItem.ElementList)
                    {
                        var localizedItemType = (ILocalizedItem)localizedItem1;
                        var language = GetLanguageByKey(project, localizedItemType.LanguageKey);
                        if (language != null)
                        {
                            var item = new LocalizedItem(language, localizedItemType.LanguageValue);
                            // Only the first language in project.Languages can override Value. The
                            // count check keeps a project with no languages from indexing an empty
                            // list.
                            if (project.Languages.Count > 0 && localizedItemType.LanguageKey == project.Languages[0].Id)
                            {
                                etsParameter.Value = localizedItemType.LanguageValue;
                            }

                            etsParameter.LocalizedValue.Add(item);
                        }
                    }
                }

                project.ETSParameters2Save.Add(etsParameter);
            }
        }

        /// <summary>
        /// Returns the first project language whose Id equals the key. For an unknown key it logs
        /// at Info level and returns null, and every caller then skips the item. With duplicate
        /// Ids, the first one wins.
        /// </summary>
        private static Language GetLanguageByKey(Project project, string languageKey)
        {
            var language = (from lang in project.Languages
                            where lang.Id == languageKey
                            select lang).FirstOrDefault();
            if (language == null)
                _log.LogByLine(TraceLevel.Info, $"Language {languageKey} not found in project");

            return language;
        }

        /// <summary>
        /// Only Body, Footer and Header map. Any other value throws SerializationException.
        /// LoadFromXml rethrows it with the file path, while the device path turns it into a false
        /// result.
        /// </summary>
        private ItemType ConvertLayerItemType(XmlAttribLayerItemType_tEnum.LayerItemType_tEnumeration itemType)
        {
            switch (itemType)
            {
                case XmlAttribLayerItemType_tEnum.LayerItemType_tEnumeration.Body:
                    return ItemType.Body;
                case XmlAttribLayerItemType_tEnum.LayerItemType_tEnumeration.Footer:
                    return ItemType.Footer;
                case XmlAttribLayerItemType_tEnum.LayerItemType_tEnumeration.Header:
                    return ItemType.Header;
                default:
                    _log.LogByLine(TraceLevel.Error, $"exception caught");
                    throw new SerializationException("unable to convert layer item type enum");
            }
        }

        /// <summary>
        /// Maps the four XML layer types one to one onto the core enum. Any other value throws
        /// SerializationException and stops the load.
        /// </summary>
        private LayerType ConvertLayerType(XmlAttribLayerType_tEnum.LayerType_tEnumeration layerType)
        {
            switch (layerType)
            {
                case XmlAttribLayerType_tEnum.LayerType_tEnumeration.HiddenLayer:
                    return LayerType.HiddenLayer;
                case XmlAttribLayerType_tEnum.LayerType_tEnumeration.OtherLayer:
                    return LayerType.OtherLayer;
                case XmlAttribLayerType_tEnum.LayerType_tEnumeration.TopLayer:
                    return LayerType.TopLayer;
                case XmlAttribLayerType_tEnum.LayerType_tEnumeration.WithDependency:
                    return LayerType.WithDependency;
                default:
                    _log.LogByLine(TraceLevel.Error, $"exception caught");
                    throw new SerializationException("unable to convert layer type enum");
            }
        }

        /// <summary>
        /// Maps the four XML priorities onto the enum values of the same name. Any other value
        /// throws SerializationException.
        /// </summary>
        private static TransmissionPriority ConvertTransmissionPriority(
            XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration transmissionPriority)
        {
            switch (transmissionPriority)
            {
                case XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration.etecTPAlarm:
                    return TransmissionPriority.etecTPAlarm;
                case XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration.etecTPHigh:
                    return TransmissionPriority.etecTPHigh;
                case XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration.etecTPLow:
                    return TransmissionPriority.etecTPLow;
                case XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration.etecTPSystem:
                    return TransmissionPriority.etecTPSystem;
                default:
                    _log.LogByLine(TraceLevel.Error, $"exception caught");
                    throw new SerializationException("unable to convert transmission priority enum");
            }
        }

        /// <summary>
        /// Reads ct.Languages[0] without a count check, so the XML must contain a Languages
        /// element. The file order is kept, and the first language decides the ETS parameter values
        /// in LoadETSParameters2Save.
        /// </summary>
        private void LoadLanguages(Project project, ProjectData.ConTouch ct)
        {
            foreach (var languageItem1 in ct.Languages[0].Language.ElementList)
            {
                var languageType = (LanguageType)languageItem1;
                var language = new Language(languageType.Attributes.Id.Value,
                    languageType.Attributes.IsActive.Value);
                language.Index = languageType.Attributes.NumericIndex.Value;
                project.Languages.Add(language);
            }
        }

        #endregion

        #region device load functions

        /// <summary>
        /// Loads the project from the device.
        /// </summary>
        /// <param name="modifyDevice">The modify device.</param>
        /// <returns></returns>
        public bool LoadProjectFromDevice(IModifyDevice modifyDevice)
        {
            // Setting LoadFromBlob makes LoadContouch leave the device description alone. Missing
            // user data returns false without touching the project. Otherwise the blob may first
            // be saved to a file, and then the result of the XML load is returned.
            LoadType = ProjectLoadType.LoadFromBlob;
            _log.LogByLine(TraceLevel.Info, $"LoadProjectFromDevice");
            if (modifyDevice.UserData == null)
            {
                _log.LogByLine(TraceLevel.Info, $"No user data");
                return false;
            }

            // Only takes effect when the workspace option is set. It rewinds the stream
            // afterwards, so the load below starts reading at byte 0.
            SaveBlobAsFile(modifyDevice.UserData, "-Load-Project.xml");
            return LoadProjectFromDeviceAsXml(modifyDevice.UserData, modifyDevice);
        }

        /// <summary>
        /// Needs a seekable stream, because it uses Length and resets Position. The whole stream is
        /// read in one Read call into an array of Length bytes and written to the path that
        /// GetEtsProjectPath builds from subName.
        /// </summary>
        private void SaveBlobAsFile(Stream userData, string subName)
        {
            if (ActiveData.WorkspaceOptions.SaveEtsBlobAsFile)
            {
                var file = new byte[userData.Length];
                userData.Read(file, 0, file.Length);
                File.WriteAllBytes(ActiveData.WorkspaceOptions.GetEtsProjectPath(subName), file);
                userData.Position = 0;
            }
        }

        /// <summary>
        /// Loads the project from device as XML.
        /// </summary>
        /// <param name="modifyDevice">The modify device.</param>
        /// <returns></returns>
        public bool LoadProjectFromDeviceAsXml(Stream userData, IModifyDevice modifyDevice)
        {
            // Returns false for a null or empty stream and for any exception, which is logged and
            // not passed on. It returns true only after ProjectSetup and Init have run. Errors in
            // the inner block are logged twice, once before the rethrow and once here. The blob
            // goes straight to the ConTouch parser, without the checksum and version steps used by
            // LoadFromXml.
            _log.LogByLine(TraceLevel.Info, $"LoadProjectFromDeviceAsXml");
            try
            {
                var project = new Project(ActiveData.Library, ActiveData.WorkspaceOptions);

                if (userData == null)
                {
                    _log.LogByLine(TraceLevel.Info, $"No user data");
                    return false;
                }

                try
                {
                    // Reads from the stream's current position into a byte array and parses a
                    // MemoryStream over that copy. A zero-length stream returns false, and the
                    // finally block below still runs.
                    if (userData.Length != 0)
                    {
                        var tmpUserData = new byte[userData.Length];
                        userData.Read(tmpUserData, 0, tmpUserData.Length);
                        using (var stream = new MemoryStream(tmpUserData, 0, tmpUserData.Length))
                        {
                            using (var reader = new XmlTextReader(stream))
                            {
                                // With a null resolver, the reader fetches no external DTDs or
                                // entities.
                                reader.XmlResolver = null;
                                var ct = new ProjectData.ConTouch();
                                ct.Load(reader);
                                LoadContouch(project, ct, modifyDevice);
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    _log.LogByLine(TraceLevel.Error, $"error loading project from device", ex);
                    throw;
                }
                finally
                {
                    // Runs on every exit from the inner block: success, an empty stream, or an
                    // exception.
                    project.InitCheck();
                }

                // A device load has no file, so project.FileName becomes null.
                ProjectSetup(null, project);
                ActiveData.Project = project;

                project.Init();
            }
            catch (Exception ex)
            {
                _log.LogByLine(TraceLevel.Error, $"error loading project from device", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs with IsProjectLoading set. A version difference is only logged. A device key that
        /// differs from the library device throws ProjectLoadVersionConflictException, which is
        /// rethrown after logging. ProjectLoaded is raised only when setup succeeds, and the
        /// project's modified flags are cleared after the handlers return. A null project skips all
        /// setup but still raises the event with a null project.
        /// </summary>
        private void ProjectSetup(string filename, Project project)
        {
            _log.LogByLine(TraceLevel.Info, $"project setup");
            try
            {
                IsProjectLoading = true;

                if (project != null)
                {
                    if (project.ProjectVersion == project.Version)
                    {
                        _log.LogByLine(TraceLevel.Info, $"ProjectSetup: load project version={project.Version}");
                    }
                    else
                    {
                        _log.LogByLine(TraceLevel.Error,
                            $"ProjectSetup: load old project version={project.Version}; current version={project.ProjectVersion}");
                    }

                    // If project.DeviceKey is null, Equals returns false, so a project without a
                    // device key is also rejected.
                    if (!ActiveData.Library.ETSDevice.Key.Equals(project.DeviceKey))
                    {
                        _log.LogByLine(TraceLevel.Info,
                            $"ProjectSetup: load canceled for device" +
                            $" configuration=[{ActiveData.Library.ETSDevice.Name}, {ActiveData.Library.ETSDevice.Key}];" +
                            $" project=[{project.DeviceName}, {project.DeviceKey}]");
                        // Example: for a project without a key, the message names the project
                        // device as "unknown". Otherwise it reads "name, key".
                        var projectName = project.DeviceKey == null
                            ? "unknown"
                            : project.DeviceName + ", " + project.DeviceKey;
                        var message =
                            string.Format(Properties.Resources.Message_Project_NotSameDevice, projectName,
                                ActiveData.Library.ETSDevice.Name + ", " + ActiveData.Library.ETSDevice.Key);
                        throw new ProjectLoadVersionConflictException(message, null);
                    }

                    // The order matters. SyncLayers resolves target layers and template items only
                    // after languages, channels and scenes are in place. ReassignTargetLayer runs
                    // after SyncLayers, and the skin is attached before the ETS parameter and
                    // dependency steps.
                    project.FileName = filename;
                    project.InitCheck();
                    project.AssignLanguages();
                    SyncChannels(project);
                    SyncScenes(project);
                    SyncLayers(project);
                    project.ReassignTargetLayer();

                    ActiveData.WorkspaceOptions.AttachSkin(project, ActiveData.Library, project.ActiveSkinName);
                    project.WriteEtsParameters();
                    project.SyncronyzeDependencyParameters();
                    project.SyncHeatingModes();
                    project.SchedulerUpdateDisplayHeatingModes();
                    project.SyncConfigEncoder();
                    project.SyncIndicators();
                }
            }
            catch (Exception ex)
            {
                _log.LogByLine(TraceLevel.Error, $"exception caught", ex);
                throw;
            }
            finally
            {
                IsProjectLoading = false;
            }

            // Raised outside the try block, so handlers run after IsProjectLoading is false again,
            // and no handler runs if setup threw.
            OnProjectLoaded(new ProjectEventArgs(project));

            project?.Modifiers.ResetModifiedAll();
        }

        /// <summary>
        /// For each layer, an empty key gets a new Guid. When the library has a template for the
        /// layer, each keyed item takes its layout from the template item, and items the template
        /// lacks are removed after the loop. Template items missing from the layer are then added
        /// as clones. Function keys and target layer keys are resolved for items that have a
        /// template; unresolved keys are logged but kept. Example: template A, B, C and layer A, X.
        /// X is removed, counts 3 and 1 differ, so B and C are cloned in.
        /// </summary>
        private void SyncLayers(Project project)
        {
            if (project == null)
                return;

            foreach (var l in project.Layers)
            {
                if (string.IsNullOrEmpty(l.Key))
                {
                    l.Key = Guid.NewGuid().ToString();
                }

                // A layer whose key is the NoMessage name but whose template is the NoAlarm name
                // is switched to the NoMessage template.
                if (AlarmLayerType.NoMessage.ToString().Equals(l.Key) &&
                    AlarmLayerType.NoAlarm.ToString().Equals(l.LayerTemplate))
                {
                    l.LayerTemplate = AlarmLayerType.NoMessage.ToString();
                }

                Layer template = null;
                var templateKey = l.LayerTemplate;
                if (!string.IsNullOrEmpty(templateKey))
                    template = ActiveData.Library.GetTemplateLayer(templateKey);

                var isHiddenLayer = LayerType.HiddenLayer.Equals(l.Type);
                var delList = new List<LayerItem>();
                foreach (var item in l.Childs) // check out tolerant referencial integrity
                {
                    // Without a template, items keep their loaded values and are neither resolved
                    // nor removed. Items with an empty key are skipped as well.
                    if (string.IsNullOrEmpty(item.Key) || template == null)
                        continue;
                    LayerItem tempItem = null;
                    tempItem = template.GetItem(item.Key);
                    if (tempItem == null)
                    {
                        delList.Add(item);
                        continue;
                    }

                    item.X = tempItem.X;
                    item.Y = tempItem.Y;
                    item.Width = tempItem.Width;
                    item.Height = tempItem.Height;
                    item.EditByCustomer = tempItem.EditByCustomer;
                    item.DefaultTexts = tempItem.DefaultTexts;
                    item.NoText = tempItem.NoText;
                    item.Type = tempItem.Type;
                    item.ReverseInvertFlag = tempItem.ReverseInvertFlag;
                    item.TextDependency = tempItem.TextDependency;

                    // Only in hidden layers does the template also control the symbol and the
                    // function. A template item with neither a function key nor a sub-function
                    // type clears the item's function. A template item with a different non-empty
                    // function key replaces the item's function.
                    if (isHiddenLayer)
                    {
                        item.SymbolFileName = tempItem.SymbolFileName;
                        if (string.IsNullOrEmpty(tempItem.FunctionKey) && string.IsNullOrEmpty(tempItem.SubFunctionType))
                        {
                            if (!string.IsNullOrEmpty(item.FunctionKey))
                            {
                                _log.LogByLine(TraceLevel.Info,
                                    $"SyncLayers: function reset item={item.Key} layer={l.Name} template={template.Key}!");
                                item.Function = null;
                            }
                        }
                        else if (!string.IsNullOrEmpty(tempItem.FunctionKey) && !tempItem.FunctionKey.Equals(item.FunctionKey))
                        {
                            _log.LogByLine(TraceLevel.Info,
                                $"SyncLayers: update function old={item.FunctionKey} new={tempItem.FunctionKey} item={item.Key} layer={l.Name} template={template.Key}!");
                            item.Function = tempItem.Function;
                        }
                    }

                    // A non-empty function key is resolved against the library. A missing function
                    // is only logged, but the function data reference is still looked up for the
                    // key.
                    if (!string.IsNullOrEmpty(item.FunctionKey))
                    {
                        var f = ActiveData.Library.GetFunction(item.FunctionKey);
                        if (f != null)
                        {
                            item.Function = f;
                        }
                        else
                        {
                            _log.LogByLine(TraceLevel.Error, $"SyncLayers: function not found: key=" + item.FunctionKey + "!");
                        }
                        item.FunctionDataReference = project.GetFunctionDataReference(item.FunctionKey);
                    }
                    
                    if (!string.IsNullOrEmpty(item.TargetLayerKey))
                    {
                        var tmplayer = project.GetLayer(item.TargetLayerKey);
                        if (tmplayer != null)
                        {
                            item.TargetLayer = tmplayer;
                        }
                        else
                        {
                            _log.LogByLine(TraceLevel.Error, $"SyncLayers: target layer not found: key=" + item.TargetLayerKey + "!");
                        }
                    }
                }

                // Removal waits until after the loop because Childs cannot be changed while it is
                // being enumerated.
                foreach (var item in delList) // check out tolerant referencial integrity
                {
                    l.Childs.Remove(item);
                }

                // The count comparison avoids the key search in the common case where nothing is
                // missing.
                if (template != null && template.Childs.Count != l.Childs.Count)
                {
                    foreach (var item in template.Childs)
                    {
                        if (l.GetItem(item.Key) == null)
                            l.Childs.Add(item.Clone());
                    }
                }
            }
        }

        /// <summary>
        /// Every project channel must match exactly one library channel by key. Otherwise a plain
        /// Exception is thrown, and ProjectSetup rethrows it. Library channels absent from the
        /// project are then added with their definition. Example: library K1, K2, K3 and project
        /// K1, K3. K2 is added. A project key K9 would throw.
        /// </summary>
        private void SyncChannels(Project project)
        {
            foreach (var channel in project.Channels)
            {
                var items = from ch in ActiveData.Library.Channels where channel.Key.Equals(ch.Key) select ch;
                if (items.Count() != 1)
                    throw new Exception("Channel assignment not possible.");
                var def = items.First();
                channel.Definition = def;
            }

            foreach (var def in ActiveData.Library.Channels)
            {
                var items = from ch in project.Channels where def.Key.Equals(ch.Key) select ch;
                if (items.Count() < 1)
                {
                    var channel = new Channel(project, ActiveData.Library);
                    channel.Key = def.Key;
                    channel.Definition = def;
                    project.Channels.Add(channel);
                }
            }
        }

        /// <summary>
        /// Synchronizes the scenes.
        /// </summary>
        /// <param name="project">The project.</param>
        private void SyncScenes(Project project)
        {
            // The loop only reads each scene's Functions property and discards the value, so any
            // effect of this step comes from that getter.
            foreach (var scene in project.Scenes)
            {
                var res = scene.Functions;
            }
        }

        /// <summary>
        /// Applies one converter per step, chosen by the current version. Each converter returns
        /// the version it produced. Example: from 6 to 9 it runs Convert6_7, Convert7_8 and
        /// Convert8_9. Any version without a case, including reaching 9 while the target is higher,
        /// throws IncompatibleProjectVersionException, which LoadFromXml does not wrap. More than
        /// 1000 steps also throws.
        /// </summary>
        private void ConvertProject(int oldVersion, XmlDocument xmlToConvert, int version)
        {
            int counter = 0;
            var currentVersion = oldVersion;
            while (currentVersion != version)
            {
                switch (currentVersion)
                {
                    case 1: currentVersion = Persistence.ConvertProject.Convert1_2(ref xmlToConvert);
                        break;
                    case 2: currentVersion = Persistence.ConvertProject.Convert2_3(ref xmlToConvert);
                        break;
                    case 3: currentVersion = Persistence.ConvertProject.Convert3_4(ref xmlToConvert);
                        break;
                    case 4: currentVersion = Persistence.ConvertProject.Convert4_5(ref xmlToConvert);
                        break;
                    case 5: currentVersion = Persistence.ConvertProject.Convert5_6(ref xmlToConvert);
                        break;
                    case 6: currentVersion = Persistence.ConvertProject.Convert6_7(ref xmlToConvert);
                        break;
                    case 7: currentVersion = Persistence.ConvertProject.Convert7_8(ref xmlToConvert);
                        break;
                    case 8: currentVersion = Persistence.ConvertProject.Convert8_9(ref xmlToConvert);
                        break;
                    default:
                        Logger.SLogByLine(TraceLevel.Info, "ProjectLoad",
                            "unable to convert version {0} {1}", oldVersion, ActiveData.Project.ProjectVersion);
                        throw new IncompatibleProjectVersionException("unable to convert version");
                }

                counter++;
                if (counter > 1000)
                {
                    Logger.SLogByLine(TraceLevel.Info, "ProjectLoad",
                        "unable to convert version {0} {1} {2}", oldVersion, ActiveData.Project.ProjectVersion, counter);
                    throw new IncompatibleProjectVersionException("unable to convert version");
                }
            }
        }

        /// <summary>
        /// Parses the string and saves it into a new MemoryStream. Because PreserveWhitespace is
        /// set before Save, the output is not re-indented. The returned stream's position is left
        /// at the end of the data, so a reader must rewind it first.
        /// </summary>
        private static MemoryStream StringToMemoryStream(String content)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(content);
            var ms = new MemoryStream();
            doc.PreserveWhitespace = true;
            doc.Save(ms);
            return ms;
        }

        #endregion

        /// <summary>
        /// Records which source the loader is reading. LoadContouch branches on it, and Undefined
        /// is rejected there.
        /// </summary>
        public enum ProjectLoadType
        {
            Undefined,
            LoadFromBlob,
            LoadFromExternalProjectFile
        }

        /// <summary>
        /// Lets a project file create only the types a project is made of: those of the editor and
        /// the helper library, enums, and the generic collections that hold them. Any other type
        /// (a delegate among them) fails the load.
        /// </summary>
        private sealed class ProjectTypesBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the assembly-qualified name without throwing. Names that do not resolve,
            /// and types IsProjectType rejects, raise SerializationException, which Load wraps with
            /// the file name.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsProjectType(type))
                    throw new SerializationException("type not allowed in a project file: " + typeName);
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type, so a Layer[][] reduces to Layer. Delegates
            /// are rejected, and a generic type passes only if every type argument passes. For
            /// example, List&lt;Layer&gt; passes, while a dictionary holding Action values fails on
            /// Action. Enums from any assembly pass.
            /// </summary>
            private static bool IsProjectType(Type type)
            {
                if (type.IsArray)
                    return IsProjectType(type.GetElementType());
                if (typeof(Delegate).IsAssignableFrom(type) || (type.IsGenericType && !type.GetGenericArguments().All(IsProjectType)))
                    return false;
                return type.Assembly == typeof(Project).Assembly || type.Assembly == typeof(CommunicationObject).Assembly
                    || type.IsPrimitive || type.IsEnum || type == typeof(string)
                    || type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections.ObjectModel";
            }
        }
    }
}
