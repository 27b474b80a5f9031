// Stand-in for AndroidX.Core.App.NotificationCompat (Builder, Action, BigTextStyle): written for this app's calls; not the maker's code.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Copies the builder's settings into a Notification on Build and turns each added action into
    /// a Notification.Action; of styles, only a BigTextStyle's text is kept.
    /// </summary>
    public class NotificationCompat
    {
        public const int PriorityMax = 2;
        public const int VisibilityPublic = 1;

        NotificationCompat() { }

        public class Builder
        {
            readonly List<Action> actions = new List<Action>();
            string title, text, bigText, category, channelId;
            PendingIntent contentIntent;
            bool autoCancel;
            int smallIcon, defaults, priority, visibility;

            /// <summary>
            /// The context is ignored here, unlike AndroidX, whose builder keeps it for building
            /// the notification.
            /// </summary>
            public Builder(Context context, string channelId) { this.channelId = channelId; }

            public Builder SetSmallIcon(int icon) { smallIcon = icon; return this; }
            public Builder SetContentTitle(string title) { this.title = title; return this; }
            public Builder SetContentText(string text) { this.text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { this.autoCancel = autoCancel; return this; }
            public Builder SetChannelId(string channelId) { this.channelId = channelId; return this; }
            public Builder SetDefaults(int defaults) { this.defaults = defaults; return this; }
            public Builder SetPriority(int priority) { this.priority = priority; return this; }
            public Builder SetVisibility(int visibility) { this.visibility = visibility; return this; }
            public Builder SetContentIntent(PendingIntent intent) { contentIntent = intent; return this; }
            public Builder SetCategory(string category) { this.category = category; return this; }
            public Builder AddAction(Action action) { actions.Add(action); return this; }

            public Builder SetStyle(Style style)
            {
                // Any other style, or null, clears the big text; AndroidX keeps the style object
                // itself and applies it when building.
                bigText = (style as BigTextStyle)?.Text;
                return this;
            }

            public Notification Build()
            {
                var list = new List<Notification.Action>();
                foreach (var a in actions)
                    list.Add(a.ToNotificationAction());
                return new Notification
                {
                    ContentTitle = title,
                    ContentText = text,
                    BigText = bigText,
                    Category = category,
                    ChannelId = channelId,
                    ContentIntent = contentIntent,
                    AutoCancel = autoCancel,
                    SmallIcon = smallIcon,
                    Defaults = defaults,
                    Priority = priority,
                    Visibility = visibility,
                    Actions = list,
                };
            }
        }

        public class Action
        {
            readonly int icon;
            readonly string title;
            readonly PendingIntent intent;

            public Action(int icon, string title, PendingIntent intent)
            {
                this.icon = icon;
                this.title = title;
                this.intent = intent;
            }

            internal Notification.Action ToNotificationAction() => new Notification.Action(icon, title, intent);
        }

        public abstract class Style
        {
        }

        public class BigTextStyle : Style
        {
            internal string Text { get; private set; }

            public BigTextStyle BigText(string text)
            {
                Text = text;
                return this;
            }
        }
    }
}
