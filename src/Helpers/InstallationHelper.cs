/*
 * Runs the installation on a background thread. It extracts every file entry under the archive's
 * Install/ folder, then the add-in definition, and grants read-and-execute on each extracted file.
 * Afterwards it rewrites the two XML definition files, reads the GUID and version from the
 * installed main assembly, writes registry values, copies the logs into application data, prepares
 * the export folder and adds GAC libraries. The model receives progress for each file. Any
 * exception is logged and shown in an error box, and the run stops there.
 */
using System;

using Gallebex.Installer.Stages.CopyingFiles;
using Ionic.Zip;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Windows;

namespace Gallebex.Installer.Helpers
{
    public class InstallationHelper
    {
        private CopyingFilesModel _model;
        private ZipFile _zipFile;

        public void Start(CopyingFilesModel model)
        {
            _model = model;
            // A separate thread keeps the UI responsive during extraction, which is why the finish
            // view later goes through the dispatcher.
            new System.Threading.Thread(() =>
            {
                try
                {
                    Install();
                }
                catch (Exception error)
                {
                    Configuration.LogHelper.Log(error);
                    // This box is raised from the worker thread, not the UI thread.
                    MessageBox.Show(error.Message, "GallebexPluginName".Localized(), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }).Start();
        }

        /// <summary>
        /// Sets premissions to give permission for plugin to be install.
        /// </summary>
        /// <param name="path"></param>
        private void SetPermissions(string path)
        {
            // With no account passed, the allow rule goes to the Everyone group.
            FileHelper.SetFileSecurity(path, FileSystemRights.ReadAndExecute, AccessControlType.Allow);
            Configuration.LogHelper.Log($"Granted rights to {path}");
        }

        /// <summary>
        /// Installs plugin.
        /// </summary>
        private void Install()
        {
            using (_zipFile = new ZipFile(Configuration.ZipFileName))
            {
                // The password must be set before entries are listed, because GetEntryNames copies
                // it onto the archive.
                ZipFileHelper.ZipFilePassword = Configuration.EncKey;
                var entries = ZipFileHelper.GetEntryNames("Install/", _zipFile);
                int iterator = 0;
                foreach (var entry in entries)
                {
                    // Progress is computed before each file is extracted. With 4 entries it
                    // reports 0, 25, 50 and 75, and the loop never sets 100.
                    _model.Progress = (int)(100 * ((double)iterator / entries.Count()));
                    // Substring(8) drops the eight characters of "Install/". For example,
                    // "Install/bin/a.dll" becomes "bin/a.dll" under the installation folder.
                    var filePath = Path.Combine(Configuration.InstallationPath, entry.Substring(8));
                    _model.CurrentFileName = filePath;
                    ZipFileHelper.Extract(filePath, entry, _zipFile, SetPermissions);
                    Configuration.LogHelper.Log($"Extracted file: {filePath}.");
                    iterator++;
                }

                //Extracting Addin Def
                ZipFileHelper.Extract(Path.Combine(Configuration.RevitAddinPath, Configuration.AddinFileName), @"AddinDef\" + Configuration.AddinFileName, _zipFile, SetPermissions);
                Configuration.LogHelper.Log($"Extracted file: {Configuration.AddinFileName}.");
            }

            //Xml file operations
            XmlHelper.UpdateAddinDef();
            // Both XML updates read files that the extraction above has just written, so they must
            // run after the using block.
            XmlHelper.UpdateConfigDef();

            // The GUID and version must be set before CreateUninstallRegistryKey, which writes
            // InstallationVersion into the uninstall entry.
            Assembly assembly = Assembly.LoadFrom(Path.Combine(Configuration.InstallationPath, Configuration.AssemblyName));
            Configuration.InstallationGuid = Guid.Parse(FileHelper.GetAssemblyGuid(assembly));
            Configuration.InstallationVersion = FileHelper.GetAssemblyVersion(assembly);
            //Registry operations
            RegistryHelper.SetInstallDate();
            RegistryHelper.CreateUninstallRegistryKey();
            RegistryHelper.GrantAccess(Configuration.AddinRegistryKey);

            //Copy log file
            File.Copy(Path.Combine(Configuration.InstallerPath, Configuration.LogFileName), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GallebexPluginName".Localized(), Configuration.LogFileName), true);
            // The copied log is placed in the same application data folder that XmlHelper.SaveForm
            // writes into.
            SetPermissions(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GallebexPluginName".Localized(), Configuration.LogFileName));
            File.Copy(Path.Combine(Configuration.InstallationPath, @"log.xml"), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GallebexPluginName".Localized(), @"log.xml"), true);
            SetPermissions(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GallebexPluginName".Localized(), @"log.xml"));

            //Create export folder
            if (!Directory.Exists(Configuration.ExportPath))
            {
                Directory.CreateDirectory(Configuration.ExportPath);
            }
            // Permissions are applied even when the export folder already existed.
            SetPermissions(Configuration.ExportPath);

            GACHelper.AddDllsToGAC();

            //Change view
            var app = Application.Current as App;
            // The view is a UI object, so it is created and set on the UI thread through Invoke.
            app.Dispatcher.Invoke(() =>
            {
                app.SetView(new Stages.Finish.FinishView());
            });

        }

        /// <summary>
        /// Method to get CPUID
        /// </summary>
        /// <returns></returns>
        public static string GetCPUID()
        {
            // Returns the processor ID of the first processor that reports one. On any failure it
            // logs the error and returns the fixed text "CPUIDerr".
            try
            {
                string cpuInfo = string.Empty;
                using (System.Management.ManagementClass mc = new System.Management.ManagementClass("win32_processor"))
                using (System.Management.ManagementObjectCollection instances = mc.GetInstances())
                foreach (System.Management.ManagementObject mo in instances)
                {
                    using (mo)
                    {
                        // Once an ID has been read, the next processor breaks the loop, so later
                        // processors are ignored.
                        if (!string.IsNullOrWhiteSpace(cpuInfo))
                            break;
                        cpuInfo = mo.Properties["processorID"].Value.ToString();
                    }
                }
                Configuration.LogHelper.Log($"CPUID extracted: {cpuInfo}");
                return cpuInfo;
            }
            catch (Exception error)
            {
                Configuration.LogHelper.Log(error);
                return "CPUIDerr";
            }
        }
    }
}
