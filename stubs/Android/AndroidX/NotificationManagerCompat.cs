// Stand-in for AndroidX.Core.App.NotificationManagerCompat: written for this app's calls; not the maker's code.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    /// <summary>Posts to and cancels from the shade, Android.App.NotificationCenter.</summary>
    public sealed class NotificationManagerCompat
    {
        NotificationManagerCompat() { }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public void Notify(int id, Notification notification) => NotificationCenter.Post(id, notification);

        public void Cancel(int id) => NotificationCenter.Cancel(id);
    }
}
