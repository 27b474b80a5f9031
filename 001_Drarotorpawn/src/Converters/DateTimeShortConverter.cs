/*
 * Formats dates for one-way display as day.month.year. Strings are parsed first and are returned
 * unchanged when they cannot be parsed, DateTime values are formatted directly, and anything else
 * passes through.
 */
using System;
using Xamarin.Forms;

namespace drarotor.pawn.Converters
{
    //Конвертер для отображения даты в коротком формате dd.MM.yyyy
    public class DateTimeShortConverter : IValueConverter
    {
        public object? Convert(
            object? value,
            Type targetType,
            object? parameter,
            System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case string sValue:
                    {
                        // TryParse follows the current culture's date rules, and a failed parse
                        // shows the raw text rather than an empty field.
                        if (!DateTime.TryParse(sValue, out var dt))
                        {
                            return sValue;
                        }
                        return dt.ToString("dd.MM.yyyy");
                    }
                case DateTime dt:
                    return dt.ToString("dd.MM.yyyy");
                default:
                    return value;
            }
        }

        public object? ConvertBack(
            object? value,
            Type targetType,
            object? parameter,
            System.Globalization.CultureInfo culture)
        {
            // Conversion back is unsupported, so bindings must not write back through this
            // converter.
            throw new NotImplementedException();
        }
    }
}
