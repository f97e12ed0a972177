/*
 * Checks that the company form is saved with every value and that each row has its localized
 * texts. Form rows are found by reflection, so a new model property is covered here without any
 * change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Gallebex.Installer.Api;
using Gallebex.Installer.Helpers;
using Gallebex.Installer.Stages.CompanyForm;
using Xunit;

namespace Gallebex.Installer.Tests
{
    public class CompanyFormTests
    {
        private static IEnumerable<System.Reflection.PropertyInfo> FormProperties()
        {
            // Returns the public properties of the model that lack FormIgnoreAttribute, which
            // drops CanProceed.
            return typeof(CompanyFormModel).GetProperties().Where(x => !x.CustomAttributes.Any(a => a.AttributeType.Equals(typeof(FormIgnoreAttribute))));
        }

        [Fact]
        public void SaveFormWritesActivationFileWithEveryFormValue()
        {
            var model = new CompanyFormModel
            {
                FullName = "Jan Nowak",
                CompanyMail = "office@example.com",
                PhoneNumber = "123 456 789",
                PersonType = PersonType.Student,
                PersonalDataProcessing = true
            };
            // Turns each row into text: the unset CompanyName gives "", the enum gives its member
            // name and the bool gives "True".
            var formValues = FormProperties().ToDictionary(x => x.Name, x => x.GetValue(model).ToString());
            // Adds a key that is not a model property, so the test also shows that extra values
            // are saved.
            formValues.Add("CPUID", "CPU-1");

            XmlHelper.SaveForm(formValues);

            var doc = new XmlDocument();
            // The file is read from ApplicationData, in a folder named by the localized plugin
            // name, with a localized file name and ".xml" added.
            doc.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GallebexPluginName".Localized(), "Activation.ActivationFilename".Localized() + ".xml"));
            // Each Value element becomes one pair keyed by its Type attribute; a repeated Type
            // would make ToDictionary throw.
            var saved = doc.SelectNodes("/CompanyForm/Value").Cast<XmlElement>().ToDictionary(x => x.GetAttribute("Type"), x => x.InnerText);
            Assert.Equal(formValues, saved);
        }

        [Fact]
        public void EveryFormRowHasCaptionAndPersonTypeHasOneTextPerValue()
        {
            Assert.All(FormProperties(), x => Assert.NotNull(("Installer.Form." + x.Name).Localized()));
            // The semicolon-separated list must have one text per enum member; four members need
            // four texts.
            Assert.Equal(Enum.GetValues(typeof(PersonType)).Length, "Installer.Form.PersonType.Values".Localized().Split(';').Length);
        }
    }
}
