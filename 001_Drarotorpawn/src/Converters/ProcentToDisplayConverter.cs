/*
 * Formats a decimal rate for display. Values up to 1 are multiplied by 100 and larger values are
 * left as they are, and the binding parameter serves as the numeric format string, with N2 when
 * none is given.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace drarotor.pawn.Converters
{
    /// <summary>
    /// Converter to display decimal fraction (ie. 0.0415) as percent value (ie. "4.15"); values above 1 are displayed as is
    /// </summary>
    class ProcentToDisplayConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            var format = parameter != null ? parameter.ToString() : "N2";
            if (value is decimal decValue)
            {
                // The threshold is inclusive, so 1 shows as 100 while 1.5 shows as 1.50; zero and
                // negative values are scaled too.
                if (decValue <= 1.0m)
                {
                    return (100.0m*decValue).ToString(format, Classes.FormatUtils.FormatInfo);
                }
                return decValue.ToString(format, Classes.FormatUtils.FormatInfo);
                
            }
            return value;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
