using System.Collections.Generic;
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.Loans
{
	/// <summary>
	/// ПАРАМЕТРЫ ЗАПРОСА
	/// </summary>
	public class ApplyPromocode2RequestDto
	{
		/// <summary>
		/// Код партнера
		/// </summary>
		public string PartnerCode { get; set; }

		/// <summary>
		/// Партнерский кредитный рейтинг
		/// </summary>
		public string PartnerCreditRating { get; set; }

		/// <summary>
		/// Промокод
		/// </summary>
		public string Promocode { get; set; }
	}

	/// <summary>
	/// РЕЗУЛЬТАТЫ ПОИСКА ПРОМОКОДОВ
	/// </summary>
	public class ApplyPromocode2ResponseDto : BaseResult
	{
		/// <summary>
		/// (bew) Признак доступности займа
		/// </summary>
		public Dictionary<string, decimal> CostA { get; set; }
	}
}
