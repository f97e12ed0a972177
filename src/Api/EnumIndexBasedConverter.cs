/*
 * Maps an enum value to a combo box index and back, so the index can be bound two-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Gallebex.Installer.Api
{
    public class EnumIndexBasedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Index 1 returns the second value of Enum.GetValues, which lists the values sorted by
            // their underlying numbers.
            return Enum.GetValues(targetType).GetValue((int)value);
        }
    }
}
