namespace Ets.Plugin.Helper.Project.eib
{
    /// <summary>
    /// Kennzeichnet ein Chanelobjekt das über StdText verfügt
    /// welches im CTEdit richtung Benutzer bzw. in der Freigabeliste angezeigt wird.
    /// </summary>
    public interface IGUIText
    {
        /// <summary>
        /// Text shown to the user for this object. It is read-only through this interface.
        /// </summary>
        string StdText { get; }
    }
}
