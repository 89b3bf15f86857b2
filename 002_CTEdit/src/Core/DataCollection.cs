using CTEdit.GUI.Helper;

namespace CTEdit.Core
{
    /// <summary>
    /// Root holder of the editor's data. Library items keep a reference to it and read Project and
    /// Library when they are used, because both are replaced after the items were built (a new
    /// library on every load, a new project on open or import).
    /// </summary>
    public class DataCollection
    {
        public DataCollection()
        {
        }

        public Project Project { get; set; }

        public CTEdit.Persistence.Library Library { get; set; }

        public WorkspaceOptions WorkspaceOptions { get; set; }

        /// <summary>
        /// Set only in plug-in mode: the installation tool's device, which carries its own data
        /// collection in ActiveData.
        /// </summary>
        public Ets3DeviceAdapter Device { get; set; }
    }
}
