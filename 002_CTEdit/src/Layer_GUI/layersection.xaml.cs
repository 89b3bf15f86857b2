/*
 * Shows the project layers whose Type matches this section's Type, kept in order in mUsedLayers
 * and bound to layerTree. Lets the user add, delete, reorder, rename and drag layers into sections
 * of another type. Sections coordinate through two static events. ActiveLayerChanged leaves an
 * active layer only in the sending section and clears it in the others. LayerMoved makes other
 * sections drop a layer that a drop retyped. The list is rebuilt on project load, on every Loaded
 * after the first, and, for hidden-layer sections, whenever the project's layer collection
 * changes; edits to the list renumber LayerGuiPosition and, for top layers, ask the project to
 * reassign target layers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CTEdit.Core;
using CTEdit.Persistence;
using CTEdit.Properties;

// ReSharper disable once CheckNamespace
namespace CTEdit.Layer_GUI
{
    public partial class LayerSection
    {

        /// <summary>
        /// Backs Title so the heading can be set or bound from XAML.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(LayerSection));
        /// <summary>
        /// Starts true so the first Loaded event only captures the DataContext and returns; the
        /// tree is built by ProjectLoaded or a later Loaded.
        /// </summary>
        private bool _IgnoreLoaded = true;
        /// <summary>
        /// DataContext captured on Loaded; supplies the project for deletion, drag checks and
        /// target reassignment.
        /// </summary>
        private DataCollection _activeData;
        /// <summary>
        /// Layer this section treats as selected, or null; it decides which of the delete and move
        /// buttons are enabled.
        /// </summary>
        private Layer _ActiveLayer;
        /// <summary>
        /// Project whose Layers this section reads; hidden-layer sections also listen to its layer
        /// collection, switched over in InitActiveProjectEvents.
        /// </summary>
        private Project _ActiveProject;

        /// <summary>
        /// Replaced by a new collection on every LoadLayerTree, so a reference held to an earlier
        /// instance no longer reflects the tree.
        /// </summary>
        private ObservableCollection<Layer> mUsedLayers;

        /// <summary>
        /// Set by a preview mouse down and cleared by DragFinished; together with _isDragging it
        /// starts at most one drag per press.
        /// </summary>
        private bool _isDown;

        private bool _isDragging;

        /// <summary>
        /// Tracks whether the static and ProjectLoad handlers are attached, so Loaded after
        /// Unloaded attaches them once rather than twice.
        /// </summary>
        private bool _AreHandlersAdded;


        #region Constructors

        /// <summary>
        /// Handlers are attached here and removed on Unloaded; Loaded attaches them again only
        /// while _AreHandlersAdded is false.
        /// </summary>
        public LayerSection()
        {
            InitializeComponent();
            ProjectLoad.ProjectLoaded += ProjectLoad_ProjectLoaded;
            ActiveLayerChanged += Layer_ActiveLayerChanged;
            LayerMoved += LayerSection_LayerMoved;

            _AreHandlersAdded = true;
        }
        #endregion

        #region Properties

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Handles the ActiveLayerChanged event of the tpTopLayers control.
        /// Needed for initial layer selection
        /// </summary>
        private void Layer_ActiveLayerChanged(object sender, LayerEventArgs e)
        {
            if (e.Layer != null)
            {
                // A non-null layer from another section deactivates this one, so at most one
                // section keeps an active layer after each broadcast.
                if ((LayerSection)sender == this)
                {
                    ActivateLayer(e.Layer);
                }
                else
                {
                    ActivateLayer(null);
                }
            }
            else
            {
                // A null broadcast clears this section only when it has no layers; a section that
                // still has layers keeps its active one.
                if (mUsedLayers == null || mUsedLayers.Count == 0)
                {
                    ActivateLayer(null);
                }
            }
        }
        #endregion


        /// <summary>
        /// Handles the LayerMoved event of the tpTopLayers control.
        /// Needed for removal of layer when some part was moved
        /// </summary>
        private void LayerSection_LayerMoved(object sender, LayerEventArgs e)
        {
            // The drop target has already given the layer its own Type, so every section of a
            // different type removes it; Remove on a layer not in the list does nothing.
            if (e.Layer.Type != Type)
            {
                mUsedLayers.Remove(e.Layer);
            }
        }

        /// <summary>
        /// Updates Layer section when project layers changed
        /// </summary>
        private void Layers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only hidden-layer sections subscribe, and they rebuild the whole list rather than
            // applying the single change.
            if (Type.Equals(LayerType.HiddenLayer))
            {
                LoadLayerTree();
            }
        }

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode()) return;
            _activeData = DataContext as DataCollection;
            if (!_AreHandlersAdded)
            {
                ProjectLoad.ProjectLoaded += ProjectLoad_ProjectLoaded;
                ActiveLayerChanged += Layer_ActiveLayerChanged;
                LayerMoved += LayerSection_LayerMoved;
                _AreHandlersAdded = true;
            }
            // The first Loaded stops here after the handlers and data context are in place.
            if (_IgnoreLoaded)
            {
                _IgnoreLoaded = false;
                return;
            }
            if (Type == LayerType.HiddenLayer)
            {
                toolBarSection.Visibility = Visibility.Collapsed;
            }
            // Rebinding project events before loading makes the rebuilt tree read the current
            // project.
            InitActiveProjectEvents(_activeData.Project);
            LoadLayerTree();

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode()) return;
            // The events are static and would keep calling this instance after it leaves the tree,
            // so they are detached here.
            ProjectLoad.ProjectLoaded -= ProjectLoad_ProjectLoaded;
            ActiveLayerChanged -= Layer_ActiveLayerChanged;
            LayerMoved -= LayerSection_LayerMoved;
            _AreHandlersAdded = false;
        }

        private void InitActiveProjectEvents(Project newProject)
        {
            // Unsubscribing from the previous project first stops its layer changes from
            // rebuilding this tree after a switch.
            if (Type == LayerType.HiddenLayer && _ActiveProject != null)
            {
                _ActiveProject.Layers.CollectionChanged -= Layers_CollectionChanged;
            }
            _ActiveProject = newProject;
            if (Type == LayerType.HiddenLayer && _ActiveProject != null)
            {
                _ActiveProject.Layers.CollectionChanged += Layers_CollectionChanged;
            }
        }

        /// <summary>
        /// Handles the ProjectLoaded event of the ProjectLoad control.
        /// </summary>
        private void ProjectLoad_ProjectLoaded(object sender, ProjectEventArgs e)
        {
            InitActiveProjectEvents(e.Project);
            LoadLayerTree();
            // Only the top-layer section selects a layer after load, the first in display order,
            // and only when it has one.
            if (Type == LayerType.TopLayer)
            {
                if (mUsedLayers.Count > 0)
                {
                    ActivateLayer(mUsedLayers[0]);
                    SetSelectedItem(ref layerTree, mUsedLayers[0], true);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnAdd control.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The limit counts top and other layers across the whole project, not just this
            // section, and is checked before the dialog opens.
            int topLayerCount = _ActiveProject.Layers.Count(l => l.Type == LayerType.TopLayer || l.Type == LayerType.OtherLayer);
            if (topLayerCount >= 40)
            {
                MessageBox.Show(
                    string.Format(Properties.Resources.max_layers_reached_text, 40),
                    Properties.Resources.max_layers_reached_title);
                return;
            }
            var dlg = new LayerSelectionWindow(_activeData);

            bool? result = dlg.ShowDialog();
            // ShowDialog returns a nullable result; only an explicit true adds a layer.
            if (result.HasValue && result.Value)
            {
                using (new SingleCallContext())
                {
                    // The layer chosen in the dialog serves as a template that is cloned under the
                    // typed name.
                    Layer newLayer = AddLayer((Layer)dlg.cboLayers.SelectedItem, dlg.txtLayer.Text);
                    ActivateLayer(newLayer);
                    SetSelectedItem(ref layerTree, newLayer, true);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnDel control.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (_ActiveLayer == null)
            {
                MessageBox.Show(
                    Properties.Resources.ResourceManager.GetString("NoLayerSelected", Properties.Resources.Culture),
                    Properties.Resources.ResourceManager.GetString("InvalidOperation", Properties.Resources.Culture),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            Layer oldLayer = _ActiveLayer;
            // Removing from mUsedLayers first fires the Remove handler, which renumbers and
            // reassigns targets while the layer is still in the project; its child items are
            // cleared before the project drops it.
            mUsedLayers.Remove(oldLayer);
            CleanupControlLayers(oldLayer);

            _activeData.Project.Layers.Remove(oldLayer);
            // The first remaining layer becomes active, or none. The broadcast then refreshes the
            // buttons here through Layer_ActiveLayerChanged; with null it clears only sections
            // that have no layers.
            if (mUsedLayers.Count > 0)
            {
                _ActiveLayer = mUsedLayers[0];
            }
            else
            {
                _ActiveLayer = null;
            }
            SetSelectedItem(ref layerTree, _ActiveLayer, true);
            OnActiveLayerChanged(this, _ActiveLayer);
        }

        private void CleanupControlLayers(Layer layer)
        {
            if (_ActiveProject != null && layer != null && layer.Childs != null)
            {
                foreach (LayerItem item in layer.Childs)
                {
                    // Each child item of the deleted layer has its control layer cleared before
                    // the layer leaves the project.
                    item.ClearControlLayer(false);
                }
            }
        }

        private void layerTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            using (new SingleCallContext())
            {
                Cursor = Cursors.Wait;
                Layer selectedLayer = layerTree.SelectedItem as Layer;
                if (selectedLayer != null)
                {
                    // ContainerFromItem returns null when no row container exists for the layer,
                    // such as when it is virtualized; then the list does not scroll.
                    ListViewItem propertyControl = layerTree.ItemContainerGenerator.ContainerFromItem(selectedLayer) as ListViewItem;
                    if (propertyControl != null)
                    {
                        propertyControl.BringIntoView();
                    }
                    // Broadcasting with this section as sender makes it active and clears the
                    // active layer in every other section.
                    OnActiveLayerChanged(this, selectedLayer);
                }
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnMoveUp control.
        /// </summary>
        private void btnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            if (_ActiveLayer == null)
            {
                MessageBox.Show(
                    Properties.Resources.ResourceManager.GetString("NoLayerSelected", Properties.Resources.Culture),
                    Properties.Resources.ResourceManager.GetString("InvalidOperation", Properties.Resources.Culture),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }
            // Get the current index
            int currentIndex = mUsedLayers.IndexOf(_ActiveLayer);

            // Determine the new index
            if (currentIndex > 0)
            {
                mUsedLayers.Move(currentIndex, mUsedLayers.IndexOf(_ActiveLayer) - 1);
            }

            // Re-activating recomputes the button states for the new index; for top layers Move up
            // is disabled at index 1, so the button never moves a layer into index 0.
            ActivateLayer(_ActiveLayer);

            if (Type == LayerType.TopLayer)
            {
                OnActiveLayerChanged(this, _ActiveLayer);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnMoveDown control.
        /// </summary>
        private void btnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (_ActiveLayer == null)
            {
                MessageBox.Show(
                    Properties.Resources.ResourceManager.GetString("NoLayerSelected", Properties.Resources.Culture),
                    Properties.Resources.ResourceManager.GetString("InvalidOperation", Properties.Resources.Culture),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }
            // Get the current index
            int currentIndex = mUsedLayers.IndexOf(_ActiveLayer);

            // Determine the new index
            if (currentIndex < mUsedLayers.Count - 1)
            {
                mUsedLayers.Move(currentIndex, mUsedLayers.IndexOf(_ActiveLayer) + 1);
            }

            ActivateLayer(_ActiveLayer);

            if (Type == LayerType.TopLayer)
            {
                OnActiveLayerChanged(this, _ActiveLayer);
            }
        }

        private void mnuRenameLayer_Click(object sender, RoutedEventArgs e)
        {
            if (layerTree.SelectedItem != null)
            {
                // A selected item that is not a Layer is ignored; otherwise only IsInEditMode is
                // set on the layer.
                Layer layer = layerTree.SelectedItem as Layer;
                if (layer != null)
                    {
                        layer.IsInEditMode = true;
                    }
            }
        }

        private void ListViewItem_PreviewMouseButtonDown(object sender, MouseEventArgs e)
        {
            ListViewItem listViewItem = sender as ListViewItem;
            if (listViewItem != null)
            {
                // Hidden-layer rows never get a context menu. Other rows get renameContext only
                // when the element under the mouse has a Layer as its data context. Focusing and
                // selecting the row makes any mouse button select it.
                if (Type == LayerType.HiddenLayer)
                {
                    listViewItem.ContextMenu = null;
                }
                else
                {
                    var x = GetItemAtLocation(e.GetPosition(layerTree));
                    if (!(x is Layer))
                    {
                        listViewItem.ContextMenu = null;
                    }
                    else
                    {
                        listViewItem.ContextMenu = layerTree.Resources["renameContext"] as ContextMenu;
                    }
                }
                listViewItem.Focus();
                listViewItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event of the mUsedLayers control.
        /// </summary>
        private void mUsedLayers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Move:
                    // Every layer between the old and new index takes its new index as position.
                    for (int i = Math.Min(e.OldStartingIndex, e.NewStartingIndex); i <= Math.Max(e.OldStartingIndex, e.NewStartingIndex); i++)
                    {
                        mUsedLayers[i].LayerGuiPosition = i;
                    }
                    ReassignTargetLayer();
                    break;

                // This class only appends layers, so no existing item shifts and renumbering the
                // new items is enough.
                case NotifyCollectionChangedAction.Add:


                    // Sets/Updates layers position to its GUI position
                    foreach (Layer l in e.NewItems)
                    {
                        // For Add, only the items in NewItems get their position set to
                        // their current index. Items shifted by the change are not renumbered
                        // here.
                        int pos = mUsedLayers.IndexOf(l);
                        l.LayerGuiPosition = pos;
                    }

                    ReassignTargetLayer();

                    break;

                case NotifyCollectionChangedAction.Remove:

                    // Example: removing the layer at position 2 of five gives the layer that slid
                    // into index 2 the position 2. Later layers keep their stored positions, which
                    // still sort in the same order. The Count check covers removing the last
                    // layer.
                    foreach (Layer l in e.OldItems)
                    {
                        int pos = l.LayerGuiPosition;
                        if (pos < mUsedLayers.Count) mUsedLayers[pos].LayerGuiPosition = pos;
                    }
                    ReassignTargetLayer();
                    break;
            }
        }

        #region Layer Drag & Drop

        private void layerTree_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside layerTree arms a drag; PreviewMouseMove starts it when a Layer
            // is selected and no drag is running.
            _isDown = true;
        }

        private void layerTree_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_isDown && !_isDragging && layerTree.SelectedItem != null && layerTree.SelectedItem is Layer)
            {
                // DoDragDrop inside DragStarted blocks until the drop ends, so _isDragging keeps
                // further mouse moves from starting a second drag meanwhile.
                DragStarted(layerTree, layerTree.SelectedItem as Layer);
            }
        }

        private void layerTree_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDown)
            {
                DragFinished(false);
            }
        }

        private void layerTree_DragOver(object sender, DragEventArgs e)
        {
            // Copy is shown only when this section is not hidden and the dragged layer is neither
            // the home layer nor hidden and differs in type. Example: a top layer dragged over its
            // own section gets None, and over an other-layer section gets Copy.
            if (e.Data.GetDataPresent(typeof(Layer)) && Type != LayerType.HiddenLayer)
            {

                Layer tempLayer = (Layer)e.Data.GetData(typeof(Layer));
                if (tempLayer == _activeData.Project.GetHomeLayer())
                {
                    e.Effects = DragDropEffects.None;
                    return;
                }
                if (tempLayer.Type == LayerType.HiddenLayer)
                {
                    e.Effects = DragDropEffects.None;
                    return;
                }
                if (tempLayer.Type != Type)
                {
                    e.Effects = DragDropEffects.Copy;
                    return;
                }
            }
            e.Effects = DragDropEffects.None;
        }

        private void layerTree_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Layer)) && Type != LayerType.HiddenLayer)
            {
                Layer tempLayer = (Layer)e.Data.GetData(typeof(Layer));
                if (tempLayer != _activeData.Project.GetHomeLayer() && tempLayer.Type != Type)
                {
                    var sourceListView = (ListView)e.Source;
                    // The layer leaves the collection bound to the ListView given as the event
                    // source, takes this section's Type, and is appended here. The append
                    // renumbers it and reassigns targets. LayerMoved then makes sections of other
                    // types drop it.
                    var moveLayerList = (ObservableCollection<Layer>)sourceListView.ItemsSource;
                    moveLayerList.Remove(tempLayer);
                    tempLayer.Type = Type;
                    mUsedLayers.Add(tempLayer);
                    OnLayerMoved(this, tempLayer);
                    ActivateLayer(tempLayer);
                }
            }
            // The drop is marked handled even when it is rejected.
            e.Handled = true;
        }

        #endregion
        #region Layer Helpers



        /// <summary>
        /// Loads the layer tree.
        /// </summary>
        private void LoadLayerTree()
        {
            // Filtering by Type and ordering by LayerGuiPosition restores the saved order; the
            // list is filled before the change handler is attached, so loading renumbers nothing.
            mUsedLayers = new ObservableCollection<Layer>();

            // Load all layers for the first time
            if (_ActiveProject != null)
            {
                // sort by laye position
                IOrderedEnumerable<Layer> sourceLayers = _ActiveProject.Layers.Where(layer => layer.Type == Type).OrderBy(layer => layer.LayerGuiPosition);
                for (int j = 0; j < sourceLayers.Count(); j++)
                {
                    mUsedLayers.Add(sourceLayers.ElementAt(j));
                }
            }
            layerTree.ItemsSource = mUsedLayers;
            // Watch changes - if e.g. layers are removed or added
            mUsedLayers.CollectionChanged -= mUsedLayers_CollectionChanged;
            mUsedLayers.CollectionChanged += mUsedLayers_CollectionChanged;
        }

        private void ReassignTargetLayer()
        {
            // Only a top-layer section with at least one layer hands its current order to the
            // project for target reassignment.
            if (!LayerType.TopLayer.Equals(Type)) return; // only topLayers need to be reassigned

            // its also possible to remove items from HighLayers, and then Packets get no more valid layer assigned :
            if (mUsedLayers.Count == 0) return;
            // remove Layer from Packet and exchange it with another one:
            _activeData.Project.ReassignTargetLayer(mUsedLayers);
        }

        /// <summary>
        /// Activates the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public void ActivateLayer(Layer layer)
        {
            _ActiveLayer = layer;
            if (layer == null)
            {
                btnDel.IsEnabled = false;
                btnMoveDown.IsEnabled = false;
                btnMoveUp.IsEnabled = false;
                SetSelectedItem(ref layerTree, layerTree.SelectedItem, false);
            }
            else
            {
                bool isHomeLayer = _ActiveLayer.IsHomeLayer();
                // The home layer can be neither deleted nor moved.
                if (isHomeLayer)
                {
                    btnDel.IsEnabled = false;
                    btnMoveDown.IsEnabled = false;
                    btnMoveUp.IsEnabled = false;
                }
                else
                {
                    btnDel.IsEnabled = true;
                    int layerIndex = mUsedLayers.IndexOf(_ActiveLayer);
                    // Top sections enable Move up only from index 2, so index 0 keeps its place;
                    // Move down is enabled unless the layer is last. Example: three top layers
                    // with index 1 active gives up disabled and down enabled.
                    btnMoveUp.IsEnabled = Type == LayerType.TopLayer ? layerIndex > 1 : layerIndex > 0;
                    btnMoveDown.IsEnabled = layerIndex < mUsedLayers.Count - 1;
                }
                SetSelectedItem(ref layerTree, layer, true);
            }
        }

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="name">The name.</param>
        /// <returns>Layer.</returns>
        private Layer AddLayer(Layer template, string name)
        {
            // Duplicate layer
            var newLayer = (Layer)template.Clone();
            // A fresh Guid key keeps the clone distinct from its template.
            newLayer.Key = Guid.NewGuid().ToString();
            newLayer.Name = name;
            newLayer.Type = Type;
            newLayer.SyncText();

            // Add new layer to all layers
            _ActiveProject.Layers.Add(newLayer);

            // Add new layer to selected item
            mUsedLayers.Add(newLayer);
            return newLayer;
        }

        /// <summary>
        /// Sets the selected item.
        /// </summary>
        /// <param name="control">The ItemsControl.</param>
        /// <param name="item">The item (key property as string).</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        private void SetSelectedItem(ref ListView control, object item, bool isSelected)
        {
            // With a row container the item's IsSelected is set directly. Without one, the item
            // becomes SelectedItem only when the list contains it, whatever isSelected says.
            DependencyObject dependencyObject = control.ItemContainerGenerator.ContainerFromItem(item);
            ListViewItem listItem = dependencyObject as ListViewItem;
            if (listItem == null)
            {
                if (control.Items.Contains(item))
                {
                    control.SelectedItem = item;
                }
            }
            else
            {
                listItem.IsSelected = isSelected;
            }
        }

        #endregion

        #region Drag helpers

        /// <summary>
        /// Drags the started.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="rawData">The raw data.</param>
        private void DragStarted(DependencyObject source, object rawData)
        {
            _isDragging = true;

            // Drag Format
            var data = new DataObject(rawData);

            DragDrop.DoDragDrop(source, data, DragDropEffects.Copy);
            DragFinished(false);
        }

        /// <summary>
        /// Drags the finished.
        /// </summary>
        /// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
        private void DragFinished(bool cancelled)
        {
            // Releasing capture and clearing both flags lets the next mouse press arm a new drag.
            Mouse.Capture(null);
            _isDragging = false;
            _isDown = false;
        }

        /// <summary>
        /// Gets the item at location.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns></returns>
        private object GetItemAtLocation(Point location)
        {
            object tempobject = null;
            // The hit test returns the deepest visual under the point, whose inherited DataContext
            // is the row's Layer when it lies inside a row; it returns null when nothing is hit or
            // the visual is not a FrameworkElement.
            HitTestResult hitTest = VisualTreeHelper.HitTest(layerTree, location);
            if (hitTest != null)
            {
                if (hitTest.VisualHit is FrameworkElement)
                {
                    object dc = (hitTest.VisualHit as FrameworkElement).DataContext;
                    tempobject = dc;
                }
            }
            return tempobject;
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the active layer has changed.
        /// </summary>
        public static event LayerEventHandler ActiveLayerChanged;

        /// <summary>
        /// Raises the <see cref="ActiveLayerChanged"/> event.
        /// </summary>
        public static void OnActiveLayerChanged(object sender, Layer layer)
        {
            if (ActiveLayerChanged != null)
            {
                // Handlers run synchronously, so every section has updated its selection before
                // this call returns.
                ActiveLayerChanged(sender, new LayerEventArgs(layer));
            }
        }

        /// <summary>
        /// Occurs when a layer item was moved.
        /// </summary>
        public static event LayerEventHandler LayerMoved;

        /// <summary>
        /// Raises the <see cref="LayerMoved"/> event.
        /// </summary>
        public static void OnLayerMoved(object sender, Layer layer)
        {
            if (LayerMoved != null)
            {
                LayerMoved(sender, new LayerEventArgs(layer));
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the type of the layers displayed in the section.
        /// </summary>
        public LayerType Type { get; set; }
        #endregion
    }
}
