/*
 * Runs as a non-exported Android service that hosts two background workers for the current session
 * and posts the app's notifications. Each OnStartCommand fetches the session and ensures the alert
 * channel exists. When the session has the option set, the service is promoted to the foreground
 * with an ongoing low-priority notification. The transaction worker and the connection-check
 * worker each start on a StoppableThread, and the null fields guard against duplicates across
 * repeated starts. Bound clients get a MainServiceBinder to reach the service, and the workers
 * call back into ShowNotification and ClearNotification. Destroy or task removal stops both
 * threads.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Util;
using AndroidX.Core.App;

using Environment = Android.OS.Environment;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.UI.Droid.App;
using elsaRa.Mobile.UI.Droid.App.Transactions;
using ShowError = elsaRa.Mobile.UI.Droid.App.ShowError;
using Orientation = Android.Widget.Orientation;


namespace elsaRa.Mobile.UI.Droid.Services
{
    /// <summary>
    /// MainService that handles the LocationUpdater, TransactionWorker and CheckConnectionWorker
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.elsara.MainService" })]
    public class MainService : Service
    {
        // Alerts go on a default-importance channel and the foreground notification on a separate
        // low-importance one, so the two can be configured apart.
        private static readonly string Alert_Channel_Identifier = "com.elsara.channel.alertidentifier";
        private static readonly string OnGoing_Channel_Identifier = "com.elsara.channel.ongoingidentifier";

        private Session session;
        private StoppableThread transactionWorkerThread;
        private StoppableThread connectionWorkerThread;

        // Set lazily by TransactionWorker on its thread and shared through the service, so bound
        // clients can reach the same controller.
        public TransactionController TransactionController
        {
            get;
            set;
        }

        /// <summary>
        /// Rather than duplicating code like this everywhere, we expose the NotificationManager property with a getter only
        /// </summary>
        /// <value>Getter to the NotificationManager</value>
        private NotificationManager NotificationManager => GetSystemService(Context.NotificationService) as NotificationManager;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // When no session is returned, the channel is still created and Sticky returned, but
            // no foreground notification or worker is started.
            session = SessionLocator.GetSession(false);

            CreateNotificationChannel();

            if (session != null)
            {
                if (session.MobileSystemOptions.ForegroundServices)
                {
                    CreateForegroundNotificationChannel();
                    var notification = new NotificationCompat.Builder(this, OnGoing_Channel_Identifier)
                        .SetAutoCancel(true)
                        .SetSmallIcon(Resource.Drawable.small_icon)
                        .SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.app_icon))
                        .SetContentTitle(Resources.GetString(Resource.String.ForegroundServiceDescription))
                        .SetContentText(Resources.GetString(Resource.String.ForegroundServiceDescription))
                        .SetOngoing(true)
                        .SetPriority(NotificationCompat.PriorityLow);

                    // 64 is the id of the foreground notification and is separate from the
                    // NotificationIdEnum ids used by ShowNotification.
                    StartForeground(64, notification.Build());
                }

                // Because the field is checked first, repeated start commands do not spawn a
                // second worker. AbortThreads resets it to null so a later start can recreate it.
                if (transactionWorkerThread == null)
                {
                    var transactionWorker = new TransactionWorker(this, session);
                    // StoppableThread hands the worker a delegate that Go polls to learn when a
                    // stop has been requested.
                    transactionWorkerThread = new StoppableThread(a => transactionWorker.Go(a));
                    transactionWorkerThread.Start();
                }

                if (connectionWorkerThread == null)
                {
                    var connectionWorker = new CheckConnectionWorker(this, session);
                    connectionWorkerThread = new StoppableThread(a => connectionWorker.Go(a));
                    connectionWorkerThread.Start();
                }
            }

            // Sticky asks Android to recreate the service after it is killed. Restarts then go
            // through the session check again.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            AbortThreads();
            base.OnDestroy();
        }

        public override void OnTaskRemoved(Intent rootIntent)
        {
            base.OnTaskRemoved(rootIntent);
            // Swiping the app away stops the workers and clears the Offline notification, though
            // the service itself is not stopped here.
            AbortThreads();
        }

        public override IBinder OnBind(Intent intent)
        {
            // Each bind returns a new binder wrapping this instance, which MainServiceConnection
            // hands to the activity.
            return new MainServiceBinder(this);
        }

        internal void ClearNotification(NotificationIdEnum notificationId)
        {
            NotificationManager.Cancel((int)notificationId);
        }

        internal void ShowNotification(NotificationIdEnum id, int title, int text, PendingIntent intent, bool autoCancel,
            bool alert, bool ongoing)
        {
            // Resolves the text resource and defers to the string overload, so both overloads
            // build the same notification.
            ShowNotification(id, title, Resources.GetString(text), intent, autoCancel, alert, ongoing);
        }

        internal void ShowNotification(NotificationIdEnum id, int title, string text,
            PendingIntent intent, bool autoCancel, bool alert, bool ongoing)
        {
            // With no tap action supplied, a PendingIntent over an empty Intent is used so the
            // builder always receives a content intent.
            if (intent == null)
            {
                PendingIntentFlags intentFlags;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    intentFlags = PendingIntentFlags.Immutable;
                } else
                {
                    intentFlags = PendingIntentFlags.Mutable;
                }
                intent = PendingIntent.GetActivity(this, 0, new Intent(), intentFlags);
            }

            var notification = new AndroidX.Core.App.NotificationCompat.Builder(this, Alert_Channel_Identifier)
                .SetContentTitle(Resources.GetString(title))
                .SetContentText(text)
                .SetSmallIcon(Resource.Drawable.small_icon)
                .SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Drawable.app_icon))
                .SetContentIntent(intent)
                .SetAutoCancel(autoCancel)
                .SetPriority(NotificationCompat.PriorityHigh)
                .Build();

            // Adding alerts to the notification
            if (alert)
            {
                // Alert notifications add default sound, lights and vibration on top of the high
                // priority set above.
                notification.Defaults |= NotificationDefaults.Sound;
                notification.Defaults |= NotificationDefaults.Lights;
                notification.Defaults |= NotificationDefaults.Vibrate;
                notification.Flags |= NotificationFlags.ShowLights;
            }

            if (ongoing)
            {
                // OngoingEvent keeps the notification from being swiped away, for example while
                // the device is offline.
                notification.Flags |= NotificationFlags.OngoingEvent;
            }

            // Each enum value maps to one id, so posting the same id again replaces the earlier
            // notification of that kind.
            NotificationManager.Notify((int)id, notification);
        }

        /// <summary>
        /// Stops the background threads if they are running
        /// </summary>
        private void AbortThreads()
        {
            // Each thread is stopped before its field is cleared, which lets OnStartCommand start
            // fresh workers later.
            transactionWorkerThread?.Stop();
            transactionWorkerThread = null;
            connectionWorkerThread?.Stop();
            connectionWorkerThread = null;
            // Clears the Offline notification so it does not stay behind after the workers stop.
            ClearNotification(NotificationIdEnum.Offline);
        }

        private void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;

            var name = "Elsara Mobile Alerts";
            var description = "Elsara Mobile Alerts";
            var channel = new NotificationChannel(Alert_Channel_Identifier, name, Android.App.NotificationImportance.Default)
            {
                Description = description
            };
            NotificationManager.CreateNotificationChannel(channel);
        }

        private void CreateForegroundNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;

            var name = "Elsara Mobile Ongoing Notifications";
            var description = "Elsara Mobile Ongoing Notifications";
            var channel = new NotificationChannel(OnGoing_Channel_Identifier, name, Android.App.NotificationImportance.Low)
            {
                Description = description
            };
            NotificationManager.CreateNotificationChannel(channel);
        }
    }
}
