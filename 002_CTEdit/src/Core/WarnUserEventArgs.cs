/*
 * Event arguments telling the interface about a validation warning: its target type, whether it is
 * active, and whether it concerns a channel. The two-argument constructor leaves IsChannel false,
 * and all three values are fixed after construction.
 */
using System;

namespace CTEdit.Core
{    
    /// <summary>
    /// Event to inform GUI about issue with validation
    /// </summary>
    public class WarnUserEventArgs : EventArgs
    {
        public WarnUserEventArgs(ParameterTargetType warnType, bool isActive)
        {
            this.WarnType = warnType;
            this.IsActive = isActive;
        }

        public WarnUserEventArgs(ParameterTargetType warnType, bool isActive, bool isChannel)
        {
            this.WarnType = warnType;
            this.IsActive = isActive;
            this.IsChannel = isChannel;
        }

        public ParameterTargetType WarnType { get; private set; }

        public bool IsActive { get; private set; }

        public bool IsChannel { get; private set; }
    }
}
