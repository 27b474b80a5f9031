/*
 * Turns a binding value into a bool that is true when the value is null. A parameter of "inverse"
 * or "inverted", in any letter case, flips the result, and converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace drarotor.pawn.Converters
{
    public sealed class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = value == null;

            if (string.Equals(parameter?.ToString(), "inverse", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(parameter?.ToString(), "inverted", StringComparison.OrdinalIgnoreCase))
                result = !result;

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
