/*
 * Works out which of a device's parameters and communication objects are shown, and groups the
 * shown parameters into pages for display. Recalculate passes each visible parameter through
 * SetParameterAndComObjetsVisibleRecursive, which shows or hides dependent items by comparing the
 * parent parameter's value. It then rebuilds TopParameters in DisplayOrder. Each TopParameter is
 * watched, so a change inside a page starts a new pass and raises Updated. The isRecalculating
 * flag is the state shared between a pass and that handler.
 */
using System;
using Ets.Plugin.Helper.Project.eib;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using EIBA.Interop.EtecDOM;

namespace Ets.Plugin.Helper.Project.eib.DeviceParameter
{
    [Serializable]
    [DataContract]
    internal class ParameterManager : INotifyPropertyChanged
    {
        [DataMember]
        private Device device = null;
        [DataMember]
        private ObservableCollection<TopParameter> topparamCollection = null;
        [DataMember]
        private ObservableCollection<DeviceCommunicationObject> comobjCollection = null;
        [DataMember]
        bool isRecalculating = false;

        private ParameterManager() : base() { }
        internal ParameterManager(Device device)
        {
            this.device = device;
        }
        /// <summary>
        /// Always true; listeners react to the "Updated" name in the notification, not to the
        /// value.
        /// </summary>
        public bool Updated { get { return true; } }
        /// <summary>
        /// Created empty on first read if nothing was assigned; the setter replaces the whole
        /// collection.
        /// </summary>
        internal ObservableCollection<DeviceCommunicationObject> AvticeCommunicationObjects
        {
            get
            {
                if (comobjCollection == null)
                    comobjCollection = new ObservableCollection<DeviceCommunicationObject>();
                return comobjCollection;

            }
            set
            {
                comobjCollection = value;
            }
        }

        internal ObservableCollection<TopParameter> TopParameters
        {
            get
            {
                if (topparamCollection == null)
                    topparamCollection = new ObservableCollection<TopParameter>();
                return topparamCollection;
            }
            set
            {
                topparamCollection = value;
            }
        }

        /// <summary>
        /// The flag is set before the pass and cleared after it, so curTP_PropertyChanged can tell
        /// a change caused by the pass from a user edit.
        /// </summary>
        internal void Recalculate()
        {
            isRecalculating = true;
            recalculateAllVisibleParameters();
            isRecalculating = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void recalculateAllVisibleParameters()
        {
            // A device without a parameter dictionary leaves TopParameters and its handlers
            // untouched.
            if (device.DeviceParameters == null)
                return;
            // The query is lazy, so Visible is read as each item is reached; a parameter made
            // visible by an earlier item's recursion is also processed.
            var query = from dp in device.DeviceParameters.Values where dp.Visible == true && dp.Parameter != null select dp;

            foreach (DeviceParameter curdp in query)
            {
                if (curdp.Parameter == null)
                    continue;

                ParameterManager.SetParameterAndComObjetsVisibleRecursive(device.DeviceParameters, device.DeviceCommunicationObjects, curdp);
            }

            // Only parameters still visible after the recursive pass are grouped, ordered by
            // DisplayOrder.
            var query2 = from dp in device.DeviceParameters.Values where dp.Parameter != null && dp.Visible select dp;
            var query3 = query2.OrderBy(dp => dp.Parameter.DisplayOrder);
            TopParameter curtp = null;
            // Handlers are detached before Clear so the discarded pages no longer trigger
            // Recalculate.
            foreach (TopParameter t in TopParameters)
            {
                t.PropertyChanged -= curTP_PropertyChanged;
            }
            TopParameters.Clear();

            foreach (DeviceParameter tp in query3)
            {
                // A page parameter opens a new page, and the following non-page parameters join it
                // until the next page parameter. Example: orders 1 (page A), 2, 3, 4 (page B), 5
                // give A holding 2 and 3, and B holding 5. Parameters that come before the first
                // page parameter are left out.
                if (tp.Parameter.IsPageParameter)
                {
                    curtp = new TopParameter(tp.Parameter.Name, tp.Parameter.Description);
                    curtp.PropertyChanged += curTP_PropertyChanged;
                    TopParameters.Add(curtp);
                }
                else if (curtp != null)
                {
                    curtp.ValueParameters.Add(tp);
                }

            }
            OnPropertyChanged("Updated");
        }

        /// <summary>
        /// The property name is compared case-insensitively. The Updated notification is passed on
        /// even when a pass is already running and no new one starts.
        /// </summary>
        void curTP_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (String.Compare(e.PropertyName, "Updated", true) == 0)
            {
                if (isRecalculating == false)
                    Recalculate();
                OnPropertyChanged("Updated");
            }
        }

        /// <summary>
        /// Sets the parameter's own visibility from its access rights: it is hidden only when both
        /// LowAccess and HighAccess are inaccessible. It then decides, from the parameter's value,
        /// which dependent communication objects and parameters are shown.
        /// </summary>
        private static void SetParameterAndComObjetsVisibleRecursive(Dictionary<string, DeviceParameter> dictDeviceParameter, Dictionary<string, DeviceCommunicationObject> dictDeviceComObjects, DeviceParameter curParam)
        {
            if (curParam.Parameter == null) return;
            var eibParam = curParam.Parameter;

            if (eibParam.LowAccess == ParameterAccessRight.ParamInaccessible && eibParam.HighAccess == ParameterAccessRight.ParamInaccessible)
                curParam.Visible = false;
            else curParam.Visible = true;
            DeviceCommunicationObject curDevCom = null;
            if (eibParam.DependentCommunicationObjects != null && eibParam.DependentCommunicationObjects.Count > 0)
                foreach (var com in eibParam.DependentCommunicationObjects)
                {
                    if (dictDeviceComObjects.TryGetValue(com.Key, out curDevCom))
                    {
                        // Each found communication object starts hidden and is shown only by one
                        // of the three checks below.
                        curDevCom.Visible = false;
                        if (curDevCom.ParentParameterValue == null)
                        {
                            curDevCom.Visible = true;
                            continue;
                        }
                        if (String.Compare(curDevCom.ParentParameterValue.ToString(), "NULL", true) == 0)//	Null als Value wird als wildcard auf alles erkannt
                        {
                            curDevCom.Visible = true;
                            continue;
                        }
                        // An empty or null parameter value leaves an object with a specific parent
                        // value hidden.
                        if (String.IsNullOrEmpty(curParam.Value))
                            continue;
                        // This match is case-sensitive, unlike the matching for dependent
                        // parameters. Example: value "1" shows an object whose parent value is "1"
                        // and hides one whose parent value is "2".
                        if (String.Compare(curParam.Value.ToString(), curDevCom.ParentParameterValue.ToString()) == 0)
                        {
                            curDevCom.Visible = true;
                            continue;
                        }
                    }
                }

            DeviceParameter curParam2 = null;
            if (eibParam.DependentParameters != null && eibParam.DependentParameters.Count > 0)
                foreach (var par in eibParam.DependentParameters)
                {
                    if (dictDeviceParameter.TryGetValue(par.Key, out curParam2))
                    {
                        // A dependent entry without a Parameter is skipped and keeps its current
                        // visibility.
                        if (curParam2.Parameter == null)
                            continue;
                        if (curParam2.Parameter.ParentParameterValue == null)
                        {
                            // Showing recurses, so the child's own access rights and its
                            // dependents are evaluated in turn.
                            SetParameterAndComObjetsVisibleRecursive(dictDeviceParameter, dictDeviceComObjects, curParam2);
                            continue;
                        }
                        if (String.Compare(curParam2.Parameter.ParentParameterValue.ToString(), "NULL", true) == 0)//	Null als Value wird als wildcard auf alles erkannt
                        {
                            SetParameterAndComObjetsVisibleRecursive(dictDeviceParameter, dictDeviceComObjects, curParam2);
                            continue;
                        }
                        // Case-insensitive match of the parent's current value against the value
                        // the child needs.
                        if (!String.IsNullOrEmpty(curParam.Value) && String.Compare(curParam.Value.ToString(), curParam2.Parameter.ParentParameterValue.ToString(), true) == 0)
                        {
                            SetParameterAndComObjetsVisibleRecursive(dictDeviceParameter, dictDeviceComObjects, curParam2);
                            continue;
                        }
                        // A child whose required value does not match is hidden together with its
                        // whole dependent subtree.
                        HideParameterAndComObjetsRecursive(dictDeviceParameter, dictDeviceComObjects, curParam2);
                    }

                }
        }

        /// <summary>
        /// Hides the parameter, every dependent communication object found in the dictionary, and
        /// recursively every dependent parameter, whatever their own parent values are.
        /// </summary>
        private static void HideParameterAndComObjetsRecursive(Dictionary<string, DeviceParameter> dictDeviceParameter, Dictionary<string, DeviceCommunicationObject> dictDeviceComObjects, DeviceParameter curParam)
        {
            if (curParam != null)
                curParam.Visible = false;
            if (curParam.Parameter == null) return;
            var eibParam = curParam.Parameter;
            DeviceCommunicationObject curDevCom = null;

            if (eibParam.DependentCommunicationObjects != null && eibParam.DependentCommunicationObjects.Count > 0)
                foreach (var com in eibParam.DependentCommunicationObjects)
                {
                    if (dictDeviceComObjects.TryGetValue(com.Key, out curDevCom))
                    {
                        curDevCom.Visible = false;
                    }
                }

            DeviceParameter curParam2 = null;
            // Keys missing from the dictionary are skipped silently.
            if (eibParam.DependentParameters != null && eibParam.DependentParameters.Count > 0)
                foreach (var par in eibParam.DependentParameters)
                {
                    if (dictDeviceParameter.TryGetValue(par.Key, out curParam2))
                    {
                        HideParameterAndComObjetsRecursive(dictDeviceParameter, dictDeviceComObjects, curParam2);
                    }
                }
        }
    }
}
