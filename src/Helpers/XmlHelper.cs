/*
 * Saves the company form values as an XML file in the user's application data folder. It also
 * rewrites path settings inside the extracted add-in definition and the plugin configuration file.
 * The two update methods expect their files to be already extracted and each named element to
 * exist with a text child.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Gallebex.Installer.Helpers
{
    public static class XmlHelper
    {
        /// <summary>
        /// Each dictionary entry becomes a Value element whose Type attribute holds the key and
        /// whose text holds the value. The file is overwritten on every call.
        /// </summary>
        internal static void SaveForm(Dictionary<string, string> formValues)
        {
            string formPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "GallebexPluginName".Localized(), $"{"Activation.ActivationFilename".Localized()}.xml");
            // The application data subfolder may not exist yet, because the form is saved before
            // the installation copies anything there.
            if (!Directory.Exists(Path.GetDirectoryName(formPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(formPath));
            }
            XmlDocument xmlDoc = new XmlDocument();

            //Creating Xml Header
            XmlNode docNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(docNode);

            //Creating Form
            XmlElement companyForm = xmlDoc.CreateElement("CompanyForm");
            xmlDoc.AppendChild(companyForm);

            // Entries are written in the dictionary's enumeration order under a single CompanyForm
            // root.
            foreach (var form in formValues)
            {
                XmlElement value = xmlDoc.CreateElement("Value");
                XmlAttribute attribute = xmlDoc.CreateAttribute("Type");
                attribute.Value = form.Key;
                value.Attributes.Append(attribute);
                XmlText text = xmlDoc.CreateTextNode(form.Value);
                value.AppendChild(text);
                companyForm.AppendChild(value);
            }

            //Saving
            xmlDoc.Save(formPath);
        }

        internal static void UpdateAddinDef()
        {
            string path = Path.Combine(Configuration.RevitAddinPath, Configuration.AddinFileName);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            // Only the first Assembly element is changed. A missing element, or one with no text
            // child, throws a NullReferenceException.
            doc.GetElementsByTagName("Assembly").Item(0).FirstChild.Value = Path.Combine(Configuration.InstallationPath, Configuration.AssemblyName);
            doc.Save(path);
            Configuration.LogHelper.Log($"Addin def updated: {path}.");
        }

        internal static void UpdateConfigDef()
        {
            string path = Path.Combine(Configuration.InstallationPath, Configuration.ConfigFileName);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            // Each setting replaces the text of the first element with that tag. Every listed tag
            // must already hold a text node, or the call throws before saving.
            doc.GetElementsByTagName("InstallationPath").Item(0).FirstChild.Value = Configuration.InstallationPath;
            doc.GetElementsByTagName("ExportPath").Item(0).FirstChild.Value = Configuration.ExportPath;
            doc.GetElementsByTagName("ResourcesDirectory").Item(0).FirstChild.Value = Path.Combine(Configuration.InstallationPath, "Resources");
            doc.GetElementsByTagName("PluginContentDirectory").Item(0).FirstChild.Value = Path.Combine(Configuration.InstallationPath, "Content");
            doc.GetElementsByTagName("RevitRootDirectory").Item(0).FirstChild.Value = Configuration.RevitInstallationPath;
            doc.Save(path);
            Configuration.LogHelper.Log($"Config def updated: {path}.");
        }
    }
}
