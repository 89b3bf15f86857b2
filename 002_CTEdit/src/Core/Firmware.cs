using IconConverter;

namespace CTEdit.Core
{
    /// <summary>
    /// A firmware package as delivered with the library. It is written to the SD card as rc.bin.
    /// </summary>
    public class Firmware
    {
        private readonly byte[] mContent;

        public Firmware(byte[] content)
        {
            mContent = content;
        }

        /// <summary>
        /// True when there is no firmware to copy.
        /// </summary>
        public bool IsEmpty
        {
            get { return mContent == null || mContent.Length == 0; }
        }

        /// <summary>
        /// Writes the firmware into the folder; an empty firmware writes nothing and gives false.
        /// </summary>
        public bool UnpackToDir(string outputDir)
        {
            if (IsEmpty)
                return false;
            new FirmwarePacker().UnpackToDir(mContent, outputDir);
            return true;
        }
    }
}
