using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses
{
    /// <summary>
    /// Extention of List to conveniently hold transaction parameters
    /// </summary>
    public class Parameters : List<Parameter>
    {
        /// <summary>
        /// Transaction parameters stored as typed name/value strings. Each typed Add overload turns
        /// the value into a string before it is stored.
        /// </summary>
        public Parameters() { }

        public Parameters(IEnumerable<Parameter> data)
        {
            AddRange(data);
        }

        /// <summary>
        /// Add a typed parameter tp a transaction
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void Add(ParameterType type, long value)
        {
            // Uses the invariant culture so that a device using a comma as the decimal separator
            // does not change the value that is sent; for example, 1.5 is always sent as "1.5".
            Add(type, value.ToString(NumberFormatInfo.InvariantInfo));
        }

        /// <summary>
        /// Add a typed parameter tp a transaction
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void Add(ParameterType type, decimal value)
        {
            Add(type, value.ToString(NumberFormatInfo.InvariantInfo));
        }

        /// <summary>
        /// Add a typed parameter tp a transaction
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void Add(ParameterType type, string value)
        {
            base.Add(new Parameter { Type = type, Value = value });
        }

        /// <summary>
        /// Add a typed parameter tp a transaction
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void Add(ParameterType type, DateTime value)
        {
            // Converts to UTC with the "u" format, so 14:00 local time in a zone 1 hour ahead of
            // UTC is sent as "2000-01-01 13:00:00Z".
            Add(type, value.ToUniversalTime().ToString("u"));
        }

        public void Add(ParameterType type, DateTime? value)
        {
            // Unlike the non-nullable overload, this uses the current culture's default format
            // with no UTC conversion. A null value is stored as a null string.
            Add(type, value == null ? null : value.Value.ToString());
        }

        public void AddAsLocal(ParameterType type, DateTime value)
        {
            // Keeps only the date part, with no timezone conversion.
            Add(type, value.ToString("yyyy-MM-dd"));
        }

        public void AddAsLocalWithTime(ParameterType type, DateTime value)
        {
            // Converting to UTC and then back to local leaves a Local or Utc value as local time;
            // an Unspecified value is treated as local.
            var localTime = value.ToUniversalTime();
            Add(type, localTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Add a typed parameter tp a transaction
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public new void Add(ParameterType type, int value)
        {
            // The "new" modifier hides an inherited member; calls with an int argument resolve to
            // this overload.
            Add(type, value.ToString(NumberFormatInfo.InvariantInfo));
        }

        /// <summary>
        /// Add a typed parameter tp a transaction
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void Add(ParameterType type, bool value)
        {
            var intValue = value ? 1 : 0;
            // Booleans are sent as "1" or "0".
            Add(type, intValue.ToString());
        }

        /// <summary>
        /// Add a typed parameter tp a transaction
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public void Add(ParameterType type, double value)
        {
            Add(type, value.ToString(NumberFormatInfo.InvariantInfo));
        }

        public void Add(ParameterType type, Enum value)
        {
            // Enums are sent as their numeric value; an enum with a value outside the int range
            // throws when it is converted.
            Add(type, ((int)Convert.ToInt32(value)).ToString());
        }

        /// <summary>
        /// Add a parameter that is a a json object serialized to an xml parameter
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        public void AddJsonParam<T>(T value)
        {
            // The whole object is stored as one JSON string under the JSONParameter type.
            Add(ParameterType.JSONParameter, JsonConvert.SerializeObject(value));
        }

    
        /// <summary>
        /// Get parameters XML to be passed to TransactionClasses.Transaction.Enqueue().
        /// </summary>
        /// <returns>Parameters XML.</returns>
        public string GetXML()
        {
            // Converts the list to the XML form used when the transaction is queued.
            var parameterMngr = new Utilities.ParameterXMLManager();
            return parameterMngr.CreateParametersXML(this);
        }

        /// <summary>
        /// Get string value of a single parameter. Returns empty string if the parameter with corresponding type is not found.
        /// </summary>
        /// <param name="type">Parameter type.</param>
        /// <returns>String value.</returns>
        public string GetValue(ParameterType type)
        {
            var result = String.Empty;

            // SingleOrDefault throws if two parameters share a type, so each type has to be added
            // at most once. If the type is absent, an empty string is returned.
            var param = this.SingleOrDefault(a => a.Type == type);
            if (param != null)
                result = param.Value;
            return result;
        }

        /// <summary>
        /// Get a single parameter. Returns null if not found.
        /// </summary>
        /// <param name="type">Parameter type.</param>
        /// <returns>String value.</returns>
        public Parameter GetParameter(ParameterType type)
        {
            // Throws on duplicate types in the same way as GetValue; returns null if the type is
            // absent.
            return this.SingleOrDefault(a => a.Type == type);
        }

    }
}
