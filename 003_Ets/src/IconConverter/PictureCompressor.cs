using System;
using System.IO;

namespace IconConverter
{
    /// <summary>
    /// Compresses the RGB565 pixel data of one picture (two bytes per pixel, as ProcessPicture
    /// fills m_data) for pictures.bin. The data is run-length coded in whole pixels: a control
    /// byte with the top bit set is followed by one pixel repeated (control &amp; 0x7F) + 1 times;
    /// a control byte without it is followed by control + 1 literal pixels. When that is not
    /// smaller than the input, the pixels are kept as they are. The bitmap type returned says
    /// which form the bytes have.
    /// </summary>
    public class PictureCompressor
    {
        /// <summary>Bitmap type of pixels stored as they are.</summary>
        private const byte Uncompressed = 0;
        /// <summary>Bitmap type of run-length coded pixels.</summary>
        private const byte RunLength = 1;

        private const int MaxPacketPixels = 128;

        public PictureCompressor()
        {
        }

        public byte[] Compress(byte[] rgb565Data, out byte bitmapType)
        {
            if (rgb565Data == null)
                throw new ArgumentNullException("rgb565Data");
            if (rgb565Data.Length % 2 != 0)
                throw new ArgumentException("RGB565 data must hold whole 2-byte pixels, but has " + rgb565Data.Length + " bytes");

            int pixels = rgb565Data.Length / 2;
            using (MemoryStream output = new MemoryStream())
            {
                int i = 0;
                while (i < pixels)
                {
                    int run = RunLengthAt(rgb565Data, i, pixels);
                    if (run >= 2)
                    {
                        output.WriteByte((byte)(0x80 | (run - 1)));
                        output.Write(rgb565Data, i * 2, 2);
                        i += run;
                        continue;
                    }
                    // collect literal pixels up to the start of the next run
                    int start = i;
                    while (i < pixels && i - start < MaxPacketPixels && RunLengthAt(rgb565Data, i, pixels) < 2)
                        i++;
                    output.WriteByte((byte)(i - start - 1));
                    output.Write(rgb565Data, start * 2, (i - start) * 2);
                }

                if (output.Length >= rgb565Data.Length)
                {
                    bitmapType = Uncompressed;
                    return (byte[])rgb565Data.Clone();
                }
                bitmapType = RunLength;
                return output.ToArray();
            }
        }

        /// <summary>
        /// Number of equal pixels starting at pixel index, at most one packet.
        /// </summary>
        private static int RunLengthAt(byte[] data, int index, int pixels)
        {
            int run = 1;
            while (index + run < pixels && run < MaxPacketPixels
                && data[(index + run) * 2] == data[index * 2] && data[(index + run) * 2 + 1] == data[index * 2 + 1])
                run++;
            return run;
        }
    }
}
