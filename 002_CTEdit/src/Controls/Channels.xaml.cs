/*
 * Shows the project's channels as rows of a Infragistics XamDataGrid and keeps that grid, a
 * language editor (langEditor) and a parameter editor (ParamEditor) in step with the selected
 * channel. Each DataTable row holds live WPF controls (state icon, name TextBox, active CheckBox,
 * type Label); every control's Tag points back to its Channel, and lookups go through those Tags.
 * Selecting a row sends the channel's names to langEditor and its top parameter to ParamEditor.
 * Edits flow back through name, checkbox and language-editor handlers, and through parameter
 * collection events that may change the channel type after a confirmation dialog. Handlers on the
 * project, channels and options are attached when the control loads and detached when it unloads.
 */
using CTEdit.Core;
using CTEdit.GUI.ParameterDialog;
using CTEdit.Persistence;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using DevParameter = Ets.Plugin.Helper.Project.eib.DeviceParameter;

namespace CTEdit.Controls
{
    /// <summary>
    /// Interaction logic for Channels.xaml
    /// </summary>
    public partial class Channels : UserControl, IComponentConnector
    {
        /// <summary>
        /// Project data taken from the DataContext each time the control loads; most handlers read
        /// the project, library and options through it.
        /// </summary>
        DataCollection _activeData;
        /// <summary>
        /// Channel Value meaning the channel is unused; a channel with this value is not switched
        /// active and is forced inactive.
        /// </summary>
        private const string UNUSED_CHANNEL_VALUE = "0";
        /// <summary>
        /// Grid built in code by InitializeGrid; its data source is the default view of mDataTable.
        /// </summary>
        XamDataGrid mGrid = null;
        DataTable mDataTable = null;
        /// <summary>
        /// Project whose channels fill the table; replaced when a new project is loaded, after
        /// handlers on the old channels are removed.
        /// </summary>
        Project _ActiveProject = null;
        /// <summary>
        /// Makes the parameter mapping in UserControl_Loaded run only once per control instance.
        /// </summary>
        bool _IsLoadedFlag = false;
        /// <summary>
        /// State the Active checkbox should end up in, captured before the click or Space key
        /// toggles it and applied in chk_Click.
        /// </summary>
        bool _IsCurrentChannelActive = false;
        /// <summary>
        /// Set when a new top parameter is bound for the selected channel; cleared when a channel
        /// type change is declined, which stops parameter values being cached.
        /// </summary>
        bool _SaveParameterValues = false;
        /// <summary>
        /// Starts true so the first Loaded event is skipped after the data context is read.
        /// </summary>
        private bool _IgnoreLoaded = true;
        /// <summary>
        /// Either the Channel or the DeviceParameter that langEditor is editing;
        /// langEditor_ItemUpdated picks its branch from the runtime type.
        /// </summary>
        private object _languageEditorTarget;

        // Initialization
        // ##############

        public Channels()
        {
            // Design mode stops here, so no grid, table or handlers exist in the designer.
            InitializeComponent();

            if (UiUtils.IsInDesignMode())
                return;

            // The grid is created before the table; LoadData later sets the table's view as the
            // grid's data source.
            InitializeGrid();

            ParamEditor.ExitOnTab += ParamEditor_ExitOnTab;

            InitializeDataTable();
        }

        public bool ShowWarnings { get; set; }

        /// <summary>
        /// Builds the grid, places it in column 0 of contentGrid and hooks the grid events that
        /// drive editor updates, tab navigation and sorting.
        /// </summary>
        private void InitializeGrid()
        {
            // create a XamDataGrid programmatically
            // add it to the Grid
            mGrid = new XamDataGrid();
            mGrid.GroupByAreaLocation = GroupByAreaLocation.AboveDataArea;

            mGrid.AutoFit = true;

            contentGrid.Children.Add(mGrid);

            Grid.SetColumn(mGrid, 0);

            mGrid.FieldLayoutInitialized += mGrid_FieldLayoutInitialized;
            mGrid.SelectedItemsChanged += mGrid_SelectedItemsChanged;

            mGrid.CellActivated += mGrid_CellActivated;

            mGrid.GotFocus += mGrid_GotFocus;

            mGrid.Sorting += mGrid_Sorting;

            mGrid.ExecutedCommand += mGrid_ExecutedCommand;

            mGrid.PreviewKeyDown += mGrid_PreviewKeyDown;
        }

        /// <summary>
        /// Creates the five columns. Captions come from resources. Key and State are read-only. The
        /// other three columns hold WPF controls rather than plain values.
        /// </summary>
        private void InitializeDataTable()
        {
            mDataTable = new DataTable();

            DataColumn dataColumn = new DataColumn("Key", typeof(string));
            dataColumn.Caption = Properties.Resources.ResourceManager.GetString("ChannelTable_NumberColumnHeader", Properties.Resources.Culture);
            dataColumn.ReadOnly = true;
            mDataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("State", typeof(StateItemControl));
            dataColumn.Caption = Properties.Resources.ResourceManager.GetString("State", Properties.Resources.Culture);
            dataColumn.ReadOnly = true;
            mDataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("Name", typeof(TextBox));
            dataColumn.Caption = Properties.Resources.ResourceManager.GetString("Name", Properties.Resources.Culture);
            mDataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("Active", typeof(CheckBox));
            dataColumn.Caption = Properties.Resources.ResourceManager.GetString("Active", Properties.Resources.Culture);
            mDataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("ChannelType", typeof(Label));
            dataColumn.Caption = Properties.Resources.ResourceManager.GetString("ChannelType", Properties.Resources.Culture);
            mDataTable.Columns.Add(dataColumn);
        }

        // Data
        // ####

        void LoadData()
        {
            // In plugin or development mode, name boxes stay enabled even for inactive channels.
            bool inDev = _activeData.WorkspaceOptions.IsPlugin || _activeData.WorkspaceOptions.ETSDevelopmentMode;

            langEditor.Languages = _ActiveProject.Languages;

            // Existing rows are matched by key and reused; new rows are added; no row is removed
            // here.
            foreach (Channel item in _ActiveProject.Channels)
            {
                // Removing before adding keeps repeated calls from attaching the same handler
                // twice.
                item.PropertyChanged -= item_PropertyChanged;
                item.PropertyChanged += item_PropertyChanged;

                bool exists = true;
                // The row key is the channel key without its first eight characters; a key shorter
                // than that throws.
                string key = item.Key.Substring(8);
                DataRow row = FindDataRow(key);

                if (row == null)
                {
                    exists = false;
                    row = mDataTable.NewRow();
                    row["Key"] = key;
                }

                //// state
                StateItemControl stateControl = row["State"] as StateItemControl;
                if (stateControl == null)
                {
                    stateControl = new StateItemControl();
                    row["State"] = stateControl;
                }
                stateControl.Tag = item;

                this.SetStatusControl(item, stateControl);

                //// name
                TextBox textBox = row["Name"] as TextBox;
                // Controls and their event handlers are created only the first time a row is
                // built; later calls only refresh Tag and content.
                if (textBox == null)
                {
                    textBox = new TextBox();
                    textBox.LostFocus += new RoutedEventHandler(txt_LostFocus);
                    textBox.KeyDown += new KeyEventHandler(txt_KeyDown);
                    row["Name"] = textBox;
                }
                textBox.Tag = item;
                textBox.Text = item.Name;

                //// isActive
                CheckBox chkBox = row["Active"] as CheckBox;
                if (chkBox == null)
                {
                    chkBox = new CheckBox();
                    chkBox.PreviewMouseDown += chk_PreviewMouseDown;
                    chkBox.Click += chk_Click;
                    row["Active"] = chkBox;
                }

                chkBox.IsEnabled = true;
                chkBox.Tag = item;
                chkBox.IsChecked = item.IsActive;

                //// channel type
                Label label = row["ChannelType"] as Label;
                if (label == null)
                {
                    label = new Label();
                    row["ChannelType"] = label;
                }
                label.Content = item.ValueDisplay;
                label.Tag = item;

                if (!exists)
                    mDataTable.Rows.Add(row);

                // A name can be typed only for an active channel unless inDev is set.
                if (chkBox.IsChecked.HasValue)
                {
                    textBox.IsEnabled = inDev || (bool)chkBox.IsChecked;
                }
            }

            // Reassigned on every call so the grid picks up newly added rows.
            mGrid.DataSource = mDataTable.DefaultView;

            this.RefreshLocalizedParameters();
        }

        /// <summary>
        /// Linear search by the Key column; returns null when no row matches.
        /// </summary>
        DataRow FindDataRow(string key)
        {
            foreach (DataRow row in mDataTable.Rows)
            {
                if (row["Key"].Equals(key))
                    return row;
            }

            return null;
        }

        /// <summary>
        /// Does nothing for unused channels (Value "0"), so typing a name or changing languages
        /// cannot activate one.
        /// </summary>
        void ActivateChannel(Channel channel)
        {
            if (!channel.Value.Equals(UNUSED_CHANNEL_VALUE))
                this.ActivateChannel(channel, true);
        }
        /// <summary>
        /// Finds the row whose Active checkbox Tag is this channel instance and sets both the
        /// checkbox and the channel. Only the first match is changed; if no row matches, nothing
        /// happens.
        /// </summary>
        void ActivateChannel(Channel channel, bool isActive)
        {
            foreach (Infragistics.Windows.DataPresenter.Record record in mGrid.Records)
            {
                CheckBox chkBox = (CheckBox)((DataRecord)record.UltimateParentRecord).Cells["Active"].Value;

                if ((chkBox != null) && (chkBox.Tag is Channel) && (channel == (chkBox.Tag as Channel)))
                {
                    chkBox.IsChecked = isActive;
                    channel.IsActive = isActive;
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the Status Icon for the Channel.
        /// </summary>
        private void SetStatusControl(Channel channel, StateItemControl ctrl)
        {
            // When no control is passed, the row's state control is looked up through its Tag; a
            // channel without a row is skipped.
            if (channel == null)
                return;

            if (ctrl == null)
            {
                ctrl = this.FindStateControl(channel);
            }

            if (ctrl == null)
            {
                return;
            }

            ItemStatus status = ItemStatus.Ok;
            string message = "";
            bool error;
            // Checks run only with warnings shown and the channel active; otherwise the icon is
            // reset to Ok with an empty message.
            if (this.ShowWarnings)
            {
                if ((bool)channel.IsActive)
                {
                    if (!channel.IsChannelNameValid(out error, out message))
                    {
                        if (error)
                            status = SetStatus(status, ItemStatus.Error);
                        else
                            status = SetStatus(status, ItemStatus.Warning);

                    }
                    if (channel.IsAlarmChannel)
                    {
                        // The name check's message is passed by ref, so alarm errors are added
                        // after it on a new line.
                        if (!IsAlarmChannelValid(channel, out error, ref message))
                        {
                            if (error)
                                status = SetStatus(status, ItemStatus.Error);
                            else
                                status = SetStatus(status, ItemStatus.Warning);
                        }
                    }
                }
            }

            ctrl.SetStatusControl(status, message);
        }

        /// <summary>
        /// Merges statuses without ever lowering severity, in the order None &lt; Ok &lt; Warning
        /// &lt; Error. Ok then Warning gives Warning; Warning then Error gives Error; Error then
        /// Warning stays Error. From None any new status is taken.
        /// </summary>
        ItemStatus SetStatus(ItemStatus oldStatus, ItemStatus newStatus)
        {
            switch (oldStatus)
            {
                case ItemStatus.None:
                    return newStatus;
                case ItemStatus.Ok:
                    {
                        if ((newStatus == ItemStatus.Error) || (newStatus == ItemStatus.Warning))
                            return newStatus;
                        else
                            return oldStatus;
                    }
                case ItemStatus.Warning:
                    {
                        if (newStatus == ItemStatus.Error)
                            return newStatus;
                        else
                            return oldStatus;
                    }
                case ItemStatus.Error:
                    return oldStatus;
            }
            return newStatus;
        }

        /// <summary>
        /// Finds the State cell whose Tag is this channel; returns null if none matches.
        /// </summary>
        StateItemControl FindStateControl(Channel channel)
        {
            foreach (System.Data.DataRow dataRow in mDataTable.Rows)
            {
                StateItemControl stateControl = (StateItemControl)dataRow["State"];

                if ((Channel)stateControl.Tag == channel)
                    return stateControl;
            }

            return null;
        }

        /// <summary>
        /// Same lookup as FindStateControl but for the ChannelType label.
        /// </summary>
        Label FindChannelType(Channel channel)
        {
            foreach (System.Data.DataRow dataRow in mDataTable.Rows)
            {
                Label label = (Label)dataRow["ChannelType"];

                if ((Channel)label.Tag == channel)
                    return label;
            }

            return null;
        }

        /// <summary>
        /// The channel is read from the Active checkbox Tag of the active record's top-level
        /// record; returns null when no record is active.
        /// </summary>
        Channel GetCurrentSelectedChannel()
        {
            Channel retVal = null;
            if (mGrid.ActiveRecord != null)
            {
                retVal = (Channel)((CheckBox)((DataRecord)mGrid.ActiveRecord.UltimateParentRecord).Cells["Active"].Value).Tag;
            }

            return retVal;
        }

        /// <summary>
        /// Valid only when the channel reports no alarm errors. Otherwise error takes the handler's
        /// IsError value, and the formatted errors are appended after a newline if message already
        /// has text. Example: message "A" becomes "A", a newline, then the errors.
        /// </summary>
        bool IsAlarmChannelValid(Channel channel, out bool error, ref string message)
        {
            bool isValid = true;
            error = false;
            GenerationErrorHandler errorHandler = channel.GetAlarmChannelErrors();
            if (errorHandler.Count > 0)
                isValid = false;

            if (!isValid)
            {
                error = errorHandler.IsError;
                message = message + ("".Equals(message) ? "" : System.Environment.NewLine);
                message = message + errorHandler.FormatErrors(true);
            }
            return isValid;
        }

        // Event handling
        // ##############

        // Loaded/Unloaded
        // ===============

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The editor gets the data before the design-mode check and before the first-load
            // skip.
            this._activeData = this.DataContext as DataCollection;
            ParamEditor.ActiveData = _activeData;
            if (UiUtils.IsInDesignMode())
                return;

            if (_IgnoreLoaded)
            {
                _IgnoreLoaded = false;
                return;
            }

            // This SaveState and the ResetToSavedState at the end bracket the loading work;
            // GotFocus and CellActivated use the same pairing.
            _activeData.Project.Modifiers.SaveState();

            this.ShowWarnings = _activeData.WorkspaceOptions.ShowWarnings;
            _ActiveProject = _activeData.Project;
            LoadData();

            // Handlers attached here are removed again in UserControl_Unloaded, which keeps each
            // Loaded and Unloaded pair balanced.
            ProjectLoad.ProjectLoaded += ProjectLoad_ProjectLoaded;

            _activeData.WorkspaceOptions.PropertyChanged += Instance_PropertyChanged;
            langEditor.ItemUpdated += langEditor_ItemUpdated;

            this.mGrid.Records.RefreshSort();
            // Clearing the selection first makes the assignment to true a real change even if the
            // cell was already selected.
            if (this.mGrid.RecordManager.Sorted.Count > 0)
            {
                this.mGrid.ActiveCell = this.mGrid.RecordManager.Sorted[0].Cells[0];
                if (this.mGrid.ActiveCell.IsSelected)
                    this.mGrid.ActiveCell.IsSelected = false;
                this.mGrid.ActiveCell.IsSelected = true;
            }

            _activeData.Library.ETSDevice.TopParameters.CollectionChanged += TopParameters_CollectionChanged;

            if (!this._IsLoadedFlag)
            {
                RoomControllerEditor.ParametersMapping(ParamEditor, this._activeData);
                this._IsLoadedFlag = true;
            }

            _activeData.Project.Modifiers.ResetToSavedState();
        }

        /// <summary>
        /// Undoes the subscriptions made in UserControl_Loaded, including the handlers on every
        /// channel.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode())
                return;

            ProjectLoad.ProjectLoaded -= ProjectLoad_ProjectLoaded;

            this.DetachChannelHandlers();

            _activeData.WorkspaceOptions.PropertyChanged -= Instance_PropertyChanged;
            langEditor.ItemUpdated -= langEditor_ItemUpdated;

            _activeData.Library.ETSDevice.TopParameters.CollectionChanged -= TopParameters_CollectionChanged;
        }

        // ParameterEditor
        void ParamEditor_ExitOnTab(object sender, EventArgs e)
        {
            // Called when the user tabs out of ParamEditor. Focus returns to the grid; from the
            // ChannelType cell it moves to the next cell, or wraps to the first cell after the
            // last record.
            this.mGrid.Focus();

            if (this.mGrid.ActiveCell.Field.Name.Equals("ChannelType"))
            {
                if (this.mGrid.ActiveCell.Record.Index == this.mGrid.ActiveCell.DataPresenter.Records.Count - 1)
                {
                    this.mGrid.ExecuteCommand(DataPresenterCommands.CellFirstDisplayed);
                }
                else
                {
                    this.mGrid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
                }
            }
        }

        // Grid
        // ====

        private void mGrid_ExecutedCommand(object sender, ExecutedCommandEventArgs e)
        {
            // Runs after each tab navigation command. Landing on ChannelType sends focus out of
            // the grid to the next element. Landing on a field with AllowEdit explicitly false
            // moves on again. Fields where AllowEdit was never set are not skipped.
            if ((e.Command == DataPresenterCommands.CellNextByTab) || (e.Command == DataPresenterCommands.CellFirstDisplayed))
            {
                if (this.mGrid.ActiveCell.Field.Name.Equals("ChannelType"))
                {
                    this.mGrid.MoveFocus(new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                }
                else
                {
                    if (!this.mGrid.ActiveCell.Field.Settings.AllowEdit.GetValueOrDefault() && this.mGrid.ActiveCell.Field.Settings.AllowEdit.HasValue)
                    {
                        //we want to ignore any cells which are not editable, since they do not provide a drop down or editor when go into that cell
                        if (!(this.mGrid.ExecuteCommand(DataPresenterCommands.CellNextByTab)))
                        {
                            //No next cell, so do the command to move focus to the first cell so a user can do it again to exit tab
                            //sequence if tabbing repeatedly.  Otherwise a user could get into an odd state having to click in grid.
                            this.mGrid.ExecuteCommand(DataPresenterCommands.CellFirstDisplayed);
                        }
                    }
                }
            }

            // Reverse tabbing: from the Key column focus leaves the grid backwards; read-only
            // cells are passed over the same way.
            if ((e.Command == DataPresenterCommands.CellPreviousByTab) || (e.Command == DataPresenterCommands.CellLastDisplayed))
            {
                if (this.mGrid.ActiveCell.Field.Name.Equals("Key"))
                {
                    this.mGrid.MoveFocus(new TraversalRequest(System.Windows.Input.FocusNavigationDirection.Previous));
                }
                else
                {
                    //we want to ignore any cells which are not editable, since they do not provide a drop down or editor when go into that cell
                    if (!this.mGrid.ActiveCell.Field.Settings.AllowEdit.GetValueOrDefault() && this.mGrid.ActiveCell.Field.Settings.AllowEdit.HasValue)
                    {
                        if (!(this.mGrid.ExecuteCommand(DataPresenterCommands.CellPreviousByTab)))
                        {
                            //No Previous cell, so do the command to move focus to the last cell so a user can do it again to exit tab
                            //sequence if tabbing repeatedly.  Otherwise a user could get into an odd state having to click in grid.
                            this.mGrid.ExecuteCommand(DataPresenterCommands.CellLastDisplayed);
                        }
                    }
                }
            }
        }

        // ParamEditor
        // ===========
        private void ParamEditor_ParameterGotFocus(object sender, DevParametersEventArgs e)
        {
            // Points langEditor at the focused parameter without changing its value.
            DevParameter.DeviceParameter devParameter = e.Device;
            UpdateTextParametersEditors(devParameter, null);
        }

        /// <summary>
        /// Stores the typed text on the project's ETS parameter, then refreshes the selected
        /// channel's state icon.
        /// </summary>
        private void ParamEditor_TextEntered(object sender, DevParamNewValueEventArgs e)
        {
            DevParameter.DeviceParameter devParameter = e.Device;
            UpdateTextParametersEditors(devParameter, e.TextValue);
            SetStatusControl(this.GetCurrentSelectedChannel(), null);
        }

        /// <summary>
        /// Does nothing for a null parameter or a missing project. Otherwise, when the project has
        /// a matching ETS parameter, it optionally stores the new value and makes the parameter the
        /// language editor's target.
        /// </summary>
        private void UpdateTextParametersEditors(DevParameter.DeviceParameter dev, string modifiedVal)
        {
            if (dev != null)
            {
                langEditor.Title = dev.Description;

                if (_activeData.Project != null)
                {
                    ETSParameter extendedParam = _activeData.Project.GetEtsParameter(dev);
                    if (extendedParam != null)
                    {
                        if (modifiedVal != null)
                        {
                            extendedParam.Value = modifiedVal;
                        }
                        // From now on langEditor_ItemUpdated treats edits as parameter values, not
                        // channel names.
                        _languageEditorTarget = dev;
                        langEditor.Names = extendedParam.LocalizedValue;
                        SetMaxLengthForStringValues(dev);
                    }
                }
            }
        }

        /// <summary>
        /// Only unsigned and string parameters with a MaximumValue change the limit; for other
        /// types the previous MaxLength stays. A value that is not an integer, such as "30.5",
        /// fails TryParse and gives 0.
        /// </summary>
        void SetMaxLengthForStringValues(DevParameter.DeviceParameter device)
        {
            if (device == null)
            {
                return;
            }

            if ((DevParameter.ParameterBaseType.BTUnsigned.Equals(device.Parameter.ParamType.BaseType)) || (DevParameter.ParameterBaseType.BTString.Equals(device.Parameter.ParamType.BaseType)))
            {
                if (device.Parameter.ParamType.MaximumValue != null)
                {
                    int maxLength;
                    int.TryParse(device.Parameter.ParamType.MaximumValue.ToString(), out maxLength);
                    langEditor.MaxLength = maxLength;
                }
            }
        }

        /// <summary>
        /// Routes a language edit by the type of _languageEditorTarget: channel names go to the
        /// grid and layers, parameter texts go to the project.
        /// </summary>
        private void langEditor_ItemUpdated(object sender, ItemUpdatedEventArgs e)
        {
            LocalizedItem item = e.Item;
            if (item == null)
                return;
            string newValue = e.Item.Value;
            Channel chEntity = _languageEditorTarget as Channel;
            if (chEntity != null)
            {
                if (item.LanguageKey.Equals(_ActiveProject.ActiveLanguage))
                {
                    // The active record is taken to be the edited channel; only the active
                    // language is shown in the Name box.
                    DataRecord record = mGrid.ActiveRecord as DataRecord;
                    if (record != null)
                    {
                        TextBox txt = (TextBox)record.Cells["Name"].Value;
                        if (txt != null)
                        {
                            txt.Text = newValue;
                            this.SetStatusControl(chEntity, null); //refresh state
                        }
                    }
                }

                Channel current = this.GetCurrentSelectedChannel();
                if (current != null)
                {
                    // Editing a name activates the selected channel unless it is unused.
                    this.ActivateChannel(current);
                    this.SetStatusControl(chEntity, null); //refresh state

                    //update values in layers and modules
                    foreach (Layer layer in _ActiveProject.Layers)
                    {
                        for (int j = 0; j < layer.Childs.Count; j++)
                        {
                            LayerItem Child = layer.Childs[j];

                            Channel tmpCh = Child.FunctionDataReference as Channel;
                            // && binds before ||: a child matches when it refers to a channel with
                            // the same key, or when its linked group key contains the channel key
                            // as a substring.
                            if (tmpCh != null && tmpCh.Key == current.Key || (Child.LinkedLayerGroupKey != null && Child.LinkedLayerGroupKey.IndexOf(current.Key) != -1))
                            {
                                for (int i = 0; i < current.Names.Count; i++)
                                {
                                    // Only empty texts are filled, so texts already set on a layer
                                    // item are kept.
                                    if (string.IsNullOrEmpty(Child.Texts.GetString(current.Names[i].LanguageKey)))
                                    {
                                        Child.Texts.SetString(current.Names[i].LanguageKey, current.Names[i].Value, true);
                                    }
                                }
                            }
                        }
                    }
                }
                // A Channel target is handled fully here and never reaches the parameter branch.
                return;
            }

            DevParameter.DeviceParameter devParameter = _languageEditorTarget as DevParameter.DeviceParameter;
            if (devParameter != null)
            {
                this.SetStatusControl(this.GetCurrentSelectedChannel(), null); //refresh state
                // Only the active language's text becomes the parameter value; the parameter
                // status check below runs for every language.
                if (item.LanguageKey.Equals(_ActiveProject.ActiveLanguage))
                {
                    _activeData.Project.SetETSParameterValue(devParameter, newValue);
                    devParameter.Value = newValue;
                }
                _activeData.WorkspaceOptions.CheckParameterStatus(_activeData.Project, _activeData.Library);
            }
        }

        // Columns
        private void mGrid_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // Sets fixed widths (equal min and max) and read-only flags on the single field
            // layout. It also limits selection to one record and one cell and turns off deletion.
            // The read-only flags set here are the ones the tab handlers skip over.
            Style style = new Style(typeof(CellValuePresenter));
            style.Setters.Add(new Setter(CellValuePresenter.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));

            mGrid.FieldLayouts[0].Fields["Key"].Settings.CellMaxWidth = 55;
            mGrid.FieldLayouts[0].Fields["Key"].Settings.CellMinWidth = 55;
            mGrid.FieldLayouts[0].Fields["Key"].Settings.CellValuePresenterStyle = style;
            mGrid.FieldLayouts[0].Fields["Key"].Settings.AllowEdit = false;

            mGrid.FieldLayouts[0].Fields["Active"].Settings.CellMaxWidth = 60;
            mGrid.FieldLayouts[0].Fields["Active"].Settings.CellMinWidth = 60;
            mGrid.FieldLayouts[0].Fields["Active"].Settings.AllowResize = false;
            mGrid.FieldLayouts[0].Fields["Active"].Settings.CellValuePresenterStyle = style;

            mGrid.FieldLayouts[0].Fields["State"].Settings.CellMaxWidth = 60;
            mGrid.FieldLayouts[0].Fields["State"].Settings.CellMinWidth = 60;
            mGrid.FieldLayouts[0].Fields["State"].Settings.AllowEdit = false;

            mGrid.FieldLayouts[0].Fields["ChannelType"].Settings.CellMaxWidth = 130;
            mGrid.FieldLayouts[0].Fields["ChannelType"].Settings.CellMinWidth = 130;
            mGrid.FieldLayouts[0].Fields["ChannelType"].Settings.AllowEdit = false;

            mGrid.FieldLayoutSettings.MaxSelectedRecords = 1;
            mGrid.FieldLayoutSettings.SelectionTypeRecord = Infragistics.Windows.Controls.SelectionType.Single;
            mGrid.FieldLayoutSettings.SelectionTypeCell = Infragistics.Windows.Controls.SelectionType.Single;
            mGrid.FieldLayoutSettings.AllowDelete = false;
        }

        /// <summary>
        /// Refreshes the editors for the active channel when the grid gains focus, bracketed by the
        /// Modifiers save and reset.
        /// </summary>
        private void mGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            _activeData.Project.Modifiers.SaveState();
            Channel CurrentSelectedChannel = GetCurrentSelectedChannel();
            this.UpdateChannelEditors(CurrentSelectedChannel);
            _activeData.Project.Modifiers.ResetToSavedState();
        }

        /// <summary>
        /// Unlike the focus and activation handlers, this path does not save or reset Modifiers.
        /// </summary>
        private void mGrid_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            Channel CurrentSelectedChannel = GetCurrentSelectedChannel();
            UpdateChannelEditors(CurrentSelectedChannel);
        }

        private void mGrid_CellActivated(object sender, CellActivatedEventArgs e)
        {
            _activeData.Project.Modifiers.SaveState();

            Channel CurrentSelectedChannel = GetCurrentSelectedChannel();

            UpdateChannelEditors(CurrentSelectedChannel);

            // if the activated cell contains a control, set focus to it
            Control ctrl = e.Cell.ConvertedValue as Control;
            if (ctrl != null)
            {
                ctrl.Focus();
            }

            _activeData.Project.Modifiers.ResetToSavedState();
        }

        /// <summary>
        /// Every sort request is cancelled, so rows stay in table order.
        /// </summary>
        private void mGrid_Sorting(object sender, SortingEventArgs e)
        {
            e.Cancel = true;
        }

        private void UpdateChannelEditors(Channel ch)
        {
            this.UpdateChannelEditors(ch, false);
        }

        /// <summary>
        /// Null selects nothing and leaves both editors unchanged. With langEditorOnly the
        /// parameter editor keeps its current context, which name refreshes rely on.
        /// </summary>
        private void UpdateChannelEditors(Channel ch, bool langEditorOnly)
        {
            if (ch != null)
            {
                // The title number is formatted with the invariant culture, so it does not depend
                // on the UI locale.
                langEditor.Title = Properties.Resources.Channel + " " + ch.Definition.Number.ToString(CultureInfo.InvariantCulture);
                langEditor.Names = ch.Names;
                _languageEditorTarget = ch;

                if (!langEditorOnly)
                {
                    ParamEditor.DataContext = ch.ETSTopParameter;
                }

                return;
            }
        }
        // Item (Channel)
        // ==============
        private void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A Value change updates the type label. Any property change re-checks every channel's
            // status, and an IsActive change also calls ConfigEncoderRefresh.
            if ("Value".Equals(e.PropertyName))
            {
                Channel channel = sender as Channel;

                if (channel != null)
                {
                    Label label = this.FindChannelType(channel);
                    label.Content = channel.ValueDisplay;
                }
            }

            foreach (Channel item in _ActiveProject.Channels)
            {
                SetStatusControl(item, null);
            }

            if ("IsActive".Equals(e.PropertyName))
            {
                _activeData.Project.ConfigEncoderRefresh(_activeData.Library);
            }
        }

        /// <summary>
        /// Space in the Active cell is treated like a click: the state to apply is the opposite of
        /// the current check state.
        /// </summary>
        private void mGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                if (mGrid.ActiveCell.Field.Name.Equals("Active"))
                {
                    _IsCurrentChannelActive = !((CheckBox)mGrid.ActiveCell.Value).IsChecked.Value;
                }
            }
        }

        /// <summary>
        /// Captured before the click toggles the box, so chk_Click knows which state was wanted.
        /// </summary>
        private void chk_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _IsCurrentChannelActive = !((CheckBox)sender).IsChecked.Value;
        }

        /// <summary>
        /// By the time Click runs the box has already toggled. After confirmation the remembered
        /// state is applied to box and channel; otherwise the box goes back to the channel's state.
        /// </summary>
        private void chk_Click(object sender, RoutedEventArgs e)
        {
            Channel ch = (Channel)((CheckBox)sender).Tag;
            if (this.IsValueChangeConfirmed(ch, Properties.Resources.Channels_ChannelInUse))
            {
                ((CheckBox)sender).IsChecked = this._IsCurrentChannelActive;
                ch.IsActive = ((CheckBox)sender).IsChecked;
            }
            else
            {
                ((CheckBox)sender).IsChecked = ch.IsActive;
            }

            // An active channel whose Value is unused is switched back off.
            if ((bool)ch.IsActive && ch.Value.Equals(UNUSED_CHANNEL_VALUE))
            {
                this.ActivateChannel(ch, false);
            }
        }

        /// <summary>
        /// A channel in use needs OK in a dialog, with its name filled into message; an unused one
        /// passes straight through. Both accepted paths call DeactivateChannelCleanUp before
        /// returning true. Cancel or a null channel returns false.
        /// </summary>
        bool IsValueChangeConfirmed(Channel ch, string message)
        {
            if (ch != null)
            {
                if (_ActiveProject.IsChannelUsed(ch))
                {
                    if (System.Windows.MessageBox.Show(String.Format(message, ch.Name), Properties.Resources.Channels_ChannelUsed, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                    {
                        _activeData.Project.DeactivateChannelCleanUp(ch);
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    _activeData.Project.DeactivateChannelCleanUp(ch);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Leaving the name box commits the text and refreshes only the language editor.
        /// </summary>
        private void txt_LostFocus(object sender, RoutedEventArgs e)
        {
            this.ChannelNameRefresh((TextBox)sender, true);
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;
            Channel ch = txt.Tag as Channel;
            // Return commits the name; any other key activates a channel whose IsActive is
            // explicitly false (null is left alone), subject to the unused-value check.
            if (e.Key == Key.Return)
            {
                this.ChannelNameRefresh((TextBox)sender, true);
            }
            else
            {
                if (ch != null)
                {
                    bool? chIsActive = ch.IsActive;
                    if ((!chIsActive.GetValueOrDefault()) && chIsActive.HasValue)
                    {
                        this.ActivateChannel(ch);
                    }
                }
            }
        }

        /// <summary>
        /// A non-empty name that differs from the current one activates the channel. The text is
        /// then assigned even when empty, and the status is recomputed.
        /// </summary>
        void ChannelNameRefresh(TextBox txt, bool updateEditors)
        {
            if (txt != null)
            {
                Channel ch = txt.Tag as Channel;
                if (ch != null)
                {
                    if (!string.IsNullOrEmpty(txt.Text) && !ch.Name.Equals(txt.Text))
                    {
                        this.ActivateChannel(ch);
                    }

                    ch.Name = txt.Text;
                    this.SetStatusControl(ch, null);
                    if (updateEditors)
                    {
                        this.UpdateChannelEditors(ch, true);
                    }
                }
            }
        }

        // ProjectLoad
        // ===========
        private void DetachChannelHandlers()
        {
            // A null project means nothing was loaded yet, so there are no handlers to remove.
            if (_ActiveProject == null)
                return;

            foreach (Channel item in _ActiveProject.Channels)
            {
                item.PropertyChanged -= item_PropertyChanged;
            }
        }

        /// <summary>
        /// Handlers come off the old project's channels before the switch; LoadData then attaches
        /// them to the new ones. The first record is reselected with the same deselect-then-select
        /// step used on load.
        /// </summary>
        private void ProjectLoad_ProjectLoaded(object sender, CTEdit.Persistence.ProjectEventArgs e)
        {
            this.DetachChannelHandlers();
            _ActiveProject = e.Project;
            LoadData();

            if (this.mGrid.Records != null && this.mGrid.Records.Count > 0)
            {
                this.mGrid.ActiveRecord = this.mGrid.Records[0];
                if (this.mGrid.ActiveRecord.IsSelected)
                    this.mGrid.ActiveRecord.IsSelected = false;
                this.mGrid.ActiveRecord.IsSelected = true;
            }
        }

        // WorkspaceOptions change
        // =======================
        private void Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //refresh the grid
            switch (e.PropertyName)
            {
                // Only these two options rebuild the grid; other option changes are ignored.
                case "ShowWarnings":
                    this.ShowWarnings = _activeData.WorkspaceOptions.ShowWarnings;
                    LoadData();
                    break;
                case "Language":
                    LoadData();
                    break;
            }
        }
        /// <summary>
        /// Copies the project's stored ETS values into the unsigned and string parameters shown in
        /// ParamEditor. Nothing happens unless its context is a TopParameter.
        /// </summary>
        private void RefreshLocalizedParameters()
        {
            if (ParamEditor.DataContext != null)
            {
                DevParameter.TopParameter dev = ParamEditor.DataContext as DevParameter.TopParameter;

                if (dev != null)
                {
                    ETSParameter focusParameter;

                    foreach (DevParameter.DeviceParameter dp in dev.ValueParameters)
                    {
                        if (DevParameter.ParameterBaseType.BTUnsigned.Equals(dp.Parameter.ParamType.BaseType) || DevParameter.ParameterBaseType.BTString.Equals(dp.Parameter.ParamType.BaseType))
                        {
                            focusParameter = _activeData.Project.GetEtsParameter(dp);
                            if (focusParameter != null)
                            {
                                dp.Value = focusParameter.Value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps shown text parameters in step with the project each time the editor gets a new
        /// context.
        /// </summary>
        private void ParamEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RefreshLocalizedParameters();
        }

        /// <summary>
        /// Only Add is handled: a new top parameter whose Name equals the selected channel's Key is
        /// bound to the editor and allows value caching.
        /// </summary>
        private void TopParameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Channel selectedChannel = GetCurrentSelectedChannel();

            if (selectedChannel == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    foreach (DevParameter.TopParameter topParameter in e.NewItems)
                    {
                        if (selectedChannel.Key.Equals(topParameter.Name))
                        {
                            this.ParamEditor.DataContext = topParameter;
                            this._SaveParameterValues = true;

                            if (topParameter.ValueParameters != null)
                            {
                                // Remove then add keeps the handler attached only once even if the
                                // same collection shows up again.
                                topParameter.ValueParameters.CollectionChanged -= ValueParameters_CollectionChanged;
                                topParameter.ValueParameters.CollectionChanged += ValueParameters_CollectionChanged;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Ignored while a project is loading or when there is no selected channel. When the
        /// channel-type parameter's value differs from the channel's value, a confirmation is asked
        /// first.
        /// </summary>
        private void ValueParameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ProjectLoad.IsProjectLoading)
            {
                return;
            }

            var valueParameters = sender as System.Collections.ObjectModel.ObservableCollection<DevParameter.DeviceParameter>;

            if (valueParameters == null)
            {
                return;
            }

            Channel selectedChannel = GetCurrentSelectedChannel();

            if (selectedChannel == null)
            {
                return;
            }

            var selectedChannelParameter = selectedChannel.GetETSParameterForChannelType(valueParameters);

            if (selectedChannelParameter != null)
            {
                string newChannelParamValue = selectedChannelParameter.Value;

                if (newChannelParamValue != null && newChannelParamValue != selectedChannel.Value)
                {
                    if (IsValueChangeConfirmed(selectedChannel, Properties.Resources.Channels_ChannelTypeInUse))
                    {
                        selectedChannel.Value = newChannelParamValue;

                        // Activates the channel for any real type and deactivates it when the new
                        // value is the unused value "0".
                        this.ActivateChannel(selectedChannel, !selectedChannel.Value.Equals(UNUSED_CHANNEL_VALUE));
                    }
                    else
                    {
                        // Declining restores the library's cached values and clears
                        // _SaveParameterValues, so the caching below is skipped until a new top
                        // parameter is bound.
                        _activeData.Library.ETSDevice.RollbackParameterValues();
                        this._SaveParameterValues = false;
                    }
                }

                if (this._SaveParameterValues)
                {
                    selectedChannel.PreserveETSDependencyParameters(valueParameters);

                    _activeData.Library.ETSDevice.CacheParameterValues();
                }

                SetStatusControl(selectedChannel, null);
            }

            // Runs on every handled change, even when no channel-type parameter was found.
            _activeData.WorkspaceOptions.CheckParameterStatus(
              true,
              _activeData.Project,
              _activeData.Library);
        }
    }
}
