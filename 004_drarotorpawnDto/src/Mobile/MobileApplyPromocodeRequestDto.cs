#nullable enable
using drarotor.pawn.Dto.Loans;

namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	/// Модель запроса к методу Loans.ApplyPromocode
	/// </summary>
	public class MobileApplyPromocodeRequestDto : BaseDataRequest
	{
		/// <summary>
		/// Код партнера
		/// </summary>
		public string PartnerCode { get; set; }

		/// <summary>
		/// Сумма желаемого займа
		/// </summary>
		public decimal LoanSum { get; set; }

		/// <summary>
		/// Коэффициент кредитования
		/// </summary>
		public decimal LoanRate { get; set; }

		/// <summary>
		/// Промокод
		/// </summary>
		public string? Promocode { get; set; }

		/// <summary>
		/// Отдельная вертикаль технических изделий
		/// </summary>
		public bool IsTech { get; set; }

		/// <summary>
		/// Статус проверки промокода
		/// </summary>
		public PromoStateEnum PromoState { get; set; }
	}
}
