// Stand-in for Android.Locations (Mono.Android): Geocoder and Address. This device has no
// geocoding service, so Geocoder.IsPresent is false and a lookup fails as on a phone without one.
using System.Collections.Generic;
using Android.Content;

namespace Android.Locations
{
    public class Address : Java.Lang.Object
    {
        private readonly List<string> lines = new List<string>();

        public Address(Java.Util.Locale locale)
        {
        }

        public string PostalCode { get; set; }

        public int MaxAddressLineIndex => lines.Count - 1;

        public string GetAddressLine(int index) => index >= 0 && index < lines.Count ? lines[index] : null;

        public void SetAddressLine(int index, string line)
        {
            while (lines.Count <= index)
                lines.Add(null);
            lines[index] = line;
        }
    }

    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context, Java.Util.Locale locale)
        {
        }

        public static bool IsPresent => false;

        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) =>
            throw new Java.IO.IOException("Service not Available");
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }
    }

    public interface ILocationListener : Runtime.IJavaObject
    {
        void OnLocationChanged(Location location);
    }
}
