/*
 * Mirrors one ETS device communication object in a serializable form and moves its data both ways.
 * ImportFrom copies the flags, priority and group-address associations out of the ETS object.
 * ConfigurationChanged compares the stored copy with the current ETS object. ExportTo writes the
 * copy back, creating any missing main group, middle group or group address in the ETS project on
 * the way. Comparison and export both walk the associations through OrderedAssociations, so they
 * see the same sequence with the sending address first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EIBA.Interop;
using EIBA.Interop.EtecDOM;
using Ets.Plugin.Helper.Project.eib.Enumerations;

namespace Ets.Plugin.Helper.ETS
{
    /// <summary>
    /// Configuration of one communication object of the ETS device (flags, priority, associated
    /// group addresses) as the project keeps it.
    /// </summary>
    [Serializable]
    public class CommunicationObject
    {
        /// <summary>
        /// Key can only be set here. Associations starts empty so that ImportFrom and callers can
        /// add to it at once.
        /// </summary>
        public CommunicationObject(string key)
        {
            Key = key;
            Associations = new List<Association>();
        }

        public string Key { get; private set; }
        public string Name { get; set; }
        public string Function { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// When false, ExportTo writes back only name, function and description and leaves flags,
        /// priority and associations untouched. ImportFrom sets it to true.
        /// </summary>
        public bool ConfigurationValid { get; set; }
        public bool CommunicationEnabled { get; set; }
        public bool ReadEnabled { get; set; }
        public bool WriteEnabled { get; set; }
        public bool UpdateEnabled { get; set; }
        public bool ReadOnInitEnabled { get; set; }
        public bool TransmissionEnabled { get; set; }
        public TransmissionPriority TransmissionPriority { get; set; }
        public List<Association> Associations { get; private set; }

        /// <summary>
        /// Builds the configuration from the ETS object; its first association is the sending one.
        /// </summary>
        public static CommunicationObject ImportFrom(IDeviceCommunicationObject2 etsDco)
        {
            CommunicationObject dco = new CommunicationObject(etsDco._Key);
            dco.Name = etsDco.Name;
            dco.Function = etsDco.Function;
            dco.Description = etsDco.Description;
            dco.CommunicationEnabled = etsDco.CommunicationEnabled;
            dco.ReadEnabled = etsDco.ReadEnabled;
            dco.WriteEnabled = etsDco.WriteEnabled;
            dco.UpdateEnabled = etsDco.UpdateEnabled;
            dco.ReadOnInitEnabled = etsDco.ReadOnInitEnabled;
            dco.TransmissionEnabled = etsDco.TransmissionEnabled;
            // The two priority enumerations are mapped by their numeric values, here and in
            // ConfigurationChanged and ExportTo, so their members must keep matching numbers.
            dco.TransmissionPriority = (TransmissionPriority)(int)etsDco.TransmissionPriority;
            dco.ConfigurationValid = true;
            foreach (IGroupAddress etsGa in etsDco.Associations)
            {
                // Each association gets its own new MainGroup and MiddleGroup copies. Their
                // constructors check the address ranges (0..15, 0..7, 0..255) and throw
                // ArgumentOutOfRangeException outside them.
                IMiddleGroup etsMg = etsGa.MiddleGroup;
                MainGroup mainGroup = new MainGroup(etsMg.MainGroup.Name, null, etsMg.MainGroup.Address);
                MiddleGroup middleGroup = new MiddleGroup(etsMg.Name, null, mainGroup, etsMg.Address);
                dco.Associations.Add(new Association
                {
                    Send = dco.Associations.Count == 0,
                    GroupAddress = new GroupAddress(etsGa.Name, null, middleGroup, etsGa.Address)
                });
            }
            return dco;
        }

        /// <summary>
        /// True when the flags, the priority or the associated addresses (in order) differ from the
        /// ETS object.
        /// </summary>
        public bool ConfigurationChanged(IDeviceCommunicationObject2 etsDco)
        {
            if (CommunicationEnabled != etsDco.CommunicationEnabled || ReadEnabled != etsDco.ReadEnabled
                || WriteEnabled != etsDco.WriteEnabled || UpdateEnabled != etsDco.UpdateEnabled
                || ReadOnInitEnabled != etsDco.ReadOnInitEnabled || TransmissionEnabled != etsDco.TransmissionEnabled
                || (int)TransmissionPriority != (int)etsDco.TransmissionPriority)
            {
                return true;
            }
            // Both sides become "main/middle/sub" text such as "1/2/3" and are compared in order,
            // so the same addresses in another order count as a change. Associations lacking any
            // group level are dropped from the own list.
            List<string> own = OrderedAssociations().Select(a => AddressText(a.GroupAddress)).ToList();
            List<string> ets = etsDco.Associations.Select(AddressText).ToList();
            return !own.SequenceEqual(ets);
        }

        /// <summary>
        /// Writes name, function and description (where set) back to the ETS object and, for a
        /// valid configuration, the flags, the priority and the associations; group addresses
        /// missing in the ETS project are created there.
        /// </summary>
        public void ExportTo(IDeviceCommunicationObject2 etsDco)
        {
            // A null field leaves the ETS value as it is.
            if (Name != null)
                etsDco.Name = Name;
            if (Function != null)
                etsDco.Function = Function;
            if (Description != null)
                etsDco.Description = Description;
            if (!ConfigurationValid)
                return;

            etsDco.CommunicationEnabled = CommunicationEnabled;
            etsDco.ReadEnabled = ReadEnabled;
            etsDco.WriteEnabled = WriteEnabled;
            etsDco.UpdateEnabled = UpdateEnabled;
            etsDco.ReadOnInitEnabled = ReadOnInitEnabled;
            etsDco.TransmissionEnabled = TransmissionEnabled;
            etsDco.TransmissionPriority = (EtecTransmissionPriority)(int)TransmissionPriority;

            // Clearing and re-adding makes the ETS order follow OrderedAssociations, with the
            // sending address first.
            etsDco.Associations.Clear();
            foreach (Association association in OrderedAssociations())
            {
                GroupAddress ga = association.GroupAddress;
                // The main group is found or created first, then the middle group within it, then
                // the sub address within that. Lookups match by address only, so an existing ETS
                // group keeps its name; the stored name is used only when creating one.
                IMiddleGroup middleGroup = ga.MiddleGroup.ExportTo(ga.MiddleGroup.MainGroup.ExportTo(etsDco.Device.Project));
                IGroupAddress etsGa = middleGroup.GroupAddresses.Cast<IGroupAddress>().FirstOrDefault(g => g.Address == ga.Address)
                    ?? middleGroup.GroupAddresses.Add(ga.Address, ga.Name);
                etsDco.Associations.Add(etsGa);
            }
        }

        /// <summary>
        /// Associations with a group address, the sending one first.
        /// </summary>
        private IEnumerable<Association> OrderedAssociations()
        {
            // OrderBy on !Send puts sending associations first, since false sorts before true.
            // Because OrderBy is stable, the rest keep their list order.
            return Associations.Where(a => a.GroupAddress != null && a.GroupAddress.MiddleGroup != null
                && a.GroupAddress.MiddleGroup.MainGroup != null).OrderBy(a => !a.Send);
        }

        private static string AddressText(GroupAddress ga)
        {
            return ga.MiddleGroup.MainGroup.Address + "/" + ga.MiddleGroup.Address + "/" + ga.Address;
        }

        /// <summary>
        /// Uses the same text format as the overload above, so the two lists in
        /// ConfigurationChanged compare like for like.
        /// </summary>
        private static string AddressText(IGroupAddress ga)
        {
            return ga.MiddleGroup.MainGroup.Address + "/" + ga.MiddleGroup.Address + "/" + ga.Address;
        }
    }
}
