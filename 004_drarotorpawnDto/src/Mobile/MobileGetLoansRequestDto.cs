#nullable enable
using System;
using drarotor.pawn.Dto.Loans;

namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	///     Запросик на получение списка анкет которые ранее создавались мобильномй
	/// </summary>
	public class MobileGetLoansRequestDto : BaseDataRequest
	{
		/// <summary>
		///     партнер
		/// </summary>
		public string? Partner { get; set; }

		/// <summary>
		///     Номер заявки для мобильной SAP (если есть)
		/// </summary>
		public int? RequestNumber { get; set; }

		/// <summary>
		///     Дата от
		/// </summary>
		public DateTime? DateFrom { get; set; }

		/// <summary>
		///     Дата до
		/// </summary>
		public DateTime? DateTo { get; set; }

		/// <summary>
		/// Nullable like RequestNumber and the dates, so a request may omit the status. A missing
		/// value stays distinct from every enum member.
		/// </summary>
		public LoanStatusEnum? Status { get; set; }
	}
}
