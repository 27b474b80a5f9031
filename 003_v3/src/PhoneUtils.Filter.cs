using System.Text;

namespace Drarotor.Pawn.Common;

public static partial class PhoneUtils
{
    /// <summary>
    /// Убрать из телефона пробелы, скобки, дефисы и прочие знаки: оставить цифры (и '+', если не только цифры)
    /// </summary>
    public static string? FilterPhone(string? phone, bool digitsOnly = false)
    {
        if (phone == null)
        {
            return null;
        }

        var result = new StringBuilder(phone.Length);
        foreach (var c in phone)
        {
            // '+' is kept wherever it occurs, not only in front: "+1 (23) 4" gives "+1234".
            if ((c >= '0' && c <= '9') || (!digitsOnly && c == '+'))
            {
                result.Append(c);
            }
        }

        // Input with no kept characters gives null, not an empty string.
        return result.Length == 0 ? null : result.ToString();
    }
}
