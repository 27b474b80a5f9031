namespace Drarotor.Pawn.Common
{
	public static class StringUtils
	{
		/// <summary>
		/// null, если строка пустая или из одних пробелов; иначе строка (обрезанная, если trim)
		/// </summary>
		public static string ToNullIfWhiteSpace(this string value, bool trim = false)
		{
			if (string.IsNullOrWhiteSpace(value)) return null;
			return trim ? value.Trim() : value;
		}

		public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);
	}
}
