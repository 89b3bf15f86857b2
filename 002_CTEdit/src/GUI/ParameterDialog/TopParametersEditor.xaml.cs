using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using Ets.Plugin.Helper.Project.eib;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CTEdit.GUI.ParameterDialog
{
    /// <summary>
    /// Control showing the device top parameter settings. Only top parameters for the specified parameter filter are shown.
    /// </summary>
    /// <remarks>
    ///<list type="table">
    /// <listheader>
    /// <term>Datacontext:</term></listheader>
    /// <item><term>Device EIB</term></item>
    /// </list>
    /// </remarks>
    public partial class TopParametersEditor : UserControl
    {
        /// <summary>
        /// Registered under the name "SelectedItem", not "SelectedListItem", so bindings in XAML
        /// have to use that name.
        /// </summary>
        public static readonly DependencyProperty SelectedListItemProperty = DependencyProperty.Register("SelectedItem", typeof(TopParameter), typeof(TopParametersEditor));

        public event EventHandler SelectionEvent;

        private ObservableCollection<TopParameter> mVisibleTopParameters = new ObservableCollection<TopParameter>();

        public TopParametersEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets/Sets the currently selected item in the topparameters list
        /// </summary>
        public TopParameter SelectedListItem
        {
            get { return ((TopParameter)GetValue(SelectedListItemProperty)); }
            set
            {
                // Null is ignored, so clearing the list selection never wipes the remembered item
                // that is reselected after a reload.
                if (value != null) //if the current control user clicked on !=null 
                    SetValue(SelectedListItemProperty, value);
            }
        }
      

        /// <summary>
        /// Gets various lists with only visible top parameters
        /// </summary>
        public ObservableCollection<TopParameter> VisibleTopParameters 
        {
            get { return mVisibleTopParameters; }
            set { mVisibleTopParameters = value; }
        }


        /// <summary>
        /// Something changed in the top parameters list component. Raise an event to inform observers.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopParametersList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fires for every selection change, including the ones made while the list is refilled
            // and the selection restored.
            this.RaiseEvent(EventArgs.Empty);   
        }

        /// <summary>
        /// Inform observers
        /// </summary>
        /// <param name="e"></param>
        private void RaiseEvent(EventArgs e)
        {
            if (SelectionEvent != null)
                SelectionEvent(this, e);
        }

        /// <summary>
        /// Occures when a new parameter dataset is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopParamEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unhooks the old device so its changes no longer refill this list.
            Device oldDevice = e.OldValue as Device;
            if (oldDevice != null)
                oldDevice.TopParameters.CollectionChanged -= TopParameters_CollectionChanged;

            Device newDevice = e.NewValue as Device;
            if (newDevice != null)
            {
                // Fills the list before subscribing, so a change raised during the fill cannot
                // refill it a second time.
                SetVisibleTopParameters();
                newDevice.TopParameters.CollectionChanged += TopParameters_CollectionChanged;
            }
        }

       /// <summary>
       /// Occures when the top parameters collection has changed
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private void TopParameters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only additions refill the list; removals, replacements and resets leave the
                // visible list as it was.
                case NotifyCollectionChangedAction.Add:
                    Ets.Plugin.Helper.Project.eib.Device device = (Ets.Plugin.Helper.Project.eib.Device)DataContext;
                    // Refilling creates no new collection, it clears and refills the same one,
                    // which drops the selection before it is restored below.
                    SetVisibleTopParameters();
                    foreach (Ets.Plugin.Helper.Project.eib.DeviceParameter.TopParameter newTopParam in VisibleTopParameters)
                    {
                        // Matching is by name because the refilled list may hold new TopParameter
                        // objects for the same group.
                        if (SelectedListItem != null && newTopParam.Name.Equals(SelectedListItem.Name))
                        {
                            SelectedListItem = newTopParam;
                            TopParametersList.SelectedItem = newTopParam;
                            // Sets the index explicitly as well, matching by name again, in case
                            // setting SelectedItem alone does not select the row.
                            for(int i=0;i < TopParametersList.Items.Count; i++)                            
                            { 
                                 Ets.Plugin.Helper.Project.eib.DeviceParameter.TopParameter p =(Ets.Plugin.Helper.Project.eib.DeviceParameter.TopParameter)TopParametersList.Items[i];
                                 if (p.Name == newTopParam.Name)
                                 {
                                     TopParametersList.SelectedIndex = i;
                                 }
                            }
                            break;
                        }
                    }
                    return;
                default:
                    return;
            }

        }


        /// <summary>
        /// This method fills the visible topparameters-list with the values of the visible top parameters
        /// </summary>
        private void SetVisibleTopParameters()
        {
            Device device = (Device)this.DataContext;
            List<string> filterGroups = new List<string>();
            // With no Tag every top parameter is shown.
            if (this.Tag == null)
            {
                VisibleTopParameters.Clear();
                foreach (TopParameter tp in device.TopParameters)
                {                                      
                    VisibleTopParameters.Add(tp);                        
                }
                return;
            }
            // A Tag that is not a List<string> leaves the visible list untouched.
            if (this.Tag != null && this.Tag is List<string>)
            {
                filterGroups = (List<string>)this.Tag;
                VisibleTopParameters.Clear();
                foreach (TopParameter tp in device.TopParameters)
                {
                    // The Tag lists group names to hide, so every name it contains is left out.
                    if (!filterGroups.Contains(tp.Name))
                        VisibleTopParameters.Add( tp); 
                }

            }
        }

        /// <summary>
        /// Somone outside needs another topparameter to be selected in the list 
        /// </summary>
        public void SelectNextItem()
        {
            if (TopParametersList.Items == null || TopParametersList.Items.Count==0)
               return;

            int actual = TopParametersList.SelectedIndex;
            // Moves forward and wraps from the last row back to the first; when nothing is
            // selected the index goes from -1 to 0.
            if (actual == TopParametersList.Items.Count - 1)
                TopParametersList.SelectedIndex = 0;
            else
                TopParametersList.SelectedIndex = actual + 1;

            // The container is null when the row has not been generated yet, for example when it
            // is scrolled out of a virtualized view; focus then stays where it is.
            ListBoxItem listBoxItem = TopParametersList.ItemContainerGenerator.ContainerFromIndex(TopParametersList.SelectedIndex) as ListBoxItem;
            if (listBoxItem == null)
                return;
            listBoxItem.Focus();
            Keyboard.Focus(listBoxItem); 
        }
    }
}
