/*
 * Shared enums for client platform, partner pay operations and ticket states.
 */
namespace drarotor.pawn.Dto
{
	public enum PlatformType
	{
		Unknown,
		Android,
		Wpf
	}

	public enum PartnerPayOperationTypeEnum
	{
		OpenPayPage,
		Success,
		Cancel
	}

	public enum TicketStateTypeEnum
	{
		ACTIVE,
		ARCHIVE,
		PAID
	}
}
