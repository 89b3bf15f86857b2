using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IconConverter;
using Xunit;
using Converter = IconConverter.IconConverter;

namespace CTEdit.Tests.IconConverterTests
{
    /// <summary>
    /// The converter's tests run alone: libgdiplus crashes when forms are made on several threads
    /// at once, and RoomControllers.xml is read from the working directory, which they change.
    /// </summary>
    [CollectionDefinition(ConverterInputs.Collection, DisableParallelization = true)]
    public class ConverterCollection { }

    /// <summary>
    /// A temporary folder with the XML inputs of one room controller, as RoomControllers.xml
    /// names them. Each test writes only the files its steps read.
    /// </summary>
    public sealed class ConverterInputs : IDisposable
    {
        public const string Collection = "IconConverter";

        public readonly string Dir;

        public ConverterInputs()
        {
            Dir = Path.Combine(Path.GetTempPath(), "ictest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Dir, "bmp"));
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        public string OutDir => Path.Combine(Dir, "out");

        public void Write(string name, string content) => File.WriteAllText(Path.Combine(Dir, name), content);

        public byte[] Out(string name) => File.ReadAllBytes(Path.Combine(OutDir, name));

        /// <summary>
        /// RoomControllers.xml with one controller (folders given without a trailing separator), read
        /// from the working directory by the converter's own GetRCPathes, as "Generate Bin" reads it;
        /// the output folder made as the button makes it.
        /// </summary>
        public RoomControllerPath Path0(Converter converter)
        {
            string d = Dir;
            Write("RoomControllers.xml", "<RoomControllers><RoomController Output='" + d + "/out' GlobalData='" + d + "' Alarms='" + d
                + "' Channels='" + d + "' Timing='" + d + "' Texts='" + d + "' Bitmaps='" + d + "/bmp' PictureMapping='" + d
                + "' ComObjs='" + d + "' UsedLanguages='" + d + "/Languages.xml' Szenarios='" + d + "/Szenarios.xml' Menues='"
                + d + "/Menu.xml' /></RoomControllers>");
            string cwd = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = Dir;
                MethodInfo read = typeof(Converter).GetMethod("GetRCPathes", BindingFlags.NonPublic | BindingFlags.Instance);
                RoomControllerPath p = ((List<RoomControllerPath>)read.Invoke(converter, null)).Single();
                Directory.CreateDirectory(p.Output);
                return p;
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        public const string ComObjects = "<CommunicationObjects>"
            + "<CommunicationObject IsEmulated='false' Length='1' Type='1' />"
            + "<CommunicationObject IsEmulated='true' Length='2' Type='9' IsSwitchReadComObj='true' />"
            + "<CommunicationObject IsEmulated='false' Length='1' Type='5' /></CommunicationObjects>";

        /// <summary>A 24-bit bottom-up BMP; pixel(x, y) gives blue, green, red of the top-down row y.</summary>
        public void Bitmap(string name, int width, int height, Func<int, int, byte[]> pixel)
        {
            int row = width * 3 + (4 - width * 3 % 4) % 4;
            byte[] bmp = new byte[54 + row * height];
            bmp[0] = (byte)'B'; bmp[1] = (byte)'M';
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(width).CopyTo(bmp, 18);
            BitConverter.GetBytes(height).CopyTo(bmp, 22);
            bmp[26] = 1; bmp[28] = 24;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    pixel(x, y).CopyTo(bmp, 54 + (height - 1 - y) * row + x * 3);
            File.WriteAllBytes(Path.Combine(Dir, "bmp", name), bmp);
        }
    }
}
