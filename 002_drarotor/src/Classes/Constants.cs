/*
 * Holds the notification ID and intent category names the notification service uses.
 */
namespace drarotor.pawn.Droid.Classes
{
    public static class Constants
    {
        public static int WoteActionId = 1000;
        public static string HideNotify = "HideNotify";
        public static string OpenRatePage = "OpenRatePage";
    }
}
