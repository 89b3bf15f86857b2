using System;
using System.Collections.Generic;
using System.IO;

namespace IconConverter
{
    /// <summary>
    /// Packs the converter's .bin files into one configuration file (rcconfig.bin):
    /// <code>
    /// 0  BinFileVersion          1 byte
    /// 1  DeviceFamily            1 byte
    /// 2  number of sections      1 byte
    /// 3  0                       1 byte
    /// 4  10 bytes per section: offset and length (each 4 bytes, the low three bytes used, low
    ///    byte first, as in the tables of pictures.bin and texts.bin), BinFileType, 0
    ///    then the sections' bytes in the order of the table (ascending BinFileType).
    /// </code>
    /// Offsets count from the start of the file. The panel addresses its configuration sector
    /// with these 24-bit values, so a packed file above 16 MB throws
    /// SectorSizeExceededException. Each type is held once; adding a type again replaces it.
    /// </summary>
    public class BinFilePacker
    {
        /// <summary>Bytes addressable with the 24-bit offsets and lengths of the table.</summary>
        private const int MaxSectorSize = 0x1000000;
        private const int HeaderSize = 4;
        private const int EntrySize = 10;

        private SortedDictionary<BinFileType, byte[]> mSections = new SortedDictionary<BinFileType, byte[]>();

        public BinFilePacker()
        {
        }

        /// <summary>
        /// Takes the whole content of the stream as the section of the given type. The stream
        /// may still be open for writing; its position is kept.
        /// </summary>
        public void Add(BinFileType type, Stream stream)
        {
            long position = stream.Position;
            stream.Flush();
            byte[] data = new byte[stream.Length];
            stream.Position = 0;
            int read = 0;
            while (read < data.Length)
            {
                int n = stream.Read(data, read, data.Length - read);
                if (n <= 0)
                    throw new EndOfStreamException("Unable to read section " + type);
                read += n;
            }
            stream.Position = position;
            mSections[type] = data;
        }

        /// <summary>
        /// Adds the sections not added yet that lie in the folder as a file named after their
        /// type, e.g. Font1.bin, Font2.bin (the fonts are not made by the converter).
        /// </summary>
        public void AddFromDir(string dir)
        {
            foreach (BinFileType type in Enum.GetValues(typeof(BinFileType)))
            {
                if (type == BinFileType.Unknown || mSections.ContainsKey(type))
                    continue;
                string file = Path.Combine(dir, type.ToString() + ".bin");
                if (File.Exists(file))
                {
                    mSections[type] = File.ReadAllBytes(file);
                }
            }
        }

        /// <summary>
        /// Writes all sections into the file and starts a new, empty pack, so the next room
        /// controller gets only its own sections.
        /// </summary>
        public void PackToFile(string file)
        {
            long total = HeaderSize + (long)EntrySize * mSections.Count;
            foreach (byte[] data in mSections.Values)
                total += data.Length;
            if (total > MaxSectorSize)
            {
                throw new SectorSizeExceededException(string.Format("Configuration of {0} bytes exceeds the sector size of {1} bytes", total, MaxSectorSize));
            }

            using (BinaryWriter writer = new BinaryWriter(File.Open(file, FileMode.Create)))
            {
                writer.Write((byte)BinFileVersion.First);
                writer.Write((byte)DeviceFamily.RoomControllerBasic);
                writer.Write((byte)mSections.Count);
                writer.Write((byte)0);

                int offset = HeaderSize + EntrySize * mSections.Count;
                foreach (KeyValuePair<BinFileType, byte[]> section in mSections)
                {
                    WriteAddress(writer, offset);
                    WriteAddress(writer, section.Value.Length);
                    writer.Write((byte)section.Key);
                    writer.Write((byte)0);
                    offset += section.Value.Length;
                }
                foreach (byte[] data in mSections.Values)
                {
                    writer.Write(data);
                }
            }
            mSections.Clear();
        }

        private static void WriteAddress(BinaryWriter writer, int value)
        {
            writer.Write((byte)(value & 0xFF));
            writer.Write((byte)((value >> 8) & 0xFF));
            writer.Write((byte)((value >> 16) & 0xFF));
            writer.Write((byte)0);
        }
    }
}
