#nullable enable
using drarotor.pawn.Dto.MobileId;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	/// OperationType is non-nullable here, unlike in MobileCheckAuthCodeRequestDto, so an omitted
	/// value becomes the enum's default member. Partner is non-nullable without an initialiser and
	/// is null until set.
	/// </summary>
	public class MobileSendAuthCodeRequestDto : BaseDataRequest
	{
		/// <summary>
		///     Тип операции
		/// </summary>
		public PartnerAuthOperationType OperationType { get; set; }

		/// <summary>
		///     Номер залогового билета
		/// </summary>
		public string? TicketNum { get; set; }

		/// <summary>
		///     Номер заявки на получение займа
		/// </summary>
		public int? LoanNum { get; set; }

		/// <summary>
		/// Партнер
		/// </summary>
		public string Partner { get; set; }

        /// <summary>
        ///     Требовать код после отмены операции по пушу
        /// </summary>
        public bool AfterNotification { get; set; }

        /// <summary>
        ///     Телефонный номер
        /// </summary>
        public string? Phone { get; set; }

        /// <summary>
        /// Выбранный способ выплаты
        /// </summary>
        public PartnerCardDto? PartnerCard { get; set; }

        /// <summary>
        /// Выбранный банк для СБП
        /// </summary>
        public SbpBank SbpBank { get; set; }
	}
}
