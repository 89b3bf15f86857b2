using System.ComponentModel;

namespace Ets.Plugin.Helper.Project
{
    /// <summary>
    /// Kennzeichnet die Eigenschaft, das Projekt verändert werden kann.
    /// </summary>
    public interface IModificationStatusProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Changes to Modified are announced through the inherited PropertyChanged event.
        /// </summary>
        bool Modified { get; set; }
    }
}
