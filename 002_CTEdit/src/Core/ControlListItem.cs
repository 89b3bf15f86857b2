/*
 * Describes one entry of a control list: its text, symbol path, localized file names, icon number
 * and language flag. It keeps a reference to its owning project, and the Symbol property resolves
 * the path against that project's active skin on every read instead of storing a symbol.
 */
using System;
using System.Runtime.Serialization;

namespace CTEdit.Core
{
    [DataContract]
    public class ControlListItem : ICloneable
    {
        /// <summary>
        /// Not a DataMember, so the project link comes only from the constructor.
        /// </summary>
        private readonly Project mProject;

        [DataMember]
        public string SymbolPath { get; set; }

        [DataMember]
        public string Text { get; set; }

        public ControlListItem(Project project)
        {
            mProject = project;
        }


        public Symbol Symbol
        {
            // Looked up again on each read, so a change to SymbolPath or to the active skin is
            // reflected immediately.
            get { return mProject.ActiveSkin.FindSymbol(SymbolPath); }
        }

        [DataMember]
        public LocalizedResource FileNames { get; set; }

        [DataMember]
        public int IconID { get; set; }

        [DataMember]
        public bool IsLanguageDependent { get; set; }

        /// <summary>
        /// Copies Text, SymbolPath, FileNames, IconID and IsLanguageDependent.
        /// </summary>
        public object Clone()
        {
            // Shares the same owning project as the original.
            return new ControlListItem(mProject) { Text = Text, SymbolPath = SymbolPath, FileNames = FileNames, IconID = IconID, IsLanguageDependent = IsLanguageDependent };
        }

        public ControlListItem Clone(Project newProject)
        {
            return new ControlListItem(newProject) { Text = Text, SymbolPath = SymbolPath, FileNames = FileNames, IconID = IconID, IsLanguageDependent = IsLanguageDependent };
        }
    }
}
