#nullable enable
using drarotor.pawn.Dto.MobileId;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.Mobile
{
    /// <summary>
    /// Mobile form of the code check, without PlatformType. Phone and Partner are non-nullable
    /// under #nullable enable but have no initialiser, so they are null until set. SbpBank is not
    /// initialised either.
    /// </summary>
    public class MobileCheckAuthCodeRequestDto : BaseDataRequest
    {
        /// <summary>
        ///     Идентификатор запроса на проверку кода
        /// </summary>
        public string? Guid { get; set; }

        /// <summary>
        ///     Код
        /// </summary>
        public string? Code { get; set; }

        /// <summary>
        ///     Тип операции
        /// </summary>
        public PartnerAuthOperationType? OperationType { get; set; }

        /// <summary>
        ///     Номер залогового билета
        /// </summary>
        public string? TicketNum { get; set; }

        /// <summary>
        ///     Номер заявки на получение займа
        /// </summary>
        public int? LoanNum { get; set; }

        /// <summary>
        /// Телефон
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Партнер
        /// </summary>
        public string Partner { get; set; }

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
