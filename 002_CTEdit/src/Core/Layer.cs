using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;

namespace CTEdit.Core
{
    /// <summary>
    /// A page of the display: a template of the library or a page of the project, cloned from a
    /// template. Its items are the button slots of the page.
    /// </summary>
    [Serializable]
    [DataContract]
    [Checksum]
    public class Layer : INotifyPropertyChanged, ICloneable
    {
        private string _Key;
        private string _Name;
        private LayerType _Type;
        private int _LayerGuiPosition;
        private bool _IsInEditMode;

        public Layer()
        {
            Childs = new ObservableCollection<LayerItem>();
        }

        [DataMember]
        [Checksum]
        public string Key
        {
            get { return _Key; }
            set { _Key = value; OnPropertyChanged("Key"); }
        }

        [DataMember]
        [Checksum]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// Key of the generated page group (for example "@Alarm@" or "Blind:C1:"); null for pages
        /// the user added.
        /// </summary>
        [DataMember]
        [Checksum]
        public string GroupKey { get; set; }

        /// <summary>
        /// Key of the library template the page was cloned from.
        /// </summary>
        [DataMember]
        [Checksum]
        public string LayerTemplate { get; set; }

        [DataMember]
        [Checksum]
        public LayerType Type
        {
            get { return _Type; }
            set { _Type = value; OnPropertyChanged("Type"); }
        }

        [DataMember]
        [Checksum]
        public int Width { get; set; }

        [DataMember]
        [Checksum]
        public int Height { get; set; }

        /// <summary>
        /// Index of the page in its section of the page tree. A change is announced, and the
        /// project renumbers the following pages of the same type from it.
        /// </summary>
        [DataMember]
        [Checksum]
        public int LayerGuiPosition
        {
            get { return _LayerGuiPosition; }
            set { _LayerGuiPosition = value; OnPropertyChanged("LayerGuiPosition"); }
        }

        /// <summary>
        /// Sort order of generated pages inside their group; not saved with the project.
        /// </summary>
        public int LayerID { get; set; }

        [DataMember]
        [Checksum]
        public float DisplaySize { get; set; }

        [DataMember]
        [Checksum]
        public bool ClearScreen { get; set; }

        /// <summary>
        /// Library templates only: whether the user may add a page from this template.
        /// </summary>
        public bool VisibleToUser { get; set; }

        [DataMember]
        public bool IsInEditMode
        {
            get { return _IsInEditMode; }
            set { _IsInEditMode = value; OnPropertyChanged("IsInEditMode"); }
        }

        [DataMember]
        [Checksum]
        public ObservableCollection<LayerItem> Childs { get; private set; }

        /// <summary>
        /// The home page is the first top page; the page tree keeps positions counted from 0.
        /// </summary>
        public bool IsHomeLayer()
        {
            return Type == LayerType.TopLayer && LayerGuiPosition == 0;
        }

        /// <summary>
        /// Null when no item has this key.
        /// </summary>
        public LayerItem GetItem(string key)
        {
            return Childs.FirstOrDefault(item => key != null && key.Equals(item.Key));
        }

        /// <summary>
        /// Fills the item texts of all project languages that have none yet from the template's
        /// default texts.
        /// </summary>
        public void SyncText()
        {
            foreach (LayerItem item in Childs)
            {
                item.SyncText(0, false);
            }
        }

        /// <summary>
        /// All problems of the page's items that the output would show; ignored items are skipped.
        /// </summary>
        public IEnumerable<GenerationError> GetLayerErrors()
        {
            GenerationErrorHandler errors = new GenerationErrorHandler();
            foreach (LayerItem item in Childs)
            {
                errors.AddRange(item.GetContentErrors(DisplaySize, Name));
            }
            return errors;
        }

        /// <summary>
        /// Deep copy: every item is copied, so a page made from a template never changes the
        /// template. Event subscribers are not copied.
        /// </summary>
        public object Clone()
        {
            Layer layer = (Layer)MemberwiseClone();
            layer._PropertyChanged = null;
            layer.Childs = new ObservableCollection<LayerItem>();
            foreach (LayerItem item in Childs)
            {
                layer.Childs.Add(item.Clone());
            }
            return layer;
        }

        /// <summary>
        /// Shown in the page lists, which have no display path.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #region INotifyPropertyChanged
        [NonSerialized]
        private PropertyChangedEventHandler _PropertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _PropertyChanged += value; }
            remove { _PropertyChanged -= value; }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (_PropertyChanged != null)
                _PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
