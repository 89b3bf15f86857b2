using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Ets.Plugin.Helper
{
    /// <summary>
    /// Der XmlLangFilterNodeReader verfolgt das XmlLang Attribut im Dokument und
    /// filtert nach den gwünschten XmlLang werten heraus.
    /// </summary>
    public class XmlLangFilterNodeReader : XmlNodeReader
    {
        // Hier liegt  der gewünschte Filter
        private ArrayList xmlLangs;

        /// <summary>
        /// Instances come only from the static Create methods, which load the whole document into
        /// memory first.
        /// </summary>
        private XmlLangFilterNodeReader(XmlNode node, string[] xmLangsOfInterest) : base(node)
        {
            // Contains compares with Equals, so matching is case-sensitive: "de-DE" does not match
            // "DE-DE".
            xmlLangs = new ArrayList(xmLangsOfInterest);
        }

        /// <summary>
        /// Erstellt den Xml Reader aus einem Stream-Objekt und einem einzelnen Sprache-String und liefert eine
        /// XmlReader zum ausgewählt lesen von Knoten aus der XmlDatei.
        /// </summary>
        /// <param name="resFile">Der geöffnete Stream</param>
        /// <param name="xmlLang">Der einzelne Sprache-String zum suchen der Objekte in der XML Datei</param>
        /// <returns>Den XmlReader</returns>
        public static XmlReader Create(Stream resFile, string xmlLang)
        {
            // A null or empty language is rejected before the stream is touched.
            if (string.IsNullOrEmpty(xmlLang))
            {
                throw new ArgumentNullException("xmlLang Argument must be set and not empty");
            }
            if (resFile == null)
            {
                throw new ArgumentNullException("File content is missing!");
            }

            // XmlDokument mit der Datei laden
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            // The stream is read completely here. Closing it remains the caller's job.
            doc.Load(resFile);

            return new XmlLangFilterNodeReader(doc, new string[] { xmlLang });
        }
        /// <summary>
        /// Erstellt den Xml Reader aus einem XML-String und einem einzelnen Sprache-String und liefert eine
        /// XmlReader zum ausgewählt lesen von Knoten aus der XmlDatei.
        /// </summary>
        /// <param name="xmlString">Der XML-Text</param>
        /// <param name="xmlLang">Der einzelne Sprache-String zum suchen der Objekte in der XML Datei</param>
        /// <returns>Den XmlReader</returns>
        public static XmlReader CreateFromText(string xmlString, string xmlLang)
        {
            if (string.IsNullOrEmpty(xmlLang))
            {
                throw new ArgumentNullException("xmlLang Argument must be set and not empty");
            }
            if (xmlString == null)
            {
                throw new ArgumentNullException("string content is missing!");
            }

            // XmlDokument mit dem Text laden
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlString);

            return new XmlLangFilterNodeReader(doc, new string[] { xmlLang });
        }


        /// <summary>
        /// Erstellt den Xml Reader aus einer Datei auf der Platte und liefert eine
        /// XmlReader zum ausgewählt lesen von Knoten aus der XmlDatei.
        /// </summary>
        /// <param name="filename">So genannter voll qualifizierten Dateiname</param>
        /// <param name="xmLangsOfInterest">String-Array mit den auszufilternde Xml:lang="XX">attributen for example: "EN-US", "DE-DE"</param>
        public static XmlReader Create(string filename, string[] xmLangsOfInterest)
        {
            // Only null is rejected. An empty array lets no element with an xml:lang in scope
            // through.
            if (xmLangsOfInterest == null)
            {
                throw new ArgumentNullException("xmLangsOfInterest Argument must be set and not empty");
            }
            //XmlDokument mit der Datei laden
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filename);

            return new XmlLangFilterNodeReader(doc, xmLangsOfInterest);
        }


        /// <summary>
        /// Erstellt den Xml Reader aus einer Datei auf der Platte und liefert eine
        /// XmlReader zum ausgewählt lesen von Knoten aus der XmlDatei.
        /// </summary>
        /// <param name="filename">So genannter voll qualifizierten Dateiname</param>
        /// <param name="xmlLang">String mit dem auszufilternde Xml:lang="XX">attribut for example: "EN-US", "DE-DE"</param>
        public static XmlReader Create(string filename, string xmlLang)
        {
            if (string.IsNullOrEmpty(xmlLang))
            {
                throw new ArgumentNullException("xmlLang Argument must be set and not empty");
            }

            // Wraps the single language in an array and uses the multi-language overload.
            return XmlLangFilterNodeReader.Create(filename, new string[] { xmlLang });
        }

        public override bool Read()
        {
            bool retValue;
            retValue = base.Read();

            if (retValue)
            {
                if (this.NodeType == XmlNodeType.Element)
                {
                    // XmlLang is the in-scope value inherited from the nearest ancestor with
                    // xml:lang. Elements with no language in scope pass unfiltered.
                    string lang = this.XmlLang;
                    if (!string.IsNullOrEmpty(lang))
                    {
                        // An element passes only if its language is in the filter list.
                        retValue = xmlLangs.Contains(lang);
                        if (!retValue)
                        {
                            // Einen anderen XmlLang Wert gefunden, deshalb solange lesen wie wir keinen
                            // Knoten mit einem XmlLang Wert finden oder beim nächsten Knoten ist.
                            if (!this.IsEmptyElement)
                            {
                                int depth = this.Depth;
                                while (base.Read() && this.Depth > depth)
                                {
                                }
                            }
                            retValue = this.Read();
                            // A rejected element's content and end tag are passed over, then this same
                            // Read is called again, so rejected elements that follow each other are skipped recursively.
                            // Skip runs only when that read reports no further node.
                            if (!retValue)
                            {
                                //Noch ein hack... Wenn kein korrespondierender XmlLang Knoten folgt, 
                                // setze den Reader an das Ende des aktuelle Elements.
                                this.Skip();
                            }
                        }
                    }
                }
            }
            return retValue;
        }
    }
}
