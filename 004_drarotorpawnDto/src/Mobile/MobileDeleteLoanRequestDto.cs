#nullable enable
using drarotor.pawn.Dto.Loans;

namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	///     Запрос на удалоение заявки
	/// </summary>
	public class MobileDeleteLoanRequestDto : BaseDataRequest
	{
		/// <summary>
		///     Партнер
		/// </summary>
		public string Partner { get; set; } = null!;

		/// <summary>
		///     Номер заявки для мобильной SAP
		/// </summary>
		public int RequestNumber { get; set; }

		/// <summary>
		///     Причина отмены заявки
		/// </summary>
		public LoanCancelReasonType? LoanCancelReason { get; set; }

		/// <summary>
		///     Причина отмены заявки
		//      если указан тип 'Другое' указавается текст причины
		/// </summary>
		public string? LoanCancelReasonText { get; set; }
	}
}
