/*
 * Formats decimal money amounts using ru-RU settings with '.' as the decimal separator and a space
 * as the group separator. An amount can be formatted whole, or split into integer and fractional
 * strings for separate display. Each method either rounds to two places or cuts toward zero
 * through Truncate.
 */
using System;
using System.Globalization;

namespace drarotor.pawn.Classes
{
    public static class FormatUtils
    {
        public const char DecimalSeparator = '.';
        public const char GroupSeparator = ' ';

        public static readonly NumberFormatInfo FormatInfo;
        public static readonly string PercentFormat = "N3";

        static FormatUtils()
        {
            // useUserOverride is false, so user settings cannot change the output. The fresh
            // CultureInfo has a writable NumberFormat, which the next lines edit.
            var cultureInfo = new CultureInfo(@"ru-RU", false);

            var format = cultureInfo.NumberFormat;
            format.NumberDecimalSeparator = DecimalSeparator.ToString();
            format.NumberGroupSeparator = GroupSeparator.ToString();

            FormatInfo = format;
        }

        /// <summary>
        /// Example: 1234567.89 gives "1 234 567". With round set, the "#,0" format rounds instead
        /// of cutting.
        /// </summary>
        public static string AmountWholePart(decimal amount, bool round = false)
        {
            if (!round)
            {
                amount = Math.Truncate(amount);
            }

            return amount.ToString("#,0", FormatInfo);
        }

        /// <summary>
        /// Example with 12.349: without round the fraction 0.349 is cut to ".34", and with round it
        /// gives ".35". Rounding happens before the whole part is removed, so 9.999 gives ".00",
        /// which matches a rounded whole part of "10".
        /// </summary>
        public static string AmountFractPart(decimal amount, bool addDecimalSeparator = true, bool skipZeros = false, bool round = false)
        {
            if (round)
            {
                amount = Math.Round(amount, 2);
            }

            amount -= Math.Truncate(amount);

            if (!round)
            {
                amount = Truncate(amount, 2);
            }

            string result = amount.ToString(skipZeros ? ".##" : ".00", FormatInfo);

            if (!addDecimalSeparator)
            {
                result = result.TrimStart(DecimalSeparator);
            }

            return result;
        }

        /// <summary>
        /// Example with 1234.567: the default gives "1 234.57", and round=false gives "1 234.56".
        /// </summary>
        public static string Amount(decimal amount, bool skipFractZeros = false, bool round = true)
        {
            if (!round)
            {
                amount = Truncate(amount, 2);
            }

            return amount.ToString(skipFractZeros ? "#,0.##" : "#,0.00", FormatInfo);
        }

        /// <summary>
        /// Math.Round may move away from zero. If it does, one unit of the last place is taken
        /// back. Example: 0.349 rounds to 0.35, which is above d, so 0.35 - 0.01 = 0.34 is
        /// returned. Likewise -0.349 gives -0.34.
        /// </summary>
        private static decimal Truncate(decimal d, byte decimals)
        {
            decimal r = Math.Round(d, decimals);

            if (d > 0 && r > d)
            {
                return r - new decimal(1, 0, 0, false, decimals);
            }
            else if (d < 0 && r < d)
            {
                return r + new decimal(1, 0, 0, false, decimals);
            }

            return r;
        }
    }
}
