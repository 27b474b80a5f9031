/*
 * Two one-way binding converters that produce a bool. The result is true for null and for a string
 * accepted by the Common IsNullOrEmpty or IsNullOrWhiteSpace extension, and false for any other
 * object. A parameter of "inverse" or "inverted", in any letter case, flips the result.
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Drarotor.Pawn.Common;

namespace drarotor.pawn.Converters
{
	public sealed class IsNullOrEmptyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter,
			CultureInfo culture)
		{
			var result = value == null || value is string str && str.IsNullOrEmpty();

			// A missing parameter becomes a null string here, which matches neither word, so the
			// result is left as is.
			if (StringComparer.OrdinalIgnoreCase.Equals(parameter?.ToString(), "inverse") ||
				StringComparer.OrdinalIgnoreCase.Equals(parameter?.ToString(), "inverted"))
			{
				result = !result;
			}

			return result;
		}

		public object ConvertBack(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public sealed class IsNullOrWhiteSpaceConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter,
			CultureInfo culture)
		{
			var result = value == null || value is string str && str.IsNullOrWhiteSpace();

			if (StringComparer.OrdinalIgnoreCase.Equals(parameter?.ToString(), "inverse") ||
				StringComparer.OrdinalIgnoreCase.Equals(parameter?.ToString(), "inverted"))
			{
				result = !result;
			}

			return result;
		}

		public object ConvertBack(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
