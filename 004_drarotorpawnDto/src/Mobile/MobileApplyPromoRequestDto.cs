namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	/// Модель запроса к методу Loans.ApplyPromo
	/// </summary>
	public class MobileApplyPromoRequestDto : MobileApplyPromocodeRequestDto
	{
		/// <summary>
		/// Отдельная вертикаль под пенсионеров
		/// </summary>
		public bool IsPens { get; set; }
	}
}
