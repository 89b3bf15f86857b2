/*
 * Weather display configuration: the available display modes and the info items, with
 * GetDisplayedInfo returning only the used ones. CurrentDisplayMode returns an explicitly set
 * mode, or else resolves one from the workspace option WeatherDisplayModeID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ets.Plugin.Helper;

namespace CTEdit.Core
{
    [Dump]
    public class WeatherSetup
    {
        /// <summary>
        /// Explicitly set mode; while it is null the getter derives a mode on each read.
        /// </summary>
        WeatherDisplayMode _CurrentDisplayMode = null;

        private WorkspaceOptions mWorkspaceOptions;

        public WeatherSetup(WorkspaceOptions workspaceOptions)
        {
            this.mWorkspaceOptions = workspaceOptions;
            this.DisplayInfo = new ObservableCollection<WeatherInfo>();
            this.DisplayModes = new ObservableCollection<WeatherDisplayMode>();
        }

        public ObservableCollection<WeatherDisplayMode> DisplayModes { get; private set; }

        public ObservableCollection<WeatherInfo> DisplayInfo { get; private set; }

        public List<WeatherInfo> GetDisplayedInfo()
        {
            var infos = this.DisplayInfo.Where(elem => elem.IsUsed);
            // A snapshot list; later IsUsed changes or collection edits do not update it.
            return infos.ToList();
        }

        public WeatherDisplayMode CurrentDisplayMode
        {
            get
            {
                // The resolved mode is not stored, so it follows later changes of the option or
                // the list. Example: modes with IDs 1 and 2 and option 5 give DisplayModes[0].
                // With no modes the result is null.
                if (this._CurrentDisplayMode == null && this.DisplayModes != null && this.DisplayModes.Count > 0)
                {
                    int usedModeId = this.mWorkspaceOptions.WeatherDisplayModeID;

                    var elements = this.DisplayModes.Where(elem => elem.ID == usedModeId);
                    if (elements.Count() > 0)
                    {
                        return elements.First();
                    }
                    else
                    {
                        return this.DisplayModes[0];
                    }
                }

                return this._CurrentDisplayMode;
            }
            // Setting null returns to the derived behavior.
            set { this._CurrentDisplayMode = value; }
        }


        public void Clear()
        {
            // The explicitly set mode survives Clear and is still returned afterwards.
            this.DisplayInfo.Clear();
            this.DisplayModes.Clear();
        }
    }
}
