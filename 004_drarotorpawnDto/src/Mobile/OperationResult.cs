#nullable enable
namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	///     Результат операции с информацией для отображения на фронте
	/// </summary>
	public class OperationResult
	{
		/// <summary>
		///     Успешна ли операция
		/// </summary>
		public bool IsSuccessful { get; set; }

		/// <summary>
		///     Заголовок
		/// </summary>
		public string? Caption { get; set; }

		/// <summary>
		///     Описание
		/// </summary>
		public string? Content { get; set; }
	}
}
