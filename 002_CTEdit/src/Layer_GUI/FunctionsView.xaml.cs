using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CTEdit.Core;
using CTEdit.Persistence;

namespace CTEdit.Layer_GUI
{
	/// <summary>Interaction logic for FunctionsView.xaml.</summary>
	public partial class FunctionsView : UserControl
	{
		// Flag when control is loaded for the 1st time.
		private bool _IsLoadedFlag;
		// Flag to ignore next Load event.
		private bool _IgnoreLoaded = true;
		// Project being edited.
		private Project _ActiveProject;

		// Add drag and drop feature for the tree nodes
		// Reference of DataCollection
		private DataCollection _activeData;
		private bool _isDown, _isDragging;

		public event Action AddFunctionRefFinished;

		public FunctionsView()
		{
			InitializeComponent();
		}

		#region Events
		// Called when a new project gets LOADED.
		private void ProjectLoad_ProjectLoaded(object sender, ProjectEventArgs e)
		{
			_ActiveProject = e.Project;
			PopulateTree();
		}
		#endregion

		#region Functions TreeView

		private void RefreshNamesOnTree(TreeViewItem tvi)
		{
			// Depth-first; children are renamed before their parent. Nodes whose tag is none of
			// these types, such as category groups, keep their header.
			foreach (TreeViewItem item in tvi.Items)
			{
				// recursively search item
				RefreshNamesOnTree(item);

				// check if the item's tag is channel instance, and refresh the channel name.
				if (item.Tag is Channel)
				{
					Channel channel = item.Tag as Channel;
					item.Header = channel.DisplayName;
				}
				else if (item.Tag is FunctionGUIReference)
				{
					FunctionGUIReference _func = item.Tag as FunctionGUIReference;
					item.Header = _func.NameDisplay;
				}
				else if (item.Tag is Scene)
				{
					Scene scene = item.Tag as Scene;
					item.Header = scene.Name;
				}
			}
		}

		/// <summary>Populates the functions tree.</summary>
		private void PopulateTree()
		{
			// The tree and the shared function reference list in Layers are cleared together,
			// since each call adds all references again.
			this.FunctionsTree.Items.Clear();

			// Clear the function_reference_collection in layers
			Layers.ClearFunctionGUIReferences();

			String errMsg = "";
			TreeViewItem item;
			TreeViewItem catItem;

			// Add Channel Functions, with grouping
			Dictionary<String, TreeViewItem> groups = new Dictionary<String, TreeViewItem>();
			foreach (Channel channel in _ActiveProject.Channels)
			{
				// Inactive, unused and alarm channels get no node.
				if (channel.IsActive == false || channel.IsUnused || channel.IsAlarmChannel) continue;
				item = new TreeViewItem();
				item.Tag = channel;
				item.Header = channel.DisplayName;

				// Get the Category
				String cat = "";
				var cp = _activeData.Library.GetParameterValue(channel.Definition.ParameterType, channel.Value);
				if (cp != null) cat = cp.Name;

				// Channels whose parameter value has no named category share the default channels
				// group.
				if (String.IsNullOrEmpty(cat)) cat = Properties.Resources.Layers_Tree_Channels;
				// One group node per category name, created the first time a channel of that
				// category appears.
				if (!groups.TryGetValue(cat, out catItem))
				{
					catItem = new TreeViewItem();
					catItem.Header = cat;
					this.FunctionsTree.Items.Add(catItem);
					groups.Add(cat, catItem);
				}
				catItem.Items.Add(item);

				bool foundOne = false;
				// Try Layer
				var cls = _activeData.Library.GetControlLayers("Channel",
					channel.Definition.ParameterType, channel.Value, channel);
				// Uses the short-circuit &&, so cls.Count is evaluated only when cls is not null.
				if (null != cls && cls.Count > 0)
				{
					ControlLayer controlLayer = cls[0];
					FunctionGUIReference func_ref = new FunctionGUIReference(controlLayer, _activeData.Project, channel);
					// The first control layer becomes the channel node's own tag. Child nodes are
					// added only when there are alternatives, and then every layer, including the
					// first, gets a child.
					item.Tag = func_ref;
					foundOne = true;

					// Add CL menu definition to the second layer of the channel node
					// Check the alternatives
					if (cls.Count > 1)
					{
						foreach (ControlLayer cl in cls)
						{
							this.AddFunctionItem(item, new FunctionGUIReference(cl, _activeData.Project, channel));
						}
					}
				}
				// Without a control layer, the channel falls back to its menu functions. With none
				// of those either, the node is removed, the problem is collected in errMsg, and an
				// emptied category group is dropped as well.
				if (!foundOne)
				{
					// Check out functions used in the menu
					var funcs = channel.GetFunctionsUsedInMenu();
					if (funcs.Count() == 0)
					{
						errMsg += System.Environment.NewLine + String.Format(Properties.Resources.Error_Channel_NoFunction, channel.DisplayName);
						catItem.Items.Remove(item);
						if (catItem.Items.Count == 0)
						{
							this.FunctionsTree.Items.Remove(catItem);
							groups.Remove(cat);
						}
					}
					else
					{
						AddFunctionItems(item, funcs, channel);
					}
				}
			}
			// All channels without functions are reported in one message rather than one per
			// channel.
			if ("" != errMsg)
			{
				MessageBox.Show(errMsg, Properties.Resources.Layers_Tree_Functions, MessageBoxButton.OK, MessageBoxImage.Hand);
			}

			// Add functions not link to any scene or channel if any.
			TreeViewItem gItem = null;
			var funcList = _activeData.Library.GetFunctionsUsedInMenu();
			// The "others" group is created for any non-null list, even an empty one.
			if (null != funcList)
			{
				gItem = new TreeViewItem();
				gItem.Header = Properties.Resources.ResourceManager.GetString("Layers_Tree_Others", Properties.Resources.Culture);
				this.FunctionsTree.Items.Add(gItem);
				this.AddFunctionItems(gItem, funcList, null);
			}

			// Add Menu layer functions without context.
			var cls_for_menu = _activeData.Library.GetControlLayersForMenus();
			if (null != cls_for_menu && cls_for_menu.Count > 0)
			{
				// Reuses the "others" group from above if it exists, so menu layers and general
				// functions share one node.
				if (gItem == null)
				{
					gItem = new TreeViewItem();
					gItem.Header = Properties.Resources.ResourceManager.GetString("Layers_Tree_Others", Properties.Resources.Culture);
					this.FunctionsTree.Items.Add(gItem);
				}

				// Add the menu layers.
				foreach (ControlLayer cl in cls_for_menu)
				{
					// Global layer is indirectly placed in the proper cl.
					if (cl.Key == "Global") continue;

					// Filter the unused feature
					if (!_activeData.Library.IsFeatureActive("ControlLayer", cl.Key)) continue;

					this.AddFunctionItem(gItem, new FunctionGUIReference(cl, _activeData.Project));
				}
			}

			// Add scenes
			if (_ActiveProject.Scenes.Count > 0)
			{
				TreeViewItem folder = null;
				foreach (Scene scene in _ActiveProject.Scenes)
				{
					// Only include scenes that had a valid control parameter
					if (!scene.IsConsistent())
						continue;

					// Add the layer item
					if (null == folder)
					{
						folder = new TreeViewItem();
						folder.Header = Properties.Resources.ResourceManager.GetString("Layers_Tree_Scenes", Properties.Resources.Culture);
						this.FunctionsTree.Items.Add(folder);
					}

					TreeViewItem scene_item = new TreeViewItem();
					scene_item.Tag = scene;
					scene_item.Header = scene.Name;
					folder.Items.Add(scene_item);
					AddFunctionItems(scene_item, scene.Functions, scene);
				}
			}

			if (null != AddFunctionRefFinished)
				AddFunctionRefFinished();
		}

		/// <summary>Add function items in the list to the tree node.</summary>
		/// <param name="parent">Parent tree node.</param>
		/// <param name="funcList">List of functions.</param>
		/// <param name="reference">Reference of the list with a Channel or Scene.</param>
		private void AddFunctionItems(TreeViewItem parent, IEnumerable<Function> funcList, Object reference)
		{
			if (null == parent || null == funcList) return;
			// With a Channel or Scene context and exactly one function, the parent node itself
			// carries the function instead of getting a single child. A null reference (the
			// general group) always gets child nodes.
			bool define_only = null != reference && funcList.Count() == 1;

			foreach (var func in funcList)
			{
				FunctionGUIReference func_ref = new FunctionGUIReference(func, _activeData.Project, reference);
				Layers.AddFunctionGUIReference(func_ref);

				if (define_only)
				{
					// Only one menu might access the same layer, so instead of adding
					// an extra node, we directly replace the tag of the previous node.
					parent.Tag = func_ref;
				}
				else
				{
					this.AddFunctionItem(parent, func_ref);
				}
			}
		}

		/// <summary>Add an item to the function tree.</summary>
		/// <param name="parent">TreeNode To add the item to.</param>
		/// <param name="funcRef">Function to add to the tree.</param>
		private void AddFunctionItem(TreeViewItem parent, FunctionGUIReference funcRef)
		{
			if (null == parent || null == funcRef) return;

			TreeViewItem item = new TreeViewItem();
			item.Header = funcRef.NameDisplay;
			item.Tag = funcRef;

			parent.Items.Add(item);
		}

		/// <summary>begin Drag</summary>
		/// <param name="source"></param>
		/// <param name="rawData"></param>
		private void DragStarted(DependencyObject source, Object rawData)
		{
			_isDragging = true;
			var data = new DataObject(rawData);
			// DoDragDrop blocks until the drop completes or is cancelled, so the reset below runs
			// only after the drag ends.
			DragDrop.DoDragDrop(source, data, DragDropEffects.Copy);
			// Always called with false, whether the drop happened or not; it releases capture and
			// clears both flags so the next press can start a new drag.
			DragFinished(false);
		}

		/// <summary>finish Drag</summary>
		/// <param name="cancelled"></param>
		private void DragFinished(bool cancelled)
		{
			Mouse.Capture(null);
			_isDragging = false;
			_isDown = false;
		}

		/// <summary>Tree Item Left Down.</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FunctionsTree_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			_isDown = true;
		}

		/// <summary>Tree Item Left Up.</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FunctionsTree_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (_isDown)
			{
				DragFinished(false);
			}
		}

		/// <summary>Mouse Down Move.</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FunctionsTree_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			// Any button press followed by movement starts a drag of the currently selected node;
			// _isDragging keeps a second drag from starting while one is running.
			if (_isDown && !_isDragging
				&& FunctionsTree.SelectedItem is TreeViewItem
				)
				DragStarted(FunctionsTree, FunctionsTree.SelectedItem);
		}
		#endregion

		#region UserControl Events
		// Initialize controll after loading
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (UiUtils.IsInDesignMode()) return;

			_activeData = DataContext as DataCollection;

			// Ignore first Load event.
			if (_IgnoreLoaded)
			{
				// The first Loaded event only captures the DataContext; the tree is built from the
				// second Loaded onwards.
				_IgnoreLoaded = false;
				return;
			}

			// Don't reload causing duplicates on tabbing between projects.
			if (_IsLoadedFlag) return;
			_IsLoadedFlag = true;

			_ActiveProject = _activeData.Project;
			PopulateTree();
			ProjectLoad.ProjectLoaded += new ProjectEventHandler(ProjectLoad_ProjectLoaded);
			_activeData.WorkspaceOptions.PropertyChanged += Instance_PropertyChanged;
		}

		private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Language":
					foreach (TreeViewItem node in this.FunctionsTree.Items)
					{
						this.RefreshNamesOnTree(node);
					}
					break;
			}
		}

		// Reinitialize control value flag
		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			if (UiUtils.IsInDesignMode()) return;

			// Cleared so the next Loaded rebuilds the tree and re-subscribes, pairing with the
			// unsubscriptions below.
			_IsLoadedFlag = false;
			// A new delegate over the same target and method compares equal, so this removes the
			// handler added in UserControl_Loaded.
			ProjectLoad.ProjectLoaded -= new ProjectEventHandler(ProjectLoad_ProjectLoaded);
			_activeData.WorkspaceOptions.PropertyChanged -= Instance_PropertyChanged;
		}
		#endregion

		/// <summary>
		/// Logger
		/// </summary>
		private static Log.Logger _log = new Log.Logger("FunctionsView");
	}
}
