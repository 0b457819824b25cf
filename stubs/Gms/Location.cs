// Stand-in for Google Play services location (Android.Gms.Common, .Common.Apis, .Location). This
// device has no Play services: connecting a client reports the failure ServiceMissing, with no
// resolution, to the client's listeners.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int ServiceMissing = 1;

        public ConnectionResult(int errorCode)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }

        public bool HasResolution => Resolution != null;

        public PendingIntent Resolution => null;
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        private readonly List<IOnConnectionFailedListener> failedListeners;

        private GoogleApiClient(List<IOnConnectionFailedListener> failedListeners)
        {
            this.failedListeners = failedListeners;
        }

        public void Connect() => DeviceShell.Device.Post(() =>
        {
            foreach (var listener in failedListeners)
                listener.OnConnectionFailed(new Common.ConnectionResult(Common.ConnectionResult.ServiceMissing));
        });

        public interface IConnectionCallbacks : Runtime.IJavaObject
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener : Runtime.IJavaObject
        {
            void OnConnectionFailed(Common.ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            private readonly List<IOnConnectionFailedListener> failedListeners = new List<IOnConnectionFailedListener>();

            public Builder(Context context)
            {
            }

            public Builder AddApi(Api api) => this;

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener) => this;

            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener)
            {
                failedListeners.Add(listener);
                return this;
            }

            public GoogleApiClient Build() => new GoogleApiClient(failedListeners);
        }
    }
}

namespace Android.Gms.Location
{
    public class LocationRequest : Java.Lang.Object
    {
        public static LocationRequest Create() => new LocationRequest();

        public int Priority { get; private set; }

        public long Interval { get; private set; }

        public long FastestInterval { get; private set; }

        public LocationRequest SetPriority(int priority)
        {
            Priority = priority;
            return this;
        }

        public LocationRequest SetInterval(long millis)
        {
            Interval = millis;
            return this;
        }

        public LocationRequest SetFastestInterval(long millis)
        {
            FastestInterval = millis;
            return this;
        }
    }

    public static class LocationServices
    {
        public static Common.Apis.Api API { get; } = new Common.Apis.Api();

        public static IFusedLocationProviderApi FusedLocationApi { get; } = new FusedLocationProviderApi();
    }

    public interface IFusedLocationProviderApi : Runtime.IJavaObject
    {
        Task RequestLocationUpdatesAsync(Common.Apis.GoogleApiClient client, LocationRequest request, Locations.ILocationListener listener);

        Task RemoveLocationUpdatesAsync(Common.Apis.GoogleApiClient client, Locations.ILocationListener listener);
    }

    /// <summary>Without a connected client no location update is ever delivered.</summary>
    internal class FusedLocationProviderApi : Java.Lang.Object, IFusedLocationProviderApi
    {
        public Task RequestLocationUpdatesAsync(Common.Apis.GoogleApiClient client, LocationRequest request, Locations.ILocationListener listener) =>
            Task.FromException(new Java.Lang.IllegalStateException("GoogleApiClient is not connected yet."));

        public Task RemoveLocationUpdatesAsync(Common.Apis.GoogleApiClient client, Locations.ILocationListener listener) => Task.CompletedTask;
    }
}
