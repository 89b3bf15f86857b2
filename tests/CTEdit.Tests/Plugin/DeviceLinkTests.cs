#if CTEDIT2
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CTEdit.Core;
using CTEdit.GUI.Helper;
using CTEdit.Persistence;
using EIBA.Interop;
using EIBA.Interop.EtecDOM;
using Ets.Plugin.Helper.ETS;
using Xunit;
using HostDevice = EIBA.EBD.DOMWrapper.Device;
using HostComObject = EIBA.EBD.DOMWrapper.DeviceCommunicationObject;
using HostProject = EIBA.EBD.DOMWrapper.Project;

namespace CTEdit.Tests.Plugin
{
    /// <summary>
    /// The editor and the host's device through Ets3DeviceAdapter, as the plug-in dialog uses it,
    /// against the stand-in host.
    /// </summary>
    public class DeviceLinkTests : IDisposable
    {
        private const string BlobKey = "4A01EB74-BE38-47f3-A5F4-15EB0D796EE0";

        private const string DeviceXml =
            "<Device xmlns='http://rcedit/LibraryParameters.xsd' key='D' name='Room controller'><CommunicationObjects>" +
            "<CommunicationObject key='O-0' name='Light' number='0' datatypelength='1'/>" +
            "<CommunicationObject key='O-1' name='Temperature' number='1' datatypelength='2'/></CommunicationObjects><Parameters>" +
            "<Parameter key='P-1' name='Brightness' target='ets' highaccess='ParamReadWrite' lowaccess='ParamReadWrite' defaultvalue='5' displayorder='1'>" +
            "<Type basetype='BTUnsigned' minimumvalue='0' maximumvalue='9'/></Parameter>" +
            "<Parameter key='P-2' name='ConfigID' target='ets' highaccess='ParamReadWrite' lowaccess='ParamReadWrite' defaultvalue='' displayorder='2'>" +
            "<Type basetype='BTString'/></Parameter></Parameters></Device>";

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
        /// The editor's data in plug-in mode; the parts LibraryLoad would read from its WPF
        /// resources (device parameters, one channel, the skin names) are filled in by hand.
        /// </summary>
        private DataCollection NewData()
        {
            WorkspaceOptions ws = new WorkspaceOptions();
            ws.InitFromUnitTests(true, mDir, mDir, mDir);
            DataCollection data = new DataCollection { WorkspaceOptions = ws };
            data.Library = new Library(data);
            data.Library.ETSDevice.LoadFromText(DeviceXml, "en");
            data.Library.VersioningETSParamName = "ConfigID";
            data.Library.SkinNames.Add("classic");
            data.Library.Channels.Add(new ChannelDefinition { Key = "Channel_01" });
            data.Project = new Project(data.Library, ws);
            return data;
        }

        private static GroupAddress Address(short main, short middle, short sub)
        {
            return new GroupAddress("", null, new MiddleGroup("", null, new MainGroup("", null, main), middle), sub);
        }

        private static string Text(GroupAddress ga)
        {
            return ga.MiddleGroup.MainGroup.Address + "/" + ga.MiddleGroup.Address + "/" + ga.Address;
        }

        /// <summary>
        /// ProjectSetup attaches the skin; under Mono its pictures cannot load (no WPF), and
        /// AttachSkin reports that in a WinForms message box and goes on. The box is closed here.
        /// </summary>
        private static void ClosingMessageBoxes(Action action)
        {
            bool done = false;
            HashSet<Form> seen = new HashSet<Form>();
            Thread closer = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    try
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        {
                            if (form.GetType().Name == "MessageBoxForm" && form.IsHandleCreated && seen.Add(form))
                                form.BeginInvoke(new Action(form.Close));
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // the list changed while it was read: look again
                    }
                    Thread.Sleep(50);
                }
            }) { IsBackground = true };
            closer.Start();
            try
            {
                action();
            }
            finally
            {
                Volatile.Write(ref done, true);
                closer.Join();
            }
        }

        [Fact]
        public void ProjectWrittenToTheDeviceBlob_IsReadBackFromIt()
        {
            DataCollection data = NewData();
            Project project = data.Project;
            project.Languages.Add(new Language("en", true));
            project.Channels.Add(new Channel(project, data.Library) { Key = "Channel_01", IsActive = true, Value = "3" });
            data.Library.ETSDevice.SetParameterValue("P-1", "7");
            HostDevice device = new HostDevice();
            Ets3DeviceAdapter adapter = new Ets3DeviceAdapter(device, data);
            project.ReadEtsParameters(adapter);

            // as the dialog's OK: the project into UserData, then the stream flushed into the device
            Assert.True(new ProjectSave().SaveToDeviceAsXml(data, adapter, adapter.UserData));
            adapter.UserData.Flush();

            byte[] blob = (byte[])device.ReadExtData(BlobKey);
            string xml = Encoding.UTF8.GetString(blob, 0, blob.Length - 1);
            Assert.Contains("Channel_01", xml);
            Assert.Equal(0, blob[blob.Length - 1]);

            // as the editor opening the device again: a new adapter's UserData holds the same blob
            DataCollection loaded = NewData();
            Ets3DeviceAdapter adapter2 = new Ets3DeviceAdapter(device, loaded);
            Assert.Equal(blob, ((MemoryStream)adapter2.UserData).ToArray());
            Assert.Equal("5", loaded.Library.ETSDevice.DeviceParameters["P-1"].Value);

            // LoadProjectFromDeviceAsXml reads the project and ProjectSetup writes its saved
            // parameter values into the editor's device model. Under Mono the load ends after that
            // step (the skin's pictures and SyncConfigEncoder need WPF), so the result is not asked.
            ClosingMessageBoxes(() => new ProjectLoad(loaded).LoadProjectFromDevice(adapter2));
            Assert.Equal("7", loaded.Library.ETSDevice.DeviceParameters["P-1"].Value);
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

        [Fact]
        public void ParametersAndCommunicationObjects_GoBetweenProjectAndDevice()
        {
            DataCollection data = NewData();
            Project project = data.Project;
            HostDevice device = new HostDevice { Project = new HostProject() };
            HostComObject lightEts = new HostComObject(device, "O-0", 0, "Light") { CommunicationEnabled = true };
            IGroupAddress ga123 = device.Project.MainGroups.Add(1, "").MiddleGroups.Add(2, "").GroupAddresses.Add(3, "Hall light");
            lightEts.Associations.Add(ga123);
            device.CommunicationObjects.Add(lightEts);
            device.CommunicationObjects.Add(new HostComObject(device, "O-1", 1, "Temperature"));
            Ets3DeviceAdapter adapter = new Ets3DeviceAdapter(device, data);

            // device -> project: one object per object of the editor's device model, as the host has it
            project.ReadEtsCommunicationObjects(adapter);
            Assert.Equal(new[] { "O-0", "O-1" }, project.EtsDeviceCommunicationObjects.Select(c => c.Key));
            CommunicationObject light = project.EtsDeviceCommunicationObjects[0];
            Assert.Equal("Light", light.Name);
            Assert.True(light.CommunicationEnabled);
            Assert.Equal("1/2/3", Text(Assert.Single(light.Associations).GroupAddress));
            Assert.Empty(project.EtsDeviceCommunicationObjects[1].Associations);

            // project -> device, as the dialog's OK starts: unchanged objects are no change for the host
            adapter.Clear();
            project.WriteEtsCommunicationObjects(adapter);
            Assert.Same(light, adapter.GetCommunicationObject("O-0"));
            Assert.False(adapter.CommunicationObjectConfigurationChanged);
            // an imported configuration that associates the second object is one
            project.EtsDeviceCommunicationObjects[1].Associations.Add(new Association { Send = true, GroupAddress = Address(1, 2, 4) });
            adapter.Clear();
            project.WriteEtsCommunicationObjects(adapter);
            Assert.True(adapter.CommunicationObjectConfigurationChanged);

            // parameters: the editor's device model -> project lists; a known parameter keeps its object
            project.ReadEtsParameters(adapter);
            ETSParameter brightness = project.ETSParameters.Single(p => p.Key == "P-1");
            Assert.Equal("5", brightness.Value);
            data.Library.ETSDevice.SetParameterValue("P-1", "8");
            project.ReadEtsParameters(adapter);
            Assert.Same(brightness, project.ETSParameters.Single(p => p.Key == "P-1"));
            Assert.Equal("8", brightness.Value);
            Assert.Equal(new[] { "P-1", "P-2" }, project.ETSParameters2Save.Select(p => p.Key));

            // before writing to the host the configuration id goes into the versioning parameter
            project.SynchronizeETSParameters(adapter);
            string configId = project.ConfigEncoder.ToETSParameterString();
            Assert.False(string.IsNullOrEmpty(configId));
            Assert.Equal(configId, data.Library.ETSDevice.DeviceParameters["P-2"].Value);
            Assert.Equal(configId, project.ETSParameters2Save.Single(p => p.Key == "P-2").Value);
            Assert.Equal("8", brightness.Value);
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
