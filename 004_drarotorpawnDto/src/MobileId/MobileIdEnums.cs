/*
 * Partner auth operation kinds and the ways an authorization is checked or sent.
 */
namespace drarotor.pawn.Dto.MobileId
{
	public enum PartnerAuthOperationType
	{
		Loan
	}

	public enum CheckAuthorizeType
	{
		Sms,
		Notification,
		SendSms,
		SendNotification
	}
}
