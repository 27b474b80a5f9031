/*
 * Answer to a push confirmation request: confirm or reject.
 */
namespace drarotor.pawn.Dto.Notifications
{
	public enum PushConfirmationRequestAction
	{
		Confirm,
		Reject
	}
}
