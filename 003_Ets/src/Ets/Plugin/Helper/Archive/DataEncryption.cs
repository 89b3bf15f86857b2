/*
 * Encrypts and decrypts files with RijndaelManaged, turning an eight-character string into both
 * the key and the IV through UTF-16, and applies this to whole folder trees. EncryptFolder and
 * DecryptFolder check their folders and the key, then collect matching files through all
 * subfolders. For each file they recreate its relative folder under the destination and hand the
 * file to EncryptFile or DecryptFile. The two file methods must stay in step on padding, key bytes
 * and IV, or decrypted output will not match the original.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using Log;

namespace Ets.Plugin.Helper.Archive
{
    /// <summary>
    /// Has only static members; the private constructor prevents instances.
    /// </summary>
    public class DataEncryption
    {
        private const bool DoDataEncryption = false;

        private DataEncryption()
        {
        }

        /// <summary>
        /// Encrypt file.
        /// </summary>
        /// <param name="inputFile">The source file.</param>
        /// <param name="outputFile">The destination file.</param>
        /// <param name="encryptionKey">Security key.</param>
        private static void EncryptFile(string inputFile, string outputFile, string encryptionKey)
        {
            // The input must be an existing file and the output a non-empty path. The key is
            // checked before any file is opened, so a bad key leaves no output file behind.
            if (string.IsNullOrEmpty(inputFile))
            {
                throw new ArgumentNullException("Source file not specified!");
            }

            if (!File.Exists(inputFile))
            {
                throw new Exception("Source file does not exist!");
            }

            if (string.IsNullOrEmpty(outputFile))
            {
                throw new ArgumentNullException("Output file not specified!");
            }

            ValidateEncrytpionKey(encryptionKey);

            RijndaelManaged RMCrypto =null;
            CryptoStream cs = null;
            FileStream fsIn = null;
            FileStream fsOut = null;
            try
            {
                string key = encryptionKey;
                UnicodeEncoding ue = new UnicodeEncoding();

                // UnicodeEncoding is UTF-16 little-endian, and GetBytes adds no byte-order mark,
                // so an eight-character key becomes 16 bytes, a 128-bit key. For example, abcdefgh
                // gives 61 00 62 00 … 68 00.
                byte[] keyByte = ue.GetBytes(key);
                string outPutFile = outputFile;

                // FileMode.Create creates the output file, or truncates it if it already exists.
                fsOut = new FileStream(outPutFile, FileMode.Create);

                RMCrypto = new RijndaelManaged();
                // ISO 10126 padding fills out the last 16-byte block with random bytes followed by
                // a count byte. The ciphertext is therefore a multiple of 16 and always longer
                // than the input: 20 bytes become 32, and 32 bytes become 48. DecryptFile must set
                // the same padding.
                RMCrypto.Padding = PaddingMode.ISO10126;

                // The same 16 bytes serve as both key and IV, and DecryptFile passes them the same
                // way.
                cs = new CryptoStream(fsOut,
                    RMCrypto.CreateEncryptor(keyByte, keyByte),
                    CryptoStreamMode.Write);

                //open the file to encrypt
                fsIn = new FileStream(inputFile, FileMode.Open);
                int data;
                // Copies one byte at a time until ReadByte returns -1 at end of file.
                while ((data = fsIn.ReadByte()) != -1)
                {
                    cs.WriteByte((byte)data);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The crypto stream is closed first so its final padded block is flushed into
                // fsOut before fsOut closes. Closing it also closes fsOut, so the second Close has
                // no further effect.
                if (cs != null)
                {
                    cs.Close();
                }
                if (fsOut != null)
                {
                    fsOut.Close();
                }
                if (fsIn != null)
                {
                    fsIn.Close();
                }
            }
        }

        /// <summary>
        /// Decrypt file.
        /// </summary>
        /// <param name="inputFile">The source file.</param>
        /// <param name="outputFile">The destination file.</param>
        /// <param name="encryptionKey">Security key.</param>
        public static void DecryptFile(string inputFile, string outputFile, string encryptionKey)
        {
            // Runs the same checks as EncryptFile; the key must be the one that encrypted the
            // file.
            if (string.IsNullOrEmpty(inputFile))
            {
                throw new ArgumentNullException("Source file not specified!");
            }

            if (!File.Exists(inputFile))
            {
                throw new Exception("Source file does not exist!");
            }

            if (string.IsNullOrEmpty(outputFile))
            {
                throw new ArgumentNullException("Output file not specified!");
            }

            ValidateEncrytpionKey(encryptionKey);

            string key = encryptionKey;
            FileStream fsIn = null;
            CryptoStream cs = null;
            FileStream fsOut = null;
            try
            {
                UnicodeEncoding ue = new UnicodeEncoding();
                byte[] keyByte = ue.GetBytes(key);

                fsIn = new FileStream(inputFile, FileMode.Open);

                // Padding, key and IV must match EncryptFile: ISO 10126 padding, with the UTF-16
                // key bytes reused as the IV.
                RijndaelManaged RMCrypto = new RijndaelManaged();
                RMCrypto.Padding = PaddingMode.ISO10126;

                cs = new CryptoStream(fsIn,
                    RMCrypto.CreateDecryptor(keyByte, keyByte),
                    CryptoStreamMode.Read);

                fsOut = new FileStream(outputFile, FileMode.Create);
                // Reads plaintext in 8192-byte chunks. The crypto stream strips the padding at the
                // end, so 32 encrypted bytes from a 20-byte file yield 20 bytes again.
                byte[] buffer = new byte[8192];
                int totalData = 0;
                while ((totalData = cs.Read(buffer, 0, 8192)) > 0)
                {
                    fsOut.Write(buffer, 0, totalData);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closing the crypto stream also closes fsIn beneath it.
                if (cs != null)
                {
                    cs.Close();
                }
                if (fsOut != null)
                {
                    fsOut.Close();
                }
                if (fsIn != null)
                {
                    fsIn.Close();
                }
            }
        }


        public static void EncryptFolder(string sourceFolder, string destinationFolder, string encryptionKey, string[] extensions)
        {
            // A missing destination folder is created before the key is checked, so a bad key can
            // leave an empty folder behind.
            if (string.IsNullOrEmpty(sourceFolder))
            {
                throw new ArgumentNullException("Source folder not specified!");
            }

            if (!Directory.Exists(sourceFolder))
            {
                throw new Exception("Source folder does not exist!");
            }

            if (string.IsNullOrEmpty(destinationFolder))
            {
                throw new ArgumentNullException("Destination folder not specified!");
            }

            if (!Directory.Exists(destinationFolder))
            {
                Directory.CreateDirectory(destinationFolder);
            }

            ValidateEncrytpionKey(encryptionKey);

            // Null or empty patterns select every file.
            if (null == extensions || extensions.Length == 0)
                extensions = new string[] { "*.*" };
            List<System.IO.FileInfo> files = new List<System.IO.FileInfo>();

            string sourcePath = sourceFolder;
            string destinationPath = destinationFolder;

            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(sourcePath);
            long totalSize = 0;
            // Each pattern is searched through all subfolders on its own, so a file matching two
            // patterns is listed twice and encrypted twice to the same output.
            foreach (string extension in extensions)
            {
                System.IO.FileInfo[] tmpFiles =
                    dir.GetFiles(extension, System.IO.SearchOption.AllDirectories);

                foreach (System.IO.FileInfo fi in tmpFiles)
                {
                    if ((fi.Attributes & System.IO.FileAttributes.Directory) == 0)
                    {
                        files.Add(fi);
                        totalSize += fi.Length;
                    }
                }
            }

            foreach (System.IO.FileInfo fi in files)
            {
                try
                {
                    string subPath = "";
                    // Places each file under destinationFolder by cutting sourcePath's length off
                    // DirectoryName. With C:\in and C:\in\a\x.xml, the output is
                    // destinationFolder\a\x.xml, and files directly in sourceFolder land directly
                    // in destinationFolder.
                    if (fi.DirectoryName.Length > sourcePath.Length)
                    {
                        subPath = fi.DirectoryName.Substring(sourcePath.Length).TrimStart(
                            System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                    }

                    string dirToCopy = System.IO.Path.Combine(destinationPath, subPath);
                    if (!System.IO.Directory.Exists(dirToCopy))
                    {
                        System.IO.Directory.CreateDirectory(dirToCopy);
                    }

                  
                 // The output keeps the source file name. The first exception stops the loop and
                 // leaves files already written in place.
                 EncryptFile(fi.FullName, System.IO.Path.Combine(dirToCopy, fi.Name), encryptionKey);
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }

        public static void DecryptFolder(string sourceFolder, string destinationFolder, string encryptionKey, string[] extensions)
        {
            // Inverse of EncryptFolder over the same layout: each file under sourceFolder is
            // decrypted into the same relative path under destinationFolder.
            if (string.IsNullOrEmpty(sourceFolder))
            {
                throw new ArgumentNullException("Source folder not specified!");
            }

            if (!Directory.Exists(sourceFolder))
            {
                throw new Exception("Source folder does not exist!");
            }

            if (string.IsNullOrEmpty(destinationFolder))
            {
                throw new ArgumentNullException("Destination folder not specified!");
            }

            if (!Directory.Exists(destinationFolder))
            {
                Directory.CreateDirectory(destinationFolder);
            }

            ValidateEncrytpionKey(encryptionKey);

            // Patterns match the encrypted file names, which equal the original names because
            // EncryptFolder keeps them.
            if (null == extensions || extensions.Length == 0)
                extensions = new string[] { "*.*" };
            List<System.IO.FileInfo> files = new List<System.IO.FileInfo>();

            string sourcePath = sourceFolder;
            string destinationPath = destinationFolder;

            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(sourcePath);
            long totalSize = 0;
            foreach (string extension in extensions)
            {
                System.IO.FileInfo[] tmpFiles =
                    dir.GetFiles(extension, System.IO.SearchOption.AllDirectories);

                foreach (System.IO.FileInfo fi in tmpFiles)
                {
                    if ((fi.Attributes & System.IO.FileAttributes.Directory) == 0)
                    {
                        files.Add(fi);
                        totalSize += fi.Length;
                    }
                }
            }

            foreach (System.IO.FileInfo fi in files)
            {
                try
                {
                    string subPath = "";
                    if (fi.DirectoryName.Length > sourcePath.Length)
                    {
                        subPath = fi.DirectoryName.Substring(sourcePath.Length).TrimStart(
                            System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                    }

                    string dirToCopy = System.IO.Path.Combine(destinationPath, subPath);
                    if (!System.IO.Directory.Exists(dirToCopy))
                    {
                        System.IO.Directory.CreateDirectory(dirToCopy);
                    }


                    // Each file is decrypted to the same name. The first exception stops the loop,
                    // and files already decrypted stay where they are.
                    DecryptFile(fi.FullName,
                        System.IO.Path.Combine(dirToCopy, fi.Name), encryptionKey);
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }

        /// <summary>
        /// Accepts only non-empty keys of exactly eight characters, which the file methods turn
        /// into 16 key bytes; a seven- or nine-character key throws.
        /// </summary>
        private static void ValidateEncrytpionKey(string encryptionKey)
        {
            if (string.IsNullOrEmpty(encryptionKey))
            {
                throw new ArgumentNullException("Encryption key is missing!");
            }

            if (encryptionKey.Length != 8)
            {
                throw new Exception("Incorect encryption key(must have 8 chars)!");
            }
        }
    }

    public class Keys
    {
        public Keys()
        {
        }

        /// <summary>
        /// A public, writable static key string whose length meets the eight-character rule in
        /// ValidateEncrytpionKey.
        /// </summary>
        public static String SKIN_ENCRYPT_KEY = "CHANGEME";
    }

}
