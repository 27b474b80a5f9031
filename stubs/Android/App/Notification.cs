// Stand-in for Android.App.Notification and NotificationDefaults: written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;

namespace Android.App
{
    /// <summary>A built notification: what NotificationCompat.Builder was given.</summary>
    public class Notification
    {
        internal Notification() { }

        /// <summary>
        /// Android's Notification has no such member; the builder's title and text go into its
        /// extras.
        /// </summary>
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        /// <summary>The text of a BigTextStyle, or null.</summary>
        public string BigText { get; internal set; }
        public string Category { get; internal set; }
        public string ChannelId { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public int SmallIcon { get; internal set; }
        public int Defaults { get; internal set; }
        public int Priority { get; internal set; }
        public int Visibility { get; internal set; }
        public IReadOnlyList<Action> Actions { get; internal set; } = new Action[0];

        /// <summary>A button of the notification.</summary>
        public class Action
        {
            internal Action(int icon, string title, PendingIntent actionIntent)
            {
                Icon = icon;
                Title = title;
                ActionIntent = actionIntent;
            }

            public int Icon { get; }
            public string Title { get; }
            public PendingIntent ActionIntent { get; }
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
        All = -1,
    }
}
