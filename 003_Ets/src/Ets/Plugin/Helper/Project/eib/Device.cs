using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;

namespace Ets.Plugin.Helper.Project.eib
{
    /// <summary>
    /// Library device: its parameters and communication objects by key. With visibility managed,
    /// the visible parameters are grouped into TopParameters (pages), which are rebuilt whenever a
    /// grouped parameter changes.
    /// </summary>
    [Serializable]
    public class Device : Descriptor
    {
        private readonly ParameterManager parameterManager;
        private Dictionary<string, string> cachedParameterValues = new Dictionary<string, string>();

        /// <param name="manageVisibility">true: parameter and object visibility and the pages
        /// follow the parameter values</param>
        public Device(bool manageVisibility)
        {
            DeviceParameters = new Dictionary<string, DeviceParameter.DeviceParameter>();
            DeviceCommunicationObjects = new Dictionary<string, DeviceCommunicationObject>();
            if (manageVisibility)
            {
                parameterManager = new ParameterManager(this);
            }
        }

        public Dictionary<string, DeviceParameter.DeviceParameter> DeviceParameters { get; private set; }

        public Dictionary<string, DeviceCommunicationObject> DeviceCommunicationObjects { get; private set; }

        private ObservableCollection<TopParameter> topParameters;

        public ObservableCollection<TopParameter> TopParameters
        {
            get
            {
                if (parameterManager != null)
                    return parameterManager.TopParameters;
                if (topParameters == null)
                    topParameters = new ObservableCollection<TopParameter>();
                return topParameters;
            }
        }

        /// <summary>
        /// Links each parameter to its dependent parameters once all parameters exist, then works out
        /// visibility and pages.
        /// </summary>
        /// <param name="forwardReferences">parameter key -> keys of its dependent parameters</param>
        /// <param name="backwardReferences">parameter key -> key of its parent parameter</param>
        protected void UpdateParameters(Dictionary<string, List<string>> forwardReferences, Dictionary<string, string> backwardReferences)
        {
            foreach (KeyValuePair<string, List<string>> reference in forwardReferences)
            {
                UIParameter parent = DeviceParameters[reference.Key].Parameter;
                foreach (string dependentKey in reference.Value)
                {
                    AddDependent(parent, DeviceParameters[dependentKey].Parameter);
                }
            }
            foreach (KeyValuePair<string, string> reference in backwardReferences)
            {
                AddDependent(DeviceParameters[reference.Value].Parameter, DeviceParameters[reference.Key].Parameter);
            }

            if (parameterManager != null)
            {
                parameterManager.Recalculate();
            }
        }

        private static void AddDependent(UIParameter parent, UIParameter dependent)
        {
            if (!parent.DependentParameters.Contains(dependent))
            {
                parent.DependentParameters.Add(dependent);
            }
        }

        /// <summary>
        /// Keeps the current value of every parameter for a later RollbackParameterValues.
        /// </summary>
        public void CacheParameterValues()
        {
            cachedParameterValues = new Dictionary<string, string>();
            foreach (DeviceParameter.DeviceParameter param in DeviceParameters.Values)
            {
                cachedParameterValues[param.Key] = param.Value;
            }
        }

        /// <summary>
        /// Restores the values kept by the last CacheParameterValues.
        /// </summary>
        public void RollbackParameterValues()
        {
            foreach (KeyValuePair<string, string> cached in cachedParameterValues)
            {
                DeviceParameter.DeviceParameter param;
                if (DeviceParameters.TryGetValue(cached.Key, out param))
                {
                    param.Value = cached.Value;
                }
            }
        }
    }
}
