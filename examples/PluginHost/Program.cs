// Does the ETS host's part and no more: builds a stand-in device, lets the plug-in create its
// download image and opens the plug-in's parameter dialog for the device.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using CT.Plugin;
using EIBA.EBD.DOMWrapper;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecHawk;

namespace PluginHost
{
    internal static class Program
    {
        private static void Main()
        {
            // The plug-in's log goes to the host's log; here that is the console.
            Trace.Listeners.Add(new ConsoleTraceListener());

            DomRoot domRoot = new DomRoot();
            domRoot.ManufacturerList.Add(new Manufacturer(131, "Example Manufacturer"));
            Device device = new Device
            {
                Name = "Room controller",
                StdText = "Room controller touch panel",
                ManufacturerName = "Example Manufacturer",
                DomRoot = domRoot,
                Project = new EIBA.EBD.DOMWrapper.Project(),
                RoomName = "Kitchen",
            };
            // Keys of the editor's device description (Resources/LibraryParametersContouch.xml).
            device.DeviceParameters.Add(new EIBA.EBD.DOMWrapper.DeviceParameter("2", "ConfigID", new Parameter(EtecBaseType.etsText, false), "00000000000000000000000000000000"));
            device.DeviceParameters.Add(new EIBA.EBD.DOMWrapper.DeviceParameter("4", "WeatherStation", new Parameter(EtecBaseType.etsEnum, false), 1));
            device.DeviceParameters.Add(new EIBA.EBD.DOMWrapper.DeviceParameter("101", "ChannelType_1", new Parameter(EtecBaseType.etsEnum, false), 1));
            device.CommunicationObjects.Add(new DeviceCommunicationObject(device, "CO_Ch1_Switch", 0, "Channel 1"));
            device.CommunicationObjects.Add(new DeviceCommunicationObject(device, "CO_Ch1_Status", 1, "Channel 1"));
            // A new device: the editor's project blob is still empty.
            device.WriteExtData("4A01EB74-BE38-47f3-A5F4-15EB0D796EE0", new byte[0]);

            IMAGE_SEGMENTS image;
            IStream procedureStream;
            new SinglPassDownload().CreateImage(device, null, DEVICE_ACCESS_TYPE.DEVICE_ACCESS_NORMAL, null, 0, out image, out procedureStream);
            Console.WriteLine("CreateImage: {0} segment(s), procedure stream {1}", image.Count, procedureStream == null ? "none" : "given");
            foreach (IMAGE_SEGMENT segment in image.Segments)
                Console.WriteLine("  segment at {0}: {1}", segment.Address, BitConverter.ToString(segment.Data));

            // The editor is a WPF window; without WPF (Mono) ShowModal catches the failure and shows
            // its error box, which waits for a click, so the dialog runs on its own thread and the
            // host waits a limited time there.
            bool wpf = CanLoad("PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
            Console.WriteLine("WPF (PresentationFramework): {0}", wpf ? "available" : "not available, the editor window cannot open");
            DeviceParameterDialog dialog = new DeviceParameterDialog();
            object unknown = device;
            dialog.SetObjects(1, ref unknown);
            Thread ui = new Thread(() =>
            {
                _RemotableHandle owner = new _RemotableHandle();
                dialog.ShowModal(ref owner);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (ui.Join(wpf ? Timeout.Infinite : 10000))
                Console.WriteLine("ShowModal returned");
            else
            {
                Console.WriteLine("ShowModal has not returned after 10 s; the log above shows how far it got. Open windows:");
                foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
                    Console.WriteLine("  {0} \"{1}\"", form.GetType().Name, form.Text);
            }
            Environment.Exit(0);
        }

        private static bool CanLoad(string assemblyName)
        {
            try
            {
                Assembly.Load(assemblyName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
