namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	/// Модель запроса к методу Loans.ApplyPromocode2
	/// </summary>
	public class MobileApplyPromocode2RequestDto : BaseDataRequest
	{
		/// <summary>
		/// Код партнера
		/// </summary>
		public string PartnerCode { get; set; }

		/// <summary>
		/// Партнерский кредитный рейтинг
		/// </summary>
		public string? PartnerCreditRating { get; set; }

		/// <summary>
		/// Промокод
		/// </summary>
		public string? Promocode { get; set; }
	}

}
