// Stand-in for Android.App services and notifications (Mono.Android): Service and its
// attributes, PendingIntent, Notification, NotificationChannel and NotificationManager, which keeps
// the shown notifications for the shell.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataMimeType { get; set; }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
        RedeliverIntent = 3,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        public virtual void OnTaskRemoved(Intent rootIntent)
        {
        }

        /// <summary>
        /// Only shows the notification under the id; Android also puts the service into the
        /// foreground state.
        /// </summary>
        public void StartForeground(int id, Notification notification) => new NotificationManager().Notify(id, notification);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        NoCreate = 0x20000000,
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x8000000,
        Immutable = 0x4000000,
        Mutable = 0x2000000,
    }

    public class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Context context, Intent intent)
        {
            Context = context;
            Intent = intent;
        }

        public Context Context { get; }

        public Intent Intent { get; }

        /// <summary>
        /// The request code and flags are ignored, so each call makes a new PendingIntent; Android
        /// uses them to match, update or cancel existing pending intents.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, intent);
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
        All = -1,
    }

    [Flags]
    public enum NotificationFlags
    {
        ShowLights = 1,
        OngoingEvent = 2,
        AutoCancel = 16,
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string ChannelId { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public NotificationDefaults Defaults { get; set; }
        public NotificationFlags Flags { get; set; }

        public override string ToString() => Title + (string.IsNullOrEmpty(Text) ? string.Empty : ": " + Text);
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    /// <summary>The status bar: notifications by id, for the shell to show.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly SortedDictionary<int, Notification> Shown = new SortedDictionary<int, Notification>();

        public static IEnumerable<Notification> Notifications => Shown.Values;

        public void Notify(int id, Notification notification)
        {
            Shown[id] = notification;
            DeviceShell.Device.ShowNotification(notification.ToString());
        }

        public void Cancel(int id) => Shown.Remove(id);

        /// <summary>
        /// Channels are not recorded, so a notification whose ChannelId was never created still
        /// shows; Android 8 and later drops such a notification.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }
    }
}
