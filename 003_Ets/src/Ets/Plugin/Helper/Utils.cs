using System;
using System.IO;
using System.Xml;

namespace Ets.Plugin.Helper
{
    /// <summary>
    /// Diverse Hilfsmethoden
    /// </summary>
    public static class Utils
    {
        public static void CopyFilesForDevelopment(String path)
        {
        }
        /// <summary>
        /// Funktion zum rekursiven Kopieren von Verzeichnissen
        /// </summary>
        /// <param name="sourceDirectory">Quell-Verzeichnis</param>
        /// <param name="targetDirectory">Ziel-Verzeichnis</param>
        /// <remarks>
        /// Die Funktion kopiert alle Dateien aus dem Quell-Verzeichnis
        /// ins Ziel-Verzeichnis, einschließlich aller Unterverzeichnisse.
        /// </remarks>
        private static void CopyRecursive(String sourceDirectory, String targetDirectory)
        {
            // Objekte für die verwendatenten Pfade erstellen
            var sourcedir = new DirectoryInfo(sourceDirectory);
            var targetdir = new DirectoryInfo(targetDirectory);

            // gibt es das Ziel-Verzeichnis schon?
            // wenn nein, erstelle es
            if (!targetdir.Exists)
            {
                targetdir.Create();
            }

            // gehe alle Dateien im Quell-Verzeichnis durch
            // und kopiere diese mit der Originalstruktur ins Ziel-Verzeichnis
            foreach (var file in sourcedir.GetFiles())
            {
                // Overwrite is true, so existing files of the same name in the target are
                // replaced.
                File.Copy(file.FullName, Path.Combine(targetDirectory, file.Name), true);

            }
            // A subdirectory whose name starts with "." is skipped together with everything below
            // it.
            foreach (var subdir in sourcedir.GetDirectories())
            {
                if (!subdir.Name.StartsWith("."))
                {
                    // Recursion depth equals the depth of the source tree.
                    CopyRecursive(subdir.FullName, Path.Combine(targetDirectory, subdir.Name));
                }
            }
        }
        /// <summary>
        /// Erweiterungsmethode für XmlElement zum einfachen Anfügen von Attributen.
        /// </summary>
        /// <param name="element">das Xml-Element</param>
        /// <param name="name">Name des Attributs</param>
        /// <param name="value">Wert des Attributs</param>
        /// <returns>das Xml-Element zwecks Fluent-API</returns>
        public static XmlElement AppendAttribute(this XmlElement element, string name, string value)
        {
            // The element must belong to a document, because the attribute is created through its
            // OwnerDocument.
            XmlAttribute attr = element.OwnerDocument.CreateAttribute(name);
            attr.Value = value;
            // Appending a name that is already present replaces the old attribute.
            element.Attributes.Append(attr);

            // Returns the same element so calls can be chained, e.g. e.AppendAttribute("a",
            // "1").AppendAttribute("b", "2").
            return element;
        }
        /// <summary>
        /// Erweiterungsmethode für XmlElement zum einfachen Erstellen von neuen Elementen.
        /// </summary>
        /// <param name="parent">das Xml-Element, das angebunden werden soll</param>
        /// <param name="name">Name des zu erstellenden Xml-Elements</param>
        /// <returns>das frisch erstellte Xml-Element</returns>
        public static XmlElement AppendElement(this XmlElement parent, string name)
        {
            // The child is created by the parent's OwnerDocument so that AppendChild accepts it.
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);

            // Returns the new child rather than the parent, so chained calls go one level deeper.
            return element;
        }
    }
	
    /// <summary>
    /// Kennzeichnung der Eigenschaften, die in einem unterliegenden Objekt auftreten 
    /// sollen, die von 
    /// einem <see cref="PropertyGrid"/> angezeigt werden.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class DumpAttribute : Attribute
    {
        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        public DumpAttribute()
        {
        }
    }
}
