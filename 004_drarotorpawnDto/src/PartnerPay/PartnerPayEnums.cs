/*
 * Payment enums for vendor, card kind, payout status, target and transaction direction, each
 * numbered from 0 in order.
 */
namespace drarotor.pawn.Dto.PartnerPay
{
	public enum PaymentVendorType
	{
		Wirebank,
		Alfa,
		YooMoney
	}

	public enum PaymentCardType
	{
		CardNo
	}

	public enum PayoutStatusType
	{
		Created,
		Processing,
		Success,
		Rejected
	}

	public enum PaymentTargetType
	{
		Ticket
	}

	public enum PaymentTransactionType
	{
		Payment,
		Payout
	}
}
