using System.Resources;

namespace Gallebex.Installer
{
    /// <summary>
    /// Reads the localized texts of the installer from Texts.resx.
    /// </summary>
    public static class LocaleManager
    {
        private static readonly ResourceManager Texts = new ResourceManager("Gallebex.Installer.Texts", typeof(LocaleManager).Assembly);

        /// <summary>
        /// Gets the text of the key.
        /// </summary>
        /// <param name="key">Key of the text.</param>
        /// <returns>The text, or null if there is no text for <paramref name="key"/>.</returns>
        public static string GetLocale(string key)
        {
            return Texts.GetString(key);
        }

        /// <summary>
        /// Gets the text of the key.
        /// </summary>
        /// <param name="key">Key of the text.</param>
        /// <returns>The text, or null if there is no text for <paramref name="key"/>.</returns>
        public static string Localized(this string key)
        {
            return GetLocale(key);
        }
    }
}
