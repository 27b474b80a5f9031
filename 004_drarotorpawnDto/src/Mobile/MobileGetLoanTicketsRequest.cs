#nullable enable
using System.Collections.Generic;
using drarotor.pawn.Dto.Loans;

namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	/// Shared by mobile loan requests that need partner and phone. The null! initialisers silence
	/// nullable warnings but do not guarantee that a value arrives.
	/// </summary>
	public class BaseMobileLoanRequest : BaseDataRequest
	{
		public string Partner { get; set; } = null!;
		public string Phone { get; set; } = null!;
	}

	/// <summary>
	///     Запрос формирования залогового билета
	/// </summary>
	public class MobileGetLoanTicketsRequest : BaseMobileLoanRequest
	{
		/// <summary>
		///     Партнерский кредитный рейтинг
		/// </summary>
		public string? PartnerCreditRating { get; set; }

		/// <summary>
		///     Промо код
		/// </summary>
		public string? Promo { get; set; }

		/// <summary>
		///     Промо код
		/// </summary>
		public string? Promokod { get; set; }
	}

	public class MobileCheckLoanRequestDto : BaseDataRequest
	{
		/// <summary>
		/// Null when the client sends no check data.
		/// </summary>
		public CheckLoanRequestDto? CheckData { get; set; }
	}

	/// <summary>
	/// Mobile form of CheckPzRequestDto. The promocode is named Promokod here but Promocode there,
	/// so mapping between them must name both.
	/// </summary>
	public class MobileCheckPzRequestDto : BaseDataRequest
	{
		/// <summary>
		/// Код партнера
		/// </summary>
		public string PartnerCode { get; set; }

		/// <summary>
		/// Сумма займа
		/// </summary>
		public decimal LoanSum { get; set; }

		public decimal EMinloan { get; set; }

		/// <summary>
		/// Выбранные ПЗ
		/// </summary>
		public IEnumerable<string> Ranls { get; set; }

		/// <summary>
		/// Spelled as in CheckPzRequestDto, so both types keep matching names.
		/// </summary>
		public string? ParnerCreditRating { get; set; }

		public string? Promo { get; set; }

		public string? Promokod { get; set; }
	}

	public class MobileLoanConditionsRequestDto : BaseDataRequest
	{
		/// <summary>
		///     Точка РЛ
		/// </summary>
		public string Rldepo { get; set; } = null!;

		/// <summary>
		///     Является техническим изделием?
		/// </summary>
		public bool IsTech { get; set; }
	
        /// <summary>
        ///     Определение базового займа
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Код общества 
        /// </summary>
        public string? Bukrs { get; set; }
	}
}
