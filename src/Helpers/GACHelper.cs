/*
 * Installs a fixed list of library files into the Global Assembly Cache. Each file is taken from
 * the installation folder, and any file that is not there is skipped.
 */
using System.EnterpriseServices.Internal;
using System.IO;

namespace Gallebex.Installer.Helpers
{
    public class GACHelper
    {
        /// <summary>
        /// File names are resolved against the installation folder. Add entries here to install
        /// more assemblies.
        /// </summary>
        private static readonly string[] DllsToAdd = { "Xceed.Wpf.Toolkit.dll" };
        /// <summary>
        /// Adds DLLs to Global Assembly Cache
        /// </summary>
        public static void AddDllsToGAC()
        {
            Publish publisher = new Publish();
            foreach (var dll in DllsToAdd)
            {
                var assemblyPath = CheckForAssemblyPath(dll);
                if (assemblyPath != null)
                {
                    publisher.GacInstall(assemblyPath);
                }
            }
        }

        /// <summary>
        /// Checks for assembly path
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CheckForAssemblyPath(string assemblyName, string path=null)
        {
            try
            {
                // A null path falls back to the configured installation folder. Any exception from
                // combining or checking the path returns null, the same as a missing file.
                string combinedPath = Path.Combine(path ?? Configuration.InstallationPath, assemblyName);

                if (File.Exists(combinedPath))
                {
                    return combinedPath;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
