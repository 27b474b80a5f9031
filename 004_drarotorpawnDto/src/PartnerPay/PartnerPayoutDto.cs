/*
 * Stored form of one partner payout: ids, shop ids, invoice, status, sums, platform and vendor
 * types.
 */
using System;

namespace drarotor.pawn.Dto.PartnerPay
{
	public class PartnerPayoutDto
	{
		public int Id { get; set; }

		public string PartnerCode { get; set; }

		public string TicketCode { get; set; }

		public int ShopId { get; set; }

		public int ShopScid { get; set; }

		public long? InvoiceId { get; set; }

		public DateTime CreateDate { get; set; }

		/// <summary>
		/// UpdateDate is nullable while CreateDate is not.
		/// </summary>
		public DateTime? UpdateDate { get; set; }

		public string TransactionId { get; set; }

		public PayoutStatusType Status { get; set; }

		/// <summary>
		/// As in PartnerPayoutAdd, a null WalletSum or FeeSum means the flow has not yet reached
		/// the payout itself.
		/// </summary>
		public decimal? WalletSum { get; set; }

		public decimal? FeeSum { get; set; }

		public decimal TransferSum { get; set; }

		public PlatformType PlatformType { get; set; }

		public PaymentVendorType PaymentVendorType { get; set; }

		public PaymentVendorType PaymentVendorSubType { get; set; }

		/// <summary>
		/// Сообщение об ошибке если статус отклонен
		/// </summary>
		public string Message { get; set; }

		public bool IsDirectPayout { get; set; }
	}
}
