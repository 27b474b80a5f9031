using System.Globalization;

namespace Drarotor.Pawn.Common;

/// <summary>
/// Утилиты для работы с телефонными номерами
/// </summary>
public static partial class PhoneUtils
{
    public const string DefaultContryCode = "7";
    public const string DefaultDisplayFormat = "+7 (###) ###-##-##";
    public const string DefaultShortFormat = "7##########";
    public const string DefaultPlusShortFormat = "+7##########";

    /// <summary>
    /// Форматировать для отображения
    /// </summary>
    public static string ToFormattedPhone(this string phone, string format = DefaultDisplayFormat)
    {
        // A null or rejected input stays null here and TryParse fails, so null is returned.
        // Otherwise '#' fills the 10 digits after the fixed "+7": "9991234567" becomes "+7 (999)
        // 123-45-67".
        phone = ToNormalizedPhone(phone);
        if (ulong.TryParse(phone, out var phoneLong))
        {
            phone = phoneLong.ToString(format, CultureInfo.InvariantCulture);
        }

        return phone;
    }

    /// <summary>
    /// Нормализовать телефон для хранения в БД и API
    /// </summary>
    public static string? ToNormalizedPhone(this string? phone)
    {
        if (phone == null || phone.Length == 0)
        {
            return null;
        }

        phone = FilterPhone(phone, true);
        // Only 10 digits (no prefix) or 11 digits (with a leading 7 or 8) can form a valid number.
        if (phone == null || phone.Length < 10 || phone.Length > 11)
        {
            return null;
        }

        // Первая 7 или 8 - значит ее в начало телефона не пишем
        if (phone.Length == 11 && phone[0] is '7' or '8')
        {
            // Drops the prefix digit: "89991234567" becomes "9991234567".
            phone = phone.Remove(0, 1);
        }

        if (phone.Length == 10)
        {
            // С кодом страны из без первой цифры нам нужно 10 цифр
            return phone;
        }

        // An 11-digit number starting with any other digit is rejected.
        return null;
    }
}
