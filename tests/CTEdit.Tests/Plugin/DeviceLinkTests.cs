#if CTEDIT2
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CTEdit.Core;
using CTEdit.GUI.Helper;
using CTEdit.Persistence;
using EIBA.Interop;
using EIBA.Interop.EtecDOM;
using Ets.Plugin.Helper.ETS;
using Xunit;
using HostDevice = EIBA.EBD.DOMWrapper.Device;
using HostParameter = EIBA.EBD.DOMWrapper.DeviceParameter;
using HostComObject = EIBA.EBD.DOMWrapper.DeviceCommunicationObject;
using HostProject = EIBA.EBD.DOMWrapper.Project;

namespace CTEdit.Tests.Plugin
{
    /// <summary>
    /// The editor and the host's device through Ets3DeviceAdapter, as the plug-in dialog uses it,
    /// with the shipped library against the stand-in host.
    /// </summary>
    public class DeviceLinkTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "DeviceLinkTests-" + Guid.NewGuid().ToString("N"));

        public DeviceLinkTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// The editor's data in plug-in mode with the shipped library. Skin.Load ends at the skin's
        /// pictures (WPF), so the workspace is given a skin of the name in its skin cache, as it holds
        /// one after the editor's first AttachSkin.
        /// </summary>
        private DataCollection NewData()
        {
            WorkspaceOptions ws = new WorkspaceOptions();
            ws.InitFromUnitTests(true, mDir, mDir, mDir);
            DataCollection data = new DataCollection { WorkspaceOptions = ws };
            CTEdit.Tests.Data.LibraryDataTests.LoadLibrary(data, mDir);
            Dictionary<string, Skin> skins = (Dictionary<string, Skin>)typeof(WorkspaceOptions).GetField("mLoadedSkins", Private).GetValue(ws);
            skins.Add("classic", new Skin(data.Library, ws, "classic", null, ws.GetSkinWorkingBaseDir()));
            data.Project = new Project(data.Library, ws);
            return data;
        }

        /// <summary>
        /// The dialog's OK (RCParameterDialog.buttonOK_Click) and the adapter's Dispose as the dialog
        /// closes, on a host device with keys of the device description. WriteParametersComobjectAndBlobToEts
        /// holds a WPF message box, which Mono cannot compile, so its steps are called in its order.
        /// </summary>
        [Fact]
        public void Ok_WritesParametersCommunicationObjectsNewGroupAddressesAndTheProjectBlobToTheDevice()
        {
            HostDevice device = new HostDevice { Project = new HostProject(), RoomName = "Kitchen" };
            device.DeviceParameters.Add(new HostParameter("2", "ConfigID", new EIBA.EBD.DOMWrapper.Parameter(EtecBaseType.etsText, false), "00000000000000000000000000000000"));
            device.DeviceParameters.Add(new HostParameter("101", "ChannelType_1", new EIBA.EBD.DOMWrapper.Parameter(EtecBaseType.etsEnum, false), 0));
            device.DeviceParameters.Add(new HostParameter("112", "TravelTime_1", new EIBA.EBD.DOMWrapper.Parameter(EtecBaseType.etsUnsigned, false), 30));
            HostComObject switchObject = new HostComObject(device, "CO_Ch1_Switch", 0, "Channel 1");
            HostComObject statusObject = new HostComObject(device, "CO_Ch1_Status", 1, "Channel 1");
            HostComObject positionObject = new HostComObject(device, "CO_Ch1_Position", 4, "Channel 1");
            device.CommunicationObjects.AddRange(new[] { switchObject, statusObject, positionObject });
            // another device of the host's project already uses 1/1/1
            IGroupAddress taken = device.Project.MainGroups.Add(1, "").MiddleGroups.Add(1, "").GroupAddresses.Add(1, "Hall light");

            // The editor's project: channel 1 a light, the brightness changed, and the communication
            // objects of a project file loaded from another device (ProjectLoad fills them so): the
            // switch renamed and sending on 1/1/1.
            DataCollection data = NewData();
            Project project = data.Project;
            project.Languages.Add(new Language("en", true));
            project.Channels.Add(new Channel(project, data.Library) { Key = "Channel_1", Definition = data.Library.Channels[0], IsActive = true, Value = "1" });
            data.Library.ETSDevice.SetParameterValue("5", "60");
            CommunicationObject imported = new CommunicationObject("CO_Ch1_Switch") { Name = "Ceiling light", ConfigurationValid = true, WriteEnabled = true, CommunicationEnabled = true };
            imported.Associations.Add(new Association { Send = true, GroupAddress = new GroupAddress("Hall light", null, new MiddleGroup("", null, new MainGroup("", null, 1), 1), 1) });
            project.EtsDeviceCommunicationObjects.Add(imported);
            Ets3DeviceAdapter adapter = new Ets3DeviceAdapter(device, data);
            // GroupAddressWindow's OK with automatic group addresses from 1/1/0
            adapter.CreateGroupAddresses = new GroupAddress("", null, new MiddleGroup("", null, new MainGroup("", null, 1), 1), 0);

            Action<string, object[]> step = (name, args) => typeof(Ets3DeviceAdapter).GetMethod(name, Private).Invoke(adapter, args);
            project.ConfigEncoderRefresh(data.Library);
            adapter.Clear();
            project.WriteEtsCommunicationObjects(adapter);
            // the imported configuration differs from the device's: the user is asked and keeps it
            Assert.True(adapter.CommunicationObjectConfigurationChanged);
            project.SynchronizeETSParameters(adapter);
            project.RefreshLocalizedItems();
            project.ReadEtsParameters(adapter);
            step("ExportParameters", new object[0]);
            step("ExportVisibleCommunicationObjects", new object[0]);
            step("GenerateGroupAddresses", new object[] { "Contouch" });
            project.EtsDeviceCommunicationObjects.Clear();
            Assert.True(new ProjectSave().SaveToDeviceAsXml(data, adapter, adapter.UserData));
            adapter.UserData.Flush();
            adapter.Dispose();

            // Parameters: the channel type and the new configuration id; a hidden one is left alone.
            Func<string, object> value = key => device.DeviceParameters.Single(p => p._Key == key).Value;
            Assert.Equal(1m, value("101"));
            Assert.Equal(data.Library.ETSDevice.DeviceParameters["2"].Value, value("2"));
            Assert.NotEqual("00000000000000000000000000000000", value("2"));
            Assert.Equal(30, value("112"));
            // The imported object with its name, flags and the host's existing address.
            Assert.Equal("Ceiling light", switchObject.Name);
            Assert.True(switchObject.WriteEnabled && switchObject.CommunicationEnabled && !switchObject.ReadEnabled);
            Assert.Same(taken, switchObject.Associations.Single());
            // Objects without an address get the next free ones from the start address, named room.device.object.
            Assert.Equal(new[] { "1/1/0 Kitchen.Contouch.Channel 1", "1/1/2 Kitchen.Contouch.Channel 1" },
                new[] { statusObject, positionObject }.Select(o => Text(o.Associations.Single())));

            // The blob, read as the editor opens the device again: ProjectSetup puts the saved
            // brightness into the editor's device model (the load stops later, where WPF is needed).
            data.Library.ETSDevice.SetParameterValue("5", "80");
            new ProjectLoad(new DataCollection { WorkspaceOptions = data.WorkspaceOptions, Library = data.Library }).LoadProjectFromDevice(new Ets3DeviceAdapter(device, data));
            Assert.Equal("60", data.Library.ETSDevice.DeviceParameters["5"].Value);
        }

        private static string Text(IGroupAddress ga)
        {
            return ga.MiddleGroup.MainGroup.Address + "/" + ga.MiddleGroup.Address + "/" + ga.Address + " " + ga.Name;
        }

        [Fact]
        public void DeviceWithoutProjectData_GivesNoProject_AndOneWithoutExtraDataIsRefused()
        {
            DataCollection data = NewData();

            // a new device: the stream is empty and nothing is loaded (the editor starts a new project)
            Ets3DeviceAdapter adapter = new Ets3DeviceAdapter(new HostDevice(), data);
            Assert.Equal(0, adapter.UserData.Length);
            Assert.False(new ProjectLoad(data).LoadProjectFromDevice(adapter));

            // a device object that keeps no extra data at all
            Ets3DeviceAdapter plain = new Ets3DeviceAdapter(new DeviceWithoutExtData(), data);
            Assert.Throws<ArgumentNullException>(() => plain.UserData);
        }

        /// <summary>A host device object that does not keep extra data.</summary>
        private class DeviceWithoutExtData : IDevice
        {
            public string Name { get { return "Plain"; } }
            public string ManufacturerName { get { return null; } }
            public object DomRoot { get { return null; } }
            public string StdText { get { return "Plain"; } }
            public string Description { get; set; }
            public IEnumerable VisibleDeviceCommunicationObjects { get { return new object[0]; } }
            public DeviceParameters DeviceParameters { get { return new DeviceParameters(); } }
            public DateTime LastDownload { get { return DateTime.MinValue; } }
            public DateTime LastModified { get { return DateTime.MinValue; } }
            public IProject Project { get { return null; } }
            public string RoomName { get { return null; } }
            public string FunctionName { get { return null; } }
        }
    }
}
#endif
