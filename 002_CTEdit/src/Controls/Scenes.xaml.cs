/*
 * Shows the active project's scenes as a grid: one column per scene, one header row of scene name
 * editors, and one row for each active channel that can be used in a scene, holding a value editor
 * per scene. Each rebuild runs InitializeGrid, InitializeDataTable and LoadData in that order,
 * because the table's scene columns must exist before LoadData fills them and before the new grid
 * lays out its fields. Adding, duplicating or deleting a scene changes the project's Scenes
 * collection first and then rebuilds everything. Tab, mouse and focus handlers share the flags
 * IsClick, _FromLangEditor and _ActiveCell so that keyboard movement stays inside scene columns.
 * The language editor shows the names of the scene whose column is active.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CTEdit.Core;
using CTEdit.Persistence;
using CTEdit.SchedulerEditors;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System.Data;
using System.ComponentModel;
using CTEdit.Properties;
using System.Windows.Media;

namespace CTEdit.Controls
{
    /// <summary>
    /// Interaction logic for Scenes.xaml
    /// </summary>
    public partial class Scenes : UserControl
    {
        /// <summary>
        /// Shared by every instance; LoadData puts it inside the add-scene button of the header
        /// row.
        /// </summary>
        private static BitmapImage s_addElemIcon =
         new BitmapImage(new Uri("pack://application:,,,/CTEdit2;component/Resources/Images/AddElem.png"));

        /// <summary>
        /// Columns in order: Key, Name, ChannelType, one "Scene" + key column per scene, and
        /// AddScene last. FindStateControl and SetFocusOnLastScene depend on this order.
        /// </summary>
        private DataTable mDataTable;

        /// <summary>
        /// Replaced by a new grid on every InitializeGrid call, so handlers and field settings must
        /// be applied to each new instance.
        /// </summary>
        XamDataGrid mGrid = new XamDataGrid();
        Project _ActiveProject;
        /// <summary>
        /// Set by a mouse press on the grid and cleared on release or by the next CellActivated, so
        /// cell activation caused by a click skips the focus moves meant for the keyboard.
        /// </summary>
        bool IsClick;
        /// <summary>
        /// Cell kept by mGrid_ExecutingCommand during a Tab; mGrid_ExecutedCommand makes it active
        /// again after the grid has handled the command.
        /// </summary>
        private Cell _ActiveCell;
        /// <summary>
        /// True only while a key is held down in the language editor; it tells
        /// mGrid_GotKeyboardFocus that focus came from that editor.
        /// </summary>
        private bool _FromLangEditor;

        /// <summary>
        /// Taken from DataContext in UserControl_Loaded. It must be set before any rebuild, because
        /// new scenes and channel value lookups read its Project and Library.
        /// </summary>
        DataCollection _activeData;

        public Scenes()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Instance flag, so each Scenes control registers its class handler once, however many
        /// times the grid is rebuilt.
        /// </summary>
        bool classHandlerRegistered;

        /// <summary>
        /// When false, SetStatusControl marks every scene Ok without validating it.
        /// </summary>
        public bool ShowWarnings { get; set; }

        /// <summary>
        /// Discards the current grid and builds a new one with the same settings and handlers.
        /// Callers must follow it with InitializeDataTable and LoadData, because the new grid has
        /// no data source until LoadData sets one.
        /// </summary>
        private void InitializeGrid()
        {
            try
            {
                // On the first call the field holds a grid that was never added; the exception
                // handler covers a failing removal.
                contentGrid.Children.Remove(mGrid);
            }
            catch (Exception)
            {
            }
            mGrid = new Infragistics.Windows.DataPresenter.XamDataGrid();

            // The lambda reads the mGrid field when the menu opens, so it always tests against the
            // latest grid and not the one present at registration.
            if (!classHandlerRegistered)
            {
                // A class handler sees the labels of every grid: only this control's grid gets the scene menu.
                EventManager.RegisterClassHandler(typeof(LabelPresenter), ContextMenuOpeningEvent, new ContextMenuEventHandler((s, e) => { if (mGrid.IsAncestorOf((DependencyObject)s)) OnHeaderContextMenuOpening(s, e); }));
                classHandlerRegistered = true;
            }

            // Grouping is hidden and sorting is cancelled in mGrid_Sorting, so records keep table
            // order and the header row stays at Sorted[0].
            mGrid.GroupByAreaLocation = GroupByAreaLocation.None;
            mGrid.AutoFit = true;
            mGrid.CellContainerGenerationMode = CellContainerGenerationMode.PreLoad;

            contentGrid.Children.Add(mGrid);
            Grid.SetColumn(mGrid, 0);
            mGrid.FieldLayoutInitialized += new EventHandler<Infragistics.Windows.DataPresenter.Events.FieldLayoutInitializedEventArgs>(mGrid_FieldLayoutInitialized);

            mGrid.InitializeRecord += new EventHandler<Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs>(mGrid_InitializeRecord);
            mGrid.CellActivated += new EventHandler<CellActivatedEventArgs>(mGrid_CellActivated);
            mGrid.CellDeactivating += new EventHandler<Infragistics.Windows.DataPresenter.Events.CellDeactivatingEventArgs>(mGrid_CellDeactivating);
            mGrid.PreviewMouseDown += new MouseButtonEventHandler(mGrid_PreviewMouseDown);
            mGrid.PreviewMouseUp += new MouseButtonEventHandler(mGrid_PreviewMouseUp);
            mGrid.Sorting += new EventHandler<SortingEventArgs>(mGrid_Sorting);
            mGrid.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(mGrid_GotKeyboardFocus);
            mGrid.ExecutedCommand += new EventHandler<ExecutedCommandEventArgs>(mGrid_ExecutedCommand);
            mGrid.ExecutingCommand += new EventHandler<ExecutingCommandEventArgs>(mGrid_ExecutingCommand);

            // These language editor handlers are attached again on every call to this method.
            langEditor.KeyDown += new KeyEventHandler(langEditor_KeyDown);
            langEditor.KeyUp += new KeyEventHandler(langEditor_KeyUp);

        }

        /// <summary>
        /// Builds the table schema from the current scene list; rows are added later by LoadData.
        /// </summary>
        private void InitializeDataTable()
        {
            mDataTable = new DataTable();

            DataColumn dcCh = new DataColumn("Key", typeof(string));
            dcCh.Caption = string.Empty;
            dcCh.ReadOnly = true;
            mDataTable.Columns.Add(dcCh);

            dcCh = new DataColumn("Name", typeof(Label));
            dcCh.Caption = string.Empty;
            dcCh.ReadOnly = true;
            mDataTable.Columns.Add(dcCh);

            dcCh = new DataColumn("ChannelType", typeof(Label));
            dcCh.Caption = string.Empty;
            dcCh.ReadOnly = true;
            mDataTable.Columns.Add(dcCh);

            // At least one scene is required: an empty project gets a scene with key "0", added to
            // the project itself and not only to the grid.
            if (_ActiveProject.Scenes.Count == 0)
            {
                Scene nScene = new Scene("0", _activeData.Project,_activeData.Library);
                _ActiveProject.Scenes.Add(nScene);
            }

            foreach (Scene scene in _ActiveProject.Scenes)
            {
                // The column name comes from the scene key, so GetSceneFromField and LoadData can
                // map a column back to its scene. For key "3" the column is "Scene3".
                dcCh = new DataColumn("Scene" + scene.Key, typeof(object));
                // The caption number is the key plus one: key "0" shows the localized "Scene" text
                // followed by " 1". The key must be a number or Convert.ToInt32 throws.
                dcCh.Caption = Properties.Resources.ResourceManager.GetString("Scene", Properties.Resources.Culture) + " " + (Convert.ToInt32(scene.Key) + 1);
                mDataTable.Columns.Add(dcCh);
            }

            // This column is the last one. FindStateControl and SetFocusOnLastScene count from the
            // end on that basis.
            dcCh = new DataColumn("AddScene", typeof(Button));
            dcCh.Caption = "";
            mDataTable.Columns.Add(dcCh);

        }

        /// <summary>
        /// Fills the table, or refreshes it in place. Rows already present are found by their Key,
        /// and cell controls already present are reused, so calling it again, as the workspace
        /// option handler does, updates text, tags and status without stacking event handlers.
        /// </summary>
        private void LoadData()
        {

            langEditor.Languages = _ActiveProject.Languages;
            DataRow drCh;
            bool isUpdate = true;
            // The header row is keyed by the localized Channel text, and channel rows by a part of
            // their channel key, so the two kinds of row are told apart only by this value.
            drCh = FindDataRow(Properties.Resources.Channel);
            if (drCh == null)
            {
                isUpdate = false;
                drCh = mDataTable.NewRow();
                drCh["Key"] = Properties.Resources.Channel;
                Label lChName = new Label();
                lChName.Content = Properties.Resources.Name;
                drCh["Name"] = lChName;
                Label lChType = new Label();
                lChType.Content = Properties.Resources.ChannelType;
                drCh["ChannelType"] = lChType;
                Button btnAddScene = new Button();
                Image addScene = new Image();
                addScene.Source = s_addElemIcon;
                btnAddScene.Height = 20;
                addScene.Stretch = System.Windows.Media.Stretch.Fill;
                btnAddScene.Content = addScene;
                btnAddScene.Click += new RoutedEventHandler(btnAddScene_Click);
                drCh["AddScene"] = btnAddScene;
            }
            foreach (Scene scene in _ActiveProject.Scenes)
            {
                // When a row is reused, the scene cell keeps its control and only its text, tags
                // and status are refreshed below.
                SceneNameControl uiCtrl = (drCh["Scene" + scene.Key] as SceneNameControl);
                if (uiCtrl == null)
                {
                    uiCtrl = new SceneNameControl();
                    // Handlers are attached only when the control is created, so each scene name
                    // control gets one of each.
                    uiCtrl.sceneName.LostFocus += new RoutedEventHandler(sceneName_LostFocus);
                    uiCtrl.sceneName.KeyDown += new KeyEventHandler(sceneName_KeyDown);
                    uiCtrl.CloseSceneButton.Click += new RoutedEventHandler(CloseSceneButton_Click);
                    drCh["Scene" + scene.Key] = uiCtrl;
                }
                uiCtrl.SceneName.Text = scene.Name;
                // The scene in these Tags is read back by SceneNameRefresh, FindStateControl and
                // CloseSceneButton_Click.
                uiCtrl.sceneName.Tag = scene;
                uiCtrl.sceneStateItem.Tag = scene;
                SetStatusControl(scene,uiCtrl.sceneStateItem);
                uiCtrl.CloseSceneButton.Tag = scene;
            }

            // A new header row is added only after all of its scene cells are set.
            if (!isUpdate)
            {
                mDataTable.Rows.Add(drCh);
            }

            // Holds the last editor created or reused over all rows and scenes, so the reset below
            // applies to that one editor only.
            ChannelValuesEditor uiCntrl = null;
            foreach (Channel channel in _ActiveProject.Channels)
            {
                if (channel.IsActive.HasValue && channel.IsActive.Value && channel.CanBeUsedInScene())
                {
                    // The row key drops the first 8 characters of the channel key. Keys shorter
                    // than that throw here.
                    string key = channel.Key.Substring(8);

                    isUpdate = true;
                    drCh = FindDataRow(key);
                    if (drCh == null)
                    {
                        isUpdate = false;
                        drCh = mDataTable.NewRow();
                        drCh["Key"] = key;
                        Label lChName = new Label();
                        lChName.Content = channel.Name;
                        lChName.Tag = channel;
                        drCh["Name"] = lChName;
                        Label lChType = new Label();
                        lChType.Content = channel.ValueDisplay;
                        drCh["ChannelType"] = lChType;
                    }
                    // A cell is set to null when the scene has no value for the channel, which
                    // also clears an editor left there by an earlier load.
                    foreach (Scene scene in _ActiveProject.Scenes)
                    {
                        ChannelValue chValue = scene.GetChannelValues(this._activeData, channel.Key);
                        if (chValue == null)
                        {
                            drCh["Scene" + scene.Key] = null;
                            continue;
                        }
                        uiCntrl = drCh["Scene" + scene.Key] as ChannelValuesEditor;
                        if (uiCntrl == null)
                        {
                            uiCntrl = new ChannelValuesEditor();
                            uiCntrl.ActiveData = this._activeData;
                            // The reference names both keys, for example "channel=" + channel key
                            // + " scene=2".
                            uiCntrl.Reference = "channel="+chValue.ChannelKey+" scene="+scene.Key;
                            // Any value change revalidates every scene's status through
                            // chValCtrl_ChannelValueChanged.
                            uiCntrl.ContentValueChanged += new EventHandler(chValCtrl_ChannelValueChanged);
                            drCh["Scene" + scene.Key] = uiCntrl;
                        }
                        // Every editor loads with ResetProjectModifiersOnLoad off; only the last
                        // one is switched back on after the loop.
                        uiCntrl.ResetProjectModifiersOnLoad = false;
                        uiCntrl.Tag = channel;
                        uiCntrl.DataContext = chValue;
                        uiCntrl.IsUsageCheckVisible = true;
                    }

                    if (!isUpdate)
                    {
                        mDataTable.Rows.Add(drCh);
                    }
                }
            }

            if (uiCntrl != null)
            {
                uiCntrl.ResetProjectModifiersOnLoad = true;
            }

            // Setting the data source makes the grid raise FieldLayoutInitialized and
            // InitializeRecord for the new layout.
            mGrid.DataSource = mDataTable.DefaultView;
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);

        }

        /// <summary>
        /// Keeps Tab inside scene columns. In AddScene it wraps to the first cell; in a scene
        /// column it moves down; in the last row it returns to the header row and lets the grid
        /// move to the next column.
        /// </summary>
        void mGrid_ExecutingCommand(object sender, ExecutingCommandEventArgs e)
        {
            _ActiveCell = null;
            if (e.Command == DataPresenterCommands.CellNextByTab)
            {
                if (mGrid.ActiveCell.Field.Name.Equals("AddScene"))
                {
                    e.Handled = true;
                    SetFocusOnFirstCell();
                    _ActiveCell = mGrid.ActiveCell;
                }
                else if (mGrid.ActiveCell.Field.Name.StartsWith("Scene"))
                {
                    // CellBelow fails in the last row, so the active cell goes to the same field
                    // in the top record, and the unhandled Tab then moves right from there.
                    if (!mGrid.ExecuteCommand(DataPresenterCommands.CellBelow))
                    {
                        // Sorted[0] is the header row, which stays first because sorting is
                        // cancelled and record 0 is fixed to the top.
                        mGrid.ActiveCell = mGrid.RecordManager.Sorted[0].Cells[mGrid.ActiveCell.Field.Index];
                        _ActiveCell = null;
                    }
                    else
                    {
                        e.Handled = true;
                        _ActiveCell = mGrid.ActiveCell;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after each Tab. It restores a cell kept by mGrid_ExecutingCommand, then issues Tab
        /// again while the active field is not a scene column, so Key, Name, ChannelType and
        /// AddScene are passed over.
        /// </summary>
        void mGrid_ExecutedCommand(object sender, ExecutedCommandEventArgs e)
        {
            if (e.Command == DataPresenterCommands.CellNextByTab)
            {
                if (_ActiveCell != null)
                {
                    mGrid.ActiveCell = _ActiveCell;
                }
                if (!mGrid.ActiveCell.Field.Name.StartsWith("Scene"))
                {
                    mGrid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
                }
            }
        }

        /// <summary>
        /// Together with langEditor_KeyDown this marks the span during which a key is held down in
        /// the language editor.
        /// </summary>
        void langEditor_KeyUp(object sender, KeyEventArgs e)
        {
            _FromLangEditor = false;
        }

        void langEditor_KeyDown(object sender, KeyEventArgs e)
        {
            _FromLangEditor = true;
        }

        /// <summary>
        /// When a key in the language editor moved focus into the grid and the active cell is a
        /// scene name control, focus goes into that control's name panel rather than stopping at
        /// the cell.
        /// </summary>
        void mGrid_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (_FromLangEditor)
            {
                _FromLangEditor = false;
                if (mGrid.ActiveCell != null)
                {
                    Control ctr = mGrid.ActiveCell.ConvertedValue as Control;
                    if (ctr != null && ctr.GetType() == typeof(SceneNameControl))
                    {
                        ctr.Focus();
                        // The focus goes to Children[2], so the panel needs more than two
                        // children.
                        if (((SceneNameControl)ctr).sceneNamePannel.Children.Count > 2)
                        {
                            ((SceneNameControl)ctr).sceneNamePannel.Children[2].Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates only the Name labels of rows already in the table with each active channel's
        /// current name; rows are neither added nor removed.
        /// </summary>
        private void ReloadChannelNames()
        {
            if (mDataTable == null)
            {
                // A table built here has no rows, so the lookups below find nothing until LoadData
                // runs.
                this.InitializeDataTable();
            }
            foreach (Channel channel in this._ActiveProject.Channels)
            {
                // A channel whose IsActive is null counts as inactive, as in LoadData.
                if (channel.IsActive.HasValue && channel.IsActive.Value)
                {
                    Label chNameCtr = this.FindChannelName(channel);
                    if (chNameCtr != null)
                    {
                        chNameCtr.Content = channel.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search of the Name column for the label whose Tag is this channel. The header
        /// row's label has no Tag, so it never matches, and an unknown channel gives null.
        /// </summary>
        private Label FindChannelName(Channel channel)
        {
            foreach (DataRow dr in mDataTable.Rows)
            {
                Label chNameCtr = (Label)dr["Name"];
                if ((Channel)chNameCtr.Tag == channel)
                {
                    return chNameCtr;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search on the Key column; the first match wins and null means the row is missing.
        /// </summary>
        private DataRow FindDataRow(string key)
        {
            foreach (DataRow dr in mDataTable.Rows)
            {
                if (dr["Key"].Equals(key))
                {
                    return dr;
                }
            }
            return null;
        }

        /// <summary>
        /// A scene in use is removed only when the user confirms with OK; an unused scene is
        /// removed without asking. After removal the whole grid is rebuilt and focus goes to the
        /// first scene cell.
        /// </summary>
        private void DeleteScene(Scene sc)
        {
            if (_ActiveProject.IsSceneUsed(sc) && MessageBox.Show(string.Format(Properties.Resources.Scenes_SceneInUse, sc.Name), Properties.Resources.Scenes_SceneUsed, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
            {
                return;
            }
            _ActiveProject.Scenes.Remove(sc);
            this.InitializeGrid();
            this.InitializeDataTable();
            this.LoadData();
            SetFocusOnFirstCell();
        }

        /// <summary>
        /// Maps a field back to its scene by dropping the "Scene" prefix from the field name.
        /// "Scene12" gives key "12". Shorter names such as "Key" and "Name" give null, and so do
        /// names whose remainder matches no key, such as "AddScene", which leaves "ene".
        /// </summary>
        private Scene GetSceneFromField(int fieldIndex)
        {
            Field f = mGrid.FieldLayouts[0].Fields[fieldIndex];
            if (f.Name.Length > 5)
            {
                string key = f.Name.Substring(5);
                foreach (Scene sc in _ActiveProject.Scenes)
                {
                    if (sc.Key.Equals(key))
                    {
                        return sc;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the smallest key from 0 to 63 that no scene uses, or -1 once 64 scenes exist.
        /// With keys "0", "1" and "3" it returns 2.
        /// </summary>
        private int GetNextSceneKey()
        {
            if (_ActiveProject.Scenes.Count < 64)
            {
                for (int i = 0; i < 64; i ++)
                {
                    bool isPresent = false;
                    foreach (Scene sc in _ActiveProject.Scenes)
                    {
                        if (sc.Key.Equals(i.ToString()))
                        {
                            isPresent = true;
                            break;
                        }
                    }
                    if (!isPresent)
                    {
                        return i;
                    }
                }
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Collects problems for one scene into a newline-separated message. It returns false on
        /// any problem, and sets error only for a name that another scene also uses in the same
        /// language; missing or too long names and empty used channels count as warnings.
        /// </summary>
        private bool IsSceneNameValid(Scene scene, out bool error, out string message)
        {
            message = "";
            error = false;
            bool valid = true;
            foreach (Language lang in _ActiveProject.Languages)
            {
                if (lang.IsActive)
                {
                    // Only active languages are checked; a missing name adds one line to the
                    // message per language.
                    if (string.IsNullOrEmpty(scene.GetName(lang.Id)))
                    {
                        valid = false;
                        message += ("".Equals(message) ? "" : "\n") + String.Format(Properties.Resources.Scenes_State_NoNameCrtLanguage, lang.DisplayName);
                    }
                    else
                    {
                        string langId = lang.Id;
                        string trimmedValue = scene.GetName(langId);
                        if (!_activeData.Project.ActiveSkin.CheckTextLength(trimmedValue))
                        {
                            valid = false;
                            message += ("".Equals(message) ? "" : "\n") + String.Format(Properties.Resources.Scenes_State_SceneNameTooLong, lang.DisplayName);
                        }
                        foreach (Scene sc in _ActiveProject.Scenes)
                        {
                            // Each language reports at most one duplicate; the break stops after
                            // the first other scene with the same name.
                            if (sc != scene && trimmedValue.Equals(sc.GetName(langId)))
                            {
                                error = true;
                                valid = false;
                                message += ("".Equals(message) ? "" : "\n") + String.Format(Properties.Resources.Scenes_State_SameName, lang.DisplayName);
                                break;
                            }
                        }
                    }
                }
            }
            // A channel marked as used must have at least one function value set. A null
            // FunctionValues list counts as no value.
            foreach (ChannelValue chVal in scene.Channels)
            {
                if (chVal.IsUsed)
                {
                    bool k = false;
                    if (chVal.FunctionValues != null)
                        foreach (ChannelFunctionValue funcVal in chVal.FunctionValues)
                        {
                            if (funcVal.Val != null)
                            {
                                k = true;
                                break;
                            }
                        }
                    if (!k)
                    {
                        valid = false;
                        message += ("".Equals(message) ? "" : "\n") + Properties.Resources.Scenes_State_NoValueForSelectedChannel;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// With a null ctrl, the control is looked up by scene in the header row, and nothing
        /// happens when none is found. Errors outrank warnings, and a scene that passes validation
        /// shows Ok.
        /// </summary>
        private void SetStatusControl(Scene scene, StateItemControl ctrl)
        {
            if (scene == null)
            {
                return;
            }
            if (ctrl == null)
            {
                ctrl = FindStateControl(scene);
            }
            if (ctrl == null)
            {
                return;
            }
            if (ShowWarnings)
            {
                string message = null;
                bool isError;
                if (!IsSceneNameValid(scene, out isError,out message))
                {
                    if (isError)
                    {
                        ctrl.SetStatusControl(ItemStatus.Error, message);
                    }
                    else
                    {
                        ctrl.SetStatusControl(ItemStatus.Warning, message);
                    }
                    return;
                }
                ctrl.SetStatusControl(ItemStatus.Ok, "");
            }
            else
            {
                ctrl.SetStatusControl(ItemStatus.Ok, "");
            }
        }

        /// <summary>
        /// True when any other scene has exactly the same Name.
        /// </summary>
        private bool IsDuplicateName(Scene scene)
        {
            foreach (Scene sc in _ActiveProject.Scenes)
            {
                if (sc != scene && sc.Name.Equals(scene.Name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Columns 3 up to the one before the last are the scene columns, read from the header row
        /// at Rows[0]. This relies on the column order set in InitializeDataTable.
        /// </summary>
        private StateItemControl FindStateControl(Scene scene)
        {
            for (int i = 3; i < this.mDataTable.Columns.Count - 1; i++)
            {
                StateItemControl ctrl = ((SceneNameControl)mDataTable.Rows[0][i]).sceneStateItem;
                if ((Scene)ctrl.Tag == scene)
                {
                    return ctrl;
                }
            }
            return null;
        }

        /// <summary>
        /// The project's modifier state is saved before the language editor gets the scene's names
        /// and restored afterwards, so assigning the names leaves the modifiers as they were. A
        /// null scene clears the editor.
        /// </summary>
        private void UpdateLanguageEditor(Scene scene)
        {
            _activeData.Project.Modifiers.SaveState();
            if (scene != null)
            {
                langEditor.Names = scene.Names;
            }
            else
            {
                langEditor.Names = null;

            }
            _activeData.Project.Modifiers.ResetToSavedState();

        }

        /// <summary>
        /// Used after a scene is added or duplicated: new scenes are appended, so their column is
        /// the last before AddScene.
        /// </summary>
        private void SetFocusOnLastScene()
        {
            // Try to get focus on last Scene Name
            if (mGrid.Records.Count > 0)
            {
                DataRecord rd = mGrid.Records[0] as DataRecord;
                mGrid.ActiveRecord = rd;
                // Count - 2 skips the AddScene cell at Count - 1 and lands on the last scene
                // column of the header row.
                mGrid.ActiveCell = mGrid.RecordManager.Sorted[0].Cells[rd.Cells.Count - 2];
                Control ctr = mGrid.ActiveCell.ConvertedValue as Control;
                if (ctr.GetType() == typeof(SceneNameControl))
                {
                    if (((SceneNameControl)ctr).sceneNamePannel.Children.Count > 1)
                    {
                        ((SceneNameControl)ctr).sceneNamePannel.Children[1].Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Activates the first cell of the top record and, when that is not a scene field, issues
        /// Tab, which the command handlers carry on to the first scene column.
        /// </summary>
        private void SetFocusOnFirstCell()
        {
            mGrid.Records.RefreshSort();
            if (mGrid.RecordManager.Sorted.Count > 0)
            {
                mGrid.ActiveCell = mGrid.RecordManager.Sorted[0].Cells[0];
                mGrid.Focus();
                if (!mGrid.ActiveCell.Field.Name.StartsWith("Scene"))
                {
                    mGrid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
                }
            }
        }

        /// <summary>
        /// Copies the typed text into the scene found in the text box's Tag, then refreshes the
        /// language editor with that scene's names.
        /// </summary>
        void SceneNameRefresh(TextBox txt)
        {
            if (txt != null)
            {
                Scene scene = (Scene)txt.Tag;

                if (scene != null)
                {
                    scene.Name = txt.Text;
                    UpdateLanguageEditor(scene);
                }
            }
        }

        /// <summary>
        /// Full rebuild followed by focus on the newest scene column.
        /// </summary>
        private void ReloadGridContent()
        {
            this.InitializeGrid();
            this.InitializeDataTable();
            this.LoadData();
            SetFocusOnLastScene();
        }

        private void OnHeaderContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Only scene fields get the duplicate and delete menu. Each item's Tag
            // carries the field index, which GetSceneFromField turns back into a scene.
            if (((DataItemPresenter)((sender as LabelPresenter))).Field.Index > 1 && GetSceneFromField(((DataItemPresenter)((sender as LabelPresenter))).Field.Index) != null)
            {
                ContextMenu menu = new ContextMenu();
                MenuItem item = new MenuItem();
                item.Tag = ((DataItemPresenter)((sender as LabelPresenter))).Field.Index;
                item.Header = Properties.Resources.Scene_DuplicateScene; ;
                item.Click += new RoutedEventHandler(menuItem_Click);
                menu.Items.Add(item);
                item = new MenuItem();
                item.Tag = ((DataItemPresenter)((sender as LabelPresenter))).Field.Index;
                item.Header = Properties.Resources.Scene_DeleteScene; ;
                item.Click += new RoutedEventHandler(menuDeleteScene_Click);
                menu.Items.Add(item);
                ((sender as LabelPresenter)).ContextMenu = menu;
            }
        }

        /// <summary>
        /// Marks a click for mGrid_CellActivated and mGrid_CellDeactivating, which both read
        /// IsClick.
        /// </summary>
        void mGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsClick = true;
        }

        /// <summary>
        /// On release, focus goes to the part of a channel value editor under the pointer. Each
        /// child whose top-left corner is above and to the left of the pointer gets focus in turn,
        /// so the last such child keeps it.
        /// </summary>
        void mGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            IsClick = false;
            if(mGrid.ActiveCell == null)
            {
                return;
            }
            Control ctr = mGrid.ActiveCell.ConvertedValue as Control;
            if (ctr != null && ctr.GetType() == typeof(ChannelValuesEditor))
            {
                foreach (Control childCtr in ((ChannelValuesEditor)ctr).StackCannelVals.Children)
                {
                    if (e.GetPosition(childCtr).X > 0)
                    {
                        if (e.GetPosition(childCtr).Y > 0)
                        {
                            childCtr.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorting is always refused so the header row stays at Sorted[0], which the Tab and focus
        /// code rely on.
        /// </summary>
        void mGrid_Sorting(object sender, SortingEventArgs e)
        {
            e.Cancel = true;
        }

        #region EventHandlers

        /// <summary>
        /// Duplicates the scene of the clicked header: the clone gets the next free key and is
        /// appended, then the grid is rebuilt. With 64 scenes a message is shown and nothing
        /// changes.
        /// </summary>
        void menuItem_Click(object sender, RoutedEventArgs e)
        {
            int index = this.GetNextSceneKey();
            if (index > -1)
            {
                Scene scene = GetSceneFromField((int)((sender as MenuItem).Tag));
                Scene nScene = (Scene)scene.Clone();
                nScene.Key = index.ToString();
                _ActiveProject.Scenes.Add(nScene);
                ReloadGridContent();
            }
            else
            {
                MessageBox.Show(Properties.Resources.ResourceManager.GetString("Scenes_TooManyScenes", Properties.Resources.Culture), Properties.Resources.ResourceManager.GetString("InvalidOperation", Properties.Resources.Culture), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
        }

        /// <summary>
        /// One changed value can affect any scene's status, so every scene is revalidated.
        /// </summary>
        void chValCtrl_ChannelValueChanged(object sender, EventArgs e)
        {
            foreach (Scene sc in _ActiveProject.Scenes)
            {
                SetStatusControl(sc, null);
            }
        }

        /// <summary>
        /// Does nothing in the designer. The modifier state is saved before the first build and
        /// restored once it is done, as in UpdateLanguageEditor.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode())
            {
                return;
            }

            _activeData = this.DataContext as DataCollection;

            _activeData.Project.Modifiers.SaveState();

            // The project must be set before InitializeDataTable, which reads its scenes and may
            // add a first one.
            _ActiveProject = _activeData.Project;

            InitializeGrid();

            ProjectLoad.ProjectLoaded += new ProjectEventHandler(ProjectLoad_ProjectLoaded);
            ShowWarnings = _activeData.WorkspaceOptions.ShowWarnings;
            _activeData.WorkspaceOptions.PropertyChanged += new PropertyChangedEventHandler(Instance_PropertyChanged);
            langEditor.ItemUpdated += new EventHandler<ItemUpdatedEventArgs>(langEditor_ItemUpdated);

            this.InitializeDataTable();

            this.LoadData();

            SetFocusOnFirstCell();

            _activeData.Project.Modifiers.ResetToSavedState();

        }

        /// <summary>
        /// Mirrors a changed name from the language editor into the header cell of the active scene
        /// column, but only for the project's active language, then revalidates every scene, since
        /// names are compared across scenes.
        /// </summary>
        void langEditor_ItemUpdated(object sender, ItemUpdatedEventArgs e)
        {
            LocalizedItem item = e.Item;
            if (item != null)
            {
                Cell activeCell = mGrid.ActiveCell;
                if (activeCell != null)
                {
                    int idx = activeCell.Field.Index;

                    Scene scene = GetSceneFromField(idx);
                    if (scene != null)
                    {
                        if (item.LanguageKey.Equals(_ActiveProject.ActiveLanguage))
                        {
                            DataRecord rd = mGrid.Records[0] as DataRecord;
                            if (rd != null)
                            {
                                ((SceneNameControl)rd.Cells[idx].Value).SceneName.Text = e.Item.Value;
                            }
                        }

                        foreach (Scene sc in _ActiveProject.Scenes)
                        {
                            SetStatusControl(sc, null);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Detaches the handlers attached in UserControl_Loaded and drops the table. A later
        /// ReloadChannelNames would start again from an empty table.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode())
            {
                return;
            }

			ProjectLoad.ProjectLoaded -= new ProjectEventHandler(ProjectLoad_ProjectLoaded);
            _activeData.WorkspaceOptions.PropertyChanged -= new PropertyChangedEventHandler(Instance_PropertyChanged);
            langEditor.ItemUpdated -= new EventHandler<ItemUpdatedEventArgs>(langEditor_ItemUpdated);

            if (mDataTable != null)
            {
                mDataTable.Clear();
                mDataTable = null;
            }
        }

        /// <summary>
        /// The close button's Tag was set to its scene in LoadData.
        /// </summary>
        private void CloseSceneButton_Click(object sender, RoutedEventArgs e)
        {
            DeleteScene((Scene)((Button)sender).Tag);
        }

        private void menuDeleteScene_Click(object sender, RoutedEventArgs e)
        {
            DeleteScene(GetSceneFromField((int)((sender as MenuItem).Tag)));
        }

        private void sceneName_LostFocus(object sender, RoutedEventArgs e)
        {
            this.SceneNameRefresh(sender as TextBox);
        }

        private void sceneName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.SceneNameRefresh(sender as TextBox);
            }
        }

        /// <summary>
        /// Handles property changes of scenes added to the collection after
        /// AddChangedHandlerToActiveProject ran, and revalidates every scene.
        /// </summary>
        private void scene_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (Scene sc in _ActiveProject.Scenes)
            {
                SetStatusControl(sc, null);
            }
        }

        /// <summary>
        /// Record 0 is the header row of scene names, kept at the top while the channel rows
        /// scroll.
        /// </summary>
        private void mGrid_InitializeRecord(object sender, Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs e)
        {
            if (e.Record.Index == 0)
            {
                e.Record.FixedLocation = FixedRecordLocation.FixedToTop;
            }
        }

        /// <summary>
        /// Runs for each new grid once its data source is set. Key, Name and ChannelType get fixed
        /// widths and stay at the left edge; AddScene stays at the right edge; every scene column
        /// is 150 wide. A scene without a field here would throw, so the table must be built from
        /// the same scene list.
        /// </summary>
        private void mGrid_FieldLayoutInitialized(object sender, Infragistics.Windows.DataPresenter.Events.FieldLayoutInitializedEventArgs e)
        {
            mGrid.FieldLayoutSettings.AllowRecordFixing = AllowRecordFixing.Top;
            mGrid.FieldLayoutSettings.FixedRecordUIType = FixedRecordUIType.Button;
            this.mGrid.FieldLayouts[0].Fields["Key"].Settings.CellMaxWidth = 55;
            this.mGrid.FieldLayouts[0].Fields["Key"].Settings.CellMinWidth = 55;
            this.mGrid.FieldLayouts[0].Fields["Key"].Settings.AllowEdit = false;
            Style st = new Style(typeof(CellValuePresenter));
            st.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            this.mGrid.FieldLayouts[0].Fields["Key"].Settings.CellValuePresenterStyle = st;
            this.mGrid.FieldLayouts[0].Fields["ChannelType"].Settings.CellMaxWidth = 100;
            this.mGrid.FieldLayouts[0].Fields["ChannelType"].Settings.CellMinWidth = 100;
            this.mGrid.FieldLayouts[0].Fields["ChannelType"].Settings.AllowEdit = false;
            this.mGrid.FieldLayouts[0].Fields["Name"].Settings.CellMaxWidth = 150;
            this.mGrid.FieldLayouts[0].Fields["Name"].Settings.CellMinWidth = 150;
            this.mGrid.FieldLayouts[0].Fields["Name"].Settings.AllowEdit = false;
            this.mGrid.FieldLayouts[0].Fields["AddScene"].Settings.CellMaxWidth = 20;
            this.mGrid.FieldLayouts[0].Fields["AddScene"].Settings.CellMinWidth = 20;

            this.mGrid.FieldLayouts[0].Fields["Name"].FixedLocation = FixedFieldLocation.FixedToNearEdge;
            this.mGrid.FieldLayouts[0].Fields["ChannelType"].FixedLocation = FixedFieldLocation.FixedToNearEdge;
            this.mGrid.FieldLayouts[0].Fields["Key"].FixedLocation = FixedFieldLocation.FixedToNearEdge;

            this.mGrid.FieldLayouts[0].Fields["AddScene"].FixedLocation = FixedFieldLocation.FixedToFarEdge;

            foreach(Scene sc in _ActiveProject.Scenes)
            {
                this.mGrid.FieldLayouts[0].Fields["Scene" + sc.Key].Settings.CellMinWidth = 150;
                this.mGrid.FieldLayouts[0].Fields["Scene" + sc.Key].Settings.CellMaxWidth = 150;
            }
        }

        /// <summary>
        /// When another project is loaded, the scenes collection handler moves from the old project
        /// to the new one; in every case the grid is rebuilt from _ActiveProject.
        /// </summary>
        private void ProjectLoad_ProjectLoaded(object sender, ProjectEventArgs e)
        {
            if (_ActiveProject != e.Project)
            {
                if (_ActiveProject != null)
                {
                    this.RemoveChangedHandlerFromActiveProject();
                }
                this._ActiveProject = e.Project;
                if (_ActiveProject != null)
                {
                    this.AddChangedHandlerToActiveProject();
                }
            }
            InitializeGrid();
            this.InitializeDataTable();
            this.LoadData();
        }

        private void AddChangedHandlerToActiveProject()
        {
            _ActiveProject.Scenes.CollectionChanged += new NotifyCollectionChangedEventHandler(Scenes_CollectionChanged);
        }

        private void RemoveChangedHandlerFromActiveProject()
        {
            _ActiveProject.Scenes.CollectionChanged -= new NotifyCollectionChangedEventHandler(Scenes_CollectionChanged);
        }

        /// <summary>
        /// Keeps scene_PropertyChanged attached to exactly the scenes in the collection for add,
        /// remove and replace changes; other actions are ignored.
        /// </summary>
        void Scenes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (Scene sc in e.NewItems)
                    {
                        sc.PropertyChanged += new PropertyChangedEventHandler(scene_PropertyChanged);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (Scene sc in e.OldItems)
                    {
                        sc.PropertyChanged -= new PropertyChangedEventHandler(scene_PropertyChanged);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (Scene sc in e.OldItems)
                    {
                        sc.PropertyChanged -= new PropertyChangedEventHandler(scene_PropertyChanged);
                    }
                    foreach (Scene sc in e.NewItems)
                    {
                        sc.PropertyChanged += new PropertyChangedEventHandler(scene_PropertyChanged);
                    }
                    break;
            }
        }
        /// <summary>
        /// Appends a new scene with the smallest free key and rebuilds the grid. With 64 scenes a
        /// message is shown instead.
        /// </summary>
        private void btnAddScene_Click(object sender, RoutedEventArgs e)
        {
            Scene scene = null;
            int index = this.GetNextSceneKey();
            if (index > -1)
            {
                scene = new Scene(index.ToString(), this._activeData.Project, this._activeData.Library);
                _ActiveProject.Scenes.Add(scene);
                this.ReloadGridContent();
            }
            else if (index == -1)
            {
                MessageBox.Show(Properties.Resources.ResourceManager.GetString("Scenes_TooManyScenes", Properties.Resources.Culture), Properties.Resources.ResourceManager.GetString("InvalidOperation", Properties.Resources.Culture), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
        }

        /// <summary>
        /// A change of ShowWarnings reloads the data so every scene status is set again; a change
        /// of language refreshes channel names before the reload.
        /// </summary>
        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ShowWarnings":
                    ShowWarnings = _activeData.WorkspaceOptions.ShowWarnings;
                    LoadData();
                    break;
                case "Language":
                    ReloadChannelNames();
                    LoadData();
                    break;
            }
        }

        /// <summary>
        /// The language editor follows the active column: a scene column shows that scene's names
        /// and any other column clears it. For keyboard activation, focus then goes into the first
        /// channel value, or into the scene name panel's second child.
        /// </summary>
        void mGrid_CellActivated(object sender, CellActivatedEventArgs e)
        {
            if (e.Cell.Field.Name.StartsWith("Scene"))
            {
                UpdateLanguageEditor(GetSceneFromField(e.Cell.Field.Index));
            }
            else
            {
                UpdateLanguageEditor(null);
            }

            // Shouldn't try to give the focus to the cell if IsClick is true
            // case it will already be activated
            if (IsClick)
            {
                IsClick = false;
                return;
            }
            Control ctr = e.Cell.ConvertedValue as Control;
            if (ctr != null)
            {
                ctr.Focus();
                if (ctr.GetType() == typeof(ChannelValuesEditor))
                {
                    if (((ChannelValuesEditor)ctr).StackCannelVals.Children.Count > 0)
                    {
                        ((ChannelValuesEditor)ctr).StackCannelVals.Children[0].Focus();
                    }
                }
                if (ctr.GetType() == typeof(SceneNameControl))
                {
                    if (((SceneNameControl)ctr).sceneNamePannel.Children.Count > 1)
                    {
                        ((SceneNameControl)ctr).sceneNamePannel.Children[1].Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Keyboard moves out of a cell are cancelled while its editor asks to keep focus. A scene
        /// name control also passes focus on to the next element, so the editing moves inside the
        /// cell.
        /// </summary>
        void mGrid_CellDeactivating(object sender, CellDeactivatingEventArgs e)
        {
            // Shouldn't try to give the focus to the cell if IsClick is false
            // case it will already be deactivated because we are clicking on another cell
            // or in an empty region of the mGrid
            if (!IsClick)
            {
                Control ctr = e.Cell.ConvertedValue as Control;
                if (ctr != null)
                {
                    if (ctr.GetType() == typeof(ChannelValuesEditor))
                    {
                        if (((ChannelValuesEditor)ctr).KeepFocus)
                        {
                            e.Cancel = true;
                        }
                    }

                    if (ctr.GetType() == typeof(SceneNameControl))
                    {
                        if (((SceneNameControl)ctr).KeepFocus)
                        {
                            this.mGrid.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            e.Cancel = true;
                        }
                    }
                }
            }

        }

        #endregion

    }

}
