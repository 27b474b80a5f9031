/*
 * Shows a decimal as a whole number followed by a fixed suffix: the decimal separator, two zeros
 * and the ruble sign. Converting back strips that suffix again.
 */
using Xamarin.Forms;

namespace drarotor.pawn.Converters
{
    public class DecimalToStringConverter : IValueConverter
    {
        public bool Truncate { get; set; }
        private readonly string FORMAT = string.Format("{0}00 ₽", Classes.FormatUtils.DecimalSeparator);

        public object? Convert(object? value, System.Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            if (value is decimal decVal)
            {
                // Math.Round without a mode rounds halves to even, so 2.5 gives 2 and 3.5 gives 4;
                // with Truncate set, 2.9 gives 2.
                var iVal = Truncate ? System.Math.Truncate(decVal) : System.Math.Round(decVal, 0);
                return iVal.ToString() + FORMAT;
            }
            return value;
        }

        public object? ConvertBack(object? value, System.Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string sValue && !string.IsNullOrEmpty(sValue))
            {
                // Text without the exact suffix is still parsed, and anything unparsable becomes
                // 0.
                return decimal.TryParse(sValue.Replace(FORMAT, string.Empty), out var dec) ? dec : 0.0m;
            }
            return value;
        }
    }
}
