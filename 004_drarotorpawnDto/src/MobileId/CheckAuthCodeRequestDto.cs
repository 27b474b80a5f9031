using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.MobileId
{
    /// <summary>
    /// Unlike MobileCheckAuthCodeRequestDto, every identifying field is nullable here and
    /// PlatformType is included. SbpBank has no initialiser, so it stays null unless the caller
    /// sets it.
    /// </summary>
    public class CheckAuthCodeRequestDto
    {
        /// <summary>
        ///     Гуид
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
        ///     Телефонный номер
        /// </summary>
        public string? Phone { get; set; }

        /// <summary>
        ///     Код партнера
        /// </summary>
        public string? Partner { get; set; }

        /// <summary>
        ///     Способ аутентификации
        /// </summary>
        public PlatformType? PlatformType { get; set; }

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
