/*
 * Fills the Library object of a DataCollection with definitions read from an XML document embedded
 * as an application resource, plus a device description read from resource text and a default
 * firmware image. Load discards the old library, creates a new one, registers the skin names and
 * the device, and then runs one section loader per part of the XML. The order matters because
 * later sections look up earlier results by key: the version chooses how parameter types are read,
 * functions need function types, and control types, layer templates and control layers resolve
 * functions already loaded. All loaders share the static namespace manager that maps the "rc"
 * prefix, and the language key taken from the workspace culture when the instance is built. Most
 * section loaders log a failure and rethrow it wrapped with a section message, which Load wraps
 * once more. The Parse helpers turn missing or malformed optional attributes into caller-supplied
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Resources;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using Ets.Plugin.Helper;
using IconConverter;
using CTEdit.Core;
using Log;
using CTEdit.Properties;

namespace CTEdit.Persistence
{
  #region Class LibraryLoad
  /// <summary>
  /// Each instance is bound to one DataCollection, and every call to Load replaces that
  /// collection's Library with a freshly built one.
  /// </summary>
  [Localizable(false)]
  public class LibraryLoad
  {
    #region private members
    /// <summary>
    /// The collection whose Library is rebuilt. It also supplies the workspace culture, the weather
    /// display selection and the Project handed to control list items.
    /// </summary>
    private DataCollection mActiveData;
    /// <summary>
    /// Static, so it is shared by all instances and every load. It is built from the first loaded
    /// document's NameTable and then reused. Every XPath query in this class uses the "rc" prefix
    /// it maps, so it must exist before the first Select call; Load creates it before any query.
    /// </summary>
    private static XmlNamespaceManager nsmgr = null;
    private static Logger _log = new Logger("LibraryLoad");
    #endregion

    /// <summary>
    /// initializes a new instance of the LibraryLoad class
    /// </summary>
    public LibraryLoad(DataCollection data)
    {
      this.mActiveData = data;
      // Captured once at construction from the two-letter ISO name of the workspace culture (for
      // example "de" for a German culture). Later culture changes do not affect an existing
      // instance.
      this.LanguageKey = mActiveData.WorkspaceOptions.Culture.TwoLetterISOLanguageName;
    }

    #region properties
    /// <summary>
    /// ReadLocalizedName compares xml:lang values with this key exactly, while LoadDeviceComObjects
    /// compares only their first two characters.
    /// </summary>
    private string LanguageKey { get; set; }
    #endregion

    #region public member
    /// <summary>
    /// Rebuilds the library in a fixed order and sets IsLoaded to true only after every section has
    /// succeeded. Any failure is logged and rethrown wrapped, leaving IsLoaded false. If the
    /// resource stream cannot be found, only the skins and device are present and IsLoaded also
    /// stays false.
    /// </summary>
    public void Load(string path)
    {
      try
      {
        // The previous library is cleared before it is replaced, so objects still holding a
        // reference to it see it emptied.
        if (mActiveData.Library != null)
        {
          mActiveData.Library.Clear();
        }
        mActiveData.Library = new Library(mActiveData);
        // Stays false while the sections are read, so a half-built library is never flagged as
        // loaded.
        mActiveData.Library.IsLoaded = false;

        string skinPath = Path.Combine(path, "Skins");
        // Skin names and the device description do not come from the XML, so they are set before
        // the document is opened.
        LoadSkins(skinPath);
        LoadETSDEvice();

        // Load the library
        Uri baselib = new Uri("CTEdit2;component/Library.xml", UriKind.RelativeOrAbsolute);
        // The relative URI is resolved against the application's resources. A null result means
        // the resource was not found, and then nothing below runs.
        StreamResourceInfo sri = Application.GetResourceStream(baselib);
        if(sri != null)
        {
          XmlDocument libdoc = new XmlDocument();
          libdoc.Load(sri.Stream);
          // Only the first load creates the namespace manager. Later loads reuse it, even with a
          // new document and its NameTable.
          if (nsmgr == null)
          {
            nsmgr = new XmlNamespaceManager(libdoc.NameTable);
            nsmgr.AddNamespace("rc", "http://rcedit/Library.xsd");
          }
          // Version is read first because LoadParameterTypes picks its XML layout from
          // Library.Version.
          LoadVersion(libdoc.SelectSingleNode("/rc:Doc/rc:Fileinfo/rc:Version", nsmgr));

          LoadParameterTypes(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:ParameterTypes/rc:ParameterType", nsmgr));

          // Function types must exist before any function is read, because LoadFunctions resolves
          // each function's type through GetFunctionType.
          LoadFunctionTypes(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:FunctionTypes/rc:FunctionType", nsmgr));

          // Top-level functions go into Library.Functions. Channel functions and scene functions
          // go through the same loader, so each one is also registered with AddToAllFunction.
          LoadFunctions(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:Functions/rc:Function", nsmgr), mActiveData.Library.Functions);

          LoadFunctionValues(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:FunctionValues/rc:FunctionType", nsmgr));

          // Each channel reads its own nested Function elements into the channel's Functions
          // collection.
          LoadChannels(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:Functions/rc:Channel", nsmgr));

          // Scene-generic functions are kept in their own collection, separate from the top-level
          // function list.
          LoadFunctions(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:Functions/rc:Scene/rc:Function", nsmgr), mActiveData.Library.SceneGenericFunctions);

          // Control types come after all functions and function types because they look both up by
          // key and attach settings to them.
          LoadControlTypes(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:Controls/rc:ControlTypes/rc:ControlType", nsmgr));

          LoadOutputOptions(libdoc.SelectSingleNode("/rc:Doc/rc:Library/rc:Output", nsmgr));
          LoadOutputParameters(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:Output/rc:OutputParametersMapping/rc:FunctionType", nsmgr));
          // A firmware failure is only logged, so the library can still load without a default
          // firmware.
          LoadDefaultFirmware();
          LoadLayoutSettings(libdoc);

          // Layer templates and control layers come after the functions because they resolve
          // function keys and throw when a key is unknown.
          LoadLayerTemplates(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:LayerTemplates/rc:LayerTemplate", nsmgr));

          LoadControlLayers(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:ControlLayers/rc:ControlLayer", nsmgr));

          LoadWeatherDisplayMode(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:WeatherSetup/rc:DisplayModes/rc:DisplayMode", nsmgr));
          LoadWeatherDisplayInfo(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:WeatherSetup/rc:DisplayInfo/rc:WeatherInfo", nsmgr));

          LoadHeatingModesDependency(libdoc.SelectSingleNode("/rc:Doc/rc:Library/rc:HeatingModes/rc:Dependency", nsmgr));
          LoadHeatingModes(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:HeatingModes/rc:HeatingMode", nsmgr));

          LoadGUIDVersioning(libdoc.SelectSingleNode("/rc:Doc/rc:Library/rc:GUIDVersioning", nsmgr));

          LoadFeatureDependencies(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:DeviceFeatures/rc:FeatureDependency", nsmgr));

          LoadPreviewSettings(libdoc.SelectNodes("/rc:Doc/rc:Library/rc:Layout/rc:PreviewDynamicText/rc:Preview", nsmgr));

          // Runs only after all sections have been read, just before the library is flagged as
          // loaded.
          this.mActiveData.Library.FindSmallestButtonWidth();
          mActiveData.Library.IsLoaded = true;
        }
      }
      catch (Exception ex)
      {
        // The inner exception keeps the section-specific message and cause. Callers see one
        // generic message on the outer exception.
        _log.LogByLine(TraceLevel.Error, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 139, ex, "exception caught");
        throw new Exception("Error while loading base library!", ex);
      }

    }

    /// <summary>
    /// Public and callable on its own, but it needs mActiveData.Library to exist already. It parses
    /// the device description text stored in resources for the instance's language key and then
    /// caches its parameter values through the Device type.
    /// </summary>
    public void LoadETSDEvice()
    {
      string content = Resources.LibraryParametersContouch;
      this.mActiveData.Library.ETSDevice = new RCEditDeviceAdapter();
      this.mActiveData.Library.ETSDevice.LoadFromText(content, LanguageKey);
      ((Ets.Plugin.Helper.Project.eib.Device)this.mActiveData.Library.ETSDevice).CacheParameterValues();
    }

    #endregion

    #region private members
    /// <summary>
    /// initializes the firmware instance that is saved in Library.DefaultFirmware
    /// from the embedded rc resource
    /// </summary>
    private void LoadDefaultFirmware()
    {
      // Failures are logged at Info level and swallowed, so DefaultFirmware keeps whatever value
      // the new Library gave it.
      try
      {

        FirmwarePacker conv = new FirmwarePacker();
        this.mActiveData.Library.DefaultFirmware = new Firmware(CTEdit.Properties.Resources.rc);
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 189, "LoadDefaultFirmware: exception caught", ex);
      }
    }

    /// <summary>
    /// Reads the Layout section. The TextInBitmap attribute, render items, font mapping, symbol
    /// categories and alarm symbols all feed the Library's rendering settings.
    /// </summary>
    private void LoadLayoutSettings(XmlDocument xmldoc)
    {

      // RenderSettings
      var renderSettings = xmldoc.SelectSingleNode("/rc:Doc/rc:Library/rc:Layout/rc:RenderSettings", nsmgr);
      // If RenderSettings is missing, the null reference raised inside ParseBoolValue is caught
      // there, so rendering text into the bitmap defaults to true.
      mActiveData.Library.RenderTextInBitmap = ParseBoolValue(renderSettings, "TextInBitmap", true);

      // RenderItems
      LoadRenderItemsSettings(xmldoc.SelectNodes("/rc:Doc/rc:Library/rc:Layout/rc:RenderItems/rc:Item", nsmgr));

      // FontMapping
      LoadFontMapping(xmldoc.SelectNodes("/rc:Doc/rc:Library/rc:Layout/rc:FontMapping/rc:Font", nsmgr));

      // SymbolCategories
      LoadSymbolCategories(xmldoc.SelectNodes("/rc:Doc/rc:Library/rc:Layout/rc:SymbolCategories/rc:Category", nsmgr));

      // AlarmSymbolMapping
      LoadAlarmSymbolMapping(xmldoc.SelectNodes("/rc:Doc/rc:Library/rc:Layout/rc:AlarmSymbolMapping/rc:AlarmSymbols", nsmgr));
      // The variable is reused for the AlarmSymbolMapping element, whose attributes give the two
      // icon paths. Each path is null when its attribute is absent.
      renderSettings = xmldoc.SelectSingleNode("/rc:Doc/rc:Library/rc:Layout/rc:AlarmSymbolMapping", nsmgr);
      mActiveData.Library.AlarmSettings.ExternalAckIconPath = ParseStringValue(renderSettings, "ExternalAckIcon", null);
      mActiveData.Library.AlarmSettings.UndefinedMessageIconPath = ParseStringValue(renderSettings, "UndefinedMessageIcon", null);
      // The AlarmSymbolMapping element must exist here, because its child nodes are selected
      // directly. With no Language children and a null default, the result is an empty dictionary.
      mActiveData.Library.AlarmSettings.UndefinedMessageTexts = this.ReadLocalizedNames(renderSettings.SelectNodes("rc:UndefinedMessageText/rc:Language", nsmgr), null);

    }

    /// <summary>
    /// Builds one Layer per LayerTemplate element, with a LayerItem for each child, and appends it
    /// to Library.LayerTemplates. Any failure is rethrown with the key of the template being read.
    /// </summary>
    private void LoadLayerTemplates(XmlNodeList nodes)
    {
      // Holds the most recently read template key for the error message; it is empty until the
      // first template's key has been read.
      var key = "";
      try
      {
        if (nodes != null)
        {
          foreach (XmlNode node in nodes)
          {
            Layer layer = new Layer();
            layer.Name = node.Attributes["Name"].Value;
            // Key falls back to Name when the attribute is absent, and the template reference of
            // the layer is set to that same key.
            layer.Key = this.ParseStringValue(node, "Key", layer.Name);

            key = layer.Key;
            layer.LayerTemplate = layer.Key ;

            // Width, Height and ClearScreen are required integers. For ClearScreen only 1 means
            // true, so "2" gives false and "yes" throws.
            layer.Width = int.Parse(node.Attributes["Width"].Value);
            layer.Height = int.Parse(node.Attributes["Height"].Value);
            layer.ClearScreen = (int.Parse(node.Attributes["ClearScreen"].Value) == 1);
            if (node.Attributes["DisplaySize"] != null)
            {
              // Invariant culture makes "3.5" parse the same way whatever the operating system's
              // decimal separator is.
              layer.DisplaySize = float.Parse(node.Attributes["DisplaySize"].Value, CultureInfo.InvariantCulture);
            }
            // Layers with WithDependency="1" are hidden by default. For example, such a layer with
            // no VisibleToUser attribute gets VisibleToUser false, while a plain layer gets true.
            // An explicit VisibleToUser value overrides either default, and a malformed one is
            // logged and ignored.
            int visibleToUserDefault = 1;
            if (node.Attributes["WithDependency"] != null && "1".Equals(node.Attributes["WithDependency"].Value))
            {
              layer.Type = LayerType.WithDependency;
              visibleToUserDefault = 0;
            }

            layer.VisibleToUser = (1 == ParseIntValue(node, "VisibleToUser", visibleToUserDefault));

            XmlNodeList itemNodes = node.SelectNodes("rc:LayerItem", nsmgr);
            foreach (XmlNode itemNode in itemNodes)
            {
              LayerItem item = new LayerItem(mActiveData);

              if (itemNode.Attributes["Key"] != null)
              {
                item.Key = itemNode.Attributes["Key"].Value;
              }

              // Position, size and EditByCustomer are required on every item; a missing one raises
              // a null reference that aborts the whole load.
              item.X = int.Parse(itemNode.Attributes["X"].Value);
              item.Y = int.Parse(itemNode.Attributes["Y"].Value);
              item.Width = int.Parse(itemNode.Attributes["Width"].Value);
              item.Height = int.Parse(itemNode.Attributes["Height"].Value);
              item.EditByCustomer = (int.Parse(itemNode.Attributes["EditByCustomer"].Value) == 1);

              if (itemNode.Attributes["Text"] != null)
              {
                item.Text = itemNode.Attributes["Text"].Value;
              }

              // Collects every localized default text keyed by xml:lang. A duplicate language on
              // the same item makes Dictionary.Add throw.
              item.DefaultTexts = ReadLocalizedNames(itemNode.SelectNodes("rc:Human/rc:Language", nsmgr), null);

              // Enum.Parse is case-sensitive here, so the ItemType attribute must match a member
              // name exactly or be a numeric string.
              item.Type = (ItemType)Enum.Parse(typeof(ItemType), itemNode.Attributes["ItemType"].Value);

              if (itemNode.Attributes.GetNamedItem("Function") != null)
              {
                // Throws if the key names no loaded function, which is why functions are loaded
                // before layer templates.
                AttachFunction(this.mActiveData.Library, item, itemNode.Attributes["Function"].Value);
              }

              if (itemNode.Attributes.GetNamedItem("SubFunctionType") != null)
              {
                item.SubFunctionType = itemNode.Attributes["SubFunctionType"].Value;
              }

              if (itemNode.Attributes.GetNamedItem("Symbol") != null)
              {
                item.SymbolFileName = itemNode.Attributes["Symbol"].Value;
              }

              item.NoText = ParseBoolValue(itemNode, "NoText", false);
              item.ReverseInvertFlag = ParseBoolValue(itemNode, "ReverseInvertFlag", false);

              // Null when the item has no Dependency child element.
              item.TextDependency = LoadDependency(itemNode, null);

              layer.Childs.Add(item);
            }

            mActiveData.Library.LayerTemplates.Add(layer);
          }
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 331, "LoadLayerTemplates: key={0} error={1}", key, ex.Message);
        throw new Exception("Error while reading layer template (key=" + key + ")!", ex);
      }
    }

    /// <summary>
    /// Builds one ControlLayer per ControlLayer element, with its header, footer flag, symbol,
    /// template references, optional function and dependency.
    /// </summary>
    private void LoadControlLayers(XmlNodeList nodes)
    {
      try
      {
        if (nodes != null)
        {
          foreach (XmlNode node in nodes)
          {
            ControlLayer controlLayer = new ControlLayer();

            controlLayer.Key = node.Attributes["Key"].Value;
            controlLayer.Header = node.Attributes["Header"].Value;
            // When present, only the exact value "1" turns UsedInFooter on; "true" gives false.
            // When absent it defaults to true. Functions use a different rule, where only "0"
            // turns the flag off.
            if (node.Attributes["UsedInFooter"] != null)
            {
              controlLayer.UsedInFooter = (node.Attributes["UsedInFooter"].Value == "1");
            }
            else
            {
              controlLayer.UsedInFooter = true;
            }

            // The Header attribute is kept only as the fallback when no Language entry matches the
            // current language key.
            controlLayer.Header = ReadLocalizedName(node.SelectNodes("rc:Human/rc:Language", nsmgr), controlLayer.Header);

            controlLayer.Dynamic = ParseBoolValue(node, "Dynamic", false);
            if (node.Attributes["Symbol"] != null)
            {
              controlLayer.SymbolFileName = node.Attributes["Symbol"].Value;
            }
            var list = node.SelectNodes("rc:Layer", nsmgr);
            // Each Layer child adds its Template key together with its optional dependency, which
            // is null when the child has no Dependency element.
            foreach (XmlNode layerNode in list)
            {
              var key = layerNode.Attributes["Template"].Value;
              var dep = LoadDependency(layerNode, null);
              controlLayer.Templates.Add(key, dep);
            }

            var funcKey = this.ParseStringValue(node, "Function", null);
            // Function is optional, but a non-empty key must resolve to a loaded function,
            // otherwise loading fails.
            if (!string.IsNullOrEmpty(funcKey))
            {
              controlLayer.Function = this.mActiveData.Library.GetFunction(funcKey);
              if (controlLayer.Function == null)
              {
                _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 392, "LoadControlLayers: unknown function key={0} used by control layer={1}", funcKey, controlLayer.Key);
                throw new Exception("Unknown function '" + funcKey + "' used by control layer '" + controlLayer.Key + "'.");
              }
            }

            controlLayer.Dependency = LoadDependency(node, null);

            mActiveData.Library.ControlLayers.Add(controlLayer);
          }
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 404, "LoadControlLayers: " + ex.Message);
        throw new Exception("Error while reading control layers", ex);
      }
    }

    /// <summary>
    /// Creates one FunctionType for each member of FunctionIDs, in the order Enum.GetValues returns
    /// them, which is sorted by underlying value.
    /// </summary>
    private void LoadFunctionTypes(XmlNodeList functionTypesNodes)
    {
      try
      {
        foreach (FunctionIDs id in Enum.GetValues(typeof(FunctionIDs)))
        {
          FunctionType functionType = new FunctionType();
          functionType.ID = id;
          mActiveData.Library.FunctionTypes.Add(functionType);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 430, "LoadFunctionTypes: " + ex.Message);
        throw new Exception("Error loading function types!", ex);
      }
    }
    
    /// <summary>
    /// Name and Value are both required. A missing one surfaces as a null reference, wrapped with a
    /// generic parameter message.
    /// </summary>
    private void LoadParameter(XmlNode parameterNode, ObservableCollection<Parameter> parameterCollection)
    {
      try
      {
        Parameter p = new Parameter();
        p.Name = parameterNode.Attributes["Name"].Value;
        p.Value = parameterNode.Attributes["Value"].Value;
        parameterCollection.Add(p);
      }
      catch (Exception ex)
      {
        throw new Exception("Error while loading a parameter.", ex);
      }
    }

    /// <summary>
    /// Used for top-level functions, channel functions and scene functions. Each function is added
    /// to the given collection and also registered through AddToAllFunction. Function types must
    /// already be loaded, because each TypeKey is resolved here.
    /// </summary>
    private void LoadFunctions(XmlNodeList functionNodes, ObservableCollection<Function> observableCollection)
    {
      try
      {
        if (functionNodes != null)
        {
          foreach (XmlNode node in functionNodes)
          {
            Function function = new Function();

            // Type, Header and Key are required attributes; SubFunctionType is optional.
            function.TypeKey = node.Attributes["Type"].Value;
            function.Header = node.Attributes["Header"].Value;
            function.Key = node.Attributes["Key"].Value;
            if (node.Attributes["SubFunctionType"] != null)
            {
              function.SubFunction = node.Attributes["SubFunctionType"].Value;
            }

            // Falls back to the Header attribute when no Language child matches the language key
            // or when the matching value is empty.
            string name = ReadLocalizedName(node.SelectNodes("rc:Human/rc:Language", nsmgr), function.Header);
            function.NameFormat = name;

            // Both flags default to true, and only the exact value "0" turns them off. For
            // example, UsedInMenu="false" leaves the function in the menu.
            function.UsedInMenu = true;
            if (node.Attributes["UsedInMenu"] != null && "0".Equals(node.Attributes["UsedInMenu"].Value))
            {
              function.UsedInMenu = false;
            }

            function.UsedInFooter = true;
            if (node.Attributes["UsedInFooter"] != null && "0".Equals(node.Attributes["UsedInFooter"].Value))
            {
              function.UsedInFooter = false;
            }

            function.FunctionType = mActiveData.Library.GetFunctionType(function.TypeKey);

            // The channel dependency always has type "ChannelType". Its value comes from
            // ParentParameterValue when that attribute is present.
            function.ChannelDependency.Type = "ChannelType";
            if (node.Attributes["ParentParameterValue"] != null)
            {
              function.ChannelDependency.Value = node.Attributes["ParentParameterValue"].Value;
            }

            // A Dependency child without its own Type attribute gets the type "ParameterValue".
            function.ParameterDependency = LoadDependency(node, "ParameterValue");

            function.SymbolFileName = ParseStringValue(node, "Symbol", null);

            XmlNodeList deviceCommunicationObjectNodes = node.SelectNodes("rc:DeviceCommunicationObjects/rc:DeviceCommunicationObject", nsmgr);
            LoadDeviceComObjects(deviceCommunicationObjectNodes, function.DeviceComObjects);

            XmlNodeList bcuCommunicationObjectNodes = node.SelectNodes("rc:BCUCommunicationObjects/rc:BCUCommunicationObject", nsmgr);
            LoadBCUComObjects(bcuCommunicationObjectNodes, function.BCUComObjects);

            XmlNodeList parameterNodes = node.SelectNodes("rc:Parameter", nsmgr);
            foreach (XmlNode parameter in parameterNodes)
            {
              LoadParameter(parameter, function.Parameters);
            }

            // A null result, meaning no ControlListValues child, leaves the function's ControlList
            // untouched.
            var controlListVals = node.SelectSingleNode("rc:ControlListValues", nsmgr);
            this.LoadControlListValues(controlListVals, function);


            observableCollection.Add(function);

            this.mActiveData.Library.AddToAllFunction(function);
          }
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 542, "LoadFunctions: " + ex.Message);
        throw new Exception("Error reading functions!", ex);
      }
    }

    /// <summary>
    /// Runs only when both the function and the node exist. The new list refers back to the
    /// function through its key, and each Value child becomes an item whose symbol path and text
    /// are null when their attributes are absent.
    /// </summary>
    private void LoadControlListValues(XmlNode controlListVals, Function f)
    {

      if (f != null && controlListVals != null)
      {
        f.ControlList = new ControlList();
        f.ControlList.Reference = f.Key;
        f.ControlList.Dependency = this.ParseStringValue(controlListVals, "Dependency", null);
        foreach (XmlNode valNode in controlListVals.SelectNodes("rc:Value", nsmgr))
        {
          ControlListItem li = new ControlListItem(this.mActiveData.Project);
          li.SymbolPath = this.ParseStringValue(valNode, "Symbol", null);
          li.Text = this.ParseStringValue(valNode, "Text", null);
          f.ControlList.Items.Add(li);
        }
      }
    }

    /// <summary>
    /// Reads the FunctionType elements under FunctionValues (not those under FunctionTypes) into
    /// FunctionValueFormat entries, each created from its Key.
    /// </summary>
    private void LoadFunctionValues(XmlNodeList nodes)
    {
      if (nodes == null)
        return;    

      try
      {
        foreach (XmlNode node in nodes)
        {
          string key = node.Attributes["Key"].Value;
          var value = new FunctionValueFormat(key);

          if (node.Attributes["EditorType"] != null)
          {
            value.EditorType = (FunctionValueEditorType)Enum.Parse(typeof(FunctionValueEditorType), node.Attributes["EditorType"].Value);
          }

          if (node.Attributes["CoversionType"] != null)
          {
            value.ConversionType = (FunctionValueConversionType)Enum.Parse(typeof(FunctionValueConversionType), node.Attributes["CoversionType"].Value);
          }

          value.TypeForGenerator = ParseStringValue(node, "TypeForGenerator", null);

          // Only the List editor type reads FunctionValue children. Each child needs a non-empty
          // Value, whose display name falls back to the raw value when no Language child matches.
          if (FunctionValueEditorType.List.Equals(value.EditorType))
          {
            XmlNodeList valueNodes = node.SelectNodes("rc:FunctionValue", nsmgr);
            foreach (XmlNode vNode in valueNodes)
            {
              string val = vNode.Attributes["Value"].Value;
              if (string.IsNullOrEmpty(val))
              {
                throw new Exception("Error reading function values!\n Value attribute missing for <FunctionValue> defined for '" + key + "'!");
              }

              XmlNodeList langNodes = vNode.SelectNodes("rc:Language", nsmgr);
              string name = ReadLocalizedName(langNodes, val.ToString());

              value.AddListValue(val, name);
            }
          }

          // Missing bounds give the widest range; for example, a node with neither Max nor Min
          // gets 0 to 2147483647.
          value.Max = this.ParseIntValue(node, "Max", int.MaxValue);
          value.Min = this.ParseIntValue(node, "Min", 0);
          value.ValueFormat = this.ParseStringValue(node, "ValueFormat", "");
          value.DependencyMin = this.ParseStringValue(node, "DependencyMin", null);
          value.DependencyMax = this.ParseStringValue(node, "DependencyMax", null);
          value.DependencyType = this.ParseStringValue(node, "DependencyType", null);

          // DependencyTypeValues is assigned only when at least one child exists. Each child maps
          // its Value to its TypeForGenerator, both attributes are required, and a repeated Value
          // makes Dictionary.Add throw.
          var dtVals = node.SelectNodes("rc:DependencyTypeValues/rc:DependencyTypeValue", nsmgr);
          if (dtVals.Count > 0)
          {
            value.DependencyTypeValues = new Dictionary<string, string>();
            foreach (XmlNode dtVal in dtVals)
            {
              var dVal = dtVal.Attributes["Value"].Value;
              var gVal = dtVal.Attributes["TypeForGenerator"].Value;
              value.DependencyTypeValues.Add(dVal, gVal);
            }
          }

          mActiveData.Library.FunctionValues.Add(value);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 642, "LoadFunctionValues: " + ex.Message);
        throw new Exception("Error reading function values!", ex);
      }
    }

    /// <summary>
    /// Reads the first Dependency child of the node. A Type attribute on that child takes
    /// precedence over the dependencyType argument, ParameterKey is required, and Value is
    /// optional. For example, with the argument "ParameterValue", a child with only
    /// ParameterKey="7" gives Type "ParameterValue", ParameterKey "7" and no Value. Returns null
    /// when the node or the child is missing.
    /// </summary>
    private Dependency LoadDependency(XmlNode node, string dependencyType)
    {
      if (node != null)
      {
        XmlNode dependencyNode = node.SelectSingleNode("rc:Dependency", nsmgr);
        if (dependencyNode != null)
        {
          Dependency dependency = new Dependency();
          if(dependencyNode.Attributes["Type"] != null)
          {
            dependency.Type = dependencyNode.Attributes["Type"].Value;
          }
          else
          {
            dependency.Type = dependencyType;
          }
          dependency.ParameterKey = dependencyNode.Attributes["ParameterKey"].Value;
          if (dependencyNode.Attributes["Value"] != null)
          {
            dependency.Value = dependencyNode.Attributes["Value"].Value;
          }
          return dependency;
        }
      }
      return null;
    }

    /// <summary>
    /// Builds "Major.Minor" from the Version attributes. Major="1", Minor="3" gives "1.3"; Major
    /// alone gives "1"; Minor alone gives ".3". A missing node leaves Version unchanged, and any
    /// exception is swallowed.
    /// </summary>
    private void LoadVersion(XmlNode node)
    {
      try
      {
        if (node != null)
        {
          string version = "";
          if (node.Attributes["Major"] != null)
          {
            version = node.Attributes["Major"].Value;
          }
          if (node.Attributes["Minor"] != null)
          {
            version += ".";
            version += node.Attributes["Minor"].Value;
          }

          mActiveData.Library.Version = version;
        }
      }
      catch
      {
      }
    }

    private void LoadParameterTypes(XmlNodeList parameterTypesNodes)
    {
      try
      {
        foreach (XmlNode node in parameterTypesNodes)
        {
          ParameterType parameterType = new ParameterType();
          parameterType.Name = node.Attributes["Name"].Value;

          XmlNodeList parameterValuesNodes = null;
          // The comparison is an exact string match, so only version "1.3" reads Value elements
          // directly under ParameterType. Every other version, "1.30" included, reads them under
          // Enumeration.
          if ("1.3".Equals(mActiveData.Library.Version))
          {
            parameterValuesNodes = node.SelectNodes("rc:Value", nsmgr);
          }
          else
          {
            parameterValuesNodes = node.SelectNodes("rc:Enumeration/rc:Value", nsmgr);
          }


          foreach (XmlNode valueNode in parameterValuesNodes)
          {
            LoadParameterValues(valueNode, parameterType.Values);
          }

          mActiveData.Library.ParameterTypes.Add(parameterType);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 746, "LoadParameterTypes: " + ex.Message);
        throw new Exception("Error while reading parameter types!", ex);
      }
    }

    /// <summary>
    /// Key, Name and Value are required. The Name attribute is kept only as the fallback when no
    /// Language child matches.
    /// </summary>
    private void LoadParameterValues(XmlNode valueNode, ObservableCollection<ParameterValue> observableCollection)
    {
      try
      {
        ParameterValue parameterValue = new ParameterValue();
        parameterValue.Key = valueNode.Attributes["Key"].Value;
        parameterValue.Name = valueNode.Attributes["Name"].Value;
        parameterValue.Value = valueNode.Attributes["Value"].Value;
        if (valueNode.Attributes["UsedInScene"] != null)
        {
          // As elsewhere, only the integer 1 counts as true, and a non-integer throws.
          parameterValue.UsedInScene = (int.Parse(valueNode.Attributes["UsedInScene"].Value) == 1);
        }
        XmlNodeList languageNodes = valueNode.SelectNodes("rc:Language", nsmgr);
        parameterValue.Name = ReadLocalizedName(languageNodes, parameterValue.Name);
        observableCollection.Add(parameterValue);
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 779, "LoadParameterValues: " + ex.Message);
        throw new Exception("Error while loading a parameter !", ex);
      }
    }

    /// <summary>
    /// Takes the first Language child whose xml:lang equals the language key exactly and
    /// case-sensitively, so "de-DE" does not match "de". An empty or missing match returns
    /// defaultName. Each Language child must carry both xml:lang and value attributes.
    /// </summary>
    private string ReadLocalizedName(XmlNodeList langNodes, string defaultName)
    {
      string name = null;
      if (langNodes != null)
      {
        foreach (XmlNode node in langNodes)
        {
          if (node.Attributes["xml:lang"].Value.Equals(this.LanguageKey))
          {
            name = node.Attributes["value"].Value;
            break;
          }
        }
      }

      if (string.IsNullOrEmpty(name))
      {
        return defaultName;
      }

      return name;
    }

    /// <summary>
    /// Collects every Language child into a dictionary keyed by xml:lang, so a repeated language
    /// throws. The default is added under the current language key only when no child exists and
    /// the default is non-empty.
    /// </summary>
    private Dictionary<string, string> ReadLocalizedNames(XmlNodeList langNodes, string defaultName)
    {
      Dictionary<string, string> ret = new Dictionary<string, string>();
      if (langNodes != null)
      {
        foreach (XmlNode node in langNodes)
        {
          ret.Add(node.Attributes["xml:lang"].Value, node.Attributes["value"].Value);
        }
      }

      if (ret.Count == 0 && ! string.IsNullOrEmpty(defaultName))
      {
        ret.Add(this.LanguageKey, defaultName);
      }

      return ret;
    }

    private void LoadChannels(XmlNodeList channelNodes)
    {
      try
      {
        if (channelNodes != null)
        {
          foreach (XmlNode channelNode in channelNodes)
          {
            ChannelDefinition channel = new ChannelDefinition();
            channel.Key = channelNode.Attributes["Key"].Value;
            // Number and ParameterKey must both parse as integers; here ParameterKey is numeric,
            // unlike the string ParameterKey on dependencies.
            channel.Number = int.Parse(channelNode.Attributes["Number"].Value);
            channel.ParameterType = channelNode.Attributes["ParameterType"].Value;
            channel.ParameterKey = int.Parse(channelNode.Attributes["ParameterKey"].Value);

            XmlNodeList functionNodes = channelNode.SelectNodes("rc:Function", nsmgr);
            LoadFunctions(functionNodes, channel.Functions);

            mActiveData.Library.Channels.Add(channel);
          }
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 863, "LoadChannels: " + ex.Message);
        throw new Exception("Error while reading channels!", ex);
      }
    }

    /// <summary>
    /// Reads each DeviceCommunicationObject, preferring a localized Header and Function from its
    /// Human children over the plain attributes of the element.
    /// </summary>
    private void LoadDeviceComObjects(XmlNodeList nodes, ObservableCollection<DevCommunicationObject> collection)
    {
      try
      {
        foreach (XmlNode baseNode in nodes)
        {
          string header = null;
          string function = null;

          XmlNode humanNode = baseNode.SelectSingleNode("rc:Human", nsmgr);
          if (humanNode != null)
          {
            foreach (XmlNode node in humanNode.ChildNodes)
            {
              // Only the first two characters are compared, so "de-CH" matches the key "de".
              // Because there is no break, the last matching child wins, and a value shorter than
              // two characters makes Substring throw.
              if (node.Attributes["xml:lang"] != null && node.Attributes["xml:lang"].Value.Substring(0, 2) == this.LanguageKey.Substring(0, 2))
              {
                if (node.Attributes["Header"] != null)
                {
                  header = node.Attributes["Header"].Value;
                }

                if (node.Attributes["Function"] != null)
                {
                  function = node.Attributes["Function"].Value;
                }
              }
            }
          }

          DevCommunicationObject comObject = new DevCommunicationObject();
          comObject.ID = int.Parse(baseNode.Attributes["ID"].Value);
          // The element's own Header and Function attributes are needed only when no localized
          // value was found.
          comObject.Header = header == null ? baseNode.Attributes["Header"].Value : header;
          comObject.Function = function == null ? baseNode.Attributes["Function"].Value : function;
          if (baseNode.Attributes["UsedInScene"] != null)
          {
            comObject.UsedInScene = (int.Parse(baseNode.Attributes["UsedInScene"].Value) == 1);
          }
          collection.Add(comObject);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 924, "LoadDeviceComObjects: " + ex.Message);
        throw new Exception("Error while loading device communication objects!", ex);
      }
    }

    /// <summary>
    /// Number and ComObjectType are required. UsedInScene, when present, is true only for the
    /// integer 1.
    /// </summary>
    private void LoadBCUComObjects(XmlNodeList nodes, ObservableCollection<BCUCommunicationObject> collection)
    {
      try
      {
        foreach (XmlNode BCUComObjectNode in nodes)
        {
          BCUCommunicationObject bco = new BCUCommunicationObject();
          bco.Number = int.Parse(BCUComObjectNode.Attributes["Number"].Value);
          bco.ComObjectType = BCUComObjectNode.Attributes["ComObjectType"].Value;
          if (BCUComObjectNode.Attributes["UsedInScene"] != null)
          {
            bco.UsedInScene = (int.Parse(BCUComObjectNode.Attributes["UsedInScene"].Value) == 1);
          }
          collection.Add(bco);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 955, "LoadBCUComObjects: " + ex.Message);
        throw new Exception("Error while loading BCU communication objects!", ex);
      }
    }

    /// <summary>
    /// The OutputOptions child is required, and its MultiLanguage and PackBinFiles attributes go
    /// through bool.Parse, so "1" throws instead of meaning true. The file names are appended to
    /// the existing output option lists.
    /// </summary>
    private void LoadOutputOptions(XmlNode xmlNode)
    {
      try
      {
        XmlNode node = xmlNode.SelectSingleNode("rc:OutputOptions", nsmgr);
        mActiveData.Library.ProjectOutputOptions.MultiLanguage = bool.Parse(node.Attributes["MultiLanguage"].Value);
        mActiveData.Library.ProjectOutputOptions.PackBinFiles = bool.Parse(node.Attributes["PackBinFiles"].Value);

        XmlNodeList fileNodes = xmlNode.SelectNodes("rc:SkipInputBinFiles/rc:File", nsmgr);
        foreach (XmlNode fileNode in fileNodes)
        {
          mActiveData.Library.ProjectOutputOptions.SkipInputBinFiles.Add(fileNode.Attributes["Name"].Value);
        }

        fileNodes = xmlNode.SelectNodes("rc:IgnoreFilesForMemoryCalc/rc:File", nsmgr);
        foreach (XmlNode fileNode in fileNodes)
        {
          mActiveData.Library.ProjectOutputOptions.IgnoreOnMemoryCalc.Add(fileNode.Attributes["Name"].Value);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 986, "LoadOutputOptions: {0}", ex.Message);
        throw new Exception("Error while loading output options", ex);
      }
    }

    /// <summary>
    /// Maps each output FunctionType key to its list of parameters. The Key attribute is read
    /// outside the try block, so a missing Key escapes without the per-key message and reaches Load
    /// directly.
    /// </summary>
    private void LoadOutputParameters(XmlNodeList nodes)
    {
      foreach (XmlNode baseNode in nodes)
      {
        var functionTypeKey = baseNode.Attributes["Key"].Value;
        try
        {
          List<OutputParameter> paramList = new List<OutputParameter>();
          XmlNodeList parameterNodes = baseNode.SelectNodes("rc:Parameter", nsmgr);
          foreach (XmlNode node in parameterNodes)
          {
            var paramName = node.Attributes["Name"].Value;
            var paramNode = new OutputParameter(paramName);
            var source = ParseStringValue(node, "Source", null);
            // An empty Source counts as absent. A parameter is then either a constant, for example
            // Name="a" Value="5", or sourced, for example Source="s" Length="8", which gives
            // MaxLength 8 and an empty Description when Text is missing.
            if (string.IsNullOrEmpty(source))
            {
              if (node.Attributes["Value"] == null)
              {
                _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1015, "LoadOutputParameters: functionKey={0} param={1}: no source or value defined!", functionTypeKey, paramName);
                throw new Exception("Error while loading output parameters: funtion=" + functionTypeKey + " param=" + paramName + ": no source or value defined!");
              }
              // just constant value
              paramNode.Value = node.Attributes["Value"].Value;
            }
            else
            {
              paramNode.Source = source;
              paramNode.MaxLength = ParseIntValue(node, "Length", 0);
              paramNode.Description = ParseStringValue(node, "Text", "");
            }

            paramNode.SecondName = ParseStringValue(node, "SecondName", "");
            paramList.Add(paramNode);
          }

          // Function types whose lists end up empty get no entry at all.
          if (paramList.Count > 0)
          {
            mActiveData.Library.OutputParameters.Add(functionTypeKey,paramList);
          }
        }
        catch (Exception ex)
        {
          _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1041, "LoadOutputParameters: key={0} error={1}", functionTypeKey, ex.Message);
          throw new Exception("Error while loading output parameters (key=" + functionTypeKey + ")!", ex);
        }
      }
    }

    /// <summary>
    /// Builds each ControlType and links it to the function types and individual functions it
    /// allows, writing one on/off flag per ControlTypeFunctionSetting onto each of them.
    /// </summary>
    private void LoadControlTypes(XmlNodeList nodes)
    {
      if (nodes == null)
        return;

      try
      {
        Dictionary<string, string> usedTypes = new Dictionary<string, string>();
        foreach (XmlNode node in nodes)
        {
          CTEdit.Core.ControlType ct = new CTEdit.Core.ControlType();

          ct.Name = node.Attributes["Name"].Value;
          // Enum.Parse accepts numeric strings even when no member has that value; for example,
          // "999" parses without error, and the IsDefined check is what rejects it.
          ct.ID = (IconConverter.ControlType)Enum.Parse(typeof(IconConverter.ControlType), node.Attributes["ID"].Value);
          if (!Enum.IsDefined(typeof(IconConverter.ControlType), ct.ID))
          {
            throw new Exception("Unknown ControlType ID=" + ct.ID + "!");
          }
          // Missing or unparsable attributes give symbol required, text required and the Button
          // style.
          ct.SymbolRequired = this.ParseBoolValue(node, "SymbolRequired", true);
          ct.TextRequired = this.ParseBoolValue(node, "TextRequired", true);
          ct.Style = this.ParseStyleValue(node, "ItemStyle", ItemStyle.Button);
          
          XmlNodeList ftNodes = node.SelectNodes("rc:AllowedFunctionTypes/rc:FunctionType", nsmgr);
          foreach (XmlNode ftNode in ftNodes)
          {
            string key = ftNode.Attributes["Key"].Value;
            if(usedTypes.ContainsKey(key))
            {
              string msg = "FunctionType=" + key + " is allowed for more control types:" + usedTypes[key]+ "," + ct.Name + " !";
              _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1092, "LoadControlTypes: " + msg);
              throw new Exception(msg);
            }

            // Every function type returned for the key receives one flag per setting. Each flag is
            // read from an attribute named exactly like the enum member and defaults to false.
            IEnumerable<FunctionType> types = mActiveData.Library.GetFunctionTypes(key);
            foreach (FunctionType type in types)
            {
              foreach (ControlTypeFunctionSetting setting in Enum.GetValues(typeof(ControlTypeFunctionSetting)))
              {
                bool enabled = ParseBoolValue(ftNode, setting.ToString(), false);
                type.Settings.ControlAddSetting(setting, enabled);
              }

              ct.AllowedFunctionTypes.Add(type);
            }
          }


          ftNodes = node.SelectNodes("rc:AllowedFunctions/rc:Function", nsmgr);
          foreach (XmlNode ftNode in ftNodes)
          {
            var funcKey = ftNode.Attributes["Key"].Value;
            // Unknown function keys are skipped without error here, unlike in the layer loaders.
            var func = mActiveData.Library.GetFunction(funcKey);
            if (func != null)
            {

              // A function may be linked to only one control type across the whole library; a
              // second link aborts the load.
              if (func.Settings != null && func.Settings.Control != null)
              {
                _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1123, "Function '"+funcKey+"' already is linked to a control type!");
                throw new Exception("Function '" + funcKey + "' already is linked to a control type!");
              }

              func.Settings = new ControlTypeSettings();
              func.Settings.Control = ct;
              foreach (ControlTypeFunctionSetting setting in Enum.GetValues(typeof(ControlTypeFunctionSetting)))
              {
                bool enabled = ParseBoolValue(ftNode, setting.ToString(), false);
                func.Settings.ControlAddSetting(setting, enabled);
              }
            }
          }


          mActiveData.Library.ControlTypes.Add(ct);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1144, "LoadControlTypes: " + ex.Message);
        throw new Exception("Error while reading control types!", ex);
      }

    }
    
    /// <summary>
    /// Creates one SymbolCategory per Category element; its title falls back to the key when no
    /// Language child matches.
    /// </summary>
    private void LoadSymbolCategories(XmlNodeList nodes)
    {
      if (nodes == null)
        return;

      foreach (XmlNode node in nodes)
      {
        string key = node.Attributes["Key"].Value;
        string title = ReadLocalizedName(node.SelectNodes("rc:Language", nsmgr), key);
        SymbolCategory sc = new SymbolCategory(key, title);
        sc.Visible = ParseBoolValue(node, "Visible", true);
        sc.DoNotInvert = ParseBoolValue(node, "DoNotInvert", false);
        // A malformed SortOrder is silently ignored, leaving whatever sort order the constructor
        // set.
        try
        {
          if (node.Attributes["SortOrder"] != null)
          {
            sc.SortOrder = int.Parse(node.Attributes["SortOrder"].Value);
          }
        }
        catch { }
        mActiveData.Library.SymbolCategories.Add(sc);
      }
    }

    /// <summary>
    /// At least one Font element is required. Malformed entries are then skipped silently, so a
    /// list containing only broken entries leaves the mapping empty without any error.
    /// </summary>
    private void LoadFontMapping(XmlNodeList xmlNodeList)
    {
      if (xmlNodeList == null || xmlNodeList.Count < 1)
      {
        throw new Exception("No font mapping defined in the library!");
      }

      foreach (XmlNode node in xmlNodeList)
      {
        try
        {
          var mapping = new SkinFont();
          mapping.Key = node.Attributes["Key"].Value;
          mapping.FontFamily = node.Attributes["FontFamily"].Value;
          mapping.FontSize = int.Parse(node.Attributes["FontSize"].Value);
          mapping.FontID = int.Parse(node.Attributes["ID"].Value);
          // FontStyle is a flags enum, so Enum.Parse also accepts combinations such as "Bold,
          // Italic".
          mapping.FontStyle = (System.Drawing.FontStyle)Enum.Parse(typeof(System.Drawing.FontStyle), node.Attributes["FontStyle"].Value);
          mActiveData.Library.FontMapping.Add(mapping);
        }
        catch { }
      }
    }

    /// <summary>
    /// Each AlarmSymbols element maps its Key to its Path; either attribute missing aborts the
    /// load.
    /// </summary>
    private void LoadAlarmSymbolMapping(XmlNodeList xmlNodeList)
    {
      foreach (XmlNode node in xmlNodeList)
      {
        try
        {
          string key = node.Attributes["Key"].Value;
          string path = node.Attributes["Path"].Value;
          mActiveData.Library.AlarmSymbolMapping.Add(key, path);
        }
        catch (Exception ex)
        {
          _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1233, "LoadAlarmSymbolMapping: " + ex.Message);
          throw new Exception("Error while loading alarm symbol mapping!", ex);
        }
      }
    }

    /// <summary>
    /// Each Item needs a valid ItemType name. DisplayButtonText defaults to true when it is missing
    /// or not a valid boolean.
    /// </summary>
    private void LoadRenderItemsSettings(XmlNodeList xmlNodeList)
    {
      foreach (XmlNode node in xmlNodeList)
      {
        string itType = node.Attributes["ItemType"].Value;
        ItemType type;
        try
        {
          type = (ItemType)Enum.Parse(typeof(ItemType), itType);
        }
        catch (Exception ex)
        {
          _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1255, "LoadRenderItemsSettings: type={0} err={1}", itType, ex.Message);
          throw new Exception("Error while loading render items settings (ItemType="+itType+")!",ex);
        }


        bool  render = ParseBoolValue(node, "DisplayButtonText",true);

        mActiveData.Library.RenderItems.Add(type, render);
      }
    }
    
    /// <summary>
    /// Registers a fixed list of four skin names in the library.
    /// </summary>
    private void LoadSkins(string path)
    {
      mActiveData.Library.SkinNames.Add("classic");
      mActiveData.Library.SkinNames.Add("elegant");
      mActiveData.Library.SkinNames.Add("magic");
      mActiveData.Library.SkinNames.Add("modern");
      if (mActiveData.Library.SkinNames.Count == 0)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1276, "LoadSkins: No skin available!");
        throw new Exception(string.Format("No skin available!"));
      }
    }

    /// <summary>
    /// Missing optional attributes give MaxInfo 1 and symbol sizes 0. The name falls back to the
    /// key.
    /// </summary>
    private void LoadWeatherDisplayMode(XmlNodeList nodes)
    {
      if (nodes == null)
        return;

      try
      {
        foreach (XmlNode node in nodes)
        {
          WeatherDisplayMode dm = new WeatherDisplayMode();
          dm.Key = node.Attributes["Key"].Value;
          dm.ID = int.Parse(node.Attributes["ID"].Value);
          dm.SymbolPath = ParseStringValue(node, "Symbol", null);
          dm.MaxInfo = ParseIntValue(node, "MaxInfo", 1);
          dm.Name = ReadLocalizedName(node.SelectNodes("rc:Language", nsmgr), dm.Key);
          dm.SymbolHeight = ParseIntValue(node, "SymbolHeight", 0);
          dm.SymbolWidth = ParseIntValue(node, "SymbolWidth", 0);

          mActiveData.Library.WeatherSettings.DisplayModes.Add(dm);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1308, "LoadWeatherDisplayMode: " + ex.Message);
        throw new Exception("Error while loading weather display mode!", ex);
      }
    }

    /// <summary>
    /// Reads the weather info entries, then marks the ones the workspace has selected.
    /// </summary>
    private void LoadWeatherDisplayInfo(XmlNodeList nodes)
    {
      if (nodes == null)
        return;

      try
      {
        foreach (XmlNode node in nodes)
        {
          WeatherInfo wi = new WeatherInfo();

          wi.Key = node.Attributes["Key"].Value;
          wi.ID = int.Parse(node.Attributes["ID"].Value);
          // PreviewInfo and the localized name both fall back to the Key attribute.
          wi.PreviewInfo = this.ParseStringValue(node, "PreviewInfo", wi.Key);
          wi.Name = ReadLocalizedName(node.SelectNodes("rc:Language", nsmgr), wi.Key);

          mActiveData.Library.WeatherSettings.DisplayInfo.Add(wi);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1337, "LoadWeatherDisplayInfo: " + ex.Message);
        throw new Exception("Error while loading weather display info!", ex);
      }

      // set is used flag
      var vals = mActiveData.WorkspaceOptions.WeatherDisplayInfo;
      // The workspace stores selected IDs as a comma-separated string. For example, "1,,3" marks
      // the entries with IDs 1 and 3 and skips the empty item. Matching compares strings with
      // ID.ToString(), so " 3" with a leading space matches nothing. This step is outside the try
      // block, so its errors reach Load without this section's message.
      var usedValues = vals.Split(new char[] { ',' });
      foreach(var val in  usedValues)
      {
        if (string.IsNullOrEmpty(val))
          continue;
        foreach (var di in mActiveData.Library.WeatherSettings.DisplayInfo)
        {
          if (val.Equals(di.ID.ToString()))
          {
            di.IsUsed = true;
          }
        }
      }
    }

    /// <summary>
    /// The attributes map onto the dependency as Type to Type, ParameterKey to ParameterKey and
    /// TopParam to Value, and all three are required. A missing node leaves HeatingModesDependency
    /// unchanged.
    /// </summary>
    private void LoadHeatingModesDependency(XmlNode depNode)
    {

      if (depNode != null)
      {
        var dependency =  new Dependency();
        dependency.Type = depNode.Attributes["Type"].Value;
        dependency.ParameterKey = depNode.Attributes["ParameterKey"].Value;
        dependency.Value = depNode.Attributes["TopParam"].Value;
        mActiveData.Library.HeatingModesDependency = dependency;
      }
    }

    /// <summary>
    /// Key, integer Value and Color are required for each mode. Color is kept as the raw string,
    /// and each Dependencies/Dependency child adds its Value string to the list.
    /// </summary>
    private void LoadHeatingModes(XmlNodeList nodes)
    {
      if (nodes == null)
        return;

      try
      {
        foreach (XmlNode node in nodes)
        {
          HeatingModeSetup hm = new HeatingModeSetup();
          hm.Key = node.Attributes["Key"].Value;
          hm.Value = int.Parse(node.Attributes["Value"].Value);
          hm.Color = node.Attributes["Color"].Value;

          hm.Name = ReadLocalizedName(node.SelectNodes("rc:Human/rc:Language", nsmgr), hm.Key);


          hm.Dependencies = new List<string>();
          XmlNodeList list = node.SelectNodes("rc:Dependencies/rc:Dependency", nsmgr);
          foreach(XmlNode nl in list)
          {
            var dep = nl.Attributes["Value"].Value;
            hm.Dependencies.Add(dep);
          }

          mActiveData.Library.HeatingModes.Add(hm);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1412, "LoadHeatingModes: " + ex.Message);
        throw new Exception("Error while loading heating modes!", ex);
      }
    }

    /// <summary>
    /// A missing GUIDVersioning node is allowed; if it is present, its ETSParameterName attribute
    /// is required.
    /// </summary>
    private void LoadGUIDVersioning(XmlNode node)
    {
      if (node == null)
        return;
      try
      {
        mActiveData.Library.VersioningETSParamName = node.Attributes["ETSParameterName"].Value; 
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1433, "LoadGUIDVersioning: " + ex.Message);
        throw new Exception("Error while loading the GUIDVersioning!", ex);
      }
    }

    /// <summary>
    /// The attributes map onto the dependency as Key to Value and ETSParameter to ParameterKey.
    /// </summary>
    private void LoadFeatureDependencies(XmlNodeList nodes)
    {
      if (nodes == null)
        return;

      try
      {
        foreach (XmlNode node in nodes)
        {
          Dependency dependency = new Dependency();
          dependency.Type = node.Attributes["Type"].Value;
          dependency.Value = node.Attributes["Key"].Value;
          dependency.ParameterKey = node.Attributes["ETSParameter"].Value;
          mActiveData.Library.FeatureDependencies.Add(dependency);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1461, "LoadFeatureDependencies: " + ex.Message);
        throw new Exception("Error while loading the active feature dependencies!", ex);
      }
    }

    /// <summary>
    /// The attributes map onto the dependency as Key to ParameterKey and Text to Value.
    /// </summary>
    private void LoadPreviewSettings(XmlNodeList nodes)
    {
      if (nodes == null)
        return;

      try
      {
        foreach (XmlNode node in nodes)
        {
          Dependency dependency = new Dependency();
          dependency.Type = node.Attributes["Type"].Value;
          dependency.ParameterKey = node.Attributes["Key"].Value;
          dependency.Value = node.Attributes["Text"].Value;
          mActiveData.Library.PreviewDynamicText.Add(dependency);
        }
      }
      catch (Exception ex)
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1490, "LoadPreviewSettings: " + ex.Message);
        throw new Exception("Error while loading the preview settings!", ex);
      }
    }

    /// <summary>
    /// Looks the key up in the given library and assigns the function to the item; an unknown key
    /// throws with the key in the message.
    /// </summary>
    private void AttachFunction(Library lib, LayerItem li, string functionKey)
    {
      Function function = lib.GetFunction(functionKey);

      if (function != null)
      {
        li.Function = function;
      }
      else
      {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1514, "AttachFunction: function not found for key={0}", functionKey);
        throw new Exception("Function assignment not possible (key=" + functionKey + ")!");
      }
    }

    /// <summary>
    /// bool.Parse accepts "true" or "false" in any letter case, with surrounding whitespace.
    /// Anything else, such as "1", returns the default, and so does a null node, because the null
    /// reference is caught.
    /// </summary>
    private bool ParseBoolValue(XmlNode node, string attribute, bool defaultValue)
    {
      try
      {
        if (node.Attributes[attribute] != null)
        {
          return bool.Parse(node.Attributes[attribute].Value);
        }
      }
      catch { }
      return defaultValue;
    }

    /// <summary>
    /// An attribute that is present but empty returns "", not the default. The default is returned
    /// only when the attribute is missing or the node is null.
    /// </summary>
    private string ParseStringValue(XmlNode node, string attribute, string defaultValue)
    {
      try
      {
        if (node.Attributes[attribute] != null)
        {
          return node.Attributes[attribute].Value;
        }
      }
      catch { }
      return defaultValue;
    }

    /// <summary>
    /// Uses the current culture. Malformed input such as "12px", or an overflowing value such as
    /// "99999999999", is logged and replaced by the default.
    /// </summary>
    private int ParseIntValue(XmlNode node, string attribute, int defaultValue)
    {
      try
      {
        if (node.Attributes[attribute] != null)
        {
          return int.Parse(node.Attributes[attribute].Value);
        }
      }
      catch(Exception ex) {
        _log.LogByLine(TraceLevel.Info, "RCEdit\\RCEdit\\Persistence\\LibraryLoad.cs", 1587, "ParseIntValue: " + ex.Message);
      }
      return defaultValue;
    }


    /// <summary>
    /// The name must match an ItemStyle member exactly, with matching letter case. Numeric strings
    /// are accepted even for values no member has, and anything unparsable returns the default.
    /// </summary>
    private ItemStyle ParseStyleValue(XmlNode controlTypeNode, string attribute, ItemStyle defaultItemStyle)
    {
      try
      {
        if (controlTypeNode.Attributes[attribute] != null)
        {
          object style = Enum.Parse(typeof(ItemStyle), controlTypeNode.Attributes[attribute].Value);
          return (ItemStyle)style;
        }
      }
      catch (Exception)
      {
      }
      // forced default
      return defaultItemStyle;
    }
    #endregion

  }
  #endregion
}
