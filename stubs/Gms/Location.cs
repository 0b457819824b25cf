// Stand-in for Google Play services location (Android.Gms.Common, .Common.Apis, .Location). A client
// connects; the fused provider gives the device's location, set as "LATITUDE,LONGITUDE[,ACCURACY]"
// in the environment variable DEVICE_LOCATION, to each listener that asks for updates, at its
// interval (no location without it).
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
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
        private readonly HashSet<IConnectionCallbacks> callbacks;

        private GoogleApiClient(HashSet<IConnectionCallbacks> callbacks)
        {
            this.callbacks = callbacks;
        }

        public void Connect() => DeviceShell.Device.Post(() =>
        {
            foreach (var listener in callbacks)
                listener.OnConnected(null);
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
            private readonly HashSet<IConnectionCallbacks> callbacks = new HashSet<IConnectionCallbacks>();

            public Builder(Context context)
            {
            }

            public Builder AddApi(Api api) => this;

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                callbacks.Add(listener);
                return this;
            }

            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;

            public GoogleApiClient Build() => new GoogleApiClient(callbacks);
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

    /// <summary>The device's location (DEVICE_LOCATION) goes to each listener at the interval it asks for, until it removes itself.</summary>
    internal class FusedLocationProviderApi : Java.Lang.Object, IFusedLocationProviderApi
    {
        private readonly Dictionary<Locations.ILocationListener, Timer> updates = new Dictionary<Locations.ILocationListener, Timer>();

        public Task RequestLocationUpdatesAsync(Common.Apis.GoogleApiClient client, LocationRequest request, Locations.ILocationListener listener)
        {
            var given = System.Environment.GetEnvironmentVariable("DEVICE_LOCATION")?.Split(',');
            if (given != null)
            {
                RemoveLocationUpdatesAsync(client, listener);
                var location = new Locations.Location("fused")
                {
                    Latitude = double.Parse(given[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(given[1], CultureInfo.InvariantCulture),
                    Accuracy = given.Length > 2 ? float.Parse(given[2], CultureInfo.InvariantCulture) : 0,
                };
                updates[listener] = new Timer(_ => DeviceShell.Device.Post(() => listener.OnLocationChanged(location)), null, 0, request.Interval);
            }

            return Task.CompletedTask;
        }

        public Task RemoveLocationUpdatesAsync(Common.Apis.GoogleApiClient client, Locations.ILocationListener listener)
        {
            if (updates.TryGetValue(listener, out var timer))
                timer.Dispose();
            updates.Remove(listener);
            return Task.CompletedTask;
        }
    }
}
