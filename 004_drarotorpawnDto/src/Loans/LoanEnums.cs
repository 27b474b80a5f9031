/*
 * Custom is pinned to 100, apart from the other cancel reasons, which are numbered 0 to 5.
 */
namespace drarotor.pawn.Dto.Loans
{
	public enum LoanCancelReasonType
	{
		TestReason,
		ChangeSum,
		ItemsMistake,
		BadProfit,
		ChangeCard,
		Other,
		Custom = 100
	}

	public enum PromoStateEnum
	{
		None,
		NotApplied,
		Applied,
		Pensioner,
		Promocode
	}

	public enum LoanStatusEnum
	{
		Created,
		Processing,
		Delivery
	}
}
