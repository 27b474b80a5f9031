namespace Drarotor.Pawn.Common
{
	public static class StringUtils
	{
		/// <summary>
		/// null, если строка пустая или из одних пробелов; иначе строка (обрезанная, если trim)
		/// </summary>
		public static string ToNullIfWhiteSpace(this string value, bool trim = false)
		{
			// Null input also gives null.
			if (string.IsNullOrWhiteSpace(value)) return null;
			return trim ? value.Trim() : value;
		}

		public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);

		public static bool IsNotNullAndWhiteSpace(this string value) => !string.IsNullOrWhiteSpace(value);

		/// <summary>
		/// Форма слова для числа: 1 бонус (one), 2 бонуса (few), 5 бонусов (many)
		/// </summary>
		public static string GetNumDeclension(long number, string one, string many, string few)
		{
			// Arguments go in the order one, many, few. Only the last two digits matter: 111 gives
			// many, 21 one, 22 few, 0 many.
			number = System.Math.Abs(number % 100);
			if (number >= 11 && number <= 14) return many;
			switch (number % 10)
			{
				case 1: return one;
				case 2: case 3: case 4: return few;
				default: return many;
			}
		}
	}
}
