using Microsoft.Win32;

using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;

namespace Gallebex.Installer.Helpers
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Reads value from registry. Static typing is proveded.
        /// </summary>
        /// <typeparam name="T">type to be converted</typeparam>
        /// <param name="path">Full path to registry key.</param>
        /// <param name="valueName">Name to export the value from tur registry key path.</param>
        /// <param name="defaultValue">If value was not read then return this value as default </param>
        /// <returns></returns>
        public static T GetValue<T>(string path, string valueName, T defaultValue = default)
        {
            // Registry.GetValue returns null when the key is missing and the default when only the
            // value is missing. The cast throws if the stored type is not T, for example a DWORD
            // read as string.
            return (T)(Registry.GetValue(path, valueName, defaultValue) ?? defaultValue);
        }

        /// <summary>
        /// Returns Registry key of Local Machine root.
        /// </summary>
        /// <param name="path">Full path to registry key.</param>
        /// <returns>Registry key of <paramref name="path"/>. If there is no key then returns null.</returns>
        public static RegistryKey GetKey(string path)
        {
            // Opens the key read-only.
            return Registry.LocalMachine.OpenSubKey(path);
        }

        /// <summary>
        /// Grants permission for members to access registry key.
        /// </summary>
        /// <param name="path">Path to registry key.</param>
        public static void GrantAccess(string path)
        {
            // The group is taken from its well-known SID and then translated, so the rule finds
            // the Users group whatever its local name.
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            NTAccount userAccount = sid.Translate(typeof(NTAccount)) as NTAccount;

            // ChangePermissions is needed to write the access list back. If the key does not
            // exist, key is null and the next line throws.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.ReadKey | RegistryRights.ChangePermissions))
            {
                RegistrySecurity regSecurity = key.GetAccessControl();

                // Container and object inheritance carry the read rule down to every subkey.
                RegistryAccessRule rule = new RegistryAccessRule(userAccount,
                    RegistryRights.ReadKey,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow);

                regSecurity.AddAccessRule(rule);
                key.SetAccessControl(regSecurity);
            }
            Configuration.LogHelper.Log($"Registry access updated: {path}.");
        }

        /// <summary>
        /// Creates uninstall registry key.
        /// </summary>
        internal static void CreateUninstallRegistryKey()
        {
            // Opens the key for writing if it exists, otherwise creates it, so a rerun overwrites
            // the values.
            using (var key = Registry.LocalMachine.OpenSubKey(Configuration.AddinUninstallRegistryKey, true) ?? Registry.LocalMachine.CreateSubKey(Configuration.AddinUninstallRegistryKey))
            {
                key.SetValue("DisplayName", Configuration.DisplayName);
                key.SetValue("ApplicationVersion", Configuration.InstallationVersion.ToString());
                key.SetValue("Publisher", Configuration.PublisherName);
                key.SetValue("DisplayVersion", Configuration.InstallationVersion.ToString(2));
                key.SetValue("DisplayIcon", CreateRegistryPath(Path.Combine(Configuration.InstallationPath, Configuration.AssemblyName)));
                // Eight digits: year, month, day.
                key.SetValue("InstallDate", DateTime.Now.ToString("yyyyMMdd"));
                key.SetValue("UninstallString", CreateUninstallString(Configuration.InstallationPath, Configuration.UninstallApplication));
                key.Close();
            }
        }

        /// <summary>
        /// Creates safe registry path from file path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        static string CreateRegistryPath(string path)
        {
            // Quotes keep paths with spaces whole. Each '/' becomes two backslash characters;
            // backslashes already present are left as they are.
            return $"\"{path.Replace("/", "\\\\")}\"";
        }

        /// <summary>
        /// Creates uninstall string
        /// </summary>
        /// <param name="path">Path to installation folder</param>
        /// <param name="uninstallApp">Main uninstall application</param>
        /// <returns></returns>
        static string CreateUninstallString(string path, string uninstallApp)
        {
            return CreateRegistryPath(Path.Combine(path, uninstallApp));
        }

        /// <summary>
        /// in registry sets install date
        /// </summary>
        internal static void SetInstallDate()
        {
            // Registry.SetValue creates the key if it is missing. The path must begin with a root
            // name it accepts, so Configuration.HKLM must be one. The date is stored as a
            // culture-formatted string.
            Registry.SetValue(Configuration.HKLM + "\\" + Configuration.AddinRegistryKey, "InstallationDate", DateTime.Now.ToString());
        }
    }
}
