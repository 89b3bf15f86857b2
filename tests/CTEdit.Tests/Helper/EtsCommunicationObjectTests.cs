using System.Linq;
using Host = EIBA.EBD.DOMWrapper;
using EIBA.Interop;
using Ets.Plugin.Helper.ETS;
using Xunit;

namespace CTEdit.Tests.Helper
{
    public class EtsCommunicationObjectTests
    {
        [Fact]
        public void ImportCompareExport_KeepsFlagsAndAssociationsInTheHostProject()
        {
            Host.Project project = new Host.Project();
            Host.Device device = new Host.Device { Project = project };
            IMiddleGroup lights = project.MainGroups.Add(1, "Floor").MiddleGroups.Add(2, "Lights");
            Host.DeviceCommunicationObject source = new Host.DeviceCommunicationObject(device, "C1", 1, "Switch") { WriteEnabled = true, CommunicationEnabled = true };
            source.Associations.Add(lights.GroupAddresses.Add(10, "Sends"));
            source.Associations.Add(lights.GroupAddresses.Add(11, "Listens"));

            CommunicationObject dco = CommunicationObject.ImportFrom(source);
            Assert.True(dco.ConfigurationValid);
            Assert.Equal(new[] { true, false }, dco.Associations.Select(a => a.Send).ToArray());
            Assert.Equal((short)1, dco.Associations[1].GroupAddress.MiddleGroup.MainGroup.Address);
            Assert.False(dco.ConfigurationChanged(source));

            // another device of the project without configuration: the stored one differs and is written over
            Host.DeviceCommunicationObject target = new Host.DeviceCommunicationObject(device, "C1", 1, null);
            Assert.True(dco.ConfigurationChanged(target));
            dco.Associations.Reverse();   // order in the project does not matter, the sending address goes first
            dco.Associations.Add(new Association { GroupAddress = new GroupAddress("New", null, new MiddleGroup("Blinds", null, new MainGroup("Floor", null, 1), 3), 0) });
            dco.ExportTo(target);

            Assert.Equal("Switch", target.Name);
            Assert.True(target.WriteEnabled && target.CommunicationEnabled && !target.ReadEnabled);
            Assert.Equal(new[] { "1/2/10", "1/2/11", "1/3/0" }, target.Associations.Select(g => g.MiddleGroup.MainGroup.Address + "/" + g.MiddleGroup.Address + "/" + g.Address).ToArray());
            Assert.Same(source.Associations[0], target.Associations[0]);                   // existing address reused
            Assert.Single(project.MainGroups.Cast<IMainGroup>());                            // main group 1 found, not added again
            Assert.Equal("Blinds", target.Associations[2].MiddleGroup.Name);                 // missing middle group created
            Assert.Throws<System.ArgumentOutOfRangeException>(() => new MiddleGroup("x", null, null, 8));
        }
    }
}
