/*
 * Turns a string into an int for display. A fully numeric string is parsed as it is; otherwise a
 * tail of the string, cut at an offset found by counting characters, is parsed. Non-string values
 * pass through, and strings with no zero or no parsable tail give 0.
 */
using System.Globalization;
using Xamarin.Forms;

namespace drarotor.pawn.Converters
{
    public class ZeroedDigitsToDisplayConverter : IValueConverter
    {
        public object? Convert(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is string stringValue)
            {
                return ExtractDigitsAfterLastZero(stringValue);
            }
            return value;
        }

        public object? ConvertBack(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        private int ExtractDigitsAfterLastZero(string input)
        {
            //Если строка целиком является числом, то возвращаем его
            if (int.TryParse(input, out var defaultValue))
            {
                return defaultValue;
            }

            return _parseDigitsFromString(input);
        }

        private int _parseDigitsFromString(string input)
        {
            // lastZeroIndex counts the zeros seen and firstDigitIndex counts the non-zero
            // characters, and the loop stops at the first non-zero character after any zero.
            int lastZeroIndex = 0;
            int firstDigitIndex = 0;

            //ищем в строке первый индекс после последнего нуля
            foreach (char c in input)
            {
                if (c == '0')
                    lastZeroIndex++;
                else
                {
                    firstDigitIndex++;
                    if (lastZeroIndex > 0)
                        break;
                }
            }

            if (lastZeroIndex > 0)
            {
                //получаем подстроку от первого числа после последнего нуля
                var substring = input.Substring(firstDigitIndex);
                // Trace for "AB0012": A and B bring firstDigitIndex to 2, the zeros bring
                // lastZeroIndex to 2, then 1 raises firstDigitIndex to 3 and stops the loop.
                // Substring(3) is "012", which parses as 12; a tail too long for int also gives 0.
                if (int.TryParse(substring, out var parsedInt))
                {
                    return parsedInt;
                }
            }

            return 0;
        }
    }
}
