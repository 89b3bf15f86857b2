/*
 * Adapts an ETS device (IDevice) to IModifyDevice: it collects parameter values and communication
 * objects in dictionaries, then writes them to the device together with project data serialized
 * into a blob stream. WriteParametersComobjectAndBlobToEts runs the sequence. It clears the caches
 * and lets the project write communication objects into the given modifyDevice, asks the user
 * whether a changed configuration should be applied, and then synchronizes and reads parameters.
 * It then exports this adapter's parameters and communication objects, creates group addresses,
 * saves project XML to UserData and flushes. UserData creates the BlobStream on first use and
 * rewinds it on every access. Dispose clears the caches and closes the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EIBA.Interop.EtecDOM;
using System.Collections;
using System.Diagnostics;
using EIBA.Interop;
using System.IO;
using Ets.Plugin.Helper.ETS;
using CTEdit.Persistence;
using Ets.Plugin.Helper.Interface;
using Ets.Plugin.Helper;
using Ets.Plugin.Helper.Project;
using Ets.Plugin.Helper.Project.eib.DeviceParameter;
using System.Windows;
using System.Globalization;
using CTEdit.Properties;

namespace CTEdit.GUI.Helper
{
    public class Ets3DeviceAdapter : IModifyDevice, IDisposable
    {
        private static Log.Logger _log = new Log.Logger("Ets3DeviceAdapter"); 
        /// <summary>
        /// Passed with the device to BlobStream when UserData first creates the stream.
        /// </summary>
        const string blobKey = "4A01EB74-BE38-47f3-A5F4-15EB0D796EE0";        
        private IDevice mEtsDevice;
        private BlobStream _blobStream;
        private BlobStream blobStream
        {
            get { return _blobStream; }
            set { _blobStream = value; }
        } 
        /// <summary>
        /// Keyed by communication object key. GetCommunicationObject and SetCommunicationObject
        /// fill it, ReadVisibleCommunicationObjects fills it from the device, and
        /// ExportVisibleCommunicationObjects empties it.
        /// </summary>
        private Dictionary<string, CommunicationObject> mDeviceCommunicationObjects;
        /// <summary>
        /// Parameter id to string value as set through SetParameterValue; ExportParameters writes
        /// these to the device.
        /// </summary>
        private Dictionary<string, string> mParameterValueCache;
        /// <summary>
        /// Filled by SetInitialParameterValue; Clear leaves it untouched.
        /// </summary>
        private Dictionary<string, string> mInitialParameterValueCache;

        public string EtsDeviceDescription 
        { 
            get { return mEtsDevice.Description; }
            set { mEtsDevice.Description = value; }
        }
        
        public CTEdit.Core.DataCollection ActiveData { get; set; }

        /// <summary>
        /// Leaves the device and all caches null.
        /// </summary>
        public Ets3DeviceAdapter()
        {
        }

        public Ets3DeviceAdapter(IDevice device, CTEdit.Core.DataCollection activeData)
        {
            ActiveData = activeData;

            mEtsDevice = device;
            Title = device.StdText;

            mDeviceCommunicationObjects = new Dictionary<string,CommunicationObject>();  
            mParameterValueCache = new Dictionary<string, string>();
            mInitialParameterValueCache = new Dictionary<string, string>();
            // With no target group set, GenerateGroupAddresses returns without creating anything.
            CreateGroupAddresses = null;
        }   

        public string Title { get; set; }

        public void WriteParametersComobjectAndBlobToEts(string deviceName, IModifyDevice modifyDevice)
        {
            // Empties the communication objects and parameter values before the project writes new
            // ones.
            Clear();

            ActiveData.Project.WriteEtsCommunicationObjects(modifyDevice);
            
            if (modifyDevice.CommunicationObjectConfigurationChanged)
            {
                // If the user declines, modifyDevice.Clear() discards the collected communication
                // objects and parameter values before the steps below run.
                if (MessageBox.Show(Properties.Resources.Question_ApplyImportedDcoConfiguration, Properties.Resources.Title_CommitChanges, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    modifyDevice.Clear();      
            }

            // These project steps run whatever the user answered.
            ActiveData.Project.SynchronizeETSParameters(modifyDevice);
            ActiveData.Project.RefreshLocalizedItems();            
            ActiveData.Project.ReadEtsParameters(modifyDevice);

            // ExportVisibleCommunicationObjects empties the communication object dictionary, so
            // CommunicationObjectConfigurationChanged has to be checked before this point.
            ExportParameters();            
            ExportVisibleCommunicationObjects();
            // Runs after the export; device communication objects that already have associations
            // at that point get no new address.
            GenerateGroupAddresses(deviceName);

            if(ActiveData.Project.EtsDeviceCommunicationObjects != null)
                ActiveData.Project.EtsDeviceCommunicationObjects.Clear();
            // Programme serialzed project data into blobstream
            ProjectSave projectSave = new ProjectSave();
            // For this adapter modifyDevice.UserData is the rewound blob stream, so the XML is
            // written from position 0.
            projectSave.SaveToDeviceAsXml(ActiveData, modifyDevice, modifyDevice.UserData);

            // Flushes the stream that UserData handed out after the XML has been written.
            blobStream.Flush();
        } 

        public void SetParameterValue(string id, object value)
        {
            // Values are stored as their ToString text and null is kept as null; ExportParameters
            // later parses numeric values with the invariant culture.
            mParameterValueCache[id] = value == null ? null : value.ToString();
        }

        public void SetInitialParameterValue(string id, object value)
        {
            mInitialParameterValueCache[id] = value == null ? null : value.ToString(); ;
        }        

        public Stream UserData
        {
            get
            {
                // The stream is created on first access only, and Position is reset each time so
                // every reader or writer starts at the beginning of the blob.
                if (blobStream == null)
                    blobStream = new BlobStream(blobKey, mEtsDevice);
                blobStream.Position = 0;
                return blobStream;
            }
        }

        public void ReadVisibleCommunicationObjects()
        {
            foreach (IDeviceCommunicationObject2 etsDco in mEtsDevice.VisibleDeviceCommunicationObjects)
            {
                // Each visible device object is imported and stored under its key, replacing any
                // entry with the same key.
                CommunicationObject dco = CommunicationObject.ImportFrom(etsDco);
                SetCommunicationObject(dco);                
            }
        }

        public CommunicationObject GetCommunicationObject(string key)
        {
            // if communication object arleady in dictionary therefor belongs to an array -> return the last used communication object
            if (mDeviceCommunicationObjects.ContainsKey(key))
            {
                return mDeviceCommunicationObjects[key];
            }
            else
            {
                // An unknown key gets a new empty object that is stored, so later calls with the
                // same key return that same instance.
                var dco = new CommunicationObject(key);
                mDeviceCommunicationObjects[key] = dco;
                return dco;
            }
        }

        public void SetCommunicationObject(CommunicationObject commObj)
        {
            mDeviceCommunicationObjects[commObj.Key] = commObj;
        }



        public bool CommunicationObjectConfigurationChanged
        {
            get
            {
                // Only objects with at least one association count. One with no device counterpart
                // or with a changed configuration is enough to return true.
                foreach (CommunicationObject dco in mDeviceCommunicationObjects.Values)
                {
                    if (dco.Associations.Count > 0)
                    {
                        var etsDco = GetEtsDeviceCommunicationObject(dco);
                        if (etsDco == null || dco.ConfigurationChanged(etsDco)) // if etsDco == null than it's a new CommunicationObject
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public bool ConfigurationSaved
        {
            get
            {
                // True only when the last download is newer than the last modification.
                return mEtsDevice.LastDownload > mEtsDevice.LastModified;
            }
        }  

        public Ets.Plugin.Helper.ETS.GroupAddress CreateGroupAddresses { get; set; }

        public void Clear()
        {
            mDeviceCommunicationObjects.Clear();
            // mInitialParameterValueCache is not cleared here.
            mParameterValueCache.Clear();
        }

        private void ImportCommunicationObject(IDeviceCommunicationObject2 etsDco)
        {
            CommunicationObject dco = CommunicationObject.ImportFrom(etsDco);
        }

        private void ExportVisibleCommunicationObjects()
        {

            foreach (CommunicationObject dco in mDeviceCommunicationObjects.Values)
            {
                // Objects with no name, no function and no valid configuration are skipped, and so
                // are objects whose key has no visible device counterpart.
                if (dco.Name != null || dco.Function != null || dco.ConfigurationValid)
                {
                    IDeviceCommunicationObject2 etsDco = GetEtsDeviceCommunicationObject(dco);

                    if (etsDco != null)
                    {
                        dco.ExportTo(etsDco);
                    }

                }
            }
            //clear the list of comm objs
            DumpEtsComObjs("EtsComObjDump_Save");
            // After this, CommunicationObjectConfigurationChanged returns false until the
            // dictionary is filled again.
            mDeviceCommunicationObjects.Clear();
        }

        private IDeviceCommunicationObject2 GetEtsDeviceCommunicationObject(CommunicationObject dco)
        {
            // Linear search over the device's visible objects on every call; the first object
            // whose _Key matches wins.
            return ((IEnumerable)mEtsDevice.VisibleDeviceCommunicationObjects).Cast<IDeviceCommunicationObject2>().FirstOrDefault(x => x._Key == dco.Key);
        }

        private void ExportParameters()
        {
            if (mEtsDevice == null)
            {
                _log.LogByLine(TraceLevel.Error, "invalid parameter value (mEtsDevice)");
                // Thrown before any parameter is written.
                throw new Exception("invalid parameter value (mEtsDevice)");
            }

            Dictionary<string, IDeviceParameter> etsParamMap = new Dictionary<string, IDeviceParameter>();

            DeviceParameters dps = mEtsDevice.DeviceParameters;
            foreach (IDeviceParameter etsParam in dps)
            {
                // Dictionary.Add throws ArgumentException if two device parameters share a _Key.
                etsParamMap.Add(etsParam._Key, etsParam);
            }

            foreach (var item in mParameterValueCache)
            {
                bool isVisible = ActiveData.Library.ETSDevice.DeviceParameters[item.Key].Visible;
                bool isVersioningParam = ActiveData.Library.ETSDevice.DeviceParameters[item.Key].Name.Equals(ActiveData.Library.VersioningETSParamName);
                bool isShowTestObjects = ActiveData.Library.ETSDevice.DeviceParameters[item.Key].Name.Equals("ShowTestObjects");
                // Only visible parameters, the library's versioning parameter and the parameter
                // named ShowTestObjects are written; every other cached value is skipped.
                if (isVisible || isVersioningParam || isShowTestObjects)
                {
                    if (etsParamMap.ContainsKey(item.Key))
                    {
                        IDeviceParameter etsParam = etsParamMap[item.Key];
                        if (etsParam != null)
                        {
                            if (etsParam.Parameter != null)
                            {
                                // filter paramater values put of scope, e.g. CO Update flag and CO Send flag
                                if (!etsParam.Parameter.IsPageParameter)
                                {
                                    // Write Text Param
                                    if (etsParam.Parameter.ParameterType.BaseType == EtecBaseType.etsText)
                                    {
                                        // Text parameters take the cached string as-is, including
                                        // null or empty.
                                        etsParam.Value = item.Value;
                                    }
                                    // Write Number Param
                                    else if (!string.IsNullOrEmpty(item.Value) && !(etsParam.Value is DBNull))
                                    {
                                        decimal dec = 0;
                                        try
                                        {
                                            _log.LogByLine(TraceLevel.Info, "exporting parameter key({0}) item.value({1}) ets.value({2})", item.Key, item.Value, etsParam.Value);
                                            // Parsed with the invariant culture and Float style,
                                            // so "12.5" becomes 12.5m. ShowTestObjects ignores the
                                            // parsed value and takes 1 or 0 from the workspace
                                            // option. Other parameters are assigned only when the
                                            // value differs, so unchanged values are not written
                                            // again.
                                            dec = decimal.Parse(item.Value.ToString(), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
                                            if (isShowTestObjects)
                                                etsParam.Value = ActiveData.WorkspaceOptions.ShowTestObjects ? 1 : 0;
                                            else if (Convert.ToDecimal(etsParam.Value) != dec)
                                                etsParam.Value = dec;
                                        }
                                        catch (Exception ex)
                                        {
                                            // A parse or conversion failure is logged and shown
                                            // for that parameter only; the loop goes on with the
                                            // next one.
                                            string text = String.Format("exception caught - failed to set ets parameter name({0}) key({1}) old value({2}) new value({3})",
                                                etsParam.Name, etsParam._Key, etsParam.Value, item.Value);
                                            _log.LogByLine(TraceLevel.Error, ex,text);
                                            System.Windows.Forms.MessageBox.Show(GlobalResources.SetEtsParameterError, GlobalResources.SetEtsParameterErrorTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            DumpEtsParams(ActiveData, etsParamMap, "EtsParamDump_Save");
            // Releases the COM wrapper of every device parameter collected in the map, including
            // those that were not written.
            foreach (IDeviceParameter etsParam in etsParamMap.Values) { if (System.Runtime.InteropServices.Marshal.IsComObject(etsParam)) System.Runtime.InteropServices.Marshal.ReleaseComObject(etsParam); }
        }

        public void DumpEtsParams()
        {
        }

        public static void DumpEtsParams(Core.DataCollection activeData, Dictionary<string, IDeviceParameter> etsParamMap, string name)
        {
        }

        public void DumpEtsComObjs(string name)
        {
        }
        public static void DumpEtsComObjs(Dictionary<string, IDeviceCommunicationObject2> etsComObjs, string name)
        {
        }

        private void GenerateGroupAddresses(string deviceName)
        {
            try
            {
                if (CreateGroupAddresses == null)
                    return;
                // The main group and middle group are exported into the device's project, and the
                // new addresses are added under the middle group.
                IMainGroup mainGr = CreateGroupAddresses.MiddleGroup.MainGroup.ExportTo(mEtsDevice.Project);
                IMiddleGroup middleGr = CreateGroupAddresses.MiddleGroup.ExportTo(mainGr);
                
                // The prefix is the room name, otherwise the function name, cut to 16 characters
                // and followed by ".", then the description or deviceName, with the whole cut to
                // 33 characters and followed by ".". For example, room "Living room ground floor"
                // and description "Lamp" give "Living room grou.Lamp.".
                string prefix = "";
                if (!String.IsNullOrEmpty(mEtsDevice.RoomName))
                    prefix = mEtsDevice.RoomName;
                else if (!String.IsNullOrEmpty(mEtsDevice.FunctionName))
                    prefix = mEtsDevice.FunctionName;
                int maxLen = 16;
                if (prefix.Length > maxLen)
                    prefix = prefix.Remove(maxLen);
                if (prefix.Length > 0)
                    prefix += ".";
                if (!String.IsNullOrEmpty(mEtsDevice.Description))
                    prefix += mEtsDevice.Description;
                else
                    prefix += deviceName;
                maxLen = 2 * maxLen + 1;
                if (prefix.Length > maxLen)
                    prefix = prefix.Remove(maxLen);
                if (prefix.Length > 0)
                    prefix += ".";
                short address = CreateGroupAddresses.Address;
                // Numbering starts at 1 instead of 0 only when the main, middle and sub addresses
                // are all zero.
                if (address == 0 && CreateGroupAddresses.MiddleGroup.Address == 0 && CreateGroupAddresses.MiddleGroup.MainGroup.Address == 0)
                {
                    // address 0 managed from middle group
                    address++;
                }
                Dictionary<short, IDeviceCommunicationObject2> comobjs = new Dictionary<short, IDeviceCommunicationObject2>();
                foreach (IDeviceCommunicationObject2 comobj in mEtsDevice.VisibleDeviceCommunicationObjects)
                {
                    // Keyed by object number; if two objects share a number, the last one wins.
                    comobjs[comobj.CommunicationObjectNumber] = comobj;
                }
                //DevCommObjs --> CommunicationObjects
                for (short nr = 0; nr < 256; nr++)
                {
                    if (comobjs.ContainsKey(nr))
                    {
                        IDeviceCommunicationObject2 comobj = comobjs[nr];
                        // Only objects without any association get a new address.
                        if (comobj.Associations.Count <= 0)
                        {
                            string name;
                            while (true)
                            {
                                if (address > 255)
                                {
                                    // Caught below. Addresses created before this point stay in
                                    // the project.
                                    throw new Exception(Properties.Resources.Error_MaximumGroupAddressValueExceeded);
                                }
                                // Addresses are compared as strings, and taken ones are skipped:
                                // with 1 and 2 already present and a start at 1, the next object
                                // gets 3.
                                IGroupAddress addr = ((IEnumerable)middleGr.GroupAddresses).Cast<IGroupAddress>().FirstOrDefault(gr => gr.Address.ToString() == address.ToString(CultureInfo.InvariantCulture));
                                if (addr == null)
                                {
                                    name = prefix + comobj.Name;
                                    // Names are cut to 50 characters.
                                    if (name.Length > 50)
                                        name = name.Remove(50);
                                    addr = middleGr.GroupAddresses.Add(address, name);
                                    comobj.Associations.Add(addr);
                                    // The next object starts its search after the address just
                                    // used.
                                    address++;
                                    break;
                                }
                                else
                                {
                                    address++;
                                    continue;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure ends up here and is shown with the device's StdText as the title;
                // nothing is rethrown.
                System.Windows.Forms.MessageBox.Show(Properties.Resources.Error_GroupAddressCreationFailure + "\r\n\r\n" + ex.Message, mEtsDevice.StdText, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }



        public void Dispose()
        {
            // Drops the device reference, clears the two caches and closes the blob stream if
            // UserData ever created it.
            if (mEtsDevice != null)
                mEtsDevice = null;
            mParameterValueCache.Clear();
            mDeviceCommunicationObjects.Clear();

            if (blobStream != null)
                blobStream.Close();      
        }
    }
}
