/*
 * Formats decimal amounts and percentages using the ru-RU number format, with its decimal
 * separator set to '.' and its group separator set to a space, so Amount(1234567.891m) gives "1
 * 234 567.89". AmountWholePart and AmountFractPart format the two parts of an amount separately.
 */
using System;
using System.Globalization;

namespace Drarotor.Pawn.Common
{
	public static class FormatUtils
	{
		public const char DecimalSeparator = '.';
		public const char GroupSeparator = ' ';
		public static readonly NumberFormatInfo FormatInfo;

		public static readonly string PercentFormat; // 3 decimal places

		static FormatUtils()
		{
			FormatInfo = new CultureInfo("ru-RU", false).NumberFormat;
			FormatInfo.NumberDecimalSeparator = DecimalSeparator.ToString();
			FormatInfo.NumberGroupSeparator = GroupSeparator.ToString();
			PercentFormat = "N3";
		}

		public static string AmountWholePart(decimal amount, bool round = false)
		{
			if (!round) amount = Math.Truncate(amount);
			return amount.ToString("#,0", FormatInfo);
		}

		public static string AmountFractPart(decimal amount, bool addDecimalSeparator = true, bool skipZeros = false, bool round = false)
		{
			// Keeps only the fraction. With round false, 12.349 becomes 0.349, then 0.34, then
			// ".34", or "34" without the separator.
			amount -= Math.Truncate(amount);
			if (!round) amount = Truncate(amount, 2);
			var result = amount.ToString(skipZeros ? ".##" : ".00", FormatInfo);
			if (!addDecimalSeparator) result = result.TrimStart(DecimalSeparator);
			return result;
		}

		public static string Amount(decimal amount, bool skipFractZeros = false, bool round = true)
		{
			if (!round) amount = Truncate(amount, 2);
			return amount.ToString(skipFractZeros ? "#,0.##" : "#,0.00", FormatInfo);
		}

		public static string ProfitPercent(decimal profitPercent, bool skipFractZeros = false)
		{
			return profitPercent.ToString(skipFractZeros ? "#,0.###" : "#,0.000", FormatInfo);
		}

		/// <summary>
		/// Math.Round may round away from zero. For 0.349 it gives 0.35, which is greater than d,
		/// so one unit of the last place (0.01) is subtracted to give 0.34.
		/// </summary>
		private static decimal Truncate(decimal d, byte decimals)
		{
			var r = Math.Round(d, decimals);

			if (d > 0 && r > d)
				return r - new decimal(1, 0, 0, false, decimals);
			else if (d < 0 && r < d)
				return r + new decimal(1, 0, 0, false, decimals);

			return r;
		}
	}
	
}
