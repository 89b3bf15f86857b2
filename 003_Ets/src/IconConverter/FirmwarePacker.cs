/*
 * Copies a firmware image byte by byte into a file named rc.bin inside a given folder, from either
 * a file on disk or a byte array in memory. The public methods open or enumerate their source and
 * hand it to a worker that creates or overwrites the target file. No bytes are changed, so the
 * output equals the input.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;



namespace IconConverter
{
    /// <summary>
    /// This is a copy from the main software. 
    /// </summary>
    public class FirmwarePacker
    {
        public const string FWFILENAME = "rc.bin";

        public FirmwarePacker()
        {
        }

        public void PackToDir(string outputDir, string firwareHexFilePath)
        {
            using (BinaryReader hexReader = new BinaryReader(File.Open(firwareHexFilePath, FileMode.Open)))
            {
                // The reader owns the opened file and closes it when this block ends; a missing
                // file throws from File.Open.
                PackToDir(outputDir, hexReader);
            }
        }

        public void UnpackToDir(byte[] frmPacketFileContent, string outputDir)
        {
            // The array's non-generic enumerator yields boxed bytes, which the worker unboxes one
            // at a time.
            UnpackToDir(outputDir, frmPacketFileContent.GetEnumerator());
        }

        internal void PackToDir(string outputPath, BinaryReader hexFileReader)
        {
            // Writes into the folder under the fixed name rc.bin, and any existing file is
            // overwritten.
            string fullFilename = Path.Combine(outputPath, FWFILENAME);
            using (BinaryWriter outputFileWrite = new BinaryWriter(File.Open(fullFilename, FileMode.Create)))
            {

                // transfer all the bytes.
                hexFileReader.BaseStream.Position = 0;
                try
                {
                    // The loop ends only when ReadByte throws at the end of data, so an empty
                    // source gives an empty rc.bin.
                    while (true)
                    {
                        byte aByte = hexFileReader.ReadByte();

                        outputFileWrite.Write(aByte);
                    }
                }
                catch (EndOfStreamException)
                {
                    // just ignore the reading end
                }
            }
        }

        private void UnpackToDir(string outputDir, System.Collections.IEnumerator enumerator)
        {
            string fullFilename = Path.Combine(outputDir, FWFILENAME);
            using (BinaryWriter outputFileWrite = new BinaryWriter(File.Open(fullFilename, FileMode.Create)))
            {

                // transfer all the bytes.
                try
                {
                    while (enumerator.MoveNext())
                    {
                        byte aByte = (byte)enumerator.Current;

                        outputFileWrite.Write(aByte);
                    }
                }
                catch (EndOfStreamException)
                {
                    // just ignore the reading end
                }
            }
        }
    }
}
