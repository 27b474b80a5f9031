using System;

namespace drarotor.pawn.Dto.MobileId
{
    /// <summary>
    /// Partner and Phone use null!, so the compiler treats them as set, though nothing here
    /// enforces it. Both dates are non-nullable, so an unset date is DateTime.MinValue.
    /// </summary>
    public class SendAuthMessageRequestDto
    {
        /// <summary>
        ///     Код партнера
        /// </summary>
        public string Partner { get; set; } = null!;

        /// <summary>
        ///     Телефонный номер
        /// </summary>
        public string Phone { get; set; } = null!;

        /// <summary>
        ///     Дата генерации кода
        /// </summary>
        public DateTime CodeCrateDate { get; set; }

        /// <summary>
        ///     Дата по которую код активен
        /// </summary>
        public DateTime CodeAvailableTo { get; set; }

        /// <summary>
        ///     Тип провайдера аутентификации
        /// </summary>
        public CheckAuthorizeType CodeType { get; set; }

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
    }
}
