// Stand-in for Android.Manifest.Permission: written for this app's calls; not the maker's code.
namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}
