// Stand-in for the ETS host's COM interop (EIBA.Interop, group addresses of the ETS project):
// only the members the editor and the helper call. Plain .NET types, no COM.
using System.Collections;
using System.Collections.Generic;
using EIBA.EBD.DOMWrapper;

namespace EIBA.Interop
{
    public interface IProject
    {
        GroupList<IMainGroup> MainGroups { get; }
    }

    public interface IMainGroup
    {
        short Address { get; }
        string Name { get; }
        GroupList<IMiddleGroup> MiddleGroups { get; }
    }

    public interface IMiddleGroup
    {
        short Address { get; }
        string Name { get; }
        IMainGroup MainGroup { get; }
        GroupList<IGroupAddress> GroupAddresses { get; }
    }

    public interface IGroupAddress
    {
        short Address { get; }
        string Name { get; }
        IMiddleGroup MiddleGroup { get; }
    }

    /// <summary>Main groups of a project, middle groups of a main group or addresses of a middle group.</summary>
    public class GroupList<T> : IEnumerable where T : class
    {
        private readonly List<T> _items = new List<T>();
        private readonly object _parent;

        public GroupList(object parent)
        {
            _parent = parent;
        }

        /// <summary>Creates the main group, middle group or group address under this list's parent.</summary>
        public T Add(short address, string name)
        {
            object item;
            if (typeof(T) == typeof(IMainGroup))
                item = new MainGroup(address, name);
            else if (typeof(T) == typeof(IMiddleGroup))
                item = new MiddleGroup((IMainGroup)_parent, address, name);
            else
                item = new GroupAddress((IMiddleGroup)_parent, address, name);
            _items.Add((T)item);
            return (T)item;
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
