namespace Ets.Plugin.Helper.Project
{
    /// <summary>
    /// Kennzeichnet ein Eigenschaftsobjekt über eine Hauptkategorie und eine Ulterkategorie
    /// für die Anzeige im PropertyGrid
    /// </summary>
    public interface ICategory
    {
        /// <summary>
        /// Main category groups properties in the PropertyGrid, and SubCategory refines it.
        /// </summary>
        string MainCategory { get; }
        string SubCategory { get; }

    }
}
