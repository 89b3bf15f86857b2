/*
 * Packs one or more source folders into a single zip archive, and unpacks an archive back into a
 * folder, staging the data in a temporary folder the caller supplies. On the way in, each source
 * is either encrypted file by file through DataEncryption.EncryptFolder or copied unchanged into
 * the temp folder. Each file keeps its path below its source, and the whole temp folder is then
 * zipped by IonicZipHandler.ZipFiles. On the way out, IonicZipHandler.UnZipFiles extracts the
 * archive file or stream into the temp folder, and the result is then decrypted with
 * DataEncryption.DecryptFolder or copied into the destination folder. The temp folder is neither
 * cleared before use nor removed afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using Log;

namespace Ets.Plugin.Helper.Archive
{
    /// <summary>
    /// Class for zipping and unzipping folders using Ionic library.
    /// </summary>   
    public class DataArchiving
    {
        #region private Data members

        /// <summary>
        /// Shared by all the static methods; only the unzip paths write to it, logging the start
        /// and end of each phase at Info level.
        /// </summary>
        private static Logger _log = new Logger("DataArchiving");

        /// <summary>
        /// A private constructor means the class is used only through its static methods.
        /// </summary>
        private DataArchiving()
        {
        }

        #endregion

        #region Zipping

        /// <summary>
        /// Zip a set of source folders
        /// </summary>
        /// <param name="sources"></param>
        /// <param name="destinationZipFile"></param>
        public static void EncryptAndZipFolder(List<string> sources, string tempEncryptionFolder, 
            string destinationZipFile, string key, string[] extensions, bool dataEncryption)
        {
            // Every input is checked before anything is written. The list must hold at least one
            // entry, each entry must be a non-empty path to an existing folder, and the
            // destination and temp paths must be non-empty.
            if (sources == null || sources.Count == 0)
            {
                throw new ArgumentNullException("Source folders not defined!");
            }

            // A single bad entry stops the whole call before any file is copied or encrypted.
            for (int i = 0; i < sources.Count; i++)
            {
                if (string.IsNullOrEmpty(sources[i]))
                {
                    throw new ArgumentNullException("Source folder name not valid!");
                }

                if (!Directory.Exists(sources[i]))
                {
                    throw new Exception("Source folder '" + sources[i] +
                        "' does not exist!");
                }
            }

            // Only emptiness is checked for the archive path; IonicZipHandler.ZipFiles later
            // creates its parent folder if needed.
            if (string.IsNullOrEmpty(destinationZipFile))
            {
                throw new Exception("Destination file not specified!");
            }

            if (string.IsNullOrEmpty(tempEncryptionFolder))
            {
                throw new ArgumentNullException("Temporary folder not defined!");
            }

            // A missing temp folder is created, together with any missing parent folders, because
            // Directory.CreateDirectory builds the whole path.
            if (!Directory.Exists(tempEncryptionFolder))
            {
                try
                {
                    Directory.CreateDirectory(tempEncryptionFolder);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            #region new code

            // All sources write into the same temp folder and keep their relative paths. Both
            // branches overwrite existing targets, so if two sources hold a file at the same
            // relative path, only the one processed last survives.
            if (dataEncryption)
            {
                foreach (string s in sources)
                {
                    // Encrypts every file below s that matches the patterns (all files when
                    // extensions is null or empty) into the temp folder. The key must be exactly
                    // eight characters, or DataEncryption throws before any file is written.
                    DataEncryption.EncryptFolder(s, tempEncryptionFolder, key, extensions);
                }
            }
            else
            {
                // Plain branch: copies matching files into the temp folder unchanged. Here
                // extensions is iterated as given, with no *.* default, so it must be non-null,
                // and an empty array copies nothing.
                foreach (var item in sources)
                {
                    List<System.IO.FileInfo> files = new List<System.IO.FileInfo>();

                    string sourcePath = item;
                    string destinationPath = tempEncryptionFolder;

                    System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(sourcePath);
                    long totalSize = 0;
                    // Each pattern is searched through all subfolders on its own, so a file
                    // matching two patterns (for example *.* and *.xml) is copied twice onto the
                    // same target.
                    foreach (string extension in extensions)
                    {
                        System.IO.FileInfo[] tmpFiles =
                            dir.GetFiles(extension, System.IO.SearchOption.AllDirectories);

                        foreach (System.IO.FileInfo fi in tmpFiles)
                        {
                            // Keeps only entries that lack the Directory attribute.
                            if ((fi.Attributes & System.IO.FileAttributes.Directory) == 0)
                            {
                                files.Add(fi);
                                totalSize += fi.Length;

                                string subPath = "";
                                // Cutting the source prefix off the file's folder gives its path
                                // below the source. With source C:\data and file
                                // C:\data\a\b\x.xml, DirectoryName C:\data\a\b loses its first 7
                                // characters to leave \a\b, which trims to a\b. Files directly in
                                // the source keep an empty subPath. Only the length is removed, so
                                // sourcePath must be written the same way as DirectoryName, as a
                                // full path.
                                if (fi.DirectoryName.Length > sourcePath.Length)
                                {
                                    subPath = fi.DirectoryName.Substring(sourcePath.Length).TrimStart(
                                        System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                                }

                                // The matching subfolder under the temp folder is created on
                                // demand, and the copy then replaces any existing file of the same
                                // name.
                                string dirToCopy = System.IO.Path.Combine(destinationPath, subPath);
                                if (!System.IO.Directory.Exists(dirToCopy))
                                {
                                    System.IO.Directory.CreateDirectory(dirToCopy);
                                }
                                System.IO.File.Copy(fi.FullName, System.IO.Path.Combine(dirToCopy,
                                        fi.Name), true);                               
                            }
                        }
                    }
                }
            }

            #endregion /new code
            // The archive receives the whole temp folder, not just the files written above, with
            // entry paths taken relative to the temp folder.
            IonicZipHandler.ZipFiles(tempEncryptionFolder, destinationZipFile);
        }


        public static void UnzipAndDecryptFolder(string sourceFile, string tempDecryptionFolder,
            string destinationFolder, string encryptKey)
        {
               // Public entry for an archive file. It passes no patterns and dataEncryption false,
               // so it takes the plain-copy branch with *.* and never uses encryptKey.
               UnzipAndDecryptFolder(sourceFile, tempDecryptionFolder,
            destinationFolder, encryptKey, null, false);
        }

        public static void UnzipAndDecryptStream(Stream sourceStream, string tempDecryptionFolder,
         string destinationFolder, string encryptKey)
        {
            // Works like the file overload but reads the archive from a stream; it also takes the
            // plain-copy branch, so encryptKey goes unused.
            UnzipAndDecryptStream(sourceStream, tempDecryptionFolder,
         destinationFolder, encryptKey, null, false);
        }

        private static void UnzipAndDecryptFolder(string sourceFile, string tempDecryptionFolder,
            string destinationFolder, string encryptKey, string[] extensions, bool dataEncryption)
        {
            // The source must be an existing file. The destination and temp paths need only be
            // non-empty, because extraction and copying create those folders.
            if (string.IsNullOrEmpty(sourceFile))
            {
                throw new ArgumentNullException("Source folder not specified!");
            }

            if (!File.Exists(sourceFile))
            {
                throw new Exception("Source file does not exist!");
            }

            if (string.IsNullOrEmpty(destinationFolder))
            {
                throw new ArgumentNullException("Destination folder not specified!");
            }

            if (string.IsNullOrEmpty(tempDecryptionFolder))
            {
                throw new ArgumentNullException("Temporary folder not specified!");
            }

            // Extraction into the temp folder overwrites same-named files there and keeps the
            // archive file, since deleteZipFile is passed as false.
            _log.LogByLine(System.Diagnostics.TraceLevel.Info, "RCEdit.Plugin\\Ets.Plugin.Helper\\Archive\\DataArchiving.cs", 260u, "UnzipAndDecryptFolder: start unzip");

            //unzip              
            IonicZipHandler.UnZipFiles(
                    sourceFile, tempDecryptionFolder, false);

            _log.LogByLine(System.Diagnostics.TraceLevel.Info, "RCEdit.Plugin\\Ets.Plugin.Helper\\Archive\\DataArchiving.cs", 264u, "UnzipAndDecryptFolder: stop unzip");

            if (dataEncryption)
            {
                //decrypt
                _log.LogByLine(System.Diagnostics.TraceLevel.Info, "RCEdit.Plugin\\Ets.Plugin.Helper\\Archive\\DataArchiving.cs", 269u, "UnzipAndDecryptFolder: start decrypt");
                // Decrypts each matching file from the temp folder into the destination and keeps
                // its subfolders. The files must have been written by DataEncryption.EncryptFolder
                // with the same eight-character key.
                DataEncryption.DecryptFolder(tempDecryptionFolder, destinationFolder, encryptKey, extensions);
                _log.LogByLine(System.Diagnostics.TraceLevel.Info, "RCEdit.Plugin\\Ets.Plugin.Helper\\Archive\\DataArchiving.cs", 271u, "UnzipAndDecryptFolder: end");
            }
            else
            {
                #region new code

                // Null or empty patterns fall back to *.*, so every extracted file is copied.
                if (null == extensions || extensions.Length == 0)
                    extensions = new string[] { "*.*" };
                List<System.IO.FileInfo> files = new List<System.IO.FileInfo>();

                string sourcePath = tempDecryptionFolder;
                string destinationPath = destinationFolder;

                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(sourcePath);
                long totalSize = 0;
                // All files are collected for every pattern first and copied afterwards; a file
                // matching several patterns is listed, and copied, once per pattern.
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
                    // Rebuilds the file's path below the temp folder under destinationFolder. With
                    // temp C:\tmp and file C:\tmp\a\x.xml, subPath is a and the copy goes to
                    // destinationFolder\a\x.xml.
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
                    // Any existing file at the target is overwritten.
                    System.IO.File.Copy(fi.FullName, System.IO.Path.Combine(dirToCopy,
                            fi.Name), true);
                }

                #endregion /new code
            }
        }

        private static void UnzipAndDecryptStream(Stream sourceStream, string tempDecryptionFolder,
           string destinationFolder, string encryptKey, string[] extensions, bool dataEncryption)
        {

            // The stream goes straight to the zip reader; this method checks only the two folder
            // paths.
            if (string.IsNullOrEmpty(destinationFolder))

            {
                throw new ArgumentNullException("Destination folder not specified!");
            }

            if (string.IsNullOrEmpty(tempDecryptionFolder))
            {
                throw new ArgumentNullException("Temporary folder not specified!");
            }

            // Extracts the stream's archive into the temp folder and overwrites same-named files
            // there.
            _log.LogByLine(System.Diagnostics.TraceLevel.Info, "RCEdit.Plugin\\Ets.Plugin.Helper\\Archive\\DataArchiving.cs", 342u, "UnzipAndDecryptStream: start unzip");

            //unzip              
            IonicZipHandler.UnZipFiles(
                    sourceStream, tempDecryptionFolder);

            _log.LogByLine(System.Diagnostics.TraceLevel.Info, "RCEdit.Plugin\\Ets.Plugin.Helper\\Archive\\DataArchiving.cs", 346u, "UnzipAndDecryptStream: stop unzip");

            if (dataEncryption)
            {
                //decrypt
                _log.LogByLine(System.Diagnostics.TraceLevel.Info, "RCEdit.Plugin\\Ets.Plugin.Helper\\Archive\\DataArchiving.cs", 351u, "UnzipAndDecryptStream: start decrypt");
                // Same decryption step as the file path; after extraction the rest of this method
                // repeats UnzipAndDecryptFolder.
                DataEncryption.DecryptFolder(tempDecryptionFolder, destinationFolder, encryptKey, extensions);
                _log.LogByLine(System.Diagnostics.TraceLevel.Info, "RCEdit.Plugin\\Ets.Plugin.Helper\\Archive\\DataArchiving.cs", 353u, "UnzipAndDecryptStream: end");
            }
            else
            {
                #region new code

                // Null or empty patterns fall back to *.*.
                if (null == extensions || extensions.Length == 0)
                    extensions = new string[] { "*.*" };
                List<System.IO.FileInfo> files = new List<System.IO.FileInfo>();

                string sourcePath = tempDecryptionFolder;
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

                // Copies each collected file to the same relative location under
                // destinationFolder, overwriting any file already there.
                foreach (System.IO.FileInfo fi in files)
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
                    System.IO.File.Copy(fi.FullName, System.IO.Path.Combine(dirToCopy,
                            fi.Name), true);
                }

                #endregion /new code
            }
        }

        /// <summary>
        /// Recursively lists file paths below Dir: first the files directly in Dir, then each
        /// subfolder's list in turn. A folder with no files and no subfolders is listed instead as
        /// its own path with a trailing slash.
        /// </summary>
        private static ArrayList GenerateFileList(string Dir)
        {
            ArrayList fils = new ArrayList();
            bool Empty = true;
            foreach (string file in System.IO.Directory.GetFiles(Dir)) // add each file in directory
            {
                fils.Add(file);
                Empty = false;
            }

            // A folder holding only subfolders adds no entry of its own; the recursion below lists
            // its subfolders.
            if (Empty)
            {
                if (System.IO.Directory.GetDirectories(Dir).Length == 0)
                // if directory is completely empty, add it
                {
                    fils.Add(Dir + "/");
                }
            }

            foreach (string dirs in System.IO.Directory.GetDirectories(Dir)) // recursive
            {
                foreach (object obj in GenerateFileList(dirs))
                {
                    fils.Add(obj);
                }
            }
            return fils; // return file list
        }

        #endregion
    }
}
