/*
 * Declares a tree node with parent link, child list, id path and topology notification.
 */
using System.Collections.Generic;

namespace Ets.Plugin.Helper.Project.ServiceDescription
{
    public interface IHierarchy
    {
        IHierarchy Parent { get; set; }
        void TopologyModified();
        string IdPath { get; }
        List<IHierarchy> Childs { get; }

    }
}
