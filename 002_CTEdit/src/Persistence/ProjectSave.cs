/*
 * Writes an in-memory Project to disk or to a stream in three forms: a BinaryFormatter file, an
 * XML file built through the generated ProjectData.ConTouch element tree (optionally with a
 * DataContractSerializer copy), and an XML blob for programming a device. Every path first copies
 * the device key and name from the library into the project. The two file paths also run
 * PrepareSave, which creates the target folder and refreshes the project from modifyDevice.
 * SaveContouch is the shared mapping step: it walks channels, communication objects, languages,
 * layers, scenes, scheduler data and ETS parameters, copying each source object into a newly added
 * ConTouch element. Each successful save clears Project.Modifiers.Modified, and both XML paths
 * write a recursive dump of project and library when mapping or writing fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using CTEdit.Controls.Scheduler;
using CTEdit.Core;
using Ets.Plugin.Helper.ETS;
using Ets.Plugin.Helper.Exceptions;
using Ets.Plugin.Helper.Interface;
using Ets.Plugin.Helper.Project.eib;
using Enumerations = Ets.Plugin.Helper.Project.eib.Enumerations;
using Ets.Plugin.Helper.RcEditUnitTests;
using Log;
using XmlLib;
using CTEdit.ProjectData.interfaces;

namespace CTEdit.Persistence
{
  /// <summary>
  /// Holds no instance fields; every method works only on its arguments and the static logger, so
  /// one instance can be reused for any number of saves.
  /// </summary>
  public class ProjectSave
  {
    /// <summary>
    /// Error paths log the fixed text "exception caught"; the exception that is thrown, or passed
    /// to the logger, carries the details.
    /// </summary>
    private static Logger _log = new Logger("ProjectSave");
    /// <summary>
    /// Lists the runtime types the DataContractSerializer must be told about for the old XML
    /// format. These objects can sit in members whose declared type does not name them, such as the
    /// scheduler references and interval values that the code below tells apart with is-checks.
    /// </summary>
    internal static List<Type> GetKnownTypes()
    {
      return new List<Type>
             {
               typeof( Channel ),
               typeof( ScenarioName ),
               typeof( Temperature ),
               typeof( ChannelValue ),
             };
    }

    /// <summary>
    /// save project, library and settings to binary format
    /// </summary>
    public void Save(DataCollection activeData, string filename, IModifyDevice modifyDevice)
    {
      // Runs before the try, so failures while creating the folder or refreshing ETS data
      // propagate as they are rather than as UnableToSaveProjectFileException.
      PrepareSave(activeData, filename, modifyDevice);

      try
      {
        // FileMode.Create overwrites an existing file from the start; the modified flag and the
        // file name below are only updated once Serialize has returned.
        using (FileStream fs = new FileStream(filename, FileMode.Create))
        {
          var bf = new BinaryFormatter();
          // Only the project graph is handed to the formatter, so every object reachable from it
          // must be serializable; a type that is not makes Serialize throw SerializationException,
          // which the catch below wraps.
          bf.Serialize(fs, activeData.Project);
          activeData.Project.Modifiers.Modified = false;
          activeData.Project.FileName = filename;
        }
      }
      catch (SerializationException x)
      {
        // Only SerializationException reaches this handler; I/O errors such as a locked file or a
        // missing permission propagate unwrapped.
        _log.LogByLine(TraceLevel.Error, "exception caught");

        throw new UnableToSaveProjectFileException("unable to save project file:" + filename, x);
      }
    }


    /// <summary>
    /// save project, library and settings to xml format
    /// using DataContractSerializer
    /// or to xml format
    /// using XmlLib
    /// </summary>
    public void SaveToXml(DataCollection activeData, string filename, IModifyDevice modifyDevice)
    {
      // Passes false, so only the XmlLib file and its checksum are written, with no .old.xml copy.
      SaveToXml(activeData, filename, false, modifyDevice);
    }

    /// <summary>
    /// save project, library and settings to xml format
    /// using DataContractSerializer
    /// or to xml format
    /// using XmlLib
    /// 
    /// parameter saveAlsoToOldXmlFormat when true, then also the old xml format should be saved
    /// </summary>
    public void SaveToXml(DataCollection activeData, string filename, bool saveAlsoToOldXmlFormat, IModifyDevice modifyDevice)
    {
      // The outer try turns any failure, including one from PrepareSave, into
      // UnableToSaveProjectFileException with the original exception as inner exception.
      try
      {
        PrepareSave(activeData, filename, modifyDevice);

        // XmlLib XML format
        try
        {
          // create serializer
          SaveToXmlLib(activeData.Project, filename, modifyDevice);

          // Set right after the main file is written and before the optional old-format copy and
          // the checksum step; if those throw, FileName already names the new file while Modified
          // stays true.
          activeData.Project.FileName = filename;

          // Note: The old XML export is here only to mitigate write/read (tool,firmware) issues of the new xml format
          if (saveAlsoToOldXmlFormat)
          {
            // old xml format
            var xmlWriterSettings = new XmlWriterSettings
                                      {
                                        Indent = true
                                      };
            // The legacy copy goes next to the main file with ".old.xml" appended, e.g. proj.xml
            // also produces proj.xml.old.xml, and it is overwritten on each save.
            using (XmlWriter writer = XmlWriter.Create(filename + ".old.xml", xmlWriterSettings))
            {
              // Arguments are the known types, no limit on the number of objects, extension data
              // ignored, and object references preserved, so shared objects are written once and
              // then referred to by id.
              var ds = new DataContractSerializer(typeof(Project), GetKnownTypes(), int.MaxValue, true, true, null);
              ds.WriteObject(writer, activeData.Project);
            }
          }

          // add checksum
          BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Static;
          // The checksum object is created by type name through reflection from the assembly that
          // contains Utils, and Write is looked up among non-public static members; a renamed type
          // or method fails only at run time, inside the handlers below.
          object ch = Assembly.GetAssembly(typeof(Utils)).CreateInstance("XmlLib.Checksum");
          MethodInfo method = ch.GetType().GetMethod("Write", bf);
          // Write is given only the file name, not the document, so it must run after doc.Save has
          // written the file; because Write is static, the instance passed as target plays no part
          // in the call.
          method.Invoke(ch, new object[] { filename, Algorithm.CRC16_CCITT });                  
        }
        catch (Exception)
        {
          // Before rethrowing, a recursive dump of project and library is written to the workspace
          // dump path to help find which object failed to map; throw; keeps the original stack
          // trace for the outer handler.
          string dumpFile = activeData.WorkspaceOptions.GetDumpPath("DumpAfterSerializeFail.xml");
          var dump = new RecursiveDump();
          dump.Dump( activeData.Project, activeData.Library ).Save(dumpFile);
          throw;
        }

        // Reached only when every write above succeeded, so a failed save leaves the project
        // marked modified.
        activeData.Project.Modifiers.Modified = false;
      }
      catch (Exception x)
      {
        _log.LogByLine(TraceLevel.Error, "exception caught");
        throw new UnableToSaveProjectFileException("unable to save project file:" + filename, x);
      }
    }

    /// <summary>
    /// Builds a fresh ConTouch tree, fills it through SaveContouch and writes it via an XmlDocument
    /// to the file, replacing any earlier content; a null modifyDevice means no device description
    /// is written.
    /// </summary>
    private void SaveToXmlLib(Project project, string filename, IModifyDevice modifyDevice)
    {
      var ct = new ProjectData.ConTouch();

      SaveContouch(project, ct, (modifyDevice != null) ? modifyDevice.EtsDeviceDescription: null);

      var doc = new XmlDocument();
      ct.Save( doc );

      doc.Save(filename);
    }

    /// <summary>
    /// DeviceKey and DeviceName are read from the project here, so SaveConfigurationInfo must
    /// already have copied them from the library, as every caller does before reaching this method.
    /// </summary>
    private static void SaveContouch(Project project, ProjectData.ConTouch ct, string deviceDescription)
    {
      ct.Attributes.ActiveSkinName.Value = project.ActiveSkinName;
      ct.Attributes.DeviceKey.Value = project.DeviceKey;
      ct.Attributes.DeviceName.Value = project.DeviceName;
      ct.Attributes.Version.Value = project.ProjectVersion;
      ct.Attributes.SDcardProgrammingRequired.Value = project.IndicatorSDcardProgrammingRequired;

      // A null or empty description leaves the attribute unset instead of writing an empty value.
      if (!string.IsNullOrEmpty(deviceDescription))
      {
        ct.Attributes.DeviceDescription.Value = deviceDescription;
      }

      SaveChannels(project, ct);
      SaveDeviceCommunicationObjects(project, ct);
      SaveLanguages(project, ct);
      SaveLayers(project, ct);
      SaveScenes(project, ct);
      SaveSchedulerData(project, ct); // must be saved after scenes
      SaveETSParameters2Save(project, ct);
    }

    /// <summary>
    /// save languages
    /// </summary>
    private static void SaveLanguages(Project project, ProjectData.ConTouch ct)
    {
      // The wrapper element is added only when there is at least one language and none exists yet,
      // so an empty list writes no wrapper; all entries go into the first wrapper.
      if ((project.Languages.Count > 0) && (ct.Languages.Count == 0))
      {
        ct.AddNewLanguages();
      }

      foreach (Language projectLanguage in project.Languages)
      {
        // NumericIndex is taken from Language.Index, so the index is stored explicitly and does
        // not depend on the entry's position in the list.
        ProjectData.LanguageType language = ct.Languages[ 0 ].AddNewLanguage();
        language.Attributes.Id.Value = projectLanguage.Id;
        language.Attributes.IsActive.Value = projectLanguage.IsActive;
        language.Attributes.NumericIndex.Value = projectLanguage.Index;
      }
    }

    /// <summary>
    /// save layers
    /// </summary>
    private static void SaveLayers(Project project, ProjectData.ConTouch ct)
    {
      // Same wrapper rule as for languages; it is applied again below for each layer's children
      // and for each item's texts.
      if ((project.Layers.Count > 0) && (ct.Layers.Count == 0))
      {
        ct.AddNewLayers();
      }

      foreach (Layer projectLayer in project.Layers)
      {
        // Every layer is appended to the first wrapper, and its items and their localized texts
        // are nested inside it.
        ProjectData.LayerType layer = ct.Layers[0].AddNewLayer();

        layer.Attributes.ClearScreen.Value = projectLayer.ClearScreen;
        layer.Attributes.DisplaySize.Value = projectLayer.DisplaySize;
        layer.Attributes.GroupKey.Value = projectLayer.GroupKey;
        layer.Attributes.Height.Value = projectLayer.Height;
        layer.Attributes.Key.Value = projectLayer.Key;
        layer.Attributes.LayerGuiPosition.Value = projectLayer.LayerGuiPosition;
        layer.Attributes.LayerTemplate.Value = projectLayer.LayerTemplate;
        layer.Attributes.Name.Value = projectLayer.Name;
        // Enum values are mapped by name; a layer type outside the four known values throws and
        // aborts the whole save.
        layer.Attributes.Type.Value = ConvertLayerType(projectLayer.Type);
        layer.Attributes.Width.Value = projectLayer.Width;
        layer.Attributes.IsInEditMode.Value = projectLayer.IsInEditMode;

        if ((projectLayer.Childs.Count > 0) && (layer.Children.Count == 0))
        {
          layer.AddNewChildren();
        }

        foreach (LayerItem projectLayerItem in projectLayer.Childs)
        {
          ProjectData.LayerItemType layerItem = layer.Children[0].AddNewLayerItem();

          layerItem.Attributes.AdminOnly.Value = projectLayerItem.AdminOnly;
          layerItem.Attributes.ControlLayerKey.Value = projectLayerItem.ControlLayerKey;
          layerItem.Attributes.EditByCustomer.Value = projectLayerItem.EditByCustomer;
          layerItem.Attributes.FunctionKey.Value = projectLayerItem.FunctionKey;
          layerItem.Attributes.Height.Value = projectLayerItem.Height;
          layerItem.Attributes.Key.Value = projectLayerItem.Key;
          layerItem.Attributes.LinkedLayerGroupKey.Value = projectLayerItem.LinkedLayerGroupKey;
          layerItem.Attributes.ReverseInvertFlag.Value = projectLayerItem.ReverseInvertFlag;
          layerItem.Attributes.SymbolFileName.Value = projectLayerItem.SymbolFileName;
          layerItem.Attributes.TargetLayerKey.Value = projectLayerItem.TargetLayerKey;
          // Item types other than Body, Footer and Header throw SerializationException.
          layerItem.Attributes.Type.Value = ConvertLayerItemType(projectLayerItem.Type);
          layerItem.Attributes.Width.Value = projectLayerItem.Width;
          layerItem.Attributes.X.Value = projectLayerItem.X;
          layerItem.Attributes.Y.Value = projectLayerItem.Y;

          if ((projectLayerItem.Texts.Count > 0) && (layerItem.Texts.Count == 0))
          {
            layerItem.AddNewTexts();
          }

          foreach (LocalizedItem projectLocalizedItem in projectLayerItem.Texts)
          {
            // Item texts use LocalizedItem1Type; SaveLocalizedItem serves all the generated
            // localized types through ILocalizedItem.
            ProjectData.LocalizedItem1Type localizedItem = layerItem.Texts[0].AddNewLocalizedItem();
            SaveLocalizedItem( localizedItem, projectLocalizedItem );
          }
        }
      }
    }

    /// <summary>
    /// save scenes
    /// </summary>
    private static void SaveScenes(Project project, ProjectData.ConTouch ct)
    {
      // Scenes follow the same wrapper rule: no scenes, no wrapper.
      if ((project.Scenes.Count > 0) && (ct.Scenes.Count == 0))
      {
        ct.AddNewScenes();
      }

      foreach (Scene projectScene in project.Scenes)
      {
        // Each scene writes its key, then its localized names and its channel values, each group
        // under its own wrapper that is created only when that group is non-empty.
        ProjectData.SceneType scene = ct.Scenes[0].AddNewScene();

        scene.Attributes.Key.Value = projectScene.Key;

        if ((projectScene.Names.Count > 0) && (scene.Names.Count ==0))
        {
          scene.AddNewNames();
        }

        foreach (LocalizedItem projectLocalizedItem in projectScene.Names)
        {
          ProjectData.LocalizedItem3Type localizedItem = scene.Names[0].AddNewLocalizedItem();
          SaveLocalizedItem(localizedItem, projectLocalizedItem);
        }

        if ((projectScene.Channels.Count > 0) && (scene.Channels.Count == 0))
        {
          scene.AddNewChannels();
        }

        foreach (ChannelValue projectChannelValue in projectScene.Channels)
        {
          ProjectData.ChannelValue3Type channelValue = scene.Channels[0].AddNewChannelValue();
          // ChannelValue3Type is filled through IChannelValue, the same helper the scheduler uses
          // for its ChannelValue2Type.
          SaveChannelValue(projectChannelValue, channelValue);
        }
      }
    }

    /// <summary>
    /// save channel value
    /// </summary>
    private static void SaveChannelValue(ChannelValue projectChannel, IChannelValue channelValue)
    {
      // Writes key and used flag, then one function value per entry of FunctionValues in list
      // order; an empty list writes none, and there is no wrapper step because AddNewFunctionValue
      // adds directly to the channel value.
      channelValue.Key = projectChannel.ChannelKey;
      channelValue.IsUsed = projectChannel.IsUsed;

      foreach (ChannelFunctionValue projectChannelFunctionValue in projectChannel.FunctionValues)
      {
        IFunctionValue functionValue = channelValue.AddNewFunctionValue();
        SaveFunctionValue(projectChannelFunctionValue, functionValue);
      }
    }

    /// <summary>
    /// save function value
    /// </summary>
    private static void SaveFunctionValue(ChannelFunctionValue projectChannelFunctionValue, IFunctionValue functionValue)
    {
      // Copies the function key and value as they are, with no conversion.
      functionValue.FunctionKey = projectChannelFunctionValue.FunctionKey;
      functionValue.Val = projectChannelFunctionValue.Val;
    }

    /// <summary>
    /// save scheduler data
    /// </summary>
    private static void SaveSchedulerData(Project project, ProjectData.ConTouch ct)
    {
      // Unlike the other sections, the scheduler element is created even when there are no
      // scenarios, so the output always contains it.
      if (ct.SchedulerData.Count == 0)
      {
        ct.AddNewSchedulerData();
      }
      // The scenarios wrapper still follows the usual rule and is only added when there is at
      // least one scenario.
      if ((project.SchedulerData.Scenarios.Count > 0) && (ct.SchedulerData[0].Scenarios.Count == 0))
      {
        ct.SchedulerData[0].AddNewScenarios();
      }

      foreach (SchedulerScenario projectSchedulerScenario in project.SchedulerData.Scenarios)
      {
        ProjectData.SchedulerScenarioType schedulerScenario = ct.SchedulerData[0].Scenarios[0].AddNewSchedulerScenario();

        schedulerScenario.Attributes.Category.Value = projectSchedulerScenario.Category;
        schedulerScenario.Attributes.PresenceFlag.Value = projectSchedulerScenario.Presence;

        // A Reference element is added for every scenario: with a null reference it stays empty, a
        // Channel writes its key, a ScenarioName writes its name, and any other type throws.
        ProjectData.ReferenceType reference = schedulerScenario.Reference.AddNewReference();
        if (projectSchedulerScenario.Reference is Channel)
        {
          ProjectData.Channel1Type channel = reference.Choice.AddNewChannel();
          channel.Attributes.Key.Value = (projectSchedulerScenario.Reference as Channel).Key;
        }
        else if (projectSchedulerScenario.Reference is ScenarioName)
        {
          ProjectData.ScenarioNameType scenarioName = reference.Choice.AddNewScenarioName();
          scenarioName.Attributes.Name.Value = (projectSchedulerScenario.Reference as ScenarioName).Name;
        }
        else if (projectSchedulerScenario.Reference != null)
        {
          _log.LogByLine(TraceLevel.Error, "exception caught");
          throw new SerializationException("unexpected scheduler reference type");
        }

        if ((projectSchedulerScenario.Intervals.Count > 0) && (schedulerScenario.Intervals.Count ==0))
        {
          schedulerScenario.AddNewIntervals();
        }

        foreach (SchedulerInterval projectSchedulerInterval in projectSchedulerScenario.Intervals)
        {
          ProjectData.SchedulerIntervalType schedulerInterval = schedulerScenario.Intervals[0].AddNewSchedulerInterval();

          // Start and End are written with ToString, so their text form is whatever ToString of
          // their type produces.
          schedulerInterval.Attributes.Start.Value = projectSchedulerInterval.Start.ToString();
          schedulerInterval.Attributes.End.Value = projectSchedulerInterval.End.ToString();
          schedulerInterval.Attributes.IgnoreValue.Value = projectSchedulerInterval.IgnoreValue;

          // A Value element is written only for a non-null value; ChannelValue, Scene (by name)
          // and Temperature are the accepted kinds, and any other type throws.
          if (projectSchedulerInterval.Value != null && schedulerInterval.ValueElement.Count == 0)
          {
            schedulerInterval.AddNewValue();
            if (projectSchedulerInterval.Value is ChannelValue)
            {
              ProjectData.ChannelValue2Type channelValue = schedulerInterval.ValueElement[0].Choice.AddNewChannelValue();
              ChannelValue projectChannelValue = projectSchedulerInterval.Value as ChannelValue;
              SaveChannelValue(projectChannelValue, channelValue);
            }
            else if (projectSchedulerInterval.Value is Scene)
            {
              ProjectData.Scene1Type scene = schedulerInterval.ValueElement[0].Choice.AddNewScene();
              scene.Attributes.Name.Value = (projectSchedulerInterval.Value as Scene).Name;
            }
            else if (projectSchedulerInterval.Value is Temperature)
            {
              ProjectData.Temperature1Type temperature = schedulerInterval.ValueElement[0].Choice.AddNewTemperature();
              temperature.Attributes.Value.Value = (projectSchedulerInterval.Value as Temperature).Value;
            }
            else
            {
              _log.LogByLine(TraceLevel.Error, "exception caught");
              throw new SerializationException("unexpected scheduler interval type");
            }
          }
        }

        // The period is written for every scenario as seven weekday flags, e.g. a weekday-only
        // scenario writes Monday to Friday as true and Saturday and Sunday as false.
        ProjectData.PeriodType periodType = schedulerScenario.AddNewPeriod();
        periodType.Attributes.Monday.Value = projectSchedulerScenario.Period.MondayActive;
        periodType.Attributes.Tuesday.Value = projectSchedulerScenario.Period.TuesdayActive;
        periodType.Attributes.Wednesday.Value = projectSchedulerScenario.Period.WednesdayActive;
        periodType.Attributes.Thursday.Value = projectSchedulerScenario.Period.ThursdayActive;
        periodType.Attributes.Friday.Value = projectSchedulerScenario.Period.FridayActive;
        periodType.Attributes.Saturday.Value = projectSchedulerScenario.Period.SaturdayActive;
        periodType.Attributes.Sunday.Value = projectSchedulerScenario.Period.SundayActive;
      }
    }


    /// <summary>
    /// save ETS parameters
    /// </summary>
    private static void SaveETSParameters2Save(Project project, ProjectData.ConTouch ct)
    {
      // ETS parameters follow the same wrapper rule: no parameters, no wrapper.
      if ((project.ETSParameters2Save.Count > 0) && (ct.ETSParameters2Save.Count == 0))
      {
        ct.AddNewETSParameters2Save();
      }

      foreach (ETSParameter etsParameter in project.ETSParameters2Save)
      {
        // Each parameter writes its name, localization flag and plain value, then any localized
        // values under their own wrapper.
        ProjectData.ETSParameterType etsParameter2Save = ct.ETSParameters2Save[0].AddNewETSParameter();

        etsParameter2Save.Attributes.Name.Value = etsParameter.Name;
        etsParameter2Save.Attributes.UseLocalization.Value = etsParameter.UseLocalization;
        etsParameter2Save.Attributes.Value.Value = etsParameter.Value;

        if ((etsParameter.LocalizedValue.Count > 0) && (etsParameter2Save.LocalizedValue.Count == 0))
        {
          etsParameter2Save.AddNewLocalizedValue();
        }

        foreach (LocalizedItem projectLocalizedItem in etsParameter.LocalizedValue)
        {
          ProjectData.LocalizedItem2Type localizedItem = etsParameter2Save.LocalizedValue[0].AddNewLocalizedItem();
          SaveLocalizedItem(localizedItem, projectLocalizedItem);
        }
      }
    }

    /// <summary>
    /// convert layer item type enum (different for project data and ...)
    /// </summary>
    private static ProjectData.XmlAttribLayerItemType_tEnum.LayerItemType_tEnumeration ConvertLayerItemType(ItemType itemType)
    {
      // Maps by member name between the project enum and the generated schema enum; any other
      // value throws SerializationException, which SaveToXml wraps after writing the dump and
      // SaveToDeviceAsXml turns into a false return.
      switch (itemType)
      {
        case ItemType.Body:           return ProjectData.XmlAttribLayerItemType_tEnum.LayerItemType_tEnumeration.Body;
        case ItemType.Footer:         return ProjectData.XmlAttribLayerItemType_tEnum.LayerItemType_tEnumeration.Footer;
        case ItemType.Header:         return ProjectData.XmlAttribLayerItemType_tEnum.LayerItemType_tEnumeration.Header;
        default:
          _log.LogByLine(TraceLevel.Error, "exception caught");
          throw new SerializationException("unable to convert layer item type enum");
      }
    }

    /// <summary>
    /// convert layer type enum (different for project data and ...)
    /// </summary>
    private static ProjectData.XmlAttribLayerType_tEnum.LayerType_tEnumeration ConvertLayerType(LayerType layerType)
    {
      // Four layer types are mapped; a new LayerType member needs a matching case here, or saving
      // a layer of that type fails.
      switch (layerType)
      {
        case LayerType.HiddenLayer:   return ProjectData.XmlAttribLayerType_tEnum.LayerType_tEnumeration.HiddenLayer;
        case LayerType.OtherLayer:    return ProjectData.XmlAttribLayerType_tEnum.LayerType_tEnumeration.OtherLayer;
        case LayerType.TopLayer:      return ProjectData.XmlAttribLayerType_tEnum.LayerType_tEnumeration.TopLayer;
        case LayerType.WithDependency:return ProjectData.XmlAttribLayerType_tEnum.LayerType_tEnumeration.WithDependency;
        default:
          _log.LogByLine(TraceLevel.Error, "exception caught");
          throw new SerializationException("unable to convert layer type enum");
      }
    }

    /// <summary>
    /// save channels
    /// </summary>
    private static void SaveChannels(Project project, ProjectData.ConTouch ct)
    {
      // Channels follow the same wrapper rule: no channels, no wrapper.
      if ((project.Channels.Count > 0) && (ct.Channels.Count == 0))
      {
        ct.AddNewChannels();
      }

      foreach (Channel projectChannel in project.Channels)
      {
        ProjectData.RCEditCoreChannelType channel = ct.Channels[0].AddNewRCEditCoreChannel();

        channel.Attributes.Key.Value = projectChannel.Key;
        // Null and false both become false; only true stays true.
        channel.Attributes.IsActive.Value = (projectChannel.IsActive.HasValue && projectChannel.IsActive.Value); // attrib is non nullable
        channel.Attributes.Value.Value = projectChannel.Value;

        if ((projectChannel.Names.Count > 0) && (channel.Names.Count == 0))
        {
          channel.AddNewNames();
        }

        foreach (LocalizedItem projectLocalizedItem in projectChannel.Names)
        {
          ProjectData.ChannelLocalizedItemType localizedItem = channel.Names[0].AddNewLocalizedItem();
          SaveLocalizedItem(localizedItem, projectLocalizedItem);

        }
      }
    }

    /// <summary>
    /// save device communication objects
    /// </summary>
    private static void SaveDeviceCommunicationObjects(Project project, ProjectData.ConTouch ct)
    {
      // Communication objects follow the same wrapper rule.
      if ((project.EtsDeviceCommunicationObjects.Count > 0) && (ct.EtsDeviceCommunicationObjects.Count == 0))
      {
        ct.AddNewEtsDeviceCommunicationObjects();
      }

      foreach (CommunicationObject projectComminucationObject in project.EtsDeviceCommunicationObjects)
      {
        ProjectData.CommunicationObjectType communicationObject = ct.EtsDeviceCommunicationObjects[0].AddNewCommunicationObject();

        communicationObject.Attributes.Key.Value = projectComminucationObject.Key;
        communicationObject.Attributes.Description.Value = projectComminucationObject.Description;
        communicationObject.Attributes.Name.Value = projectComminucationObject.Name;
        communicationObject.Attributes.CommunicationEnabled.Value = projectComminucationObject.CommunicationEnabled;
        communicationObject.Attributes.ConfigurationValid.Value = projectComminucationObject.ConfigurationValid;
        communicationObject.Attributes.ReadEnabled.Value = projectComminucationObject.ReadEnabled;
        communicationObject.Attributes.WriteEnabled.Value = projectComminucationObject.WriteEnabled;
        communicationObject.Attributes.UpdateEnabled.Value = projectComminucationObject.UpdateEnabled;
        communicationObject.Attributes.ReadOnInitEnabled.Value = projectComminucationObject.ReadOnInitEnabled;
        communicationObject.Attributes.TransmissionEnabled.Value = projectComminucationObject.TransmissionEnabled;
        // The priority goes through ConvertTransmissionPriority; an unmapped value throws and
        // stops the save.
        communicationObject.Attributes.TransmissionPriority.Value = ConvertTransmissionPriority(projectComminucationObject.TransmissionPriority);
        communicationObject.Attributes.Function.Value = projectComminucationObject.Function;

        if ((projectComminucationObject.Associations.Count >0) && (communicationObject.Associations.Count == 0))
        {
          communicationObject.AddNewAssociations();
        }

        foreach (Association projectAssociation in projectComminucationObject.Associations)
        {
          ProjectData.AssociationType association = communicationObject.Associations[0].AddNewAssociation();
          SaveAssociation(association, projectAssociation);
        }
      }
    }

    /// <summary>
    /// Writes the association attributes, then the group address chain: the group address only when
    /// present, its middle group only when that is present, and the main group only under a present
    /// middle group, so a missing level cuts off every level below it.
    /// </summary>
    private static void SaveAssociation(ProjectData.AssociationType association, Association projectAssociation)
    {
      association.Attributes.Description.Value = projectAssociation.Description;
      association.Attributes.Key.Value = projectAssociation.Key;
      association.Attributes.Name.Value = projectAssociation.Name;
      association.Attributes.Send.Value = projectAssociation.Send;

      if (projectAssociation.GroupAddress != null)
      {
        ProjectData.GroupAddressType groupAddressType = association.AddNewGroupAddress();
        groupAddressType.Attributes.Description.Value = projectAssociation.GroupAddress.Description;
        groupAddressType.Attributes.Key.Value = projectAssociation.GroupAddress.Key;
        groupAddressType.Attributes.Name.Value = projectAssociation.GroupAddress.Name;
        groupAddressType.Attributes.Address.Value = projectAssociation.GroupAddress.Address;
        if (projectAssociation.GroupAddress.MiddleGroup != null)
        {
          ProjectData.MiddleGroupType middleGroupType = groupAddressType.AddNewMiddleGroup();
          middleGroupType.Attributes.Description.Value = projectAssociation.GroupAddress.MiddleGroup.Description;
          middleGroupType.Attributes.Key.Value = projectAssociation.GroupAddress.MiddleGroup.Key;
          middleGroupType.Attributes.Name.Value = projectAssociation.GroupAddress.MiddleGroup.Name;
          middleGroupType.Attributes.Address.Value = projectAssociation.GroupAddress.MiddleGroup.Address;

          if (projectAssociation.GroupAddress.MiddleGroup.MainGroup != null)
          {
            ProjectData.MainGroupType mainGroupType = middleGroupType.AddNewMainGroup();
            mainGroupType.Attributes.Description.Value = projectAssociation.GroupAddress.MiddleGroup.MainGroup.Description;
            mainGroupType.Attributes.Key.Value = projectAssociation.GroupAddress.MiddleGroup.MainGroup.Key;
            mainGroupType.Attributes.Name.Value = projectAssociation.GroupAddress.MiddleGroup.MainGroup.Name;
            mainGroupType.Attributes.Address.Value = projectAssociation.GroupAddress.MiddleGroup.MainGroup.Address;
          }
        }
      }
    }

    /// <summary>
    /// convert transmission priority enum (different for project data and ...)
    /// </summary>
    private static ProjectData.XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration ConvertTransmissionPriority(Enumerations.TransmissionPriority transmissionPriority)
    {
      // Maps the four priorities by name; any other value throws SerializationException.
      switch (transmissionPriority)
      {
        case Enumerations.TransmissionPriority.etecTPAlarm: return ProjectData.XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration.etecTPAlarm;
        case Enumerations.TransmissionPriority.etecTPHigh: return ProjectData.XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration.etecTPHigh;
        case Enumerations.TransmissionPriority.etecTPLow: return ProjectData.XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration.etecTPLow;
        case Enumerations.TransmissionPriority.etecTPSystem: return ProjectData.XmlAttribTransmissionPriority_tEnum.TransmissionPriority_tEnumeration.etecTPSystem;
        default:
          _log.LogByLine(TraceLevel.Error, "exception caught");
          throw new SerializationException("unable to convert transmission priority enum");
      }
    }

    /// <summary>
    /// save localized item
    /// </summary>
    private static void SaveLocalizedItem(ILocalizedItem li, LocalizedItem localizedItem)
    {
      // Copies the language key and text; the project's Value becomes LanguageValue in the file.
      li.LanguageKey = localizedItem.LanguageKey;
      li.LanguageValue = localizedItem.Value;
    }

    /// <summary>
    /// Creates the target folder when needed, then refreshes the project from modifyDevice and the
    /// library before anything is written; both file-based save methods call it first.
    /// </summary>
    private void PrepareSave(DataCollection activeData, string filename, IModifyDevice modifyDevice)
    {
      if (!Directory.Exists(Path.GetDirectoryName(filename)))
      {
        Directory.CreateDirectory(Path.GetDirectoryName(filename));
      }

      activeData.Project.SetConfigID();
      activeData.Project.RefreshLocalizedItems();
      activeData.Project.ReadEtsParameters(modifyDevice);
      activeData.Project.ReadEtsCommunicationObjects(modifyDevice);

      SaveConfigurationInfo(activeData);
    }

    /// <summary>
    /// save project, library and settings to xml format for program device in MTH
    /// using XmlLib
    /// </summary>
    public bool SaveToDeviceAsXml(DataCollection activeData, IModifyDevice modifyDevice, Stream userData)
    {
      // Only copies the device key and name; unlike the file saves it does not call PrepareSave,
      // so no config ID, localized-item or ETS refresh happens here, and it runs outside the try,
      // so its failures propagate.
      SaveConfigurationInfo(activeData);

      try
      {
        // The XML is built in memory first, so userData is only truncated and rewritten once the
        // document has been produced.
        using (var ms = new MemoryStream())
        {
          using (var xmlTextWriter = new XmlTextWriter(ms, Encoding.UTF8))
          {
            // create serializer
            var ct = new ProjectData.ConTouch();

            SaveContouch(activeData.Project, ct, (modifyDevice != null) ? modifyDevice.EtsDeviceDescription : null);

            var doc = new XmlDocument();
            ct.Save( doc );

            doc.Save(xmlTextWriter);

            // GetBuffer returns the whole internal buffer, which can be longer than the data, so
            // only ms.Length bytes are copied; e.g. 3000 bytes written into a 4096-byte buffer
            // copies 3000.
            byte[] bytes = ms.GetBuffer();
            // Truncating first ensures no bytes from an earlier, longer payload remain after the
            // new content.
            userData.SetLength(0);
            userData.Write(bytes, 0, (int)ms.Length);
            // One zero byte follows the XML, so userData.Length ends up as the XML length plus
            // one.
            userData.WriteByte(0);
          }
        }

        // The stream is rewound and its whole content, trailing zero included, is written to the
        // path GetEtsProjectPath builds from "-Save-Project.xml".
        if (activeData.WorkspaceOptions.SaveEtsBlobAsFile)
        {
          userData.Position = 0;
          var bytes = new Byte[userData.Length];
          userData.Read(bytes, 0, bytes.Length);
          File.WriteAllBytes(activeData.WorkspaceOptions.GetEtsProjectPath("-Save-Project.xml"), bytes);
        }

        // Cleared only after the payload and the optional file copy were written.
        activeData.Project.Modifiers.Modified = false;
      }
      catch (Exception x)
      {
        // Failures are logged with the exception, dumped as in SaveToXml, and reported as false
        // instead of thrown, so callers must check the return value; userData may already have
        // been truncated or rewritten by then.
        _log.LogByLine(TraceLevel.Error, x, "exception caught");

        string dumpFile = activeData.WorkspaceOptions.GetDumpPath("DumpAfterSerializeFail.xml");
        var dump = new RecursiveDump();
        dump.Dump( activeData.Project, activeData.Library ).Save(dumpFile);
        return false;
      }
      return true;
    }

    /// <summary>
    /// fill project with device information
    /// </summary>
    private void SaveConfigurationInfo(DataCollection activeData)
    { // fills project with device information

      // Library.ETSDevice supplies key and name; they overwrite the project's values on every
      // save, and SaveContouch writes them as the DeviceKey and DeviceName attributes.
      activeData.Project.DeviceKey = activeData.Library.ETSDevice.Key;
      activeData.Project.DeviceName = activeData.Library.ETSDevice.Name;

    }

  }
}
