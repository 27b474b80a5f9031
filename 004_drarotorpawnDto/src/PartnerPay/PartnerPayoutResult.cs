/*
 * Short payout outcome: invoice id, transaction id, status and vendor subtype.
 */
namespace drarotor.pawn.Dto.PartnerPay
{
    public class PartnerPayoutResult
    {
        public long? InvoiceId { get; set; }

        public string TransactionId { get; set; }

		public PayoutStatusType Status { get; set; }

		public PaymentVendorType PaymentVendorSubType { get; set; }
	}
}
