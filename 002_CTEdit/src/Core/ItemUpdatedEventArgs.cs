using System;

namespace CTEdit.Core
{
    /// <summary>
    /// Reports a localized text that was edited.
    /// </summary>
    public class ItemUpdatedEventArgs : EventArgs
    {
        public ItemUpdatedEventArgs(LocalizedItem item)
        {
            this.Item = item;
        }

        public LocalizedItem Item { get; private set; }
    }
}
