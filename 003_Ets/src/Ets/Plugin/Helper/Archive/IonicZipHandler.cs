/*
 * Wraps the Ionic (DotNetZip) library to build a zip archive from a folder tree and to extract an
 * archive, from a file or a stream, into a folder. ZipFiles lists every file under the input
 * folder with GenerateFileList, maps each one to its folder inside the archive with
 * GetPathInArchive, and saves the archive to the output path. Both UnZipFiles overloads create the
 * output folder when it is missing and overwrite existing files during extraction.
 */
using System;
using System.Collections;
using System.IO;
using Ionic.Zip;
using Log;


namespace Ets.Plugin.Helper.Archive
{
    /// <summary>
    /// Class for zipping and unzipping folders using Ionic library.
    /// </summary>   
    public class IonicZipHandler
    {
        #region private Data members

        private static Logger _log = new Logger("IonicZipHandler");

        private IonicZipHandler()
        {
        }

        #endregion

        #region Zipping

        /// <summary>
        /// Zipping the input folder.
        /// </summary>
        /// <param name="inputFolder"></param>
        public static void ZipFiles(string inputFolder, string outputFile)
        {
            // Both paths must be non-empty, and the input folder must exist.
            if (string.IsNullOrEmpty(outputFile))
            {
                throw new ArgumentNullException("Output file not specified!");
            }

            if (string.IsNullOrEmpty(inputFolder))
            {
                throw new ArgumentNullException("Source folder not specified!");
            }

            if (!Directory.Exists(inputFolder))
            {
                throw new ArgumentNullException("Source folder does not exist!");
            }

            // A missing parent folder of the archive is created. A bare file name has an empty
            // directory name, so that archive is written to the current folder.
            string directory = Path.GetDirectoryName(outputFile);

            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Lists files of the input folder first, then of each subfolder, and includes entirely
            // empty folders as entries with a trailing slash.
            ArrayList fileList = GenerateFileList(inputFolder);

            string outPath = outputFile;

            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    foreach (string file in fileList)// add each file to zip
                    {
                        // Each file goes into the archive under its folder relative to inputFolder
                        // and keeps its own name, so C:\in\a\b\x.xml is stored in \a\b.
                        string archivePath = GetPathInArchive(file, inputFolder);

                        zip.AddFile(file, archivePath);
                    }

                    // Save writes the whole archive at once, and the using block disposes the
                    // ZipFile even when saving fails.
                    zip.Save(outPath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unzipping method for archive generated from path.
        /// </summary>
        /// <param name="archiveFile"></param>
        /// <param name="outputFolder"></param>
        /// <param name="deleteZipFile"></param>
        public static void UnZipFiles(string archiveFile, string outputFolder, bool deleteZipFile)
        {
            if (string.IsNullOrEmpty(archiveFile))
            {
                throw new ArgumentNullException("Source file not specified!");
            }

            if (!File.Exists(archiveFile))
            {
                throw new Exception("Source file does not exist!");
            }

            if (string.IsNullOrEmpty(outputFolder))
            {
                throw new ArgumentNullException("Output folder not specified!");
            }

            if (!Directory.Exists(outputFolder))
            {
                Directory.CreateDirectory(outputFolder);
            }

            try
            {

                using (ZipFile zip = ZipFile.Read(archiveFile))
                {

                    // Extracts every entry with its stored folders into outputFolder, replacing
                    // existing files without prompting.
                    zip.ExtractAll(outputFolder, ExtractExistingFileAction.OverwriteSilently);


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The archive is deleted only after extraction has succeeded, because any exception
            // leaves the method before this point.
            if (deleteZipFile)
            {
                File.Delete(archiveFile);
            }
        }

        /// <summary>
        /// Unzipping method for archive generated from stream.
        /// </summary>
        /// <param name="archiveStream"></param>
        /// <param name="outputFolder"></param>
        public static void UnZipFiles(Stream archiveStream, string outputFolder)
        {

            if (string.IsNullOrEmpty(outputFolder))
            {
                throw new ArgumentNullException("Output folder not specified!");
            }

            if (!Directory.Exists(outputFolder))
            {
                Directory.CreateDirectory(outputFolder);
            }

            try
            {

                using (ZipFile zip = ZipFile.Read(archiveStream))
                {                   
                    // Same extraction as the file overload, but the archive is read from the given
                    // stream and nothing is deleted afterwards.
                    zip.ExtractAll(outputFolder, ExtractExistingFileAction.OverwriteSilently);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Recursive listing: the files of Dir, then each subfolder's files. A folder with neither
        /// files nor subfolders is returned as its path with a trailing slash.
        /// </summary>
        private static ArrayList GenerateFileList(string Dir)
        {
            ArrayList fils = new ArrayList();
            bool Empty = true;
            foreach (string file in Directory.GetFiles(Dir)) // add each file in directory
            {
                fils.Add(file);
                Empty = false;
            }

            if (Empty)
            {
                if (Directory.GetDirectories(Dir).Length == 0)
                // if directory is completely empty, add it
                {
                    fils.Add(Dir + "/");
                }
            }

            foreach (string dirs in Directory.GetDirectories(Dir)) // recursive
            {
                foreach (object obj in GenerateFileList(dirs))
                {
                    fils.Add(obj);
                }
            }
            return fils; // return file list
        }

        private static string GetPathInArchive(string filepath, string inputFolder)
        {
            // Removes inputFolder and the file name from the path. With inputFolder C:\in and file
            // C:\in\a\b\x.xml, Replace leaves \a\b\x.xml, and cutting at the last separator leaves
            // \a\b; a top-level file gives the empty string, meaning the archive root. The
            // remainder must still contain a DirectorySeparatorChar, or LastIndexOf returns -1 and
            // Substring throws, so inputFolder is expected without a trailing separator.
            string tmp = filepath.Replace(inputFolder, "");
            tmp = tmp.Substring(0, tmp.LastIndexOf(Path.DirectorySeparatorChar));

            return tmp;
        }
        #endregion
    }
}
