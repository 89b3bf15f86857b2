/*
 * Provides the layer editor: an editing canvas that lays out each item of the active layer as a
 * stack of controls, and a preview canvas that shows pictures generated for that layer.
 * ShowActiveLayer clears the editing canvas, groups the items into rows by Y and columns by X,
 * calls DrawOneButton for each item, and ends with ShowPreview. ShowPreview runs a BinaryGenerator
 * in preview mode and places one picture per item. ActiveLayer and ActiveItem are shared state:
 * item PropertyChanged events, drag-and-drop, focus and mouse handlers change them and trigger
 * redraws. A static cache maps function keys to FunctionGUIReference objects for display names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace CTEdit.Layer_GUI;

public partial class Layers : UserControl
{
    /// <summary>
    /// Vertical pitch of one row on the editing canvas. Each row stacks controls at offsets 0
    /// (symbol, 37 high), 37 (goto, 25), 62 (text, 20), 82 (function, 20) and 102 (admin, 18),
    /// ending at 120, so 122 leaves a 2-unit gap before the next row.
    /// </summary>
    private const int EditableButtonHeight = 122;
    /// <summary>
    /// Height of the background frame rectangle of one item. At 97 it ends inside the function box,
    /// which starts at offset 82, so the admin row lies outside the frame's drag target.
    /// </summary>
    private const int DeviceButtonHeight = 97;

    /// <summary>
    /// Static, so it is shared by every Layers instance. It is keyed by Function.Key, and the first
    /// reference stored for a key is kept because AddFunctionGUIReference ignores duplicates.
    /// </summary>
    private static Dictionary<string, CTEdit.Core.FunctionGUIReference> _FunctionGUIReferences = new Dictionary<string, CTEdit.Core.FunctionGUIReference>();

    private CTEdit.Core.DataCollection _activeData;
    /// <summary>
    /// Set by drawingCanvas_PreviewGotKeyboardFocus when Tab moves focus into the canvas onto a
    /// control that is not an editor of the active item. t_GotKeyboardFocus and c2_GotKeyboardFocus
    /// read it, clear it, and send focus back to the active item's controls instead of changing
    /// ActiveItem.
    /// </summary>
    private bool _IgnoreActivate;
    private CTEdit.Core.Layer _ActiveLayer;
    private CTEdit.Core.LayerItem _ActiveItem;
    private CTEdit.Core.BinaryGenerator mBinaryGenerator;
    private CTEdit.Core.SingleCallContext.CallOnceHandle m_callOnceShowPreview;
    /// <summary>
    /// Starts true, so the first Loaded event only captures the DataContext. Subscriptions, layer
    /// selection and drawing happen on later Loaded events.
    /// </summary>
    private bool _IgnoreLoaded = true;
    /// <summary>
    /// Counts, per item, how often a preview picture was requested since the last ShowPreview. The
    /// count is the picture index passed to BinaryGenerator.GetPictureFileName: the first request
    /// gives 0, and each click on that item in the preview gives 1, 2, and so on.
    /// </summary>
    private Dictionary<CTEdit.Core.LayerItem, int> mPreviewItemStatus = new Dictionary<CTEdit.Core.LayerItem, int>();

    public Layers() {
        // The handle wraps ShowPreviewContext, and ShowPreview passes it to
        // SingleCallContext.Continue, so it must exist before any handler can reach ShowPreview.
        m_callOnceShowPreview = new CTEdit.Core.SingleCallContext.CallOnceHandle(new CTEdit.Core.SingleCallContext.CallOnce(ShowPreviewContext));
        InitializeComponent();
        // A finished function assignment in the functions view redraws the whole active layer.
        functionsView.AddFunctionRefFinished += ShowActiveLayer;
        drawingCanvas.PreviewMouseDown += drawingCanvas_MouseClick;
        previewCanvas.PreviewMouseLeftButtonDown += previewCanvas_MouseClick;
        drawingCanvas.PreviewGotKeyboardFocus += drawingCanvas_PreviewGotKeyboardFocus;
        // LayerSection.ActiveLayerChanged is static, so this subscription lasts beyond Unloaded
        // and is removed only in CleanupAfterClosing.
        LayerSection.ActiveLayerChanged += Layer_ActiveLayerChanged;
    }

    public bool ShowWarnings { get; set; }

    /// <summary>
    /// The setter moves the LayerItem_PropertyChanged subscriptions from the old layer's items to
    /// the new one's. Assigning the same layer returns early, so items are never subscribed twice
    /// through this path.
    /// </summary>
    private CTEdit.Core.Layer ActiveLayer {
        get {
            return _ActiveLayer;
        }
        set {
            if (_ActiveLayer == value) {
                return;
            }
            RemoveLayerItemChangedEvents();
            _ActiveLayer = value;
            AddLayerItemChangedEvents();
        }
    }

    /// <summary>
    /// Assigning null clears the language editor. Any non-null assignment, even of the current
    /// item, reloads its Texts into the language editor and enables the editor only when the item
    /// needs text. Those two assignments are bracketed by SaveState and ResetToSavedState on the
    /// project's Modifiers, the same pairing UserControl_Loaded uses.
    /// </summary>
    public CTEdit.Core.LayerItem ActiveItem {
        get {
            return _ActiveItem;
        }
        set {
            if (value != _ActiveItem) {
                _ActiveItem = value;
                if (_ActiveItem == null) {
                    langEditor.Names = null;
                }
            }
            if (_ActiveItem != null) {
                _activeData.Project.Modifiers.SaveState();
                langEditor.Names = _ActiveItem.Texts;
                langEditor.IsEnabled = _ActiveItem.IsTextRequired;
                _activeData.Project.Modifiers.ResetToSavedState();
            }
        }
    }

    public void LayoutSettingsAfterLoad() {
        // Minimum height, in device-independent units, of the pane that holds the preview.
        previewSplitPane.MinHeight = 265d;
    }

    /// <summary>
    /// Runs only when focus arrives while Tab is held. If the active item has no text box, check
    /// box or combo, nothing is redirected. Otherwise the flag is set only when focus is landing
    /// outside all three, so the next editor that gets focus sends it back to the active item.
    /// </summary>
    private void drawingCanvas_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
        if (Keyboard.IsKeyDown(Key.Tab)) {
            TextBox textBox = FindTextBox(ActiveItem);
            CheckBox checkBox = FindCheckbox(ActiveItem);
            ComboBox comboBox = FindCombo(ActiveItem);
            if (textBox == null && checkBox == null && comboBox == null) {
                _IgnoreActivate = false;
                return;
            }
            bool textBoxFocused = textBox != null && textBox.IsKeyboardFocused;
            bool checkBoxFocused = checkBox != null && checkBox.IsKeyboardFocused;
            bool comboBoxFocused = comboBox != null && comboBox.IsKeyboardFocused;
            _IgnoreActivate = !textBoxFocused && !checkBoxFocused && !comboBoxFocused;
        }
    }

    /// <summary>
    /// Clearing ActiveItem before the redraw empties the language editor, so it never shows texts
    /// of an item from the previous layer.
    /// </summary>
    private void Layer_ActiveLayerChanged(object sender, CTEdit.Core.LayerEventArgs e) {
        ActiveLayer = e.Layer;
        ActiveItem = null;
        ShowActiveLayer();
    }

    /// <summary>
    /// Runs inside a SingleCallContext. Row tops depend only on row order, not on the items' Y
    /// values. For example, items with Y of 0, 50 and 200 are drawn at canvas tops 0, 122 and 244.
    /// Within a row, each item keeps its own X.
    /// </summary>
    private void ShowActiveLayer() {
        using (new CTEdit.Core.SingleCallContext()) {
            drawingCanvas.Children.Clear();
            // With no active layer, the preview is emptied and the first layer in the layer tree
            // is activated, if the tree has one.
            if (ActiveLayer == null) {
                CleanupPreview();
                if (layerStructure.sectionTop.layerTree.Items.Count > 0) {
                    layerStructure.sectionTop.ActivateLayer(layerStructure.sectionTop.layerTree.Items[0] as CTEdit.Core.Layer);
                }
                return;
            }
            SortedDictionary<int, SortedDictionary<int, CTEdit.Core.LayerItem>> rows = GetLayerItemsByRows();
            int rowY = 0;
            foreach (KeyValuePair<int, SortedDictionary<int, CTEdit.Core.LayerItem>> row in rows) {
                foreach (KeyValuePair<int, CTEdit.Core.LayerItem> column in row.Value) {
                    DrawOneButton(column.Value, rowY);
                }
                // Advances even when every item in the row was skipped as Ignore, so an empty row
                // still takes 122 units.
                rowY += EditableButtonHeight;
            }
            ShowPreview();
        }
    }

    /// <summary>
    /// Adds up to eight elements per item, all tied to the item through DataContext or Tag: frame,
    /// symbol image, optional goto label or combo, text box, function box, admin label, admin check
    /// box and state control. The Find* helpers and GetEditedText locate them later by that link.
    /// </summary>
    private void DrawOneButton(CTEdit.Core.LayerItem li, int startLayerY) {
        if (li.Ignore || _activeData == null) {
            return;
        }

        Rectangle frame = new Rectangle();
        frame.DragOver += r_DragOver;
        frame.Drop += r_Drop;
        frame.Tag = li;
        frame.DataContext = li;
        frame.Width = li.Width;
        frame.Height = DeviceButtonHeight;
        Canvas.SetLeft(frame, li.X);
        Canvas.SetTop(frame, startLayerY);
        System.Drawing.Color areaColor = _activeData.Project.ActiveSkin.WorkingAreaBackground;
        frame.Fill = new SolidColorBrush(Color.FromArgb(areaColor.A, areaColor.R, areaColor.G, areaColor.B));
        // Customer-editable items get a dark blue outline and others a red one, matching
        // r_DragOver, which accepts drops only on customer-editable items.
        if (li.EditByCustomer) {
            frame.Stroke = Brushes.DarkBlue;
        } else {
            frame.Stroke = Brushes.Red;
        }
        // Read-only items get no context menu. The symbol image below reuses this menu, so it is
        // null for read-only items too.
        if (!IsLayerItemReadOnly(li)) {
            frame.ContextMenu = new ContextMenu();
            MenuItem deleteItem = new MenuItem();
            deleteItem.Click += LayerItemDel_Click;
            deleteItem.Header = CTEdit.Properties.Resources.ResourceManager.GetString("btnDel", CTEdit.Properties.Resources.Culture);
            deleteItem.Tag = li;
            frame.ContextMenu.Items.Add(deleteItem);
        }
        drawingCanvas.Children.Add(frame);

        Image symbolImage = new Image();
        symbolImage.ContextMenu = frame.ContextMenu;
        if (li.Symbol != null) {
            symbolImage.Source = li.Symbol.Picture;
        } else {
            symbolImage.Source = null;
        }
        symbolImage.DragOver += r_DragOver;
        symbolImage.Drop += r_Drop;
        // The image carries the frame as its Tag, so the drag handlers can reach the item through
        // the frame whether the drop lands on the image or on the rectangle.
        symbolImage.Tag = frame;
        symbolImage.DataContext = li;
        symbolImage.Width = li.Width;
        symbolImage.Height = 37d;
        Canvas.SetLeft(symbolImage, li.X);
        Canvas.SetTop(symbolImage, startLayerY);
        drawingCanvas.Children.Add(symbolImage);

        Binding binding;
        // An item with a ControlLayerKey gets a fixed label naming its target layer, and the label
        // is empty when TargetLayer is null. An item whose function is SwitchLayer instead gets a
        // combo for choosing the target. Any other item gets neither, and its offset 37 to 62 band
        // stays empty.
        if (!string.IsNullOrEmpty(li.ControlLayerKey)) {
            Label gotoLabel = new Label();
            gotoLabel.Content = li.TargetLayer == null ? "" : CTEdit.Properties.Resources.LayerGotoLabel + li.TargetLayer.Name;
            gotoLabel.Foreground = new SolidColorBrush(Colors.Yellow);
            gotoLabel.FontSize = 10d;
            gotoLabel.Width = li.Width;
            gotoLabel.Height = 25d;
            Canvas.SetLeft(gotoLabel, li.X);
            Canvas.SetTop(gotoLabel, startLayerY + 37);
            drawingCanvas.Children.Add(gotoLabel);
        } else if (li.Function != null && li.Function.FunctionType.ID == IconConverter.FunctionIDs.SwitchLayer) {
            ComboBox gotoCombo = new ComboBox();
            gotoCombo.FontSize = 10d;
            gotoCombo.Width = li.Width;
            gotoCombo.Height = 25d;
            Canvas.SetLeft(gotoCombo, li.X);
            Canvas.SetTop(gotoCombo, startLayerY + 37);
            drawingCanvas.Children.Add(gotoCombo);

            binding = new Binding();
            // On a hidden layer the combo lists every project layer, and elsewhere only the
            // visible layers. Names come from each layer's Name through DisplayMemberPath.
            if (_ActiveLayer.Type == CTEdit.Core.LayerType.HiddenLayer) {
                binding.Source = _activeData.Project.Layers;
            } else {
                binding.Source = _activeData.Project.GetVisibleLayers();
            }
            binding.Mode = BindingMode.OneWay;
            gotoCombo.SetBinding(ItemsControl.ItemsSourceProperty, binding);
            gotoCombo.DisplayMemberPath = "Name";

            // TwoWay on TargetLayer writes the chosen layer straight into the item.
            // LayerItemGoto_SelectionChanged then refreshes only the status marker.
            binding = new Binding();
            binding.Source = li;
            binding.Path = new PropertyPath("TargetLayer");
            binding.Mode = BindingMode.TwoWay;
            gotoCombo.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, binding);
            gotoCombo.Tag = li;
            gotoCombo.SelectionChanged += LayerItemGoto_SelectionChanged;
            gotoCombo.GotKeyboardFocus += cb_GotKeyboardFocus;
            if (IsLayerItemReadOnly(li)) {
                gotoCombo.IsEnabled = false;
            }
        }

        // This editable text box is added before the function box for the same item. Lookups that
        // take the first TextBox whose DataContext is the item, such as FindTextBox, GetEditedText
        // and langEditor_ItemUpdated, therefore find this one.
        TextBox textBox = new TextBox();
        textBox.Text = li.Text;
        textBox.TextAlignment = TextAlignment.Center;
        textBox.FontFamily = new FontFamily("Arial");
        textBox.FontSize = 10d;
        textBox.Width = li.Width;
        textBox.Height = 20d;
        Canvas.SetLeft(textBox, li.X);
        Canvas.SetTop(textBox, startLayerY + 62);
        drawingCanvas.Children.Add(textBox);
        textBox.DataContext = li;
        binding = new Binding();
        binding.Path = new PropertyPath("Text");
        binding.Mode = BindingMode.TwoWay;
        // PropertyChanged pushes every keystroke into li.Text immediately, not only when focus
        // leaves.
        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
        textBox.SetBinding(TextBox.TextProperty, binding);
        textBox.PreviewMouseDown += t_PreviewMouseDown;
        textBox.GotKeyboardFocus += t_GotKeyboardFocus;
        textBox.KeyDown += t_KeyDown;
        // Disabled when the item needs no text or is read-only. Either condition alone is enough.
        if (!li.IsTextRequired) {
            textBox.IsEnabled = false;
        }
        if (IsLayerItemReadOnly(li)) {
            textBox.IsEnabled = false;
        }

        TextBox functionBox = new TextBox();
        functionBox.IsEnabled = false;
        // Shows the control layer key when one is set. Otherwise it shows the function's display
        // name from the cached GUI reference, which is created and cached on first use.
        if (!string.IsNullOrEmpty(li.ControlLayerKey)) {
            functionBox.Text = li.ControlLayerKey;
        } else if (li.Function != null) {
            CTEdit.Core.FunctionGUIReference reference = GetFunctionGUIReference(li.Function, _activeData.Project);
            if (reference != null) {
                functionBox.Text = reference.NameDisplay;
            } else {
                functionBox.Text = li.Function.Header;
            }
        }
        functionBox.TextAlignment = TextAlignment.Center;
        functionBox.FontFamily = new FontFamily("Arial");
        functionBox.FontSize = 10d;
        functionBox.Width = li.Width;
        functionBox.Height = 20d;
        functionBox.AllowDrop = false;
        Canvas.SetLeft(functionBox, li.X);
        Canvas.SetTop(functionBox, startLayerY + 82);
        drawingCanvas.Children.Add(functionBox);
        functionBox.DataContext = li;

        TextBox adminBox = new TextBox();
        adminBox.IsEnabled = false;
        adminBox.Text = CTEdit.Properties.Resources.AdminMode;
        // textPane's DataContext is reassigned for every drawn item, so after a redraw it refers
        // to the last item drawn.
        textPane.DataContext = li;
        adminBox.TextAlignment = TextAlignment.Center;
        adminBox.FontFamily = new FontFamily("Arial");
        adminBox.FontSize = 10d;
        adminBox.Width = li.Width;
        adminBox.Height = 18d;
        adminBox.AllowDrop = false;
        Canvas.SetLeft(adminBox, li.X);
        Canvas.SetTop(adminBox, startLayerY + 102);
        drawingCanvas.Children.Add(adminBox);

        CheckBox adminCheck = new CheckBox();
        adminCheck.AllowDrop = false;
        // Checking or unchecking admin mode rebuilds the preview, where AdminOnly items are hidden
        // unless the preview-mode box is checked.
        adminCheck.Checked += LayerItemAdminMode_Changed;
        adminCheck.Unchecked += LayerItemAdminMode_Changed;
        adminCheck.GotKeyboardFocus += c2_GotKeyboardFocus;
        adminCheck.KeyDown += c2_KeyDown;
        Canvas.SetLeft(adminCheck, li.X + 3);
        Canvas.SetTop(adminCheck, startLayerY + 104);
        drawingCanvas.Children.Add(adminCheck);
        adminCheck.DataContext = li;
        binding = new Binding();
        binding.Path = new PropertyPath("AdminOnly");
        binding.Mode = BindingMode.TwoWay;
        adminCheck.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, binding);

        CTEdit.Controls.StateItemControl stateControl = new CTEdit.Controls.StateItemControl();
        stateControl.Tag = li;
        stateControl.DataContext = li;
        // Right-aligns the marker inside the item's column. For example, with X 100, Width 120 and
        // a marker 20 wide, its left edge is 200.
        Canvas.SetLeft(stateControl, li.X + li.Width - stateControl.Width);
        Canvas.SetTop(stateControl, startLayerY);
        SetStatusControl(li, stateControl);
        drawingCanvas.Children.Add(stateControl);
    }

    /// <summary>
    /// Only Shift+Tab is handled here. Focus moves backward from the canvas, and the key is
    /// consumed so default tab handling does not move it again.
    /// </summary>
    private void c2_KeyDown(object sender, KeyEventArgs e) {
        if (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.Shift) {
            drawingCanvas.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            e.Handled = true;
        }
    }

    /// <summary>
    /// Enter pushes the text to the item explicitly and moves focus downward. Tab without Shift
    /// moves focus forward from the canvas and is consumed.
    /// </summary>
    private void t_KeyDown(object sender, KeyEventArgs e) {
        if (e.Key == Key.Return) {
            BindingExpression expression = BindingOperations.GetBindingExpression((TextBox)sender, TextBox.TextProperty);
            expression.UpdateSource();
            ((TextBox)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
        }
        if (e.Key == Key.Tab && Keyboard.Modifiers != ModifierKeys.Shift) {
            drawingCanvas.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            e.Handled = true;
        }
    }

    /// <summary>
    /// Normally focusing a text box makes its item active. When the redirect flag is set, the flag
    /// is cleared first, so the focus events raised by the next two calls are handled normally.
    /// Focus then goes to the active item's text box and on to the next control.
    /// </summary>
    private void t_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
        if (!_IgnoreActivate) {
            ActiveItem = (CTEdit.Core.LayerItem)((TextBox)sender).DataContext;
            return;
        }
        TextBox textBox = FindTextBox(ActiveItem);
        if (textBox != null) {
            _IgnoreActivate = false;
            Keyboard.Focus(textBox);
            textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }

    /// <summary>
    /// Same redirect as t_GotKeyboardFocus, but focus steps back to the control before the active
    /// item's check box.
    /// </summary>
    private void c2_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
        if (!_IgnoreActivate) {
            ActiveItem = (CTEdit.Core.LayerItem)((CheckBox)sender).DataContext;
            return;
        }
        CheckBox checkBox = FindCheckbox(ActiveItem);
        if (checkBox != null) {
            _IgnoreActivate = false;
            Keyboard.Focus(checkBox);
            checkBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
        }
    }

    private void cb_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
        ActiveItem = (CTEdit.Core.LayerItem)((ComboBox)sender).Tag;
    }

    private void t_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
        ActiveItem = (CTEdit.Core.LayerItem)((TextBox)sender).DataContext;
    }

    /// <summary>
    /// Returns the live content of the item's editable text box, or an empty string when the item
    /// has no text box on the canvas.
    /// </summary>
    private string GetEditedText(CTEdit.Core.LayerItem li) {
        foreach (UIElement child in drawingCanvas.Children) {
            TextBox textBox = child as TextBox;
            if (textBox != null && (object)li == textBox.DataContext) {
                return textBox.Text;
            }
        }
        return "";
    }

    /// <summary>
    /// For a Channel reference with a function, the result is the channel name, a space, and the
    /// function's SubFunction. Otherwise it is the function header, or empty when there is no
    /// function.
    /// </summary>
    private string GetFunctionNiceName(CTEdit.Core.Function f, object reference) {
        if (reference != null) {
            CTEdit.Core.Channel channel = reference as CTEdit.Core.Channel;
            if (channel != null) {
                string name = channel.Name;
                if (f != null) {
                    return name + " " + f.SubFunction;
                }
            }
        }
        if (f != null) {
            return f.Header;
        }
        return "";
    }

    /// <summary>
    /// Selects the item behind the clicked element through its DataContext. Clicks on elements
    /// whose DataContext is not a LayerItem leave ActiveItem unchanged.
    /// </summary>
    private void drawingCanvas_MouseClick(object sender, MouseButtonEventArgs e) {
        object found = GetItemAtLocation(e.GetPosition(drawingCanvas), drawingCanvas);
        CTEdit.Core.LayerItem item = found as CTEdit.Core.LayerItem;
        if (item != null) {
            ActiveItem = item;
        }
    }

    /// <summary>
    /// Replaces the clicked item's picture with a fresh one. Because PreviewOneButton raises the
    /// item's picture index each time, repeated clicks step through picture indices 1, 2, 3, and so
    /// on, until the next ShowPreview resets them.
    /// </summary>
    private void previewCanvas_MouseClick(object sender, MouseButtonEventArgs e) {
        Canvas canvas = sender as Canvas;
        object found = GetItemAtLocation(e.GetPosition(canvas), canvas);
        CTEdit.Core.LayerItem item = found as CTEdit.Core.LayerItem;
        if (item == null) {
            return;
        }
        foreach (UIElement child in previewCanvas.Children) {
            Image image = child as Image;
            if (image != null && image.Tag as CTEdit.Core.LayerItem == item) {
                image.Source = null;
                previewCanvas.Children.Remove(child);
                break;
            }
        }
        PreviewOneButton(item);
    }

    /// <summary>
    /// Outer keys are Y values and inner keys are X values, both kept in ascending order by
    /// SortedDictionary. Two items with the same X and Y make SortedDictionary.Add throw
    /// ArgumentException.
    /// </summary>
    private SortedDictionary<int, SortedDictionary<int, CTEdit.Core.LayerItem>> GetLayerItemsByRows() {
        SortedDictionary<int, SortedDictionary<int, CTEdit.Core.LayerItem>> rows = new SortedDictionary<int, SortedDictionary<int, CTEdit.Core.LayerItem>>();
        foreach (CTEdit.Core.LayerItem item in ActiveLayer.Childs) {
            SortedDictionary<int, CTEdit.Core.LayerItem> row;
            if (!rows.TryGetValue(item.Y, out row)) {
                row = new SortedDictionary<int, CTEdit.Core.LayerItem>();
                row.Add(item.X, item);
                rows.Add(item.Y, row);
            } else {
                row.Add(item.X, item);
            }
        }
        return rows;
    }

    private void LayerItemAdminMode_Changed(object sender, RoutedEventArgs e) {
        ShowPreview();
    }

    private void LayerItemGoto_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        CTEdit.Core.LayerItem item = (CTEdit.Core.LayerItem)((ComboBox)sender).Tag;
        SetStatusControl(item, null);
    }

    /// <summary>
    /// After clearing the item and redrawing, the item is reassigned as active so the language
    /// editor shows its now-cleared texts.
    /// </summary>
    private void LayerItemDel_Click(object sender, RoutedEventArgs e) {
        MenuItem menuItem = sender as MenuItem;
        if (menuItem != null) {
            CTEdit.Core.LayerItem item = menuItem.Tag as CTEdit.Core.LayerItem;
            if (item != null) {
                item.Clear();
                ShowActiveLayer();
                ActiveItem = item;
            }
        }
    }

    /// <summary>
    /// Any property change on a subscribed item refreshes its status marker and rebuilds the whole
    /// preview.
    /// </summary>
    private void LayerItem_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        CTEdit.Core.LayerItem item = sender as CTEdit.Core.LayerItem;
        if (item != null) {
            SetStatusControl(item, null);
            ShowPreview();
        }
    }

    /// <summary>
    /// Tree nodes whose Tag is neither a Function nor a FunctionGUIReference are refused at once.
    /// Otherwise the target item is resolved through the frame, and the drop is refused for footer
    /// items whose function or control is not usable in footers, for read-only items, and for
    /// symbols on controls that need none. The remaining cases allow Copy only on customer-editable
    /// items; every other path ends with None.
    /// </summary>
    private void r_DragOver(object sender, DragEventArgs e) {
        if (e.Data.GetDataPresent(typeof(TreeViewItem))) {
            TreeViewItem draggedNode = (TreeViewItem)e.Data.GetData(typeof(TreeViewItem));
            CTEdit.Core.Function draggedFunction = draggedNode.Tag as CTEdit.Core.Function;
            CTEdit.Core.FunctionGUIReference draggedReference = draggedNode.Tag as CTEdit.Core.FunctionGUIReference;
            if (draggedFunction == null && draggedReference == null) {
                e.Effects = DragDropEffects.None;
                return;
            }
        }

        Rectangle frame;
        Image image = sender as Image;
        if (image != null) {
            frame = image.Tag as Rectangle;
        } else {
            frame = sender as Rectangle;
        }
        if (frame != null) {
            CTEdit.Core.LayerItem item = frame.Tag as CTEdit.Core.LayerItem;
            if (item != null) {
                if (item.Type == CTEdit.Core.ItemType.Footer) {
                    // On a footer, a drag without a tree node yields a null node here and skips
                    // the footer checks.
                    TreeViewItem node = (TreeViewItem)e.Data.GetData(typeof(TreeViewItem));
                    if (node != null) {
                        CTEdit.Core.Function function = node.Tag as CTEdit.Core.Function;
                        CTEdit.Core.FunctionGUIReference reference = node.Tag as CTEdit.Core.FunctionGUIReference;
                        if (function != null && !function.UsedInFooter) {
                            e.Effects = DragDropEffects.None;
                            return;
                        }
                        if (reference != null) {
                            if (reference.Function != null && !reference.Function.UsedInFooter) {
                                e.Effects = DragDropEffects.None;
                                return;
                            }
                            if (reference.Control != null && !reference.Control.UsedInFooter) {
                                e.Effects = DragDropEffects.None;
                                return;
                            }
                        }
                    }
                }
                if (IsLayerItemReadOnly(item)) {
                    e.Effects = DragDropEffects.None;
                    return;
                }
                if (item.ControlType != null && !item.ControlType.SymbolRequired) {
                    object symbol = e.Data.GetData(typeof(CTEdit.Core.Symbol));
                    if (symbol is CTEdit.Core.Symbol) {
                        e.Effects = DragDropEffects.None;
                        return;
                    }
                }
                if (item.EditByCustomer) {
                    e.Effects = DragDropEffects.Copy;
                    return;
                }
            }
        }
        e.Effects = DragDropEffects.None;
    }

    /// <summary>
    /// Runs in a SingleCallContext and ends with a single full redraw. That redraw is skipped when
    /// no item is found, because that return leaves before the call. Errors are shown in a message
    /// box, and the finally block restores the item's PropertyChanged subscription.
    /// </summary>
    private void r_Drop(object sender, DragEventArgs e) {
        using (new CTEdit.Core.SingleCallContext()) {
            CTEdit.Core.LayerItem item = null;
            try {
                Rectangle frame;
                Image image = sender as Image;
                if (image != null) {
                    frame = image.Tag as Rectangle;
                } else {
                    frame = sender as Rectangle;
                }
                item = frame.Tag as CTEdit.Core.LayerItem;
                if (item == null) {
                    return;
                }
                // Unsubscribed so that the property assignments below do not each run
                // LayerItem_PropertyChanged and rebuild the preview. The finally block subscribes
                // the item again.
                item.PropertyChanged -= LayerItem_PropertyChanged;

                CTEdit.Core.Symbol symbol = e.Data.GetData("CTEdit.Core.Symbol") as CTEdit.Core.Symbol;
                if (symbol != null) {
                    item.Symbol = symbol;
                }

                CTEdit.Core.FunctionGUIReference reference = null;
                TreeViewItem node = e.Data.GetData("System.Windows.Controls.TreeViewItem") as TreeViewItem;
                if (node != null) {
                    reference = node.Tag as CTEdit.Core.FunctionGUIReference;
                    // When the reference makes this a control-layer drop, the item keeps its
                    // function, and only names and the data reference are taken from the
                    // reference.
                    bool isControlLayer = CTEdit.Core.ControlLayerHandler.DropCheckControlLayer(reference, item, _ActiveLayer, true, _activeData);
                    if (reference != null) {
                        reference.SetDefaultNames(item, !isControlLayer);
                        CTEdit.Core.Function function = reference.Function;
                        if (!isControlLayer) {
                            CTEdit.Core.ControlType controlType = _activeData.Library.GetControlType(function);
                            // The existing symbol is dropped in three cases: it belongs to the old
                            // function, the new control type needs no symbol, or the new function
                            // brings its own symbol file. This is checked after a dropped symbol
                            // may have been assigned above.
                            if (item.Function != null && item.Function.SymbolFileName == item.SymbolFileName || (controlType != null && !controlType.SymbolRequired || !string.IsNullOrEmpty(function.SymbolFileName))) {
                                item.Symbol = null;
                            }
                            item.Function = function;
                        }
                        item.FunctionDataReference = reference.Reference;
                        // Default text is filled only when the item has none. Text typed into the
                        // item's box wins over the reference's display name.
                        if (function != null && string.IsNullOrEmpty(item.Text)) {
                            string editedText = GetEditedText(item);
                            if (string.IsNullOrEmpty(editedText)) {
                                item.Text = reference.NameDisplay;
                            } else {
                                item.Text = editedText;
                            }
                        }
                    }
                }

                // Fills the info text with one line each for the symbol file, the control layer
                // key, the function's display name and the control type name. Only present parts
                // get a line.
                if (item.Symbol != null) {
                    Text.Text = item.Symbol.FileName.ToString() + "\n";
                }
                if (!string.IsNullOrEmpty(item.ControlLayerKey)) {
                    Text.Text += item.ControlLayerKey + "\n";
                }
                if (item.Function != null) {
                    if (reference == null) {
                        // When no tree node supplied a reference, the display name is looked up in
                        // the static cache by FunctionKey, falling back to the function header.
                        reference = GetFunctionGUIReference(item.FunctionKey);
                    }
                    if (reference != null) {
                        Text.Text += reference.NameDisplay;
                    } else {
                        Text.Text += item.Function.Header;
                    }
                    Text.Text += "\n";
                }
                if (item.ControlType != null) {
                    Text.Text += item.ControlType.Name;
                    Text.Text += "\n";
                }
                ActiveItem = item;
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            } finally {
                if (item != null) {
                    item.PropertyChanged += LayerItem_PropertyChanged;
                }
            }
            ShowActiveLayer();
        }
    }

    /// <summary>
    /// Removes the item subscriptions and the static layer-change subscription that Unloaded leaves
    /// in place.
    /// </summary>
    internal void CleanupAfterClosing() {
        RemoveLayerItemChangedEvents();
        LayerSection.ActiveLayerChanged -= Layer_ActiveLayerChanged;
    }

    private void AddLayerItemChangedEvents() {
        if (_ActiveLayer != null) {
            foreach (CTEdit.Core.LayerItem item in _ActiveLayer.Childs) {
                item.PropertyChanged += LayerItem_PropertyChanged;
            }
        }
    }

    private void RemoveLayerItemChangedEvents() {
        if (_ActiveLayer != null) {
            foreach (CTEdit.Core.LayerItem item in _ActiveLayer.Childs) {
                item.PropertyChanged -= LayerItem_PropertyChanged;
            }
        }
    }

    /// <summary>
    /// Read-only means: the whole hidden layer, a missing item, any header, the SwitchLayer footer
    /// on the top layers after home, and the GotoNext footer on the home layer. All other items are
    /// editable.
    /// </summary>
    private bool IsLayerItemReadOnly(CTEdit.Core.LayerItem li) {
        // The hidden-layer check comes before the null check and reads _ActiveLayer, so an active
        // layer must be set before this is called.
        if (_ActiveLayer.Type == CTEdit.Core.LayerType.HiddenLayer) {
            return true;
        }
        if (li == null) {
            return true;
        }
        if (li.Type == CTEdit.Core.ItemType.Header) {
            return true;
        }
        // Only top layers have footer exceptions. Layers of any other type reach the final return
        // false for every non-header item.
        if (_ActiveLayer.Type == CTEdit.Core.LayerType.TopLayer) {
            if (_ActiveLayer != _activeData.Project.GetHomeLayer()) {
                if (li.Type != CTEdit.Core.ItemType.Footer) {
                    return false;
                }
                if (li.Function != null && !string.IsNullOrEmpty(li.Function.TypeKey) && li.Function.TypeKey.Equals("SwitchLayer")) {
                    return true;
                }
            } else if (li.Type == CTEdit.Core.ItemType.Footer && "GotoNext".Equals(li.Key)) {
                return true;
            }
        }
        return false;
    }

    private void OpenWeatherConfigDialog(object sender, RoutedEventArgs e) {
        WeatherConfigurationWindow window = new WeatherConfigurationWindow(_activeData);
        window.ShowDialog();
    }

    /// <summary>
    /// Hit-tests the given visual and returns the DataContext of the topmost FrameworkElement at
    /// that point, or null when nothing is hit.
    /// </summary>
    private object GetItemAtLocation(Point location, Visual control) {
        object item = null;
        HitTestResult result = VisualTreeHelper.HitTest(control, location);
        if (result != null) {
            FrameworkElement element = result.VisualHit as FrameworkElement;
            if (element != null) {
                item = element.DataContext;
            }
        }
        return item;
    }

    /// <summary>
    /// When no control is passed, it is looked up on the canvas, and the method does nothing if
    /// none is found. With warnings off the marker is always Ok. With warnings on, any content
    /// error for the layer's display size gives Error, warnings alone give Warning, and none gives
    /// Ok.
    /// </summary>
    private void SetStatusControl(CTEdit.Core.LayerItem item, CTEdit.Controls.StateItemControl ctrl) {
        if (item == null) {
            return;
        }
        if (ctrl == null) {
            ctrl = FindStateControl(item);
        }
        if (ctrl == null) {
            return;
        }
        if (ShowWarnings) {
            CTEdit.Core.GenerationErrorHandler errors = item.GetContentErrors(ActiveLayer.DisplaySize, ActiveLayer.Name);
            if (errors.Count > 0) {
                CTEdit.Controls.ItemStatus status = errors.IsError ? CTEdit.Controls.ItemStatus.Error : CTEdit.Controls.ItemStatus.Warning;
                ctrl.SetStatusControl(status, errors.FormatErrors(false));
                return;
            }
            ctrl.SetStatusControl(CTEdit.Controls.ItemStatus.Ok, "");
            return;
        }
        ctrl.SetStatusControl(CTEdit.Controls.ItemStatus.Ok, "");
    }

    /// <summary>
    /// Matches state controls by Tag, as DrawOneButton sets it. Returns the first match, or null
    /// when none is found.
    /// </summary>
    private CTEdit.Controls.StateItemControl FindStateControl(CTEdit.Core.LayerItem layerItem) {
        foreach (UIElement child in drawingCanvas.Children) {
            CTEdit.Controls.StateItemControl stateControl = child as CTEdit.Controls.StateItemControl;
            if (stateControl != null && (CTEdit.Core.LayerItem)stateControl.Tag == layerItem) {
                return stateControl;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by DataContext and returns the first match. For an item that is the editable text
    /// box, because the function box is added later.
    /// </summary>
    private TextBox FindTextBox(CTEdit.Core.LayerItem layerItem) {
        foreach (UIElement child in drawingCanvas.Children) {
            TextBox textBox = child as TextBox;
            if (textBox != null && (CTEdit.Core.LayerItem)textBox.DataContext == layerItem) {
                return textBox;
            }
        }
        return null;
    }

    private CheckBox FindCheckbox(CTEdit.Core.LayerItem layerItem) {
        foreach (UIElement child in drawingCanvas.Children) {
            CheckBox checkBox = child as CheckBox;
            if (checkBox != null && (CTEdit.Core.LayerItem)checkBox.DataContext == layerItem) {
                return checkBox;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches combos by Tag, since DrawOneButton sets only the Tag, not the DataContext, of the
    /// goto combo.
    /// </summary>
    private ComboBox FindCombo(CTEdit.Core.LayerItem layerItem) {
        foreach (UIElement child in drawingCanvas.Children) {
            ComboBox comboBox = child as ComboBox;
            if (comboBox != null && (CTEdit.Core.LayerItem)comboBox.Tag == layerItem) {
                return comboBox;
            }
        }
        return null;
    }

    /// <summary>
    /// Compares by reference, so an equal but different Layer object does not count as present.
    /// </summary>
    private bool IsLayerPresentInProject(CTEdit.Core.Layer layer) {
        if (_activeData.Project.Layers != null) {
            foreach (CTEdit.Core.Layer projectLayer in _activeData.Project.Layers) {
                if (layer == projectLayer) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// _activeData is refreshed on every Loaded, including the first, which then stops because of
    /// _IgnoreLoaded. Later loads subscribe the events that UserControl_Unloaded removes. If the
    /// remembered layer is gone from the project, the first project layer is taken, and its item
    /// subscriptions are added after drawing.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e) {
        if (CTEdit.Core.UiUtils.IsInDesignMode()) {
            return;
        }
        _activeData = DataContext as CTEdit.Core.DataCollection;
        if (_IgnoreLoaded) {
            _IgnoreLoaded = false;
            return;
        }
        using (new CTEdit.Core.SingleCallContext()) {
            _activeData.Project.Modifiers.SaveState();
            if (_activeData.WorkspaceOptions.DevelopmentMode) {
                textPane.Visibility = Visibility.Visible;
            } else {
                textPane.Visibility = Visibility.Collapsed;
            }
            langEditor.Languages = _activeData.Project.Languages;
            ShowWarnings = _activeData.WorkspaceOptions.ShowWarnings;
            _activeData.WorkspaceOptions.PropertyChanged += Instance_PropertyChanged;
            CTEdit.Persistence.ProjectLoad.ProjectLoaded += ProjectLoad_ProjectLoaded;
            langEditor.ItemUpdated += langEditor_ItemUpdated;
            CTEdit.Core.ControlLayerHandler.SynchronizeDynamicLayersForOutput(_activeData);
            if (_ActiveLayer == null || !IsLayerPresentInProject(_ActiveLayer)) {
                if (_activeData.Project != null && _activeData.Project.Layers != null && _activeData.Project.Layers.Count > 0) {
                    RemoveLayerItemChangedEvents();
                    // Assigned to the field, not the property. The old layer's items were
                    // unsubscribed just above, and AddLayerItemChangedEvents after ShowActiveLayer
                    // subscribes the new ones.
                    _ActiveLayer = _activeData.Project.Layers[0];
                }
            }
            ShowActiveLayer();
            AddLayerItemChangedEvents();
            _activeData.Project.Modifiers.ResetToSavedState();
        }
    }

    private void ProjectLoad_ProjectLoaded(object sender, CTEdit.Persistence.ProjectEventArgs e) {
        CTEdit.Core.ControlLayerHandler.SynchronizeDynamicLayersForOutput(_activeData);
        langEditor.Languages = _activeData.Project.Languages;
    }

    private void langEditor_ItemUpdated(object sender, CTEdit.Core.ItemUpdatedEventArgs e) {
        using (new CTEdit.Core.SingleCallContext()) {
            CTEdit.Core.LocalizedItem localizedItem = e.Item;
            // Only edits in the project's active language reach the canvas. The value is written
            // into the active item's editable text box, whose TwoWay binding carries it on to the
            // item.
            if (localizedItem != null && localizedItem.LanguageKey.Equals(_activeData.Project.ActiveLanguage)) {
                foreach (UIElement child in drawingCanvas.Children) {
                    TextBox textBox = child as TextBox;
                    if (textBox != null) {
                        CTEdit.Core.LayerItem item = textBox.DataContext as CTEdit.Core.LayerItem;
                        if (item != null && _ActiveItem == item) {
                            textBox.Text = localizedItem.Value;
                            break;
                        }
                    }
                }
            }
            SetStatusControl(_ActiveItem, null);
        }
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
        if (CTEdit.Core.UiUtils.IsInDesignMode()) {
            return;
        }
        _activeData.WorkspaceOptions.PropertyChanged -= Instance_PropertyChanged;
        CTEdit.Persistence.ProjectLoad.ProjectLoaded -= ProjectLoad_ProjectLoaded;
        langEditor.ItemUpdated -= langEditor_ItemUpdated;
        RemoveLayerItemChangedEvents();
    }

    /// <summary>
    /// Toggling warnings redraws so every status marker is recomputed. A language change first
    /// synchronizes the dynamic layers, then redraws.
    /// </summary>
    private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        switch (e.PropertyName) {
        case "ShowWarnings":
            ShowWarnings = _activeData.WorkspaceOptions.ShowWarnings;
            ShowActiveLayer();
            break;
        case "Language":
            CTEdit.Core.ControlLayerHandler.SynchronizeDynamicLayersForOutput(_activeData);
            ShowActiveLayer();
            break;
        }
    }

    /// <summary>
    /// Composes the preview into one 32-bit bitmap the size of the preview canvas and places it on
    /// the clipboard under the "Bitmap" format. Each item picture is copied row by row into a
    /// bitmap of the item's size and drawn at the item's X and Y.
    /// </summary>
    private void contextCopy_Click(object sender, RoutedEventArgs e) {
        System.Drawing.Bitmap canvasBitmap = new System.Drawing.Bitmap(Convert.ToInt32(previewCanvas.Width), Convert.ToInt32(previewCanvas.Height), System.Drawing.Imaging.PixelFormat.Format32bppRgb);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(canvasBitmap);
        foreach (UIElement child in previewCanvas.Children) {
            Image image = child as Image;
            if (image == null) {
                continue;
            }
            CTEdit.Core.LayerItem item = image.Tag as CTEdit.Core.LayerItem;
            if (item == null) {
                continue;
            }
            BitmapSource source = image.Source as BitmapSource;
            if (source == null) {
                continue;
            }
            System.Drawing.Imaging.PixelFormat pixelFormat;
            // Sources of 24 bits per pixel keep a 24-bit layout, and every other depth is treated
            // as 32-bit.
            switch (source.Format.BitsPerPixel) {
            case 24:
                pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                break;
            case 32:
                pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                break;
            default:
                pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                break;
            }
            System.Drawing.Bitmap itemBitmap = new System.Drawing.Bitmap(item.Width, item.Height, pixelFormat);
            System.Drawing.Imaging.BitmapData bitmapData = itemBitmap.LockBits(new System.Drawing.Rectangle(0, 0, itemBitmap.Width, itemBitmap.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, itemBitmap.PixelFormat);
            // The locked bitmap's stride is reused for CopyPixels so both buffers have the same
            // row layout. For example, 120 pixels at 24 bits gives 360 bytes per row, and the
            // buffer holds PixelHeight times that.
            int stride = bitmapData.Stride;
            byte[] pixels = new byte[source.PixelHeight * stride];
            source.CopyPixels(pixels, stride, 0);
            System.Runtime.InteropServices.Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
            itemBitmap.UnlockBits(bitmapData);
            graphics.DrawImage(itemBitmap, item.X, item.Y, item.Width, item.Height);
        }
        Clipboard.Clear();
        Clipboard.SetData("Bitmap", canvasBitmap);
    }

    /// <summary>
    /// Each call takes the next picture index for the item. The BMP is decoded with
    /// BitmapCacheOption.OnLoad so the pixels stay available after the stream closes. A decode
    /// failure leaves the image empty, but the item still gets its slot at its real X and Y.
    /// </summary>
    private void PreviewOneButton(CTEdit.Core.LayerItem li) {
        string imagePath = GetPreviewImagePath(li);
        Image image = new Image();
        if (!string.IsNullOrEmpty(imagePath)) {
            BitmapSource bitmap = null;
            using (System.IO.FileStream stream = new System.IO.FileStream(imagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)) {
                try {
                    BmpBitmapDecoder decoder = new BmpBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    if (decoder.Frames != null && decoder.Frames.Count > 0) {
                        bitmap = decoder.Frames[0];
                    }
                } catch (Exception) {
                }
            }
            image.Source = bitmap;
        } else {
            image.Source = null;
        }
        image.DataContext = li;
        image.Tag = li;
        image.Width = li.Width;
        image.Height = li.Height;
        Canvas.SetLeft(image, li.X);
        Canvas.SetTop(image, li.Y);
        previewCanvas.Children.Add(image);
    }

    /// <summary>
    /// Adapter that matches the CallOnce signature; the data argument is ignored.
    /// </summary>
    private void ShowPreviewContext(object data) {
        ShowPreview();
    }

    /// <summary>
    /// Returns early when SingleCallContext.Continue returns false or no data is loaded. Otherwise
    /// it sets the skin background, empties the preview and, if a layer is active, resets the
    /// picture counters before generating preview pictures. Any exception from generation is shown
    /// in previewInfo instead of propagating.
    /// </summary>
    private void ShowPreview() {
        if (!CTEdit.Core.SingleCallContext.Continue(m_callOnceShowPreview, null) || _activeData == null) {
            return;
        }
        if (_activeData.Project.ActiveSkin.HasBackgroundImage) {
            ImageBrush brush = new ImageBrush();
            brush.ImageSource = new BitmapImage(new Uri(_activeData.Project.ActiveSkin.Background));
            previewCanvas.Background = brush;
        } else {
            SetPreviewDefaultBackground();
        }
        CleanupPreview();
        if (ActiveLayer == null) {
            return;
        }
        try {
            mPreviewItemStatus.Clear();
            mBinaryGenerator = new CTEdit.Core.BinaryGenerator(_activeData);
            mBinaryGenerator.Generate(_ActiveLayer, CTEdit.Core.GenerationMode.Preview);
            previewCanvas.Children.Clear();
            foreach (CTEdit.Core.LayerItem item in _ActiveLayer.Childs) {
                // AdminOnly items appear only when the preview-mode check box is checked.
                if (item.AdminOnly && !previewMode.IsChecked.Value) {
                    continue;
                }
                PreviewOneButton(item);
            }
        } catch (Exception ex) {
            previewInfo.Text = ex.Message;
        }
    }

    private void SetPreviewDefaultBackground() {
        System.Drawing.Color backColor = _activeData.Project.ActiveSkin.BackColor;
        // Color.FromRgb makes the background opaque and ignores the skin color's alpha.
        previewCanvas.Background = new SolidColorBrush(Color.FromRgb(backColor.R, backColor.G, backColor.B));
    }

    /// <summary>
    /// Each image's Source is released before the images are removed from the canvas.
    /// </summary>
    private void CleanupPreview() {
        previewInfo.Text = "";
        foreach (UIElement child in previewCanvas.Children) {
            Image image = child as Image;
            if (image != null) {
                image.Source = null;
            }
        }
        previewCanvas.Children.Clear();
    }

    /// <summary>
    /// Returns null before the first ShowPreview has created a generator, which leaves
    /// PreviewOneButton showing an empty image.
    /// </summary>
    private string GetPreviewImagePath(CTEdit.Core.LayerItem item) {
        string path = null;
        if (mBinaryGenerator != null && mPreviewItemStatus != null) {
            int index;
            if (mPreviewItemStatus.TryGetValue(item, out index)) {
                index++;
                mPreviewItemStatus[item] = index;
            } else {
                index = 0;
                mPreviewItemStatus.Add(item, index);
            }
            path = mBinaryGenerator.GetPictureFileName(item, index);
        }
        return path;
    }

    private void previewMode_CheckedChanged(object sender, RoutedEventArgs e) {
        ShowPreview();
    }

    internal static void ClearFunctionGUIReferences() {
        _FunctionGUIReferences.Clear();
    }
    
    /// <summary>
    /// Ignored when the reference or its function is null. An existing entry for the same key is
    /// kept, not replaced.
    /// </summary>
    internal static void AddFunctionGUIReference(CTEdit.Core.FunctionGUIReference fRef) {
        if (fRef != null && fRef.Function != null) {
            CTEdit.Core.Function function = fRef.Function;
            if (!_FunctionGUIReferences.ContainsKey(function.Key)) {
                _FunctionGUIReferences.Add(function.Key, fRef);
            }
        }
    }

    internal static CTEdit.Core.FunctionGUIReference GetFunctionGUIReference(string key) {
        CTEdit.Core.FunctionGUIReference reference;
        if (_FunctionGUIReferences.TryGetValue(key, out reference)) {
            return reference;
        }
        return null;
    }

    /// <summary>
    /// For a non-null function, it returns the cached reference or creates, caches and returns a
    /// new one. It returns null only when the function is null.
    /// </summary>
    internal static CTEdit.Core.FunctionGUIReference GetFunctionGUIReference(CTEdit.Core.Function f, CTEdit.Core.Project project) {
        if (f != null) {
            CTEdit.Core.FunctionGUIReference reference = GetFunctionGUIReference(f.Key);
            if (reference != null) {
                return reference;
            }
            reference = new CTEdit.Core.FunctionGUIReference(f, project);
            AddFunctionGUIReference(reference);
            return reference;
        }
        return null;
    }
}
