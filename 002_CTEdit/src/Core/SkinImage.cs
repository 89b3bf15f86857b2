using System;
using System.Runtime;
using System.Windows.Media.Imaging;
using Ets.Plugin.Helper;
using CTEdit.Persistence;

namespace CTEdit.Core
{
    /// <summary>
    /// additional data for background images
    /// </summary>
    [Dump]
    public class SkinImage : Symbol
    {
        /// <summary>
        /// picture type (type file within Resource folder - images, icons,...)
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// each image has its own key
        /// </summary>
        public string Key { get; private set; }

        public bool NoProcess { get; set; }
        

        public SkinImage(Library library, string type, string key, string path,bool noProcess)
            : base(library, null, path, path)
        {
            if (path != null)
            {
                int index = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                if (index > -1)
                {
                    // Name becomes the file name only; a path without a separator keeps the whole
                    // path.
                    this.Name = path.Substring(index + 1);
                }

                // noProcess property allow to load not that huge pictures!
                if (!noProcess)
                {
                    this.Picture = new BitmapImage(new Uri(path));
                }
            }

            this.Type = type;
            this.Key = key;
            this.NoProcess = noProcess;
        }
    }
}
