/*
 * An image symbol from a library. It loads a BitmapImage from its full path when one is given. Its
 * display name, sort order and visibility come from the library's SymbolCategory for its Category,
 * with fallbacks when that category is unknown. Only Category and ID are data members.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using CTEdit.Persistence;

namespace CTEdit.Core
{
    [DataContract]
    public class Symbol
    {
        /// <summary>
        /// Read by CategoryDisplay, SortOrder and Visible.
        /// </summary>
        private Library mLibrary;

        public Symbol(Library library, string fullPath, string name, string fileName)
        {
            this.mLibrary = library;

            FullPath = fullPath;
            if(!string.IsNullOrEmpty(fullPath))
            {
                // Loaded at construction; a null or empty path leaves Picture null, and a string
                // that Uri cannot parse throws UriFormatException.
                this._picture = new BitmapImage(new Uri(fullPath));
            }

            Name = name;
            FileName = fileName;
        }

        public string FileName { get; set; }

        public string FullPath { get; set; }

        public string Name { get; set; }

        private BitmapImage _picture;

        public BitmapImage Picture
        {
            get { return this._picture; }
            // Protected so subclasses can load or replace the picture themselves.
            protected set { this._picture = value; }            
        }
        [DataMember]
        public string Category { get; set; }

        public string CategoryDisplay
        {
            get
            {
                // Falls back to the raw Category key when the category is unknown or its name is
                // empty.
                SymbolCategory cat = mLibrary.GetSymbolCategory(Category);
                if (cat != null)
                {
                    string name = cat.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        return name;
                    }
                }
                return Category;
            }          
        }

        public int SortOrder
        {
            get {
                SymbolCategory cat = mLibrary.GetSymbolCategory(Category);
                if (cat != null)                
                {
                    return cat.SortOrder;
                }
                // Symbols of unknown categories sort after all known ones.
                return int.MaxValue;
            }
        }
        
        public bool Visible
        {
            get 
            {
                SymbolCategory cat = mLibrary.GetSymbolCategory(Category);
                // Symbols of unknown categories stay visible.
                return cat == null || cat.Visible;
            }
        }

        public int Width
        {
            get
            {
                if (this.Picture != null)
                {
                    // BitmapImage.Width is in device-independent units and is truncated to int; no
                    // picture gives 0.
                    return (int)this.Picture.Width;
                }
                return 0;
            }
        }

        public int Height
        {
            get
            {
                if (this.Picture != null)
                {
                    return (int)this.Picture.Height;
                }
                return 0;
            }
        }

        [DataMember]
        public int ID { get; set; }        

        public override string ToString()
        {
            return string.Format("{0}: {1}", this.Name, this.FileName);
        }
    }
}
