/*
 * Turns JSON text into a required, non-null object with Json.NET.
 */
using System;
using Newtonsoft.Json;

namespace elsaRa.Mobile.CommonData.Utilities.ExtensionMethods
{
    public static class SerializationExtensions
    {
        public static T GetSerializedData<T>(this string serializedData)
            where T: class
        {
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                throw new System.ArgumentException("Value cannot be null or whitespace.", "serializedData");
            }

            var results = JsonConvert.DeserializeObject<T>(serializedData);
            // JSON text "null" deserializes to null and is rejected here. Malformed JSON makes
            // Json.NET throw before this check.
            if (results == null)
            {
                throw new ArgumentException("Failed to deserialize data");
            }

            return results;
        }
    }
}
