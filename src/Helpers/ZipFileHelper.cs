using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Gallebex.Installer.Helpers
{
    /// <summary>
    /// Class to extract files from zip with predefined ZipFile
    /// </summary>
    public static class ZipFileHelper
    {
        /// <summary>
        /// Password for zip file. (can be null or empty)
        /// </summary>
        public static string ZipFilePassword { get; set; }

        /// <summary>
        /// Extracts all files from zipFile path to where path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="where"></param>
        /// <param name="zipFile"></param>
        public static void ExtractFolderContents(string path, string where, ZipFile zipFile)
        {
            foreach (var item in zipFile.SelectEntries("*", path))
            {
                // A null, empty or whitespace password means extracting without one.
                if (string.IsNullOrWhiteSpace(ZipFilePassword))
                    item.Extract(where, ExtractExistingFileAction.OverwriteSilently);
                else
                    item.ExtractWithPassword(where, ExtractExistingFileAction.OverwriteSilently, ZipFilePassword);
            }
        }

        /// <summary>
        /// Open file at zip file in MemoryStream.
        /// </summary>
        /// <param name="path">Path to the desired file.</param>
        /// <param name="ms">Output stream.</param>
        /// <param name="zipFile">ZipFile with desired file.</param>
        /// <exception cref="FileNotFoundException"/>
        public static void OpenFile(string path, out MemoryStream ms, ZipFile zipFile)
        {
            ms = new MemoryStream();
            // The indexer gives null for a name that is not in the archive, so a missing entry
            // ends in NullReferenceException.
            var entry = zipFile[path];
            if (string.IsNullOrWhiteSpace(ZipFilePassword))
            {
                // The stream is left at its end; rewind it before reading.
                entry.Extract(ms);
            }
            else
            {
                entry.ExtractWithPassword(ms, ZipFilePassword);
            }
        }

        /// <summary>
        /// Extracts file from zip file.
        /// </summary>
        /// <param name="path">Where extracted file should be created.</param>
        /// <param name="file">Relative path in zip file. For example: Content/example.txt</param>
        /// <param name="zipFile">Zip file with desired file.</param>
        /// <param name="additionalAction">Additional action to be taken with path arguement.</param>
        public static void Extract(string path, string file, ZipFile zipFile, Action<string> additionalAction=null)
        {
            // FileStream does not create folders, so the parent folder is created first.
            if(!Directory.Exists(Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            // FileMode.Create overwrites an existing file.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                var entry = zipFile[file];
                if (string.IsNullOrWhiteSpace(ZipFilePassword))
                {
                    entry.Extract(fs);
                }
                else
                {
                    entry.ExtractWithPassword(fs, ZipFilePassword);
                }
                fs.Close();
            }
            // Runs only after the stream is closed, so the action sees the finished file.
            additionalAction?.Invoke(path);
        }

        /// <summary>
        /// Method to get entry names of files from specific path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="zipFile"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetEntryNames(string path, ZipFile zipFile)
        {
            if(!string.IsNullOrWhiteSpace(ZipFilePassword))
            {
                // The password stays set on this ZipFile for all later reads through it.
                zipFile.Password = ZipFilePassword;
            }
            // Matches the path anywhere in the name, so "Lib/Install/x.dll" matches "Install/".
            // Directory entries are left out. The query is lazy, so each enumeration scans the
            // archive again.
            return zipFile.Where(x=>x.FileName.Contains(path) && !x.IsDirectory).Select(x=>x.FileName);
        }
        
        /// <summary>
        /// Method to get entries from specific path and if needded can change filename of relative path in the process
        /// </summary>
        /// <param name="path"></param>
        /// <param name="zipFile"></param>
        /// <param name="noPathInName"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetEntryNames(string path, ZipFile zipFile, bool noPathInName)
        {
            var entryNames = GetEntryNames(path, zipFile);
            if(noPathInName)
            {
                // Replace removes every occurrence, not just the leading one:
                // "Install/a/Install/b" becomes "a/b".
                return entryNames.Select(x => x.Replace(path, ""));
            }
            return entryNames;
        }
    }
}
