/*
 * Normalizers for phone numbers and partner codes. They strip formatting characters and accept
 * only fixed lengths, returning null for anything else. GetDisplayPhone builds on
 * GetNormalizePhone. The prefix variant repeats the same stripping but has its own rule for the
 * leading digit.
 */
using System;

namespace drarotor.pawn.Dto
{
    public static class Extensions
    {
        [Obsolete("Заменен на Drarotor.Pawn.Common.PhoneUtils.ToFormattedPhone(phone, Drarotor.Pawn.Common.PhoneUtils.DefaultDisplayFormat)")]
        public static string GetDisplayPhone(this string value)
        {
            // Letters survive normalization, so a normalized value that TryParse rejects makes the
            // method return the original input unchanged. Example: "8 900 123-45-67" normalizes to
            // "9001234567" and is formatted as "+7 (900) 123-45-67".
            string phone = GetNormalizePhone(value);

            if (phone != null && ulong.TryParse(phone, out ulong p))
            {
                return string.Format("+7 {0:(###) ###-##-##}", p);
            }

            return value;
        }

        [Obsolete("Заменен на Drarotor.Pawn.Common.PhoneUtils.ToNormalizedPhone(phone)")]
        public static string GetNormalizePhone(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // Only ordinary spaces are removed. A tab or other separator inside the number stays
            // in the value and counts toward the length.
            value = value.ToLower().Trim()
                .Replace(" ", "")
                .Replace("-", "")
                .Replace("(", "")
                .Replace(")", "")
                .Replace("+", "");

            if (value.Length < 10 || value.Length > 11)
            {
                return null;
            }

            // Example: "+7 (900) 123-45-67" is stripped to "79001234567", then the leading 7 is
            // dropped to give "9001234567". An 11-character value starting with any other
            // character stays 11 long and is rejected below.
            if (value.Length == 11 && (value.StartsWith("7") || value.StartsWith("8")))
            {
                value = value.Remove(0, 1);
            }

            if (value.Length == 10)
            {
                return value;
            }

            return null;
        }

        [Obsolete("Заменен на Drarotor.Pawn.Common.PhoneUtils.ToFormattedPhone(phone, Drarotor.Pawn.Common.PhoneUtils.DefaultShortFormat)")]
        public static string GetNormalizePhoneWithPrefix(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            value = value.ToLower().Trim()
                .Replace(" ", "")
                .Replace("-", "")
                .Replace("(", "")
                .Replace(")", "")
                .Replace("+", "");

            if (value.Length < 10 || value.Length > 11)
            {
                return null;
            }

            // Unlike GetNormalizePhone, a leading 7 is kept, and an 11-character value with any
            // other first character is returned as it stands. Example: "8-900-123-45-67" is
            // stripped to "89001234567", cut to "9001234567", then prefixed to "79001234567".
            if (value.Length == 11 && value.StartsWith("8"))
            {
                value = value.Remove(0, 1);
            }

            if (value.Length == 10)
            {
                value = "7" + value;
            }

            if (value.Length == 11)
            {
                return value;
            }

            return null;
        }

		public static string GetNormalizePartner(this string value)
        {
			if (string.IsNullOrWhiteSpace(value))
			{
				return null;
			}

			// Parentheses are not stripped here. The lowercased result must be exactly 10
			// characters long.
			value = value.ToLower().Trim()
				.Replace(" ", "")
				.Replace("-", "")
				.Replace("+", "");

			if (value.Length == 10)
			{
				return value;
			}

			return null;
		}
    }
}
