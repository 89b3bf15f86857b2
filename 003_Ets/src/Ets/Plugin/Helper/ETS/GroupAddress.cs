using System;
using System.Linq;
using EIBA.Interop;

namespace Ets.Plugin.Helper.ETS
{
    /// <summary>
    /// Main group (0..15) of a three-level group address main/middle/sub.
    /// </summary>
    [Serializable]
    public class MainGroup
    {
        private short address;

        public MainGroup()
        {
        }

        public MainGroup(string name, string description, short address)
        {
            Name = name;
            Description = description;
            Address = address;
        }

        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public short Address
        {
            get { return address; }
            set { address = CheckRange(value, 15); }
        }

        /// <summary>
        /// Finds the main group with this address in the ETS project, or creates it there.
        /// </summary>
        public IMainGroup ExportTo(IProject project)
        {
            IMainGroup group = project.MainGroups.Cast<IMainGroup>().FirstOrDefault(g => g.Address == Address);
            return group ?? project.MainGroups.Add(Address, Name);
        }

        internal static short CheckRange(short value, short maximum)
        {
            if (value < 0 || value > maximum)
                throw new ArgumentOutOfRangeException("Address", value, "Address must be within 0.." + maximum);
            return value;
        }
    }

    /// <summary>
    /// Middle group (0..7) of a main group.
    /// </summary>
    [Serializable]
    public class MiddleGroup
    {
        private short address;

        public MiddleGroup()
        {
        }

        public MiddleGroup(string name, string description, MainGroup mainGroup, short address)
        {
            Name = name;
            Description = description;
            MainGroup = mainGroup;
            Address = address;
        }

        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public MainGroup MainGroup { get; set; }

        public short Address
        {
            get { return address; }
            set { address = MainGroup.CheckRange(value, 7); }
        }

        /// <summary>
        /// Finds the middle group with this address in the given ETS main group, or creates it there.
        /// </summary>
        public IMiddleGroup ExportTo(IMainGroup mainGroup)
        {
            IMiddleGroup group = mainGroup.MiddleGroups.Cast<IMiddleGroup>().FirstOrDefault(g => g.Address == Address);
            return group ?? mainGroup.MiddleGroups.Add(Address, Name);
        }
    }

    /// <summary>
    /// Group address: sub address (0..255) within a middle group.
    /// </summary>
    [Serializable]
    public class GroupAddress
    {
        private short address;

        public GroupAddress()
        {
        }

        public GroupAddress(string name, string description, MiddleGroup middleGroup, short address)
        {
            Name = name;
            Description = description;
            MiddleGroup = middleGroup;
            Address = address;
        }

        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public MiddleGroup MiddleGroup { get; set; }

        public short Address
        {
            get { return address; }
            set { address = MainGroup.CheckRange(value, 255); }
        }
    }

    /// <summary>
    /// Link of a communication object to a group address; Send marks the sending address.
    /// </summary>
    [Serializable]
    public class Association
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Send { get; set; }
        public GroupAddress GroupAddress { get; set; }
    }
}
