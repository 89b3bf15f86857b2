/*
 * Event argument types that pass a device parameter to handlers; the derived type also carries a
 * new value as text.
 */
using System;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;

namespace CTEdit.GUI.ParameterDialog
{
    public class DevParametersEventArgs:EventArgs
    {
        public DeviceParameter Device { get; set; }

        public DevParametersEventArgs(DeviceParameter dev)
        {
            this.Device = dev;
        }
    }
  
    public class DevParamNewValueEventArgs : DevParametersEventArgs
    {
        public string TextValue { get; set; }

        public DevParamNewValueEventArgs(DeviceParameter dev, string txtValue)
            : base(dev)
        {
            // The text is stored as given and is not parsed or checked against the parameter here.
            this.TextValue = txtValue;
        }
    }
}
