using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Gallebex.Installer.Helpers
{
    /// <summary>
    /// Contains all the file static methods.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Checks is the file locked.
        /// </summary>
        /// <param name="file"><see cref="FileInfo"/> to be checked or not.</param>
        /// <returns>True if the <paramref name="file"/> is locked, otherwise false.</returns>
        public static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // Opening for read/write with no sharing fails while any other handle is open, and
                // that failure is what reports a lock.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (FileNotFoundException)
            {
                // A missing file counts as not locked.
                return false;
            }
            catch (DirectoryNotFoundException)
            {
                // This can happen with file paths that are too long.
                return false;
            }
            catch (IOException)
            {
                // the file is unavailable because it is:
                // still being written to
                // or being processed by another thread
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // the file is read-only or access to it is denied
                return true;
            }
            finally
            {
                // The probe handle must be closed here, or this check would itself leave the file
                // locked.
                if (stream != null)
                {
                    stream.Close();
                }
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Checks are the files on path locked.
        /// </summary>
        /// <param name="path">Directory of files to checked.</param>
        /// <param name="filenames"></param>
        /// <returns></returns>
        public static bool AreFilesLocked(string path, List<string> filenames)
        {
            // Stops at the first locked file; an empty list returns false.
            foreach (var filename in filenames)
            {
                if (IsFileLocked(new FileInfo(Path.Combine(path, filename))))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the rule to the file's existing access list rather than replacing it. A null or
        /// empty account means the Everyone group.
        /// </summary>
        public static void SetFileSecurity(string filepath, FileSystemRights rights, AccessControlType controlType, string account = null)
        {
            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            var original = File.GetAccessControl(filepath);
            FileSystemAccessRule newRule = null;
            if (string.IsNullOrEmpty(account))
            {
                newRule = new FileSystemAccessRule(everyone, rights, controlType);
            }
            else
            {
                newRule = new FileSystemAccessRule(account, rights, controlType);
            }
            original.AddAccessRule(newRule);
            File.SetAccessControl(filepath, original);
        }

        /// <summary>
        /// Gets the version of the assembly.
        /// </summary>
        /// <param name="assembly">Assembly to be fetch the version.</param>
        /// <returns>Version of <paramref name="assembly"/>.</returns>
        public static Version GetAssemblyVersion(Assembly assembly)
        {
            return assembly.GetName().Version;
        }

        /// <summary>
        /// Gets the guid from assembly.
        /// </summary>
        /// <param name="assembly">Assembly to be fetch the guid.</param>
        /// <returns></returns>
        public static string GetAssemblyGuid(Assembly assembly)
        {
            // Throws NullReferenceException when the assembly carries no GuidAttribute.
            return assembly.GetCustomAttribute<GuidAttribute>().Value;
        }
    }
}
