/*
 * Request and response shapes for a loan check. The request gives partner, phone, rating, the
 * chosen Ranls, promo, promocode and bonus use. The response extends BaseResult with point and
 * amount data, per-item promo limits, bonus totals and profit figures.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using drarotor.pawn.Dto.ApiModels.Promos;
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.Loans
{
	/// <summary>
	/// ПАРАМЕТРЫ ЗАПРОСА
	/// </summary>
	public class CheckLoanRequestDto
	{
		public string PartnerCode { get; set; }
		public string Phone { get; set; }
		public string PartnerCreditRating { get; set; }
		public IList<string> Ranls { get; set; }
		public string Promo { get; set; }
		public string Promocode { get; set; }
		public bool UseBonuses { get; set; }
		/// <summary>
		/// Nullable, so a request can leave the requested amount unset, which is not the same as
		/// zero.
		/// </summary>
		public decimal? LoanreqAmount { get; set; }
	}

	/// <summary>
	/// РЕЗУЛЬТАТЫ ПОИСКА ПРОМОКОДОВ
	/// </summary>
	public class CheckLoanResponseDto : BaseResult
	{
		/// <summary>
		/// Массовая доля
		/// </summary>
		public string Sgsart { get; set; }
		public string Rldepo { get; set; }
		/// <summary>
		/// Информация по бурку клиента
		/// </summary>
		public string Burks { get; set; }

		public decimal EMinLoan { get; set; }

		public bool IsInvalidPzItems { get; set; }

		public IList<PersonalPromoItemData> PromoItems { get; set; }

		public IList<SpecProfitItem> LombardSpecProfitItems { get; set; }

		public decimal AllBonuses { get; set; }

		/// <summary>
		/// ProfitPercent and ProfitAmount are both nullable, so either may be absent from a
		/// response.
		/// </summary>
		public decimal? ProfitPercent { get; set; }

		public decimal? ProfitAmount { get; set; }

		public string ConditionsUrl { get; set; }
	}

	/// <summary>
	/// One PromoItems entry: a promo item with its maximum request amounts and its calculated
	/// minimum and maximum sums, with and without bonuses.
	/// </summary>
	public class PersonalPromoItemData
	{
		public PersonalPromoDtoItem Item { get; set; }

		public decimal MaxLoanreqAmount { get; set; }

		public decimal MaxLoanreqAmountWithBonuses { get; set; }

		public decimal SummMinCalculated { get; set; }

		public decimal SummMaxCalculated { get; set; }

		public decimal SummMaxWithBonusesCalculated { get; set; }
	}
}
