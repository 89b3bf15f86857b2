/*
 * Records, for each layer item and picture state, a picture ID and whether that ID is relative to
 * a base offset. Set creates or updates an entry, SetLike makes one state reuse another state's
 * entry, and GetId reads it back. Every lookup of a missing item or state throws instead of
 * returning a default.
 */
namespace CTEdit.Core {
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    using System.Collections.Generic;

    class MappingPictureIDs
    {
        internal MappingPictureIDs()
        {
        }

        internal void Set(LayerItem li, PictureType type, int id, bool useBaseOffset)
        {
            Dictionary<PictureType, IDInfo> items = null;
            if (_Items.ContainsKey(li))
            {
                items = _Items[li];
            }
            else
            {
                items = new Dictionary<PictureType, IDInfo>();
                _Items.Add(li, items);
            }

            // An existing entry is changed in place, so any state sharing it through SetLike sees
            // the new ID and flag too.
            if (items.ContainsKey(type))
            {
                items[type].ID = id;
                items[type].UseBaseOffset = useBaseOffset;
            }
            else
            {
                items.Add(type, new IDInfo(id, useBaseOffset));
            }
        }

        /// <summary>
        /// sets the pictureID to another picture
        /// </summary>
        internal void SetLike(LayerItem li, PictureType typeSource, PictureType typeTarget)
        {
            IDInfo idInfo = Get(li, typeSource);
            if (idInfo != null)
            {
                Dictionary<PictureType, IDInfo> items = _Items[li];
                if (items.ContainsKey(typeTarget))
                {
                    // The target stores the same IDInfo object as the source, not a copy.
                    items[typeTarget] = idInfo;
                }
                else
                {
                    items.Add(typeTarget, idInfo);
                }
            }
            else
            {
                throw new Exception("Picture ID mapping: setup for layer item=" + li.DisplayName + " picture type=" + typeSource.ToString() + " not found!");
            }
        }

        internal int GetId(LayerItem li, PictureType picType, out bool useBaseOffset)
        {
            useBaseOffset = false;
            IDInfo idInfo = Get(li, picType);
            if (idInfo != null)
            {
                useBaseOffset = idInfo.UseBaseOffset;
                return idInfo.ID;
            }
            throw new Exception("Picture ID mapping: setup for layer item=" + li.DisplayName + " picture type=" + picType.ToString() + " not found!");
        }

        /// <summary>
        /// Throws ArgumentNullException for a null item and Exception when the item or the picture
        /// type has no setup, so a returned IDInfo is never null.
        /// </summary>
        private IDInfo Get(LayerItem li, PictureType picType)
        {
            if (li != null)
            {
                Dictionary<PictureType, IDInfo> items = null;
                if (_Items.ContainsKey(li))
                {
                    items = _Items[li];
                }
                else
                {
                    throw new Exception("Picture ID mapping: setup for layer item=" + li.DisplayName + " not found!");
                }

                if (items.ContainsKey(picType))
                {
                    return items[picType];
                }
                throw new Exception("Picture ID mapping: setup for layer item=" + li.DisplayName + " picture type=" + picType.ToString() + " not found!");
            }
            else
            {
                throw new ArgumentNullException("Picture ID mapping: invalid layer item!");
            }
        }

        /// <summary>
        /// Values run Default=0, Selected=1, ClickedLong=2, Disabled=3.
        /// </summary>
        public enum PictureType { Default=0, Selected, ClickedLong, Disabled };

        class IDInfo
        {
            public IDInfo(int id, bool useBaseOffset)
            {
                ID = id;
                UseBaseOffset = useBaseOffset;
            }

            public int ID { get; set; }
            public bool UseBaseOffset { get; set; }
        }

        /// <summary>
        /// Keyed by LayerItem; each item holds its own map from picture type to ID info.
        /// </summary>
        Dictionary<LayerItem, Dictionary<PictureType, IDInfo> > _Items = new Dictionary<LayerItem,Dictionary<PictureType,IDInfo>>();
    }
}
