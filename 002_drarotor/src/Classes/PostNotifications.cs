/*
 * Declares Android's post-notifications permission as a runtime permission so Xamarin.Essentials
 * can check and request it.
 */
using Xamarin.Essentials;


namespace drarotor.pawn.Droid.Classes
{
    public class PostNotifications : Xamarin.Essentials.Permissions.BasePlatformPermission
    {
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions
            => new[] { (Android.Manifest.Permission.PostNotifications, true) };
    }
}
