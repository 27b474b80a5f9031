/*
 * Entry activity for Android. It starts Xamarin.Forms and registers the platform services before
 * creating App, so shared code can resolve them, then requests the post-notifications permission.
 * With SingleTop launch mode, an intent for the running activity arrives in OnNewIntent, which
 * forwards it to the device service's notification-click event.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Droid.Classes;
using drarotor.pawn.Droid.Services;
using drarotor.pawn.Services;

namespace drarotor.pawn.Droid
{
    [Activity(MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public const string CHANNEL_ID = "drarotor_pawn_notifications";

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // Registered as a singleton, so the instance OnNewIntent notifies is the same one
            // shared code resolves and subscribes to.
            DependencyService.RegisterSingleton<IDeviceService>(new DeviceService());
            DependencyService.Register<INotificationService, NotificationService>();
            DependencyService.Register<IFileDownloader, FileDownloader>();

            LoadApplication(new App());

            await CommonFunctions.CheckAndRequestPermissionAsync(new PostNotifications());
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            DependencyService.Get<IDeviceService>().OnNotificationClicked();
        }
    }
}
