using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace XmlLib
{
    public enum Algorithm
    {
        Sha512,
        CRC16_CCITT
    }

    public enum ErrorCode
    {
        Ok,
        FileNotFound,
        ConvertError,
        SignatureError
    }

    /// <summary>
    /// Signs a saved project file and checks the signature on load. The signature is an XML
    /// comment appended after the document, "<!--Checksum ALGORITHM HEX-->", over all bytes
    /// before it, so the file still loads as XML. ProjectLoad and ProjectSave reach Check and
    /// Write by reflection as non-public static methods.
    /// </summary>
    public class Checksum
    {
        private const string Marker = "<!--Checksum ";
        private const string MarkerEnd = "-->";

        /// <summary>
        /// Checks the signature written by Write. The signature names the algorithm it was made
        /// with and that one is used: files are written with CRC16_CCITT and checked with Sha512
        /// by the callers, so the algorithm passed here does not decide.
        /// </summary>
        private static ErrorCode Check(string file, Algorithm algorithm)
        {
            if (!File.Exists(file))
                return ErrorCode.FileNotFound;

            byte[] data = File.ReadAllBytes(file);
            int start = LastIndexOf(data, Encoding.ASCII.GetBytes(Marker));
            if (start < 0)
                return ErrorCode.SignatureError;

            // "ALGORITHM HEX-->", possibly followed by a line end
            string signature = Encoding.ASCII.GetString(data, start + Marker.Length, data.Length - start - Marker.Length).TrimEnd();
            if (!signature.EndsWith(MarkerEnd))
                return ErrorCode.ConvertError;
            string[] parts = signature.Substring(0, signature.Length - MarkerEnd.Length).Split(' ');
            Algorithm signedWith;
            if (parts.Length != 2 || !Enum.TryParse(parts[0], out signedWith) || !Enum.IsDefined(typeof(Algorithm), signedWith))
                return ErrorCode.ConvertError;

            string expected = Compute(data, start, signedWith);
            return string.Equals(expected, parts[1], StringComparison.OrdinalIgnoreCase) ? ErrorCode.Ok : ErrorCode.SignatureError;
        }

        /// <summary>
        /// Appends the signature of the file as it is now, made with the given algorithm.
        /// </summary>
        private static void Write(string file, Algorithm algorithm)
        {
            byte[] content = File.ReadAllBytes(file);
            byte[] lineEnd = Encoding.ASCII.GetBytes("\r\n");
            var data = new byte[content.Length + lineEnd.Length];
            content.CopyTo(data, 0);
            lineEnd.CopyTo(data, content.Length);

            string signature = Marker + algorithm + " " + Compute(data, data.Length, algorithm) + MarkerEnd;
            using (var stream = new FileStream(file, FileMode.Append))
            {
                stream.Write(lineEnd, 0, lineEnd.Length);
                byte[] bytes = Encoding.ASCII.GetBytes(signature);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// The checksum of the first length bytes as upper-case hex.
        /// </summary>
        private static string Compute(byte[] data, int length, Algorithm algorithm)
        {
            switch (algorithm)
            {
                case Algorithm.Sha512:
                    using (var sha = SHA512.Create())
                        return BitConverter.ToString(sha.ComputeHash(data, 0, length)).Replace("-", "");
                case Algorithm.CRC16_CCITT:
                    // polynomial 0x1021, start value 0xFFFF
                    ushort crc = 0xFFFF;
                    for (int i = 0; i < length; i++)
                    {
                        crc ^= (ushort)(data[i] << 8);
                        for (int bit = 0; bit < 8; bit++)
                            crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                    }
                    return crc.ToString("X4");
                default:
                    throw new ArgumentOutOfRangeException("algorithm");
            }
        }

        private static int LastIndexOf(byte[] data, byte[] pattern)
        {
            for (int i = data.Length - pattern.Length; i >= 0; i--)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
