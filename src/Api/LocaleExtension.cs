/*
 * XAML markup extension that looks up a localized value through LocaleManager and converts it to
 * the type of the property it is applied to. The lookup key is Key, joined with Param when Param
 * is set. A result that implements IConvertible is passed through Convert.ChangeType, using the
 * dependency property type or the CLR property type of the target.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Reflection;
using System.Windows.Controls;

namespace Gallebex.Installer.Api
{
    [MarkupExtensionReturnType(typeof(String))]
    public class LocaleExtension : MarkupExtension
    {
        /// <summary>
        /// Lets XAML pass the key positionally, as in {Locale Title}, which is matched to the
        /// one-argument constructor.
        /// </summary>
        [ConstructorArgument("Key")]
        public String Key
        {
            get;
            set;
        }

        public String Param
        {
            get;
            set;
        }

        public LocaleExtension()
        {
        }

        public LocaleExtension(String key)
        {
            Key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without a service provider, no lookup is made and null is returned.
            if (serviceProvider == null)
                return null;

            IProvideValueTarget p = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));

            Object result = null;
            if (Key != null)
            {
                if (Param != null)
                {
                    // With Key "Title" and Param "Main", the key looked up is "Title.Main".
                    result = LocaleManager.GetLocale(Key + "." + Param);
                }
                else
                {
                    result = LocaleManager.GetLocale(Key);
                }
            }

            if (p.TargetProperty is DependencyProperty)
            {
                DependencyProperty dependencyProperty = p.TargetProperty as DependencyProperty;
                // A null result, or one that is not IConvertible, is returned unchanged.
                if (result is IConvertible)
                {
                    result = Convert.ChangeType(result, dependencyProperty.PropertyType);
                }
            }
            else
            {
                PropertyInfo pi = p.TargetProperty as PropertyInfo;
                if (result is IConvertible)
                {
                    result = Convert.ChangeType(result, pi.PropertyType);
                }
            }

            return result;
        }
    }
}
