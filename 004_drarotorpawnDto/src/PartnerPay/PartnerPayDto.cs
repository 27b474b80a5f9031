using System;

namespace drarotor.pawn.Dto.PartnerPay
{
    /// <summary>
    /// Модель формирования транзакции.
    /// </summary>
    public class PartnerPayDto
    {
        /// <summary>
        /// Код клиента.
        /// </summary>
        public string PartnerCode { get; set; }
        /// <summary>
        /// Тип операции.
        /// </summary>
        public PartnerPayOperationTypeEnum PartnerPayOperationType { get; set; }
        /// <summary>
        /// Id банка.
        /// </summary>
        public int ShopId { get; set; }
        /// <summary>
        /// Номер банка.
        /// </summary>
        public int ShopScid { get; set; }
        /// <summary>
        /// Сумма операции.
        /// </summary>
        public decimal Sum { get; set; }
        /// <summary>
        /// Код ПЗ или ДС.
        /// </summary>
        public string TicketCode { get; set; }
        /// <summary>
        /// Тип платформы.
        /// </summary>
        public PlatformType PlatformType { get; set; }
        /// <summary>
        /// Тип выплаты, необходим для определения провайдера.
        /// </summary>
        public PaymentVendorType PaymentVendorType { get; set; }
        /// <summary>
        /// Необходим для определения выводились ли деньги.
        /// </summary>
        public long? InvoiceId { get; set; }
        /// <summary>
        /// Необходимо если карта привязана к картам партнера.
        /// </summary>
        public int? PartnerCardId { get; set; }
        /// <summary>
        /// Текст транзакции.
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Идентификатор транзакции.
        /// </summary>
        public Guid? TransactionId { get; set; }
        /// <summary>
        /// Серийный номер, необходим для формирования транзакции выкупа.
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// Комиссия, необходимо для транзакции выкупа на Юникешн.
        /// </summary>
        public bool IsComission { get; set; }
    }
}
