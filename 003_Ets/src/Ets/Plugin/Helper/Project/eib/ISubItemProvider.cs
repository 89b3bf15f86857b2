using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ets.Plugin.Helper.Project.eib
{
    /// <summary>
    /// Definiert ein Interfache für das ableiten von Subitems (Kinderliste.
    /// </summary>
    public interface ISubItemProvider
    {
        /// <summary>
        /// Child items are exposed only through their display text.
        /// </summary>
        IEnumerable<IGUIText> SubItems { get; }
    }
}
