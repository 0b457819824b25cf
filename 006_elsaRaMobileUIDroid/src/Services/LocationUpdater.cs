/*
 * Requests high-accuracy fused location updates through a GoogleApiClient and feeds them into the
 * logged-in session. StartUpdates stores the context and session, builds the request and client,
 * and starts an asynchronous connect. On success OnConnected subscribes this object as listener.
 * OnLocationChanged then persists a reading once the configured interval has passed, and otherwise
 * keeps any reading at least as accurate as the last one in memory. Connection failures and
 * exceptions become notifications on one channel, and StopUpdates or Dispose unsubscribe.
 * StartUpdates must run before any callback, because the notification helpers read the stored
 * context.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.App;
using Android.Gms.Common;
using Exception = System.Exception;
using Android.Locations;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.App;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Common.Support;
using Android.Graphics;
using AndroidX.Core.App;

namespace elsaRa.Mobile.UI.Droid.Services
{
    /// <summary>
    /// Handles location changed request, which is similar to the GPS listener
    /// </summary>
    class LocationUpdater : Java.Lang.Object, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, ILocationListener
    {
        private Context context;
        private Session session;

        private GoogleApiClient locationClient;

        private static readonly string Channel_Identifier = "com.elsara.channel.identifier";

        private LocationRequest locationRequest;
        /// <summary>
        /// Accuracy is compared as "smaller is better", so this large start value lets the first
        /// reading win. For example, a reading with accuracy 20 passes 20 &lt;= 999999 and becomes
        /// the new baseline.
        /// </summary>
        private float currentLocationAccuracy = 999999F;

        /// <summary>
        /// Start updates passing the context and the session
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="session">The session for the logged in user</param>
        public void StartUpdates(Context context, Session session)
        {
            this.context = context;
            this.session = session;
            locationRequest = LocationRequest.Create();
            locationRequest.SetPriority(100); // PRIORITY_HIGH_ACCURACY
            // Both the normal and the fastest interval are 5000 ms, so readings arrive about every
            // five seconds and never faster.
            locationRequest.SetInterval(5000);
            locationRequest.SetFastestInterval(5000);

            // This object is registered for both the connection callbacks and the failure
            // callback, so connect results come back through OnConnected or OnConnectionFailed.
            locationClient = new GoogleApiClient.Builder(context)
                .AddApi(LocationServices.API)
                .AddConnectionCallbacks(this)
                .AddConnectionCallbacks(this)
                .AddOnConnectionFailedListener(this)
                .Build();

            try
            {
                // Connect returns before the connection is made. Only exceptions thrown
                // synchronously reach this catch.
                locationClient.Connect();
            }
            catch (Exception e)
            {
                ShowConnectionException(e);
            }
        }

        /// <summary>
        /// Stops the updates
        /// </summary>
        [Obsolete]
        public void StopUpdates()
        {
            try
            {
                if (locationClient != null)
                {
                    // Unsubscribes this listener. Any error is swallowed so that stopping can run
                    // from Dispose without throwing.
                    LocationServices.FusedLocationApi.RemoveLocationUpdatesAsync(locationClient, this);
                }
            }
            catch
            {
                // Nothing to do
            }
        }

        [Obsolete]
        public void OnConnected(Bundle bundle)
        {
            try
            {
                // Subscription has to wait until the client is connected, which is why it happens
                // here rather than in StartUpdates.
                LocationServices.FusedLocationApi.RequestLocationUpdatesAsync(locationClient, locationRequest, this);
            }
            catch (Exception e)
            {
                ShowConnectionException(e);
            }
        }

        public void OnDisconnected()
        {
        }

        public void OnConnectionFailed(ConnectionResult connectionResult)
        {
            // When the failure carries a resolution, the notification carries its PendingIntent so
            // the user can act on it. Otherwise a text-only notification is shown.
            if (connectionResult.HasResolution)
            {
                ShowConnectionFailedResolutionNotification(connectionResult);
            }
            else
            {
                ShowConnectionFailedNotification();
            }
        }

        [Obsolete]
        public void OnLocationChanged(Location location)
        {
            // Without a session there is nowhere to store the reading, so the updater unsubscribes
            // itself and drops it.
            if (session == null)
            {
                if (locationClient != null)
                {
                    LocationServices.FusedLocationApi.RemoveLocationUpdatesAsync(locationClient, this);
                }
                return;
            }

            // If the period of time between the last update has been reached store
            // the location in the session
            if (DateTime.Now > session.Location.CurrentTime.AddSeconds(GetIntervalInSeconds()))
            {
                // Example with the default interval of 120 s: the last save was at 10:00:00 and a
                // reading arrives at 10:02:01. That reading is persisted (flag true), and its
                // accuracy becomes the new baseline for the next window.
                session.Location.CurrentTime = DateTime.Now;
                currentLocationAccuracy = location.Accuracy;

                session.UpdateLocation(location.Longitude, location.Latitude, true);
            }
            // If the new accuracy is better than the stored then update it
            // without saving it in the device
            else if (location.Accuracy <= currentLocationAccuracy)
            {
                // CurrentTime is left unchanged here, so the next persisted save still falls due
                // at the original interval.
                session.UpdateLocation(location.Longitude, location.Latitude, false);
                currentLocationAccuracy = location.Accuracy;
            }
        }

        [Obsolete]
        void IDisposable.Dispose()
        {
            // Disposing stops the updates so the fused provider no longer calls back into a
            // disposed object.
            StopUpdates();
        }

        private void ShowConnectionFailedNotification()
        {
            ShowNotification(Resource.String.LocationConnectionFailed, Resource.String.LocationNoConnectionFailedResolutionText, null);
        }

        private void ShowConnectionFailedResolutionNotification(ConnectionResult connectionResult)
        {
            PendingIntent intent = connectionResult.Resolution;
            ShowNotification(Resource.String.LocationConnectionFailed, Resource.String.LocationConnectionFailedResolutionText, intent);
        }

        /// <summary>
        /// Builds an intent to the ShowError activity carrying the exception details, then shows it
        /// as the notification's tap action.
        /// </summary>
        private void ShowConnectionException(Exception e)
        {
            var exceptionType = context.Resources.GetString(Resource.String.ExceptionType);

            Intent intent = new Intent(context, typeof(ShowError));
            intent.PutExtra("ExceptionTypeKey", exceptionType);
            intent.PutExtra("MessageKey", e.Message);
            intent.PutExtra("StackTraceKey", e.StackTrace);

            PendingIntentFlags intentFlags;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M) 
            {
                intentFlags = PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable;
            } else
            {
                intentFlags = PendingIntentFlags.UpdateCurrent;
            }

            // Request code 0 with UpdateCurrent means a later exception replaces the extras of an
            // earlier pending intent rather than creating a second one.
            PendingIntent pendingIntent = PendingIntent.GetActivity(context, 0, intent, intentFlags);
            ShowNotification(Resource.String.ExceptionType, Resource.String.LocationRetrievalExceptionText, pendingIntent);
        }

        private void ShowNotification(int titleId, int textId, PendingIntent intent)
        {
            var title = context.Resources.GetString(titleId);
            var text = context.Resources.GetString(textId);

            // Notifications cancel themselves when tapped, and each one passes through the fixed
            // id 11 below, so a new one replaces the previous one.
            var notification = new NotificationCompat.Builder(context, Channel_Identifier)
                .SetContentTitle(title)
                .SetContentText(text)
                .SetContentIntent(intent)
                .SetSmallIcon(Resource.Drawable.small_icon)
                .SetLargeIcon(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.app_icon))
                .SetAutoCancel(true)
                .Build();

            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;

            // The channel is created every time before notifying. On API 26+ a notification posted
            // to a channel that does not exist is not shown.
            CreateNotificationChannel(notificationManager);

            notificationManager.Notify(11, notification);
        }

        /// <summary>
        ///  Gets the interval based on the current settings
        /// </summary>
        /// <returns></returns>
        private double GetIntervalInSeconds()
        {
            // A zero or negative option falls back to 120 seconds. Otherwise the option is
            // converted by TimeSpanHelper.
            if (session.MobileSystemOptions.LocationUpdateInterval <= 0)
            {
                return 120;
            }

            return TimeSpanHelper.ConvertMinutesToSeconds(session.MobileSystemOptions.LocationUpdateInterval);
        }

        private void CreateNotificationChannel(NotificationManager notificationManager)
        {
            // Notification channels exist only from API 26 (O). Earlier versions skip this.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;

            var name = "Elsara Mobile";
            var description = "Elsara Mobile Notification Channel";
            var channel = new NotificationChannel(Channel_Identifier, name, Android.App.NotificationImportance.Default)
            {
                Description = description
            };
            notificationManager.CreateNotificationChannel(channel);
        }

        public void OnConnectionSuspended(int cause)
        {
        }
    }
}
