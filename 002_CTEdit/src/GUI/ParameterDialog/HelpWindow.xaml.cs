/*
 * Shows help for a parameter in a window whose frame loads one of two pages. With a key, it loads
 * a localized local MHTML help page anchored at that key. With no key, it loads a help URL taken
 * from the resources. The Help folder is looked up beside the directory of the workspace base
 * path. Navigation errors are shown in the frame and traced, and the window is shown either way.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Globalization;
using System.Diagnostics;

using CTEdit.Core;
using System.IO;

namespace CTEdit.GUI.ParameterDialog
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : System.Windows.Window
    {
        private static TraceSource TRACE = new TraceSource("HelpWindow");

        /// <summary>
        /// Backs ParameterName so that XAML can bind to it; it is registered without a default, so
        /// it reads null until it is set.
        /// </summary>
        public static readonly DependencyProperty ParameterNameProperty =
            DependencyProperty.Register("ParameterName", typeof(string), typeof(HelpWindow));

        public HelpWindow()
        {
            InitializeComponent();
        }

        public string ParameterName
        {
            get
            {
                return (string)this.GetValue(ParameterNameProperty);
            }
            set
            {
                this.SetValue(ParameterNameProperty, value);
            }
        }

        internal void Show(DataCollection activeData, string helpKey)
        {
            string basePath = activeData.WorkspaceOptions.BasePath;
            string helpUrl = null;

            // Drops the last path segment, so C:\Work\project becomes C:\Work and the Help folder
            // is looked up beside it.
            basePath = System.IO.Path.GetDirectoryName(basePath);
            string twoLetterLanguageName = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            string helpFile = System.IO.Path.Combine(basePath, String.Format("Help/RC-{0}.mht", twoLetterLanguageName));
            // Only the current culture's file is checked; the English name is then used without
            // checking that RC-en.mht exists.
            if (!File.Exists(helpFile))
            {
                // fallback language is english
                twoLetterLanguageName = "en";
            }

            if (helpKey == null)
            {
                // by default open a link to the help website
                helpUrl = CTEdit.Properties.Resources.HelpWindow_Url;
            }
            else
            {
                // get local help content description base on the name of the render property
                helpUrl = String.Format("mhtml:file:///{0}/Help/RC-{1}.mht#P{2}", basePath, twoLetterLanguageName, helpKey);
            }
            try
            {
                // Navigate to help html file
                frameContent.Navigate(new Uri(helpUrl));
            }
            catch (Exception ex)
            {
                // Putting the message in the frame is best effort; a second failure is ignored so
                // that the error is still traced and the window still opens.
                try
                {
                    frameContent.NavigateToString(ex.Message);
                }
                catch (Exception ) { }

                TRACE.TraceEvent(TraceEventType.Error, 1000, CTEdit.Properties.Resources.HelpWindow_Show_Error_navigating_to_help, helpKey, ex.Message);
            }
            Show();
        }


    }
}
