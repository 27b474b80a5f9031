using System;
using System.Globalization;
using Xamarin.Forms;

namespace drarotor.pawn.Converters
{
    /// <summary>
    /// Converter to display integer or decimal value as string using the format given as parameter ("N2" by default)
    /// </summary>
    class ToDisplayConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The parameter is a numeric format string, "N2" by default, so 5 shows with two
            // decimals.
            var format = parameter != null ? parameter.ToString() : "N2";
            if (value is int iValue)
            {
                return iValue.ToString(format, Classes.FormatUtils.FormatInfo);
            }
            else if (value is decimal decValue)
            {
                return decValue.ToString(format, Classes.FormatUtils.FormatInfo);
            }
            // Only int and decimal are formatted. A long or double passes through untouched.
            return value;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
