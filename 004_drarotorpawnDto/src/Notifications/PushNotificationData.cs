/*
 * Push content: caption, message, link, and a flag for hiding it from the main screen.
 */
namespace drarotor.pawn.Dto.Notifications
{
	public class PushNotificationData
	{
		public string Caption { get; set; }
		public string Message { get; set; }
		public string Url { get; set; }
		public bool DontShowOnMainScreen { get; set; }
	}
}
