/*
 * Checks that the XAML markup extension looks up localized text by key, or by key and param joined
 * with a dot, and gives null for an unknown key.
 */
using System;
using System.Windows.Markup;
using Gallebex.Installer.Api;
using Xunit;

namespace Gallebex.Installer.Tests
{
    public class LocaleExtensionTests
    {
        /// <summary>
        /// Serves as both the service provider and the value target, with a string property as the
        /// target.
        /// </summary>
        private class PropertyTarget : IServiceProvider, IProvideValueTarget
        {
            public string Text { get; set; }

            public object TargetObject => this;

            public object TargetProperty => typeof(PropertyTarget).GetProperty(nameof(Text));

            /// <summary>
            /// Returns null for any other service.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IProvideValueTarget) ? this : null;
        }

        [Fact]
        public void ProvideValueReadsKeyOrKeyDotParamAndGivesNullForMissingKey()
        {
            var target = new PropertyTarget();

            Assert.Equal("Gallebex", new LocaleExtension("GallebexPluginName").ProvideValue(target));
            // Key and Param are joined as "Installer.Form.PersonType.Values", the same key the
            // form test splits by ';'.
            Assert.Equal("Architect;Constructor;Student;Other", new LocaleExtension("Installer.Form.PersonType") { Param = "Values" }.ProvideValue(target));
            Assert.Null(new LocaleExtension("Installer.NoSuchKey").ProvideValue(target));
        }
    }
}
