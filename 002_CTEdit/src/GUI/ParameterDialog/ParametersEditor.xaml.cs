using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using CTEdit.Core;
using CTEdit.GUI.ParameterDialog.Utils;

namespace CTEdit.GUI.ParameterDialog
{
    ///<summary>
    /// Control showing the device parameters of a top parameter. 
    /// Parameters without a name are filtered out.
    ///</summary>
    /// <remarks>
    ///<list type="table">
    /// <listheader>
    /// <term>Datacontext:</term></listheader>
    /// <item><term>Top parameter. All device parameters, that have been assigned to the specified top parameter</term></item>
    /// </list>
    /// </remarks>
    public partial class ParametersEditor : UserControl
    {
        /// <summary>
        /// Raised with a new args object carrying only the device, so subscribers never receive the
        /// editor's original event args.
        /// </summary>
        public event EventHandler<DevParametersEventArgs> ParameterGotFocus;
        public event EventHandler<DevParamNewValueEventArgs> ParameterLostFocus;
        public event EventHandler ExitOnTab;
        /// <summary>
        /// The three mappings below stay null when the control is created in the designer, because
        /// the constructor returns before creating them.
        /// </summary>
        private SymbolMapping _symbolMapping;
        private Dictionary<string, string> _typeMapping;
        private List<string> _readOnlyTarget;
        
        public SymbolMapping SymbolMapping
        {
            get
            {
                return _symbolMapping;
            }
        }

        public Dictionary<string, string> TypeMapping
        {
            get
            {
                return _typeMapping;
            }
        }

        public List<string> ReadOnlyTarget
        {
            get
            {
                return _readOnlyTarget;
            }
        }

        public DataCollection ActiveData
        {
            get;
            set;
        }
        
        static ParametersEditor()
        {
            // The rows are made by the ItemTemplate, where XAML cannot hook their plain events:
            // each row is hooked to the editor that shows it when the row is loaded.
            EventManager.RegisterClassHandler(typeof(DeviceParameterEditor), LoadedEvent, new RoutedEventHandler(DeviceParameterEditorControl_Loaded));
        }

        public ParametersEditor()
        {
            InitializeComponent();
            
            // The designer gets no mappings, so code reading SymbolMapping, TypeMapping or
            // ReadOnlyTarget must allow for null there.
            if (UiUtils.IsInDesignMode())
                return;

            _symbolMapping = new SymbolMapping();
            _typeMapping = new Dictionary<string, string>();
            _readOnlyTarget = new List<string>();
        }

        /// <summary>
        /// Resets the properties to default preperties
        /// </summary>
        public void ResetToDefaultValues()
        {
            // Only the rows that pass the name filter are reset; parameters without a name keep
            // their current value.
            foreach (DeviceParameter dev  in this.ParametersEditorList.Items)
            {
                dev.Value = dev.DefaultValue;                
            }
        }

        /// <summary>
        /// Occures when the DataContext is set or changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParametersEditorUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unhooks the old top parameter first so a replaced context no longer rebuilds this
            // list.
            TopParameter tpOld = e.OldValue as TopParameter;
            if (tpOld != null)
                tpOld.ValueParameters.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ValueParameters_CollectionChanged);
            
            TopParameter tp = e.NewValue as TopParameter;
            if (tp != null)
            {
                // Removing before adding keeps exactly one subscription even when the same top
                // parameter is set again.
                tp.ValueParameters.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ValueParameters_CollectionChanged);
                tp.ValueParameters.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ValueParameters_CollectionChanged);
                // Bind ListBox; filter parameters without a name, these parameters shouldnt be visible in the DeviceParameterEditor
                ParametersEditorList.ItemsSource = FilterDevices(tp);
            }
            else
                ParametersEditorList.ItemsSource = null;
        }     

        /// <summary>
        /// Occures when the device parameters collection is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueParameters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The handler rebuilds from the current DataContext, not from the sender, so a late
            // event from a detached collection shows the current group.
            var tp = this.DataContext as TopParameter;

            var devices = FilterDevices(tp);
            // A null result means no top parameter is set; the old items then stay bound instead
            // of being cleared.
            if (devices != null)
                ParametersEditorList.ItemsSource = devices;
        }


        /// <summary>
        /// A parameter row was loaded: its events go to the editor that shows it, once.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DeviceParameterEditorControl_Loaded(object sender, RoutedEventArgs e)
        {
            var row = (DeviceParameterEditor)sender;
            DependencyObject parent = row;
            while (parent != null && !(parent is ParametersEditor))
                parent = VisualTreeHelper.GetParent(parent);
            var editor = parent as ParametersEditor;
            if (editor == null)
                return;
            row.EditableDeviceParamGotFocus -= editor.DeviceParameterEditorControl_EditableDeviceParamGotFocus;
            row.EditableDeviceParamGotFocus += editor.DeviceParameterEditorControl_EditableDeviceParamGotFocus;
            row.EditableDeviceParamLostFocus -= editor.DeviceParameterEditorControl_EditableDeviceParamLostFocus;
            row.EditableDeviceParamLostFocus += editor.DeviceParameterEditorControl_EditableDeviceParamLostFocus;
            row.ParameterExitOnTab -= editor.DeviceParameterEditorControl_ParameterExitOnTab;
            row.ParameterExitOnTab += editor.DeviceParameterEditorControl_ParameterExitOnTab;
        }

        /// <summary>
        /// A parameter got the focus. Raise an event and inform the observers.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceParameterEditorControl_EditableDeviceParamGotFocus(object sender, DevParametersEventArgs e)
        {
            if (this.DataContext != null)
                RaiseGotFocusEvent(new DevParametersEventArgs(e.Device));            
        }

        /// <summary>
        /// A parameter lost the focus. Raise an event and inform the observers.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceParameterEditorControl_EditableDeviceParamLostFocus(object sender, DevParamNewValueEventArgs e)
        {
            // The original args are passed on unchanged so observers receive the new value
            // reported by the editor.
            if (this.DataContext != null)
                RaiseLostFocusEvent(e);            
        }

        /// <summary>
        /// Tabbing after the last property raises the ExitOnTab event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceParameterEditorControl_ParameterExitOnTab(object sender, DevParametersEventArgs e)
        {
            // Only a tab off the last visible row counts as leaving the list; tabbing off any
            // other row raises nothing.
            if (this.DataContext != null && e.Device != null && this.ParametersEditorList.Items != null && this.ParametersEditorList.Items.Count > 0)
            {
                int count = this.ParametersEditorList.Items.Count;
                DeviceParameter lastDevice = (DeviceParameter)this.ParametersEditorList.Items[count - 1];
                // Equals is used rather than a reference check, so a device that compares equal to
                // the last row also triggers ExitOnTab.
                if (e.Device.Equals(lastDevice))
                    RaiseExitOnTabEvent();
            }
        }

        private void RaiseGotFocusEvent(DevParametersEventArgs e)
        {
            if (ParameterGotFocus != null)
                ParameterGotFocus(this, e);
        }

        private void RaiseLostFocusEvent(DevParamNewValueEventArgs e)
        {
            if (ParameterLostFocus != null)
                ParameterLostFocus(this, e);
        }

        private void RaiseExitOnTabEvent()
        {
            if (ExitOnTab != null)
                ExitOnTab(this, EventArgs.Empty);
        }

        /// <summary>
        /// Filter parameter list for top parameter or device parameters
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        private System.Collections.IEnumerable FilterDevices(TopParameter tp)
        {
            if (tp != null)
            {
                // The query is deferred, so the filter runs again each time the ListBox enumerates
                // it and reflects later name changes.
                var result = tp.ValueParameters.Where(dev => !string.IsNullOrEmpty(dev.Parameter.Name));
                return result;
            }
            return null;
        }

    }
}
