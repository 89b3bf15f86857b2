/*
 * Builds and links the hidden layers behind control-layer menu items in a project, so that each
 * item can navigate to generated views for its channel. The static entry points
 * (SynchronizeDynamicLayersForOutput and DropCheckControlLayer) create a handler for one control
 * layer and call Process. Process picks a path by control layer: alarm and message layers get
 * per-channel detail views, the global layer gets one layer per template, and other layers go
 * through the default path, where dynamic layers first pick their templates from the channel. The
 * default path either points the item at the channel's single menu function, reuses layers already
 * in the item's group, or clones each template into a new hidden layer. New layers are chained
 * through previous, next and home targets. Handler state (control layer, layer item, caller layer,
 * function reference, template set) is set by the constructors or just after construction, and
 * must be in place before Process runs.
 */
namespace CTEdit.Core
{
	using CTEdit;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Log;
	using System.Diagnostics;

	public class ControlLayerHandler
	{
		/// <summary>
		/// GetAlarmLayers and GetMessageLayers look up layers by these group keys; ProcessAlarm
		/// groups its detail layers under GroupKey, which is the control layer key wrapped in '@'.
		/// </summary>
		public const string GROUP_KEY_ALARM = "@Alarm@";
		public const string GROUP_KEY_MESSAGE = "@Message@";
		/// <summary>
		/// Key of the item on an alarm detail layer that ProcessAlarmDetail fills with the alarm
		/// symbol.
		/// </summary>
		public const string LAYER_ITEM_SYMBOL_KEY = "Symbol";
		private static Logger _log = new Logger("ControlLayerHandler");

		/// <summary>
		/// Overrides the control layer's own template set when not null;
		/// ProcessWithParameterDependency fills it from the channel.
		/// </summary>
		private Dictionary<string, Dependency> _UsedTemplates;
		private DataCollection mActiveData;

		/// <summary>
		/// Constructors are private, so handlers only come from this class's static methods; this
		/// form has no layer item or caller and is used for the alarm, message and global layers.
		/// </summary>
		private ControlLayerHandler(ControlLayer c, DataCollection activeData)
		{
			this.mActiveData = activeData;
			this.ControlLayer = c;
		}
		/// <summary>
		/// Used when one layer item on the caller layer is linked to a control layer; the caller
		/// becomes the "previous" target of the generated layers.
		/// </summary>
		private ControlLayerHandler(ControlLayer c, LayerItem li, Layer caller, DataCollection activeData) : this(c, activeData)
		{
			this.LayerItem = li;
			this.Caller = caller;
		}

		private ControlLayer ControlLayer { get; set; }
		private LayerItem LayerItem { get; set; }
		private Layer Caller { get; set; }
		private FunctionGUIReference FunctionReference { get; set; }

		/// <summary>
		/// Falls back to ControlLayer.Templates while no override is set, so every path reads the
		/// effective template set through this property.
		/// </summary>
		public Dictionary<string, Dependency> UsedTemplates
		{
			get
			{
				if (this._UsedTemplates == null)
				{
					return this.ControlLayer.Templates;
				}
				return this._UsedTemplates;
			}
			set { this._UsedTemplates = value; }
		}

		/// <summary>
		/// Processes the Alarm, Message and Global control layers without a layer item, then
		/// regenerates items linked to dynamic control layers. Any failure is logged and rethrown
		/// wrapped in SynchronizeDynamicLayersForOutputException.
		/// </summary>
		public static void SynchronizeDynamicLayersForOutput(DataCollection activeData)
		{
			try
			{
				List<string> keys = new List<string>();
				keys.Add(ControlLayerKey.Alarm.ToString());
				keys.Add(ControlLayerKey.Message.ToString());
				keys.Add(ControlLayerKey.Global.ToString());

				//synchronise Alarm, Message, Global layers
				foreach (string key in keys)
				{
					ControlLayer ctrlLayer = activeData.Library.GetControlLayer(key);
					// If the library has no control layer for a key, Process returns at once
					// because ControlLayer is null.
					ControlLayerHandler handler = new ControlLayerHandler(ctrlLayer, activeData);
					handler.Process();
				}
				//synchronise dynamic layers
				SynchronizeDynamicLayerItems(keys, activeData);
			}
			catch (Exception e)
			{
				_log.LogByLine(TraceLevel.Error, e, "exception caught");
				throw new Ets.Plugin.Helper.Exceptions.SynchronizeDynamicLayersForOutputException("Error in SynchronizeDynamicLayersForOutput", e);
			}
		}
		/// <summary>
		/// Walks the items of all non-hidden layers and re-runs DropCheckControlLayer in automatic
		/// mode for each item whose control layer key matches a dynamic control layer and whose
		/// channel can still be found.
		/// </summary>
		private static void SynchronizeDynamicLayerItems(List<string> ignoredControlLayerKeys, DataCollection activeData)
		{
			IEnumerable<ControlLayer> dynamicControlLayers = activeData.Library.GetDynamicControlLayers(ignoredControlLayerKeys);
			if (dynamicControlLayers == null)
				return;

			// Regeneration adds layers to Project.Layers, so the loop runs over a separate list
			// that holds only the non-hidden layers.
			ObservableCollection<Layer> layers = new ObservableCollection<Layer>();
			foreach (Layer layer in activeData.Project.Layers)
			{
				if(!LayerType.HiddenLayer.Equals(layer.Type))
					layers.Add(layer);
			}

			List<string> processedGroups = new List<string>();

			//foreach all layeritem
			foreach (Layer l in layers)
			{
				foreach (LayerItem item in l.Childs)
				{
					if (String.IsNullOrEmpty(item.ControlLayerKey))
						continue;

					//check if linked layer group is reserved
					ControlLayer ctrlLayer = null;
					foreach (ControlLayer dctrl in dynamicControlLayers)
					{
						if (dctrl.Key.Equals(item.ControlLayerKey))
						{
							ctrlLayer = dctrl;
							break;
						}
					}
					if (ctrlLayer == null)
						continue;

					string linkedGroupKey = item.LinkedLayerGroupKey;
					Channel functionDataReference = null;
					bool groupLayer = false;
					//get function reference
					if (linkedGroupKey == null)
					{
						functionDataReference = activeData.Project.GetFunctionDataReference(item.FunctionKey);
					}
					else//control layer generated layer group
					{
						groupLayer = true;
						string ckey = "";
						string[] split = linkedGroupKey.Split(':');
						if (split.Length > 1)
						{
							ckey = split[1];
						}
						functionDataReference = activeData.Project.GetChannel(ckey);
					}

					if (functionDataReference != null)
					{
						//and regenerate it
						if (groupLayer && !processedGroups.Contains(linkedGroupKey))
						{
							//clear all existing layers from group
							item.ClearControlLayer(true);
							processedGroups.Add(linkedGroupKey);
						}

						FunctionGUIReference guiRef = new FunctionGUIReference(ctrlLayer, activeData.Project, functionDataReference);
						DropCheckControlLayer(guiRef, item, l, false, activeData);
					}
				}
			}
		}

		/// <summary>
		/// Returns false when the item or layer is missing, and also when no control layer is
		/// given, in which case it clears the item's link. Otherwise it returns true after Process.
		/// In manual mode the control layer symbol always replaces the item's symbol and texts are
		/// cleared on a key change. In automatic mode a symbol is only set when the item has none.
		/// </summary>
		internal static bool DropCheckControlLayer(FunctionGUIReference droppedFunc, LayerItem li, Layer updatedLayer, bool manual, DataCollection activeData)
		{
			bool allowed = false;
			if (li == null || updatedLayer == null)
				return allowed;
			if (droppedFunc == null || droppedFunc.Control == null)
			{
				li.ClearControlLayer(false);
				return allowed;
			}

			ControlLayer ctrlLayer = droppedFunc.Control;
			allowed = true;
			if (ctrlLayer.Symbol != null)
			{
				if (manual || (!manual && li.Symbol == null))
				{
					li.Symbol = ctrlLayer.Symbol;
				}
			}
			if (!ctrlLayer.Key.Equals(li.ControlLayerKey))
			{
				li.ClearControlLayer(false);
				li.ControlLayerKey = ctrlLayer.Key;
				if (manual)
				{
					li.Texts.Clear();
				}
			}
			if (string.IsNullOrEmpty(li.Text))
			{
				li.Text = droppedFunc.NameDisplay;
			}
			// Generated layer keys are built from the caller layer's key in ProcessDefault, so the
			// caller gets a fresh GUID key if it has none.
			if (string.IsNullOrEmpty(updatedLayer.Key))
			{
				updatedLayer.Key = Guid.NewGuid().ToString();
			}

			ControlLayerHandler handler = new ControlLayerHandler(ctrlLayer, li, updatedLayer, activeData);
			handler.FunctionReference = droppedFunc;
			handler.Process();

			return allowed;
		}

		/// <summary>
		/// Returns a clone of the default list; null input gives null. For the Language dependency,
		/// one item is appended per active project language, with the language id as its text. Any
		/// other dependency leaves the clone unchanged.
		/// </summary>
		public static ControlList ProcessControlList(ControlList ctrlLstDefault, Project project)
		{
			if (ctrlLstDefault != null)
			{
				ControlList ctrlLst = ctrlLstDefault.Clone(project);
				if (!string.IsNullOrEmpty(ctrlLst.Dependency))
				{
					string dependency = ctrlLst.Dependency;
					switch (dependency)
					{
						case ControlLayerDependency.Language:
							foreach (Language lang in project.Languages)
							{
								if (lang.IsActive)
								{
									ControlListItem cli = new ControlListItem(project);
									cli.Text = lang.Id;
									ctrlLst.Items.Add(cli);
								}
							}
							break;
						default:
							break;
					}
				}
				return ctrlLst;
			}
			return null;
		}

		private void ProcessDefault()
		{
			//clean up previous layers
			this.LayerItem.ClearControlLayer(false);

			ControlLayer c = this.ControlLayer;
			LayerItem li = this.LayerItem;
			Layer prevLayer = this.Caller;

			li.ControlLayerKey = c.Key;

			//need target layer for the channel
			if (this.UsedTemplates == null || this.UsedTemplates.Count == 0)
			{
				Channel refObject = this.FunctionReference.Reference as Channel;
				if (refObject == null)
				{
					_log.LogByLine(TraceLevel.Error, "Channel data not available for menu item='" + LayerItem.DisplayName + "' in layer=" + this.Caller.Name + "!");
					throw new Exception("Channel data not available for menu item='" + LayerItem.DisplayName + "' in layer=" + this.Caller.Name + "!");
				}
				IEnumerable<Function> funcColl = refObject.GetFunctionsUsedInMenu();
				if (funcColl.Count() == 0)
				{
					_log.LogByLine(TraceLevel.Error, "Control layer processing: there is no layer template or function to match the channel '" + refObject.DisplayName + "' conditions!");
					throw new Exception("Control layer processing: there is no layer template or function to match the channel '" + refObject.DisplayName + "' conditions!");
				}
				if (funcColl.Count() > 1)
				{
					_log.LogByLine(TraceLevel.Error, "Control layer processing: there is no layer template to match the channel '" + refObject.DisplayName
						+ "' conditions and more than one function is available!");
					throw new Exception("Control layer processing: there is no layer template to match the channel '" + refObject.DisplayName
						+ "' conditions and more than one function is available!");
				}
				li.TargetLayer = null;

				//copy default function of control layer
				Function f = funcColl.First();

				li.Function = f;
				return;
			}

			//find prefix code for using working data if control layer depends on protocol
			string refKey = FunctionReference.GetReferenceKey();
			if (refKey != null)
			{
				refKey += ":";
			}

			string groupKey = string.Format("{0}:{1}", c.Key, refKey);
			this.LayerItem.LinkedLayerGroupKey = groupKey;

			IEnumerable<Layer> layers = this.mActiveData.Project.GetLayersByGroup(groupKey);
			// The group already has layers, so none are generated; the item links to the first
			// layer that GetLayersByGroup returns.
			if (layers != null && layers.Count() > 0) //layer exist for controllayer with keyref
			{
				//set link function target on layer
				li.Function = this.mActiveData.Library.GetFunction(Function.GOTO_LAYER);
				if (li.Function != null)
				{
					li.TargetLayer = layers.First();
				}
				return;
			}

			//generate layer for controllayer with keyref
			List<Layer> hiddenLayers = new List<Layer>();
			foreach (string templateKey in this.UsedTemplates.Keys)
			{
				// Example: caller key "L1", group "Ctrl:Ch1:", reference key "Ch1:" and template
				// "T1" give "L1Ctrl_Ch1_:Ch1:T1".
				string layerKey = string.Format("{0}:{1}{2}", (prevLayer.Key + groupKey.Replace(':', '_')), refKey, templateKey);
				Layer layer = GenerateLayer(templateKey, groupKey, layerKey, refKey, this.mActiveData);
				this.mActiveData.Project.Layers.Add(layer);
				hiddenLayers.Add(layer);
			}
			// Layers are added to the project before they are chained, and the first one points
			// back to the caller layer.
			ProcessHiddenLayers(hiddenLayers, prevLayer, this.FunctionReference.Reference, mActiveData.Project);

			//set link function target on layer
			if (hiddenLayers.Count() > 0)
			{
				li.Function = this.mActiveData.Library.GetFunction(Function.GOTO_LAYER);
				if (li.Function != null)
				{
					li.TargetLayer = hiddenLayers[0];
				}
			}
		}

		private static Layer GenerateLayer(string templateKey, string groupKey, string layerKey, string refKey, DataCollection activeData)
		{
			return GenerateLayer(templateKey, groupKey, layerKey, refKey, 0, activeData);
		}
		/// <summary>
		/// Throws if the template is missing. The clone is renamed to reference key plus template
		/// name (e.g. "Ch1:" and "Settings" give "Ch1:Settings"), marked hidden, and given the sort
		/// order as its LayerID; the short overload passes 0.
		/// </summary>
		internal static Layer GenerateLayer(string templateKey, string groupKey, string layerKey, string refKey, int tempSortOrder, DataCollection activeData)
		{
			//clone layertemplate
			Layer template = activeData.Library.GetTemplateLayer(templateKey);
			if (template == null)
			{
				_log.LogByLine(TraceLevel.Error, "GenerateLayer: template={0} not found !", templateKey);
				throw new Exception("Unable to instantiate template " + templateKey + " !");
			}

			string lName = string.Format("{0}{1}", refKey, template.Name);
			Layer layer = (Layer)template.Clone();
			layer.GroupKey = groupKey;
			layer.Key = layerKey;
			layer.Name = lName;
			//hide in navigator tree
			layer.Type = LayerType.HiddenLayer;
			layer.LayerID = tempSortOrder;

			return layer;
		}

		/// <summary>
		/// The checks run in this order, so an alarm or message control layer takes the alarm path
		/// even when it is flagged Dynamic.
		/// </summary>
		public void Process()
		{
			if (this.ControlLayer == null)
				return;

			using (SingleCallContext context = new SingleCallContext())
			{
				//exception for alarm control layer: 
				//all corresponding layers
				if (ControlLayerKey.Alarm.ToString().Equals(this.ControlLayer.Key)
					|| ControlLayerKey.Message.ToString().Equals(this.ControlLayer.Key))
				{
					ProcessAlarm();
				}
				//all corresponding layers
				else if (ControlLayerKey.Global.ToString().Equals(this.ControlLayer.Key))
				{
					ProcessGlobal();
				}
				//use all templates
				else if (this.ControlLayer.Dynamic)
				{
					ProcessWithParameterDependency();
				}
				//default
				else
				{
					ProcessDefault();
				}
			}
		}

		/// <summary>
		/// The channel chooses which templates apply, then the default path runs with that set. A
		/// reference that is not a Channel throws.
		/// </summary>
		private void ProcessWithParameterDependency()
		{
			UsedTemplates = new Dictionary<string, Dependency>();

			Channel refObject = this.FunctionReference.Reference as Channel;
			if (refObject == null)
				throw new Exception("Channel data not available for menu item='" + this.LayerItem.DisplayName + "' in layer=" + this.Caller.Name + "!");

			UsedTemplates = this.ControlLayer.GetUsedTemplates(refObject);

			ProcessDefault();
		}

		private string GroupKey
		{
			get
			{
				return "@" + this.ControlLayer.Key + "@";
			}
		}

		/// <summary>
		/// Creates one hidden layer per template unless the project already has a layer for that
		/// template key. These layers have no group and no caller, and their key is the control
		/// layer key, a colon and the template key.
		/// </summary>
		private void ProcessGlobal()
		{
			if (UsedTemplates == null || UsedTemplates.Count == 0) return;

			foreach (string templateKey in this.UsedTemplates.Keys)
			{
				//check if already generated
				Layer layer = this.mActiveData.Project.GetLayerByTemplateKey(templateKey);
				if (layer == null)
				{
					string layerKey = string.Format("{0}:{1}", this.ControlLayer.Key, templateKey);
					layer = GenerateLayer(templateKey, null, layerKey, null, this.mActiveData);
					this.mActiveData.Project.Layers.Add(layer);
				}
			}
		}

		/// <summary>
		/// OrderByDescending replaces the earlier OrderBy as the main sort, so the result is
		/// ordered by LayerTemplate descending. Because LINQ sorting is stable, layers with an
		/// equal LayerTemplate keep their LayerID order.
		/// </summary>
		internal static List<Layer> GetLayers(string groupKey, Project project)
		{
			if (groupKey == null) return null;

			List<Layer> layers = project.Layers.Where(layer => groupKey.Equals(layer.GroupKey)).OrderBy(layer => layer.LayerID).OrderByDescending(layer => layer.LayerTemplate).ToList();
			return layers;
		}

		/// <summary>
		/// The dependency decides between alarms and messages. With no matching channels, every
		/// generated detail layer is cleaned up and the item's link is cleared. Otherwise the "No
		/// alarm" layer is set up from the first channel, one detail layer is built per channel,
		/// unused layers are removed, and the item targets the "No alarm" layer.
		/// </summary>
		private void ProcessAlarm()
		{
			bool isAlarm = IsAlarm(this.ControlLayer.Dependency);

			AlarmOutputHandler.CleanUpOutputElements(isAlarm);

			AlarmLayers detailsLayers = null;
			AlarmLayerType type = isAlarm ? AlarmLayerType.AlarmDetail : AlarmLayerType.MessageDetail;
			detailsLayers = new AlarmLayers(type, GroupKey, this.mActiveData);
			List<Channel> alarmChannels = mActiveData.Project.GetAlarmChannels(isAlarm);
			if (alarmChannels == null || alarmChannels.Count == 0)
			{
				_log.LogByLine(TraceLevel.Verbose, "ProcessAlarm: no {0} channel!", isAlarm ? "alarm" : "message");
				detailsLayers.CleanupUnusedLayers(true);
				if (this.LayerItem != null)
				{
					this.LayerItem.ClearControlLayer(false);
				}
				return;
			}
			GenerateNoAlarm(detailsLayers, alarmChannels[0]);
			//link layer to "No alarm" view
			if (this.LayerItem != null)
			{
				this.LayerItem.LinkedLayerGroupKey = this.GroupKey;
			}

			//generate channel detail views
			GenerateAlarmDetailLayers(alarmChannels, detailsLayers);

			//remove unused, generated layers
			detailsLayers.CleanupUnusedLayers(false);

			//update no alarm link
			if (this.LayerItem != null && detailsLayers.NoAlarm != null)
			{
				//set link function target on layer
				this.LayerItem.Function = this.mActiveData.Library.GetFunction(Function.GOTO_LAYER);
				if (this.LayerItem.Function != null)
				{
					this.LayerItem.TargetLayer = detailsLayers.NoAlarm;
				}
			}
		}
		/// <summary>
		/// Requires an ETS parameter dependency whose value parses as an integer. Any nonzero value
		/// means alarm: "1" gives true, "0" gives false, and "abc" throws with the parse error
		/// appended.
		/// </summary>
		private bool IsAlarm(Dependency d)
		{
			if (d == null)
				throw new Exception("Unable to get alarm type: depndency is null!");
			if (string.IsNullOrEmpty(d.Type) || !DependencyType.ETSParameter.Equals(d.Type))
				throw new Exception("Unable to get alarm type: dependency type is incorrect!");

			try
			{
				return Convert.ToBoolean(Convert.ToInt32(d.Value));
			}
			catch (Exception e)
			{
				throw new Exception("Unable to get alarm type: unable to read parameter value! " + e.Message);
			}
		}
		/// <summary>
		/// Each channel takes the next detail layer from the handler and is recorded as an output
		/// element for later cleanup. Its symbol key is read from AlarmSymbol for alarm functions
		/// and from AlarmSymbolValue0 otherwise; a missing key or an unknown symbol leaves the
		/// symbol null.
		/// </summary>
		private void GenerateAlarmDetailLayers(List<Channel> alarmChannels, AlarmLayers detailsHandler)
		{
			Layer home = this.mActiveData.Project.GetHomeLayer();

			foreach (Channel c in alarmChannels)
			{
				Layer detailLayer = detailsHandler.GetLayer();

				//store to cleanup coresponding output layer
				AlarmOutputElement outElem = new AlarmOutputElement(c);
				outElem.DetailLayer = detailLayer;
				AlarmOutputHandler.OutputElements.Add(outElem);

				// Detail layers get no previous or next target, only home.
				ProcessHiddenLayer(detailLayer, null, home, null, c, this.mActiveData.Project);

				//find alarm symbol
				//alarmsymbol or alarmsymbolvalue field of function
				string symbolKey = null;
				if (AlarmOutputHandler.IsAlarmFunction(c))
				{
					symbolKey = AlarmOutputHandler.GetAlarmParameter(c, AlarmParamName.AlarmSymbol.ToString());
				}
				else
				{
					symbolKey = AlarmOutputHandler.GetAlarmParameter(c, AlarmParamName.AlarmSymbolValue0.ToString());
				}
				Symbol s = null;
				if (symbolKey != null)
				{
					s = this.mActiveData.Project.ActiveSkin.FindAlarmSymbol(symbolKey);
				}

				ProcessAlarmDetail(detailLayer, c, s);
			}
		}
		/// <summary>
		/// The "No alarm" layer's previous target is the caller, which is null when run from
		/// SynchronizeDynamicLayersForOutput.
		/// </summary>
		private void GenerateNoAlarm(AlarmLayers detailsLayers, Channel firstChannel)
		{
			Layer noAlarmLayer = detailsLayers.NoAlarm;
			if (noAlarmLayer == null)
				throw new Exception("Unable to generate \"No alarm\" layer.");

			Layer home = this.mActiveData.Project.GetHomeLayer();
			ProcessHiddenLayer(noAlarmLayer, Caller, home, null, firstChannel, this.mActiveData.Project);
		}
		/// <summary>
		/// A missing symbol item or text item is skipped. The text parameter follows the same
		/// alarm-function split as the symbol, and a missing value becomes an empty string.
		/// </summary>
		private void ProcessAlarmDetail(Layer detailLayer, Channel c, Symbol s)
		{
			if (detailLayer == null) return;

			//symbol
			LayerItem sLi = detailLayer.GetItem(ControlLayerHandler.LAYER_ITEM_SYMBOL_KEY);
			if (sLi != null)
			{
				sLi.Symbol = s;
			}

			//text

			bool isFunction = AlarmOutputHandler.IsAlarmFunction(c);

			//detailLayer layeritem: 2_1
			LayerItem tLi = detailLayer.GetItem("2_1");
			if (tLi != null)
			{
				string textKey = null;
				if (isFunction)
				{
					//alarmtextdisplay
					textKey = AlarmOutputHandler.GetAlarmParameter(c, AlarmParamName.AlarmTextDisplay.ToString());
				}
				else
				{
					//alarmtextvalue0
					textKey = AlarmOutputHandler.GetAlarmParameter(c, AlarmParamName.AlarmTextValue0.ToString());
				}

				if (textKey == null)
				{
					textKey = "";
				}
				tLi.Text = textKey;
			}
		}

		public static List<Layer> GetMessageLayers(Project project)
		{
			return GetLayers(ControlLayerHandler.GROUP_KEY_MESSAGE, project);
		}

		public static List<Layer> GetAlarmLayers(Project project)
		{
			return GetLayers(ControlLayerHandler.GROUP_KEY_ALARM, project);
		}

		/// <summary>
		/// Chains the layers in list order. For A, B, C: A's previous is the caller and its next is
		/// B, B sits between A and C, and C's next is null.
		/// </summary>
		private static void ProcessHiddenLayers(List<Layer> hiddenLayers, Layer prevLayer, object reference, Project project)
		{
			Layer home = project.GetHomeLayer();

			for (int i = 0; i < hiddenLayers.Count(); i++)
			{
				Layer layer = hiddenLayers[i];

				//set prev layer reference
				Layer prev = null;
				if (i == 0)
				{
					prev = prevLayer;
				}
				else
				{
					prev = hiddenLayers[i - 1];
				}

				Layer next = null;
				if (i < hiddenLayers.Count() - 1)
				{
					next = hiddenLayers[i + 1];
				}

				ProcessHiddenLayer(layer, prev, home, next, reference, project);

			}
		}

		/// <summary>
		/// For each item it sets texts from an ETS parameter's localized value or from the channel
		/// names, then the navigation targets, then any sub-function taken from the channel.
		/// SyncText is skipped only when the channel names were assigned.
		/// </summary>
		private static void ProcessHiddenLayer(Layer layer, Layer prev, Layer home, Layer next, object referenceObject, Project project)
		{
			if (layer == null)
				return;
			
			Channel refObject = referenceObject as Channel;

			//process layer items
			foreach (LayerItem itm in layer.Childs)
			{
				bool done = false;

				//set text
				if (itm.TextDependency != null && refObject != null)
				{
					if (DependencyType.ETSParameter.Equals(itm.TextDependency.Type))
					{
						LocalizedResource localizedResource = null;
						localizedResource = refObject.GetDevParameterLocalizedValue(itm.TextDependency.ParameterKey);
						if (localizedResource != null)
						{
							itm.Texts = localizedResource;
						}
					}
					else if (DependencyType.Channel.Equals(itm.TextDependency.Type) && "Name".Equals(itm.TextDependency.ParameterKey))
					{
						itm.Texts = refObject.Names;
						done = true;
					}
				}
				if (!done)
				{
					itm.SyncText(0, false);
				}

				//set function
				if (itm.Function != null)
				{
					//target layers
					if (itm.IsMenuItem)
					{
						switch (itm.Function.Key)
						{
							case Function.GOTO_PREVIOUS:
								//fall through
							case Function.GOTO_LAYER:
								itm.TargetLayer = prev;
								break;
							case Function.GOTO_HOME:
								itm.TargetLayer = home;
								break;
							case Function.GOTO_NEXT:
								itm.TargetLayer = next;
								// On the last layer of a chain there is no next layer, so the
								// "next" item is marked to be ignored.
								itm.Ignore = next == null ? true : false;
								break;
						}
					}
					else if (Function.GOTO_HEATING_MODES.Equals(itm.Function.Key))
					{
						// For heating modes, the "Target" parameter holds a template key that is
						// resolved to the project's layer for that template.
						Parameter target = itm.Function.GetParameter("Target");
						if (target != null)
						{
							string templateKey = target.Value;
							itm.TargetLayer = project.GetLayerByTemplateKey(templateKey);
						}
					}
				}

				//functions targeted on layer
				if (!string.IsNullOrEmpty(itm.SubFunctionType) && referenceObject != null)
				{
					// A reference that is not a Channel leaves the sub-function item unchanged.
					if (refObject != null)
					{
						Function subFunction = refObject.GetFunctionBySubtype(itm.SubFunctionType);
						itm.Function = subFunction;
						itm.FunctionDataReference = refObject;
					}
				}
			}
		}
	}
}
