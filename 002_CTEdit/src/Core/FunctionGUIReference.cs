/*
 * Pairs either a Function or a ControlLayer with an optional reference object (a Channel or a
 * Scene) and builds localized display names from them. GetName formats the control's header or the
 * function's NameFormat with the reference's name in the requested language. NameDisplay uses the
 * project's active language, and SetDefaultNames writes one name per active language into a
 * LayerItem's texts. Each constructor sets only one of Function or Control, and GetName checks
 * Control first.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;

namespace CTEdit.Core
{
    internal class FunctionGUIReference
    {
        private static Log.Logger _log = new Log.Logger("FunctionGUIReference");

        private Project mProject;

        public FunctionGUIReference(Function func, Project project)
            : this(func, project, null)
        {
        }

        public FunctionGUIReference(Function func, Project project, Object reference)
        {
            this.Function = func;
            this.Reference = reference;
            mProject = project;
        }

        public FunctionGUIReference(ControlLayer control, Project project)
            : this(control, project, null)
        {
        }

        public FunctionGUIReference(ControlLayer control, Project project, Object reference)
        {
            this.Control = control;
            this.Reference = reference;
            mProject = project;
        }

        public Function Function { get; set; }
        public ControlLayer Control { get; private set; }
        public Object Reference { get; set; }

        public string GetReferenceKey()
        {
            if (Reference != null)
            {
                // Only a Channel reference has a key here, so a Scene reference or no reference
                // gives null.
                if (Reference is Channel)
                {
                    return ((Channel)Reference).Key;
                }
            }
            return null;
        }

        public void SetDefaultNames(LayerItem li, bool clear)
        {
            if (li == null || li.Texts == null)
                return;
            // With clear false, only languages whose text is null or empty are filled, so names
            // already entered are kept; with clear true every active language is overwritten.
            foreach (string langId in mProject.GetActiveLanguageIDs())
                if (clear || String.IsNullOrEmpty(li.Texts.GetString(langId)))
                    li.Texts.SetString(langId, GetName(langId));
        }

        public string NameDisplay
        {
            get
            {
                return GetName(mProject.ActiveLanguage);
            }
        }

        private string GetName(String langId)
        {
            if (Control != null)
            {
                // The header is used as a format string with the channel name as {0}: a header
                // "Dim {0}" with channel name "Kitchen" gives "Dim Kitchen". Without a Channel
                // reference the header comes back unformatted.
                string val = (string)Control.Header;
                Channel channel = Reference as Channel;
                if (channel != null)
                {
                    string ref_name = channel.GetName(langId);
                    val = String.Format(val, ref_name);
                    return val;
                }
                else
                {
                    return val;
                }
            }
            else if (this.Function != null)
            {
                Function func = this.Function;
                string ref_name = null;
                if (Reference is Channel)
                    ref_name = ((Channel)Reference).GetName(langId);
                else if (Reference is Scene)
                    ref_name = ((Scene)Reference).GetName(langId);
                string val = func.Header;
                try
                {
                    // A missing reference name becomes an empty string, so {0} in NameFormat
                    // formats as nothing.
                    string prm = (ref_name == null ? "" : (string)ref_name);
                    val = String.Format(func.NameFormat, prm);
                }
                catch(Exception ex)
                {
                    // If formatting throws, for example on a malformed NameFormat, the error is
                    // logged and val keeps func.Header.
                    _log.LogByLine(TraceLevel.Error, "GetName: function key={0} error: {1}",
                        func.Key, ex.Message);
                }

                // A format that yields an empty string also falls back to the header.
                if (String.IsNullOrEmpty(val))
                    val = func.Header;

                return val;
            }
            // Neither a control nor a function is set, so there is no name to build.
            return "";
        }

    }
}
