using System.Xml.Serialization;

namespace Ets.Plugin.Helper.Project.eib
{
    /// <summary>
    /// Naming and identity data of a project object. Key is a string but must hold a positive
    /// integer of at most 31 bits, i.e. up to 2147483647.
    /// </summary>
    public interface IDescriptor
    {
        /// <summary>
        /// Name des Objektes.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Der Kurze Name des Objektes, der auch im easy verwendet wird.
        /// Kann beim benennen des Objektes durch den Benutzer vom 
        /// Default-Wert geändert werden.
        /// </summary>
        string ShortName { get; set; }
        /// <summary>
        /// Kurze Beschreibung des Objektes. Dieser Text kann von CTEdit verwendet werden.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Kommentar des Benutzers zum Objekt. Der Kommentar wird von CTEdit und easy verwendet und mit diesem gespeichert.
        /// </summary>
        string Comment { get; set; }
        /// <summary>
        /// Identifier des Objektes. Nur positiv ganzzahlige Werte erlaubt 31 bit.
        /// </summary>
        string Key { get; set; }
    }
}
