using System;
using System.IO;
using System.Reflection;
using Gallebex.Installer.Helpers;

namespace Gallebex.Installer
{
    /// <summary>
    /// Names, paths and registry keys of the installation.
    /// </summary>
    public static class Configuration
    {
        public const string HKLM = "HKEY_LOCAL_MACHINE";

        /// <summary>
        /// Key of the add-in under HKEY_LOCAL_MACHINE.
        /// </summary>
        public static string AddinRegistryKey { get; set; } = @"SOFTWARE\Gallebex";

        /// <summary>
        /// Guid of the installed add-in assembly; names the uninstall entry.
        /// </summary>
        public static Guid InstallationGuid { get; set; }

        /// <summary>
        /// Version of the installed add-in assembly.
        /// </summary>
        public static Version InstallationVersion { get; set; }

        /// <summary>
        /// Uninstall entry of the add-in under HKEY_LOCAL_MACHINE.
        /// </summary>
        public static string AddinUninstallRegistryKey => $@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{InstallationGuid:B}";

        public static string DisplayName { get; set; } = "GallebexPluginName".Localized();

        public static string PublisherName { get; set; } = "Gallebex";

        public static string UninstallApplication { get; set; } = "Gallebex.Uninstaller.exe";

        /// <summary>
        /// Folder of the installer itself.
        /// </summary>
        public static string InstallerPath { get; set; } = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public static string LogFileName { get; set; } = "Gallebex.Installer.log.xml";

        public static LogHelper LogHelper { get; } = new LogHelper(Path.Combine(InstallerPath, LogFileName));

        /// <summary>
        /// Payload archive beside the installer.
        /// </summary>
        public static string ZipFileName { get; set; } = Path.Combine(InstallerPath, "Gallebex.Payload.zip");

        /// <summary>
        /// Password of the payload archive.
        /// </summary>
        public static string EncKey { get; set; } = "Gallebex.Payload.2020";

        public static string InstallationPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Gallebex");

        public static string ExportPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Gallebex Export");

        /// <summary>
        /// Add-in assembly in Install/ of the payload archive.
        /// </summary>
        public static string AssemblyName { get; set; } = "Gallebex.dll";

        /// <summary>
        /// Add-in config file in Install/ of the payload archive.
        /// </summary>
        public static string ConfigFileName { get; set; } = "Gallebex.config.xml";

        /// <summary>
        /// Add-in definition in AddinDef/ of the payload archive.
        /// </summary>
        public static string AddinFileName { get; set; } = "Gallebex.addin";

        public static string RevitAddinPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Autodesk", "Revit", "Addins", "2020");

        public static string RevitInstallationPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Autodesk", "Revit 2020");
    }
}
