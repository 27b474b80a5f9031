// Stand-in for the phone's notification shade (what NotificationManager shows and opens): written for this app's calls; not the maker's code.
using System.Collections.Generic;

namespace Android.App
{
    /// <summary>A notification in the shade, with the id it was posted under.</summary>
    public sealed class PostedNotification
    {
        internal PostedNotification(int id, Notification notification)
        {
            Id = id;
            Notification = notification;
        }

        public int Id { get; }
        public Notification Notification { get; }
    }

    /// <summary>The notifications posted by NotificationManagerCompat.Notify, newest last; a new one under an id in use replaces the old.</summary>
    public static class NotificationCenter
    {
        static readonly List<PostedNotification> posted = new List<PostedNotification>();

        /// <summary>A snapshot of the shade, oldest first.</summary>
        public static IReadOnlyList<PostedNotification> Posted
        {
            get { lock (posted) return posted.ToArray(); }
        }

        internal static void Post(int id, Notification notification)
        {
            lock (posted)
            {
                posted.RemoveAll(p => p.Id == id);
                posted.Add(new PostedNotification(id, notification));
            }
        }

        /// <summary>Removes the notification with this id; false if there is none.</summary>
        public static bool Cancel(int id)
        {
            lock (posted)
                return posted.RemoveAll(p => p.Id == id) > 0;
        }

        /// <summary>Empties the shade (e.g. between tests).</summary>
        public static void Clear()
        {
            lock (posted)
                posted.Clear();
        }

        /// <summary>A tap on the notification: removes it when AutoCancel, then sends its content intent (delivered
        /// on the main looper). False if there is no such notification, or its intent can't be sent (none, or a used OneShot).</summary>
        public static bool Open(int id)
        {
            var p = Find(id);
            if (p == null)
                return false;
            if (p.Notification.AutoCancel)
                Cancel(id);
            return Send(p.Notification.ContentIntent);
        }

        /// <summary>A tap on the notification's button number <paramref name="actionIndex"/> (from 0): sends its intent;
        /// the notification stays (the app cancels it). False as for <see cref="Open"/>, or when there is no such button.</summary>
        public static bool OpenAction(int id, int actionIndex)
        {
            var p = Find(id);
            if (p == null || actionIndex < 0 || actionIndex >= p.Notification.Actions.Count)
                return false;
            return Send(p.Notification.Actions[actionIndex].ActionIntent);
        }

        static PostedNotification Find(int id)
        {
            lock (posted)
                return posted.Find(p => p.Id == id);
        }

        static bool Send(PendingIntent intent)
        {
            if (intent == null)
                return false;
            try
            {
                intent.Send();
                return true;
            }
            catch (PendingIntent.CanceledException)
            {
                return false;
            }
        }
    }
}
