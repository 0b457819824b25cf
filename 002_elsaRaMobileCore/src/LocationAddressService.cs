/*
 * Reverse-geocodes an app Location into address text with the Android Geocoder, requesting at most
 * one match and trying up to ten times. Both TryGetLocationAsAddress overloads share that lookup
 * and return false when it finds nothing or throws. One overload fills a list of three address
 * lines plus a postcode entry; the other fills an Address model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Util;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

namespace elsaRa.Mobile.Core
{
    public class LocationAddressService : ILocationAddressService
    {
        public bool TryGetLocationAsAddress(Location location, out List<string> addressLines)
        {
            addressLines = new List<string>();
            Android.Locations.Address firstAddress;

            if (!GetFirstAddressTryGetLocationAsAddress(location, out firstAddress))
                return false;

            const int maxLines = 3;
            for (var index = 0; index <= maxLines - 1; index++)
            {
                addressLines.Add(firstAddress.GetAddressLine(index).TrimTo(50) ?? string.Empty);
            }

            var postalCode = firstAddress.PostalCode != null && !addressLines.Contains(firstAddress.PostalCode) ? firstAddress.PostalCode : (firstAddress.GetAddressLine(3).TrimTo(50) ?? string.Empty);
            addressLines.Add(postalCode);
            return true;
        }

        public bool TryGetLocationAsAddress(Location location, out Address address)
        {
            address = new Address();
            Android.Locations.Address firstAddress;

            if (!GetFirstAddressTryGetLocationAsAddress(location, out firstAddress))
                return false;

            var postCode = firstAddress.PostalCode ?? string.Empty;
            address.PostCode = postCode;

            var addressLines = new List<string>();
            for (var index = 0; index < 5; index++)
            {
                if ((firstAddress.GetAddressLine(index) ?? string.Empty) != postCode)
                    addressLines.Add(firstAddress.GetAddressLine(index) ?? string.Empty);
            }

            string Fail(int index)
            {
                if (index > addressLines.Count - 1)
                    return string.Empty;

                var line = addressLines[index];
                return line == postCode ? string.Empty : line;
            }

            address.Address1 = Fail(1);
            address.Address2 = Fail(2);
            address.Address3 = Fail(3);
            address.Address4 = Fail(4);
            address.AddressName = firstAddress.GetAddressLine(0).TrimTo(50) ?? string.Empty;
            return true;
        }

        private static bool GetFirstAddressTryGetLocationAsAddress(Location location, out Android.Locations.Address firstAddress)
        {
            firstAddress = null;
            try
            {
                var geocoder = new Android.Locations.Geocoder(Android.App.Application.Context, Locale.Default);
                var isGeocoderValid = Android.Locations.Geocoder.IsPresent;

                var attempts = 0;
                // Each attempt calls GetFromLocation synchronously and counts an empty result as a
                // failure; any exception ends the lookup at once with false.
                while (attempts != 10)
                {
                    var addresses = geocoder.GetFromLocation(location.Latitude, location.Longitude, 1);
                    if (addresses.Any())
                    {
                        firstAddress = addresses[0];
                        return true;
                    }

                    attempts++;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }

        }
    }
}
