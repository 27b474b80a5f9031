using System.Collections.Generic;
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.Loans
{
	/// <summary>
	/// IsErrorWhileCheck tells a failed check apart from a loan that is simply absent. When it is
	/// set, IsExists alone is not reliable.
	/// </summary>
	public class ChecklLoanExistsResultDto
	{
		public LoanStatusEnum? loanStatus { get; set; }

		public bool IsExists { get; set; }

		public bool IsErrorWhileCheck { get; set; }
	}

	/// <summary>
	/// Результат проверки набора ПЗ
	/// </summary>
	public class CheckPzListResult : BaseResult
	{

	}

	public class CheckPzRequestDto
	{
		/// <summary>
		/// Код партнера
		/// </summary>
		public string PartnerCode { get; set; }

		/// <summary>
		/// Сумма займа
		/// </summary>
		public decimal LoanSum { get; set; }

		/// <summary>
		/// Выбранные ПЗ
		/// </summary>
		public IEnumerable<string> Ranls { get; set; }

		public decimal EMinloan { get; set; }

		/// <summary>
		/// Spelled as shown. Renaming it changes the property name that any serializer reads and
		/// writes.
		/// </summary>
		public string ParnerCreditRating { get; set; }

		public string Promocode { get; set; }

		public string Promo { get; set; }

		public decimal Profit { get; set; }

		public bool CheckProfit { get; set; }
	}
}
