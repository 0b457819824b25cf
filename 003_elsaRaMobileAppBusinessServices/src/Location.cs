/*
 * Holds a longitude/latitude pair; HasLocation stays false until UpdateLocation stores both
 * values.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices
{
    public class Location
    {
        /// <summary>
        /// Set when the object is created and not changed by UpdateLocation.
        /// </summary>
        public DateTime CurrentTime { get; set; } = DateTime.Now;
        public virtual double Longitude { get; private set; }
        public virtual double Latitude { get; private set; }
        public virtual bool HasLocation { get; private set; }

        public void UpdateLocation(double longitude, double latitude)
        {
            this.Longitude = longitude;
            this.Latitude = latitude;
            this.HasLocation = true;
        }
    }
}
