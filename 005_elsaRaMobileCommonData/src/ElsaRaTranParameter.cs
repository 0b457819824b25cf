/*
 * Holds one typed transaction parameter as a raw string `Value`. Its read-only properties parse
 * that string to the wanted type each time they are read.
 */
using System;
using System.Globalization;

namespace elsaRa.Mobile.CommonData
{
    public class ElsaRaTranParameter
    {
        public ElsaRaTranParameter()
        {

        }
        public elsaRa.Mobile.CommonData.Enums.ParameterType Type { get; set; }

        public string Value { get; set; }

        public DateTime DateValue => Convert.ToDateTime(Value);

        /// <summary>
        /// Goes through Int16 first, so "1" or "-3" gives true and "0" gives false, while "true"
        /// throws FormatException.
        /// </summary>
        public bool BoolValue => Convert.ToBoolean(Convert.ToInt16(Value));

        public int IntValue => int.Parse(Value, NumberFormatInfo.InvariantInfo);

        public double DoubleValue => double.Parse(Value, NumberFormatInfo.InvariantInfo);

        public long LongValue => long.Parse(Value, NumberFormatInfo.InvariantInfo);

        public decimal DecimalValue => decimal.Parse(Value, NumberFormatInfo.InvariantInfo);

    }
}
