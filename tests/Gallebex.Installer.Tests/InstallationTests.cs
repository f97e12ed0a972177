/*
 * Covers the installation steps: extracting the encrypted payload, rewriting its XML files,
 * writing the uninstall registry entry and spotting locked files. The constructor points the
 * static Configuration paths into a fresh temp folder and builds a small payload archive there.
 * Dispose clears the static zip password and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Gallebex.Installer.Helpers;
using Ionic.Zip;
using Microsoft.Win32;
using Xunit;

namespace Gallebex.Installer.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection are not run in parallel, so tests that change static
    /// Configuration values do not overlap.
    /// </summary>
    [CollectionDefinition("Configuration")]
    public class ConfigurationCollection
    {
    }

    [Collection("Configuration")]
    public class InstallationTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own temp folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string _zipFileName;

        public InstallationTests()
        {
            // These paths are static and shared, so the values set here stay in place after the
            // test.
            Configuration.InstallationPath = Path.Combine(_root, "Program Files", "Gallebex");
            Configuration.RevitAddinPath = Path.Combine(_root, "Addins");
            Configuration.ExportPath = Path.Combine(_root, "Export");
            _zipFileName = Path.Combine(_root, "payload.zip");
            Directory.CreateDirectory(_root);
            // Builds a password-protected archive with an Install/ folder, including a nested
            // Resources file, and an AddinDef/ folder; each XML file holds "-" where a path should
            // go.
            using (var zip = new ZipFile())
            {
                zip.Password = Configuration.EncKey;
                zip.AddEntry("Install/" + Configuration.AssemblyName, new byte[] { 1, 2, 3 });
                zip.AddEntry("Install/" + Configuration.ConfigFileName, "<Config><InstallationPath>-</InstallationPath><ExportPath>-</ExportPath><ResourcesDirectory>-</ResourcesDirectory><PluginContentDirectory>-</PluginContentDirectory><RevitRootDirectory>-</RevitRootDirectory></Config>", Encoding.UTF8);
                zip.AddEntry("Install/log.xml", "<Log/>", Encoding.UTF8);
                zip.AddEntry("Install/Resources/icon.png", new byte[] { 4, 5 });
                zip.AddEntry("AddinDef/" + Configuration.AddinFileName, "<RevitAddIns><AddIn Type=\"Application\"><Assembly>-</Assembly></AddIn></RevitAddIns>", Encoding.UTF8);
                zip.Save(_zipFileName);
            }
        }

        public void Dispose()
        {
            // Clears the static password so a later test does not inherit this one's.
            ZipFileHelper.ZipFilePassword = null;
            Directory.Delete(_root, true);
        }

        [Fact]
        public void PayloadIsExtractedAndItsXmlPointsAtTheInstallation()
        {
            var extracted = new List<string>();
            using (var zip = new ZipFile(_zipFileName))
            {
                ZipFileHelper.ZipFilePassword = Configuration.EncKey;
                var entries = ZipFileHelper.GetEntryNames("Install/", zip).ToList();
                // Only the Install/ entries come back, in the order they were added.
                Assert.Equal(new[] { "Install/" + Configuration.AssemblyName, "Install/" + Configuration.ConfigFileName, "Install/log.xml", "Install/Resources/icon.png" }, entries);
                foreach (var entry in entries)
                {
                    // Substring(8) removes the eight characters of "Install/", so
                    // "Install/Resources/icon.png" lands at Resources/icon.png under the install
                    // folder.
                    ZipFileHelper.Extract(Path.Combine(Configuration.InstallationPath, entry.Substring(8)), entry, zip, extracted.Add);
                }
                // The entry name here uses a backslash while the archive stores a slash, yet the
                // count of five below shows this file is still extracted.
                ZipFileHelper.Extract(Path.Combine(Configuration.RevitAddinPath, Configuration.AddinFileName), @"AddinDef\" + Configuration.AddinFileName, zip, extracted.Add);
            }
            // Four Install/ entries plus the add-in file make five callbacks.
            Assert.Equal(5, extracted.Count);
            Assert.All(extracted, x => Assert.True(File.Exists(x)));
            // The nested file arriving intact shows that its subfolder was created.
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(Configuration.InstallationPath, "Resources", "icon.png")));

            // The two calls replace the "-" placeholders: the add-in points at the installed
            // assembly, and the config gets the install, export, Resources, Content and Revit
            // paths.
            XmlHelper.UpdateAddinDef();
            XmlHelper.UpdateConfigDef();

            var addin = new XmlDocument();
            addin.Load(Path.Combine(Configuration.RevitAddinPath, Configuration.AddinFileName));
            Assert.Equal(Path.Combine(Configuration.InstallationPath, Configuration.AssemblyName), addin.SelectSingleNode("//Assembly").InnerText);
            var config = new XmlDocument();
            config.Load(Path.Combine(Configuration.InstallationPath, Configuration.ConfigFileName));
            Assert.Equal(Configuration.InstallationPath, config.SelectSingleNode("//InstallationPath").InnerText);
            Assert.Equal(Configuration.ExportPath, config.SelectSingleNode("//ExportPath").InnerText);
            Assert.Equal(Path.Combine(Configuration.InstallationPath, "Resources"), config.SelectSingleNode("//ResourcesDirectory").InnerText);
            Assert.Equal(Path.Combine(Configuration.InstallationPath, "Content"), config.SelectSingleNode("//PluginContentDirectory").InnerText);
            Assert.Equal(Configuration.RevitInstallationPath, config.SelectSingleNode("//RevitRootDirectory").InnerText);
        }

        [Fact]
        public void ExtractWithWrongPasswordThrows()
        {
            using (var zip = new ZipFile(_zipFileName))
            {
                // With the wrong password, extraction must fail with DotNetZip's
                // BadPasswordException and not write a file.
                ZipFileHelper.ZipFilePassword = "wrong";
                Assert.Throws<BadPasswordException>(() => ZipFileHelper.Extract(Path.Combine(_root, "log.xml"), "Install/log.xml", zip));
            }
        }

        [Fact]
        public void UninstallEntryHoldsVersionAndUninstallString()
        {
            // A new Guid names a new uninstall key, so the test cannot read values left by an
            // earlier run.
            Configuration.InstallationGuid = Guid.NewGuid();
            Configuration.InstallationVersion = new Version(2, 3, 4, 5);
            try
            {
                RegistryHelper.SetInstallDate();
                RegistryHelper.CreateUninstallRegistryKey();

                string key = Configuration.HKLM + "\\" + Configuration.AddinUninstallRegistryKey;
                Assert.Equal("2.3", RegistryHelper.GetValue<string>(key, "DisplayVersion"));
                Assert.Equal("2.3.4.5", RegistryHelper.GetValue<string>(key, "ApplicationVersion"));
                string uninstallString = RegistryHelper.GetValue<string>(key, "UninstallString");
                // The uninstall command is quoted and ends with the uninstaller's file name.
                Assert.StartsWith("\"", uninstallString);
                Assert.EndsWith(Configuration.UninstallApplication + "\"", uninstallString);
                Assert.NotNull(RegistryHelper.GetValue<string>(Configuration.HKLM + "\\" + Configuration.AddinRegistryKey, "InstallationDate"));
            }
            finally
            {
                // Removes the uninstall key even when an assertion fails; false means no exception
                // if the key is absent.
                Registry.LocalMachine.DeleteSubKeyTree(Configuration.AddinUninstallRegistryKey, false);
            }
        }

        [Fact]
        public void FileIsLockedOnlyWhileOpenWithoutSharing()
        {
            string fileName = Path.Combine(_root, "locked.dll");
            // The missing file and the unlocked file leave AreFilesLocked false, so it becomes
            // true only because the open file is locked.
            var names = new List<string> { "missing.dll", "locked.dll" };
            // FileShare.None makes any other open of the file fail while this stream lives.
            using (new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.True(FileHelper.IsFileLocked(new FileInfo(fileName)));
                Assert.True(FileHelper.AreFilesLocked(_root, names));
            }
            Assert.False(FileHelper.IsFileLocked(new FileInfo(fileName)));
            Assert.False(FileHelper.AreFilesLocked(_root, names));
        }
    }
}
