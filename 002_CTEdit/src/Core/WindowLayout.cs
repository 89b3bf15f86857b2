/*
 * Saves and restores the docking layouts of a window's Infragistics XamDockManager instances as
 * XML files in a Layout folder under the workspace output path. Both entry points do nothing
 * unless the window is an RCUserControl with ActiveData set. Loading walks the logical tree and
 * saving walks the visual tree, and each walk matches only the exact XamDockManager type. Each
 * manager maps to its own file, named from the fixed prefix and the manager's Name, so an equal
 * Name links a save to a later load.
 */
#region Using directives

using CTEdit.Controls;
using Infragistics.Windows.DockManager;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Markup;
using System.IO;

#endregion

namespace CTEdit.Core
{
    public class WindowLayout
    {
        /// <summary>
        /// Prepended to each dock manager's Name. For example, a manager named dmMain uses
        /// CTEdit1dmMain.xml.
        /// </summary>
        private const string FileLayoutPrefix = "CTEdit1";

        #region Layout Load Save
        public static void LoadWindowLayout(UserControl window)
        {
            // The pattern match binds rcWindow. Any other control type, or a missing ActiveData,
            // skips loading entirely.
            if (window is RCUserControl rcWindow && rcWindow.ActiveData != null)
            {
                string directory = WindowLayout.GetLayoutDirectory(rcWindow.ActiveData.WorkspaceOptions);
                List<DependencyObject> lstDepObjs = new List<DependencyObject>();
                // Fills lstDepObjs with every logical descendant whose type is exactly
                // XamDockManager.
                WindowLayout.LogicalDownwardSearch<Infragistics.Windows.DockManager.XamDockManager>(window, lstDepObjs);
                foreach (DependencyObject depObj in lstDepObjs)
                {
                    if (depObj.GetType() == typeof(Infragistics.Windows.DockManager.XamDockManager))
                    {
                        if (depObj is Infragistics.Windows.DockManager.XamDockManager dm)
                        {
                            string fileName = WindowLayout.FileLayoutPrefix + dm.Name + ".xml";
                            string layoutPath = Path.Combine(directory, fileName);

                            // A manager with no saved file keeps its current layout, and no error
                            // is raised.
                            if (File.Exists(layoutPath))
                            {
                                // FileMode.Open opens the existing file for reading, and the
                                // stream is closed after LoadLayout returns.
                                using (FileStream stream = new FileStream(layoutPath, FileMode.Open))
                                {
                                    dm.LoadLayout(stream);
                                }
                            }
                        }
                    }
                }
            }

        }
        public static void SaveWindowLayout(UserControl window)
        {
            if (window is RCUserControl rcUserControl && rcUserControl.ActiveData != null)
            {
                string directory = WindowLayout.GetLayoutDirectory(rcUserControl.ActiveData.WorkspaceOptions);
                // GetLayoutDirectory ends with a separator, so GetDirectoryName yields the Layout
                // folder itself. That folder is created if absent, before any file is written.
                if (!Directory.Exists(Path.GetDirectoryName(directory)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(directory));
                }

                // Saving collects managers through the visual tree rather than the logical tree
                // used when loading.
                List<DependencyObject> lstDepObjs = WindowLayout.VisualDownwardSearch<XamDockManager>(window);
                foreach (DependencyObject depObj in lstDepObjs)
                {
                    if (depObj.GetType() == typeof(XamDockManager))
                    {
                        if (depObj is XamDockManager dm)
                        {
                            string fileName = WindowLayout.FileLayoutPrefix + dm.Name + ".xml";
                            // Recomputes the same folder as directory above, from the current
                            // workspace options.
                            string layoutPath =Path.Combine(WindowLayout.GetLayoutDirectory(rcUserControl.ActiveData.WorkspaceOptions), fileName);

                            if (!string.IsNullOrEmpty(layoutPath))
                            {
                                // FileMode.Create overwrites any earlier layout file with the same
                                // name.
                                using (FileStream stream = new FileStream(layoutPath, FileMode.Create))
                                {
                                    dm.SaveLayout(stream);
                                }
                            }

                        }
                    }
                }
            }
        }
        private static string GetLayoutDirectory(WorkspaceOptions workspaceOptions)
        {
            // The trailing backslash marks the result as a folder path. For an OutputPath of
            // C:\Out, this gives C:\Out\Layout\.
            string directory = Path.Combine(workspaceOptions.OutputPath, @"Layout\");
            return directory;
        }
        #endregion
    
        #region Visual,Logical tree search
        /// <summary>
        /// Search Visually for elements of Type T in source's children
        /// </summary>
        /// <typeparam name="T">type to return</typeparam>
        /// <param name="source"></param>
        /// <returns>list of visual elements of type T</returns>
        private static List<DependencyObject> VisualDownwardSearch<T>(DependencyObject source)
        {
            List<DependencyObject> lstDepObjs = new List<DependencyObject>();
            int iChildCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(source);

            for (int i = 0; i < iChildCount; i++)
            {
                DependencyObject depObj = System.Windows.Media.VisualTreeHelper.GetChild(source, i);

                // This is an exact type comparison, so subclasses of T are not collected.
                if (depObj.GetType() == typeof(T))
                {
                    lstDepObjs.Add(depObj);
                }

                // Recursivly search Child objects.
                
                List<DependencyObject> tmp = VisualDownwardSearch<T>(depObj);
                // The search continues below a match, so nested instances are found too. Contains
                // skips entries already in the list.
                foreach (DependencyObject childObj in tmp)
                {
                    if (!lstDepObjs.Contains(childObj))
                    {
                        lstDepObjs.Add(childObj);
                    }
                }
            }
            // Returns an empty list for a leaf with no visual children.
            return lstDepObjs;
        }
        /// <summary>
        /// Search Logically for element of Type T in source's children
        /// </summary>
        /// <typeparam name="T">Type to return</typeparam>
        /// <param name="source">source for logical tree search</param>
        /// <param name="lstDepObjs">list with depency objcts of type T</param>
        private static void LogicalDownwardSearch<T>(DependencyObject source, List<DependencyObject> lstDepObjs)
        {
            // Get content.
            foreach (object childObject in LogicalTreeHelper.GetChildren(source))
            {
                // If the content is a DependencyObject.
                if (childObject is DependencyObject)
                {
                    // If the object is the regular type.
                    if (childObject.GetType() == typeof(T))
                    {
                        // Add element.
                        lstDepObjs.Add(childObject as DependencyObject);
                    }
                    // Recursivly search sub objects.
                    WindowLayout.LogicalDownwardSearch<T>(childObject as DependencyObject, lstDepObjs);
                }
            }
        }
        #endregion
    }
}
