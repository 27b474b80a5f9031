namespace drarotor.pawn.Dto.MobileId
{
    /// <summary>
    ///     Запрос отправки подтверждающей смс
    /// </summary>
    public class PartnerAuthCodeRequestDto
    {
        /// <summary>
        ///     Телефонный номер
        /// </summary>
        public string? Phone { get; set; }

        /// <summary>
        ///     Тип генерации кода
        /// </summary>
        public CheckAuthorizeType? CodeType { get; set; }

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
    }
}
