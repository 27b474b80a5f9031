/*
 * Log record of a payout: ticket, partner, shop ids, invoice, creation time, transaction, status
 * and rejection message.
 */
using System;

namespace drarotor.pawn.Dto.PartnerPay
{
    public class PertnerPayoutLogDto
    {
        public string TicketCode { get; set; }

        public string PartnerCode { get; set; }

        public int ShopId { get; set; }

        public int ShopScid { get; set; }

        /// <summary>
        /// Non-nullable here, unlike PartnerPayoutDto, so an unset invoice is stored as 0.
        /// </summary>
        public long InvoiceId { get; set; }

        public DateTime CreateDate { get; set; }

        public string TransactionId { get; set; }

        public PayoutStatusType Status { get; set; }

        /// <summary>
        /// Сообщение об ошибке если статус отклонен
        /// </summary>
        public string Message { get; set; }
    }
}
