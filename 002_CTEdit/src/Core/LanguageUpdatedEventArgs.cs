using System;

namespace CTEdit.Core
{
    /// <summary>
    /// Reports an edited field of a project language, with the language as it was before the
    /// edit.
    /// </summary>
    public class LanguageUpdatedEventArgs : EventArgs
    {
        public LanguageUpdatedEventArgs(string field, Language item, Language old)
        {
            this.Field = field;
            this.Item = item;
            this.OldItem = old;
        }

        public string Field { get; private set; }

        public Language Item { get; private set; }

        public Language OldItem { get; private set; }
    }
}
