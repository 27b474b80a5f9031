/*
 * Two update shapes, both keyed by Id. PartnerPayoutUpdate carries status, message, update time,
 * sums and invoice. PartnerPayUpdate sets the invoice, transaction and SBP serial number.
 */
using System;

namespace drarotor.pawn.Dto.PartnerPay
{
	public class PartnerPayoutUpdate
	{
		public int Id { get; set; }

		public PayoutStatusType Status { get; set; }

		/// <summary>
		/// Сообщение об ошибке если статус отклонен
		/// </summary>
		public string Message { get; set; }

		public DateTime UpdateDate { get; set; }

		public decimal? WalletSum { get; set; }

		public decimal? FeeSum { get; set; }

		public long? InvoiceId { get; set; }
    }

    public class PartnerPayUpdate
    {
        public int Id { get; set; }

        /// <summary>
        /// Here InvoiceId is int? and TransactionId is Guid?, while the other payout types use
        /// long? and string, so values must be converted when moved between them.
        /// </summary>
        public int? InvoiceId { get; set; }

        public Guid? TransactionId { get; set; }

        /// <summary>
        /// Номер выплаты СБП
        /// </summary>
        public string SerialNumber { get; set; }
    }
}
