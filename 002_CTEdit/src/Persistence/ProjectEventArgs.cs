/*
 * Wraps a Core.Project as event data, fixed at construction and exposed read-only.
 */
using System;

namespace CTEdit.Persistence
{
    public class ProjectEventArgs : EventArgs
    {
        private Core.Project mProject;

        public ProjectEventArgs(Core.Project project)
        {
            // Stored as given, with no null check.
            mProject = project;
        }

        public Core.Project Project
        {
            get { return mProject; }
        }
    }    
}
