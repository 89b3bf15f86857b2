using System;
using System.IO;
using EIBA.Interop.EtecDOM;
using System.Runtime.InteropServices;

namespace CTEdit.GUI.Helper
{
    /// <summary>
    /// The BlobStream class is a MemoryStream type that can read and write to IDeviceExtData 
    /// extended data of a device.<see cref="IDeviceExtData"/>
    /// </summary>
    /// <remarks><list type='table'>
    /// <listheader>Example</listheader>
    /// <item>
    /// var bs = new BlobStream(type, device);
    /// BinaryReader br = new BinaryReader(bs);
    /// br.ReadInt32();
    /// bs.Flush();
    /// </item>
    /// </list>
    /// </remarks>      
    public class BlobStream : MemoryStream
    {
        private IDeviceExtData extData;
        private string key = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">string to read/write, see IDeviceExtData</param>
        /// <param name="device">object, which implements IDeviceExtData</param>
        public BlobStream(string key, IDevice device)
        {
            this.key = key;
            // A device without extended data is rejected when the stream is built, so extData is
            // never null after construction.
            if (device is IDeviceExtData)
            {
                extData = (IDeviceExtData)device;
                Object writtenValue = extData.ReadExtData(key);
                // A missing value or one that is not a byte array leaves the stream empty at
                // position 0.
                if (writtenValue is byte[])
                {
                    byte[] bytes = (byte[])writtenValue;
                    this.Write(bytes, 0, bytes.Length);
                    // Rewinds after loading so that reads start at the first byte.
                    this.Position = 0;
                }
            }
            else
                throw new ArgumentNullException("a reference to an IDeviceExtData object required");
        }

        /// <summary>
        /// call base class function and write to extData if required
        /// </summary>
        public override void Flush()
        {
            base.Flush();
            // Each Flush writes the whole buffer back under the key, not just the bytes written
            // since the last flush.
            if (extData != null)
                extData.WriteExtData(key, this.ToArray());
        }

        /// <summary>
        /// close BaseClass and release ComObj
        /// </summary>
        public override void Close()
        {
            // Close does not flush, so anything written after the last Flush is lost and is never
            // stored.
            base.Close();
            if (extData != null && Marshal.IsComObject(extData))
                Marshal.ReleaseComObject(extData);
        }
    }
}
