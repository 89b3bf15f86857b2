/*
 * Holds a serializable list of control items plus a reference and a dependency string. Both clone
 * methods copy the two strings and build a new list from per-item clones, so the copy never shares
 * the list object with the original. The parameterless overload keeps each item bound to its
 * current project, while the Project overload binds each copied item to the given project.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CTEdit.Core
{
    [DataContract]
    public class ControlList : ICloneable
    {
        public ControlList()
        {
            Items = new List<ControlListItem>();
        }

        [DataMember]
        public string Reference { get; set; }

        [DataMember]
        public string Dependency { get; set; }

        [DataMember]
        public List<ControlListItem> Items { get; set; }

        public object Clone()
        {
            ControlList cloneList = new ControlList();
            cloneList.Dependency = Dependency;
            cloneList.Reference = Reference;
            cloneList.Items = new List<ControlListItem>();
            // A null Items list becomes an empty list in the copy.
            if (Items != null)
            {
                foreach (ControlListItem item in Items)
                {
                    cloneList.Items.Add((ControlListItem)item.Clone());
                }
            }

            return cloneList;
        }

        public ControlList Clone(Project newProject)
        {
            ControlList cloneList = new ControlList();
            cloneList.Dependency = Dependency;
            cloneList.Reference = Reference;
            cloneList.Items = new List<ControlListItem>();
            if (Items != null)
            {
                foreach (ControlListItem item in Items)
                {
                    // Binds each copied item to newProject, so its Symbol is resolved through that
                    // project's active skin.
                    cloneList.Items.Add(item.Clone(newProject));
                }
            }

            return cloneList;
        }
    }
}
