
/*
 * Holds the result of creating a payout message and maps it to the response shape of either payout
 * path.
 */
namespace drarotor.pawn.Dto.PartnerPay
{
    /// <summary>
    /// Вложенная модель для возвращения результата создания кафка сообщения выплаты.
    /// </summary>
    public class PartnerCommonPayoutResponse
    {
        public long? InvoiceId { get; set; }
        public string TransactionId { get; set; }
        public PayoutStatusType Status { get; set; }
        public string ErrorMsg { get; set; }
        /// <summary>
        /// Keeps only InvoiceId, as Id, and ErrorMsg; TransactionId and Status are dropped.
        /// </summary>
        public PartnerDirectPayoutResponse ToDirectPayout() =>
            new PartnerDirectPayoutResponse
        {
            Id = InvoiceId,
            ErrorMsg = ErrorMsg
        };

        /// <summary>
        /// Carries InvoiceId, TransactionId and Status, but not ErrorMsg.
        /// </summary>
        public PartnerPayoutResult ToPayout() =>
            new PartnerPayoutResult
        {
            InvoiceId = InvoiceId,
            TransactionId = TransactionId,
            Status = Status
        };
    }
}
