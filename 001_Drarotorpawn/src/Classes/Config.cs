/*
 * Holds app-wide settings: the build type, which IsRelease checks, and the string keys used for
 * intents and messages.
 */
namespace drarotor.pawn.Classes
{
    public static class Config
    {
        /// <summary>
        /// Debug and PredRelease both count as non-release, so error popups show detailed text in
        /// those builds.
        /// </summary>
        public static bool IsRelease() => BuildType == BuildTypeEnum.Release;

        /// <summary>
        /// This is a mutable static field, so a change at runtime takes effect in IsRelease
        /// immediately.
        /// </summary>
        public static BuildTypeEnum BuildType = BuildTypeEnum.Release;
        public static string IntentFileUrl = "fileurl";
        public static string NotificationMessage = "notificationMessage";
        public static string ReloadDataMessage = "reload";
        public static string ChatraPageShowMessage = "ChatraPageShow";
        public static string ChatraPageHideMessage = "ChatraPageHide";
        public static string LoanShowMessage = "LoanShow";
        public static string LoanHideMessage = "LoanHide";
        public static string DeleteUserShowMessage = "DeleteUserShow";
        public static string DeleteUserHideMessage = "DeleteUserHide";
        public static string OpenBrowserMessage = "OpenBrowser";
    }
}
