/*
 * Turns an int into a bool that is true for zero, and the binding parameter can invert the result.
 */
using System;
using Xamarin.Forms;

namespace drarotor.pawn.Converters
{
    public sealed class WhenZeroConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
             int iVal;
             if (value is int)
             {
                 iVal = (int) value;
             }
             else
             {
                 // Non-int values, null included, yield null rather than false.
                 return null;
             }

            var isZero = iVal == 0;

            // Either "inverse" or "inverted", in any letter case, flips the result: 0 with
            // "Inverse" gives false, and 5 with it gives true.
            if (StringComparer.OrdinalIgnoreCase.Equals(parameter?.ToString(), "inverse")
                || StringComparer.OrdinalIgnoreCase.Equals(parameter?.ToString(), "inverted"))
                isZero = !isZero;

            return isZero;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
