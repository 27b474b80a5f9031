/*
 * Converts between nullable decimal amounts and text. A decimal is formatted through FormatUtils
 * with a ruble sign, null becomes an empty string, and text going back is reduced to its digits.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Drarotor.Pawn.Common;

namespace drarotor.pawn.Converters
{
	class NullableAmountConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return "";
			}
			else if (value is decimal)
			{
				var amount = (decimal)value;
				return FormatAmount(amount);
			}
			else
			{
				return value;
			}
		}

		public object ConvertBack(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return null;
			}
			else if (value is string valueStr)
			{
				return ParseAmount(valueStr);
			}
			else
			{
				return value;
			}
		}

		public static decimal? ParseAmount(string input)
		{
			decimal? result = null;
			decimal power = 1;

			if (input == null)
			{
				input = "";
			}

			// Scans right to left and weights each digit by a growing power of ten. Every
			// non-digit is skipped, so "12.50" gives 1250 and text with no digits gives null.
			for (int i = input.Length - 1; i >= 0; i--)
			{
				if (char.IsDigit(input[i]))
				{
					if (result == null)
					{
						result = 0;
					}

					result += (input[i] - '0') * power;
					power *= 10;
				}
			}

			return result;
		}

		public static string FormatAmount(decimal? amount)
		{
			if (!amount.HasValue) return "";

			return FormatUtils.AmountWholePart(amount.Value, true) + " ₽";
		}
	}
}
