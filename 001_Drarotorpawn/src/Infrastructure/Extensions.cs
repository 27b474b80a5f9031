/*
 * Normalises a phone number to ten characters by stripping separators and a leading 7 or 8 prefix.
 * It returns null when the result is not ten characters long.
 */
namespace drarotor.pawn.Infrastructure
{
    public static class Extensions
    {
        public static string? GetNormalizePhone(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            value = value.ToLower()
                .Trim()
                .Replace(" ", "")
                .Replace("-", "")
                .Replace("(", "")
                .Replace(")", "")
                .Replace("+", "");

            if (value.Length < 10 || value.Length > 11)
            {
                return null;
            }

            // Example: "+7 (912) 345-67-89" strips to the 11 characters "79123456789", then drops
            // the 7 to give "9123456789".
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
    }
}
