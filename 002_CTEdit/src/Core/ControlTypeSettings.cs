/*
 * Pairs a control type with a set of per-function boolean settings that exist only in memory. The
 * settings dictionary is created on the first add, the first value stored for a key wins, and
 * reading a key that was never added returns false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CTEdit.Core
{
    [DataContract]
    public class ControlTypeSettings
    {
        

        [field: NonSerialized]
        private Dictionary<ControlTypeFunctionSetting, bool> _ControlSettings = null;

        [field: NonSerialized]
        private ControlType _Control = null;

        [DataMember]
        public ControlType Control
        {
            get
            {
                return _Control;
            }
            set
            {
                _Control = value;
            }
        }

        public void ControlAddSetting(ControlTypeFunctionSetting key, bool value)
        {
            if (_ControlSettings == null)
            {
                _ControlSettings = new Dictionary<ControlTypeFunctionSetting, bool>();
            }

            // A repeated add for an existing key is ignored rather than overwriting the earlier
            // value.
            if (!_ControlSettings.ContainsKey(key))
            {
                _ControlSettings.Add(key, value);
            }
        }

        public bool ControlGetSetting(ControlTypeFunctionSetting key)
        {
            bool value;
            if (_ControlSettings != null && _ControlSettings.TryGetValue(key, out value))
            {
                return value;
            }

            // Also reached when no setting was ever added.
            return false;
        }
    }
}
