using System.Collections.Generic;
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.Loans
{
	/// <summary>
	/// ПАРАМЕТРЫ ЗАПРОСА
	/// </summary>
	public class ApplyPromocodeRequestDto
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
		/// Партнерский кредитный рейтинг
		/// </summary>
		public string PartnerCreditRating { get; set; }

		/// <summary>
		/// Промокод
		/// </summary>
		public string Promocode { get; set; }

		/// <summary>
		/// Отдельная вертикаль технических изделий
		/// </summary>
		public bool IsTech { get; set; }

		/// <summary>
		/// Признак нулевого займа
		/// </summary>
		public PromoStateEnum PromoState { get; set; }
	}

	/// <summary>
	/// РЕЗУЛЬТАТЫ ПОИСКА ПРОМОКОДОВ
	/// </summary>
	public class ApplyPromocodeResponseDto : BaseResult
	{
		/// <summary>
		/// Признак нулевого займа
		/// </summary>
		public PromoStateEnum PromoState { get; set; }

		/// <summary>
		/// Результирующая сумма займа
		/// </summary>
		public decimal ResultLoan { get; set; }

		/// <summary>
		/// Признак доступности займа
		/// </summary>
		public Dictionary<string, decimal> CostA { get; set; }
	}
}
