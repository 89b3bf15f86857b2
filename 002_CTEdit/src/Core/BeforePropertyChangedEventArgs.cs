using System;

namespace CTEdit.Core
{
    /// <summary>
    /// Names the changed property and carries its value from before the change.
    /// </summary>
    public class BeforePropertyChangedEventArgs : EventArgs
    {
        public BeforePropertyChangedEventArgs(string propertyName, object oldValue)
        {
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
        }

        public string PropertyName { get; private set; }

        public object OldValue { get; private set; }
    }
}
