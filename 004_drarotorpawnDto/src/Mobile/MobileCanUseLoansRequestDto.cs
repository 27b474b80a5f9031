#nullable enable
namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	/// Every field is nullable, so phone, partner or rating may each arrive missing.
	/// </summary>
	public class MobileCanUseLoansRequestDto : BaseDataRequest
	{
		/// <summary>
		///     Телефонный номер
		/// </summary>
		public string? Phone { get; set; }

		/// <summary>
		///     Партнер
		/// </summary>
		public string? Partner { get; set; }

		/// <summary>
		///     Партнерский кредитный рейтинг
		/// </summary>
		public string? PartnerCreditRating { get; set; }
	}
}
