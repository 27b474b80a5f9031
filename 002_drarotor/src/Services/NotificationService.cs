/*
 * Posts local Android notifications whose taps reopen MainActivity. SendNotification maps the
 * notify type to a category, puts the message and optional file URL into an intent, and posts it
 * under a fixed ID. SendNotificationWithAction posts a separate notification with two action
 * buttons. Both methods build through CreateNotification, which applies the shared channel, sound,
 * vibration and priority settings, and both use the application context captured at construction.
 */
using System;
using Android.Content;
using AndroidX.Core.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using drarotor.pawn.Classes;
using drarotor.pawn.Droid;
using drarotor.pawn.Droid.Services;
using Debug = System.Diagnostics.Debug;
using Uri = Android.Net.Uri;
using Android.App;

namespace drarotor.pawn.Droid.Services
{
    public class NotificationService : INotificationService
    {
        private Context _context;
        public NotificationService()
        {
            _context = Android.App.Application.Context;
        }
        /// <summary>
        /// Maps the enum to the category set on both the intent and the notification; unlisted
        /// values fall back to "promo".
        /// </summary>
        private string _getNotifyString(NotifyTypeEnum notifyType)
        {
            switch (notifyType)
            {
                case NotifyTypeEnum.CategoryPromo: return "promo";
                case NotifyTypeEnum.CategoryEvent: return "event";
                case NotifyTypeEnum.CategoryError: return "err";
                default: return "promo";
            }
        }

        public void SendNotification(string title, string messageBody, NotifyTypeEnum notifyType, string url)
        {
            string _notifyType = _getNotifyString(notifyType);

            var intent = new Intent(_context, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);

            // The message is stored under an extra whose key is the title itself, so reading it
            // back needs the title.
            intent.PutExtra(title, messageBody);
            intent.AddCategory(_notifyType);
            if (!string.IsNullOrEmpty(url))
            {
                intent.PutExtra(Config.IntentFileUrl, url);
            }
            // The intent's own URI, which encodes its extras and category, becomes its data.
            // PendingIntent matching compares data but not extras, so a new message or URL with
            // request code 0 is not matched to an older PendingIntent that holds stale extras.
            var uri = Uri.Parse(intent.ToUri(IntentUriType.Scheme));
            intent.SetData(uri);
            var pendingIntent = PendingIntent.GetActivity(_context, 0, intent, PendingIntentFlags.Immutable);

            NotificationCompat.Builder builder = CreateNotification(pendingIntent, title, messageBody, _notifyType);

            var notificationManager = NotificationManagerCompat.From(_context);
            // Fixed ID 0: each call replaces the notification this method posted before.
            notificationManager.Notify(0, builder.Build());
        }

        public NotificationCompat.Builder CreateNotification(PendingIntent intent, string title, string messageBody, string category)
        {
            var iconResource = 2131165318;
            // On Android 8 and later, MainActivity.CHANNEL_ID must name an existing channel, or
            // the notification is not shown.
            var builder = new NotificationCompat.Builder(_context, MainActivity.CHANNEL_ID);
            builder.SetSmallIcon(iconResource);
            builder.SetContentTitle(title)
                                .SetAutoCancel(true)
                                .SetContentText(messageBody)
                                .SetChannelId(MainActivity.CHANNEL_ID)
                                .SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate))
                                .SetPriority(NotificationCompat.PriorityMax)
                                .SetVisibility(NotificationCompat.VisibilityPublic)
                                .SetContentIntent(intent);
            // Both callers here pass a non-empty category, so this check only matters for other
            // callers.
            if (!string.IsNullOrEmpty(category))
            {
                builder.SetCategory(category);
            }
            return builder;

        }

        public void SendNotificationWithAction(string title, string messageBody, string url)
        {
            var parentIntent = new Intent(_context, typeof(MainActivity));
            parentIntent.AddFlags(ActivityFlags.ClearTop);
            parentIntent.AddCategory(drarotor.pawn.Droid.Classes.Constants.OpenRatePage);
            parentIntent.PutExtra(Config.NotificationMessage, messageBody);


            if (!string.IsNullOrEmpty(url)) {
                parentIntent.PutExtra(Config.IntentFileUrl, url);
            }
            // The three PendingIntents in this method share request code 0 and the same target
            // class, yet they stay distinct because their categories differ: OpenRatePage,
            // navigation and HideNotify.
            var principalIntent = PendingIntent.GetActivity(_context, 0, parentIntent, PendingIntentFlags.OneShot | PendingIntentFlags.Immutable);

            // Content text is empty; the message appears through the big-text style set below.
            NotificationCompat.Builder builder = CreateNotification(principalIntent, title, "", drarotor.pawn.Droid.Classes.Constants.OpenRatePage);


            var intent = new Intent(_context, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra(title, messageBody);
            intent.AddCategory("navigation");
            if (!string.IsNullOrEmpty(url))
            {
                intent.PutExtra(Config.IntentFileUrl, url);
            }

            // Only the HideNotify category sets this intent apart; it carries no extras or flags.
            var closeIntent = new Intent(_context, typeof(MainActivity));
            closeIntent.AddCategory(drarotor.pawn.Droid.Classes.Constants.HideNotify);

            var pendingIntent = PendingIntent.GetActivity(_context, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.Immutable);

            builder.AddAction(new NotificationCompat.Action(0,
                                "Оставить отзыв",
                            pendingIntent));

            builder.AddAction(new NotificationCompat.Action(0,
                            "Закрыть",
                            PendingIntent.GetActivity(_context, 0, closeIntent, PendingIntentFlags.OneShot | PendingIntentFlags.Immutable)));

            NotificationCompat.BigTextStyle bigText = new NotificationCompat.BigTextStyle();
            bigText.BigText(messageBody);
            builder.SetStyle(bigText);

            var notificationManager = NotificationManagerCompat.From(_context);
            // WoteActionId differs from the 0 used by SendNotification, so neither notification
            // replaces the other.
            notificationManager.Notify(drarotor.pawn.Droid.Classes.Constants.WoteActionId, builder.Build());
        }


    }
}
