/*
 * Extension conversions from strings, boxed objects and DBNull database values into double,
 * decimal, int, long, bool and string. Most map DBNull or blank input to zero or empty. They treat
 * ',' and '.' alike as the decimal separator, parse with the invariant culture and throw
 * ArgumentException when parsing fails.
 */
using System;
using System.Globalization;
using System.Linq;

namespace elsaRa.Mobile.CommonData.Utilities.ExtensionMethods
{
    public static class DataTypeConversions
    {
        /// <summary>
        /// Marker text that MandatoryTestDefToBool compares against.
        /// </summary>
        private const string MandatoryTestDef = "-1";

        public static double ConvertToDouble(this string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return 0;
            }

            // Counts commas and dots together, so "1,000.5" has two separators and returns 0
            // instead of being parsed.
            var dot = input.Count(c => c == '.' || c == ',');

            if (input == "." || input == "," || dot > 1)
            {
                return 0;
            }

            // Turns ".5" into "0.5" before parsing.
            if (input.StartsWith("."))
            {
                input = input.Insert(0, "0");
            }

            double output;
            // Commas become dots, so "1,5" parses to 1.5. NumberStyles.Any also allows a sign,
            // surrounding spaces and an exponent.
            if (!double.TryParse(input.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out output))
            {
                throw new ArgumentException("Input is not a double");
            }

            return output;
        }

        public static double ConvertToDouble(this object input)
        {
            // Calls ToString first, so a null object throws NullReferenceException.
            return ConvertToDouble(input.ToString());
        }

        public static bool DataSetToBool(this object input)
        {
            // DBNull gives false. Otherwise Convert.ToBoolean decides, so 1 or "True" gives true,
            // and a non-numeric string such as "yes" throws.
            return input != DBNull.Value && Convert.ToBoolean(input);
        }

        public static bool MandatoryTestDefToBool(this object input)
        {
            if (input == null)
            {
                return false;
            }
            // Compares text only: boxed int -1 gives true, but a decimal -1.0 prints as "-1.0" and
            // gives false.
            return input.ToString() == MandatoryTestDef;
        }

        public static bool DecimalToBool(this decimal? input)
        {
            // Null is not equal to 0 under lifted comparison, so null returns true. Only an actual
            // zero returns false.
            return input != 0;
        }

        public static bool ByteToBool(this byte input)
        {
            return input != 0;
        }

        public static string DataSetToString(this object input)
        {
            if (input != DBNull.Value)
            {
                return input.ToString();
            }

            return string.Empty;
        }

        public static int DataSetToInt(this object input)
        {
            if (input != DBNull.Value)
            {
                // Convert.ToInt32 rounds half to even for fractional values, so 2.5 gives 2 and
                // 3.5 gives 4.
                return Convert.ToInt32(input);
            }

            return 0;
        }

        public static T ToTyped<T>(this object input)
        {
            if (input != DBNull.Value)
            {
                // This is an unboxing cast, so the boxed type must match T exactly. A boxed int
                // read as long throws InvalidCastException.
                return (T)input;
            }

            return default(T);
        }

        public static decimal ConvertToDecimal(this string input)
        {
            if (input == null)
            {
                throw new NullReferenceException("input");
            }

            // Unlike the null check above, blank text is treated as zero rather than an error.
            if (input.Trim() == string.Empty)
            {
                return 0;
            }

            if (input.StartsWith("."))
            {
                input = input.Insert(0, "0");
            }

            decimal output;
            // This overload has no separator count check, so "1,000.5" becomes "1.000.5" and
            // throws.
            if (!decimal.TryParse(input.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out output))
            {
                throw new ArgumentException("Input is not a double");
            }

            return output;
        }

        public static decimal ConvertToDecimal(this object inputObject)
        {
            if (inputObject == null)
            {
                throw new NullReferenceException("inputObject");
            }

            if (inputObject == DBNull.Value)
            {
                return 0;
            }

            // Bools are handled before ToString because "True" would not parse as a number. true
            // gives 1 and false gives 0.
            if (inputObject is bool)
            {
                return (bool)inputObject == true ? 1 : 0;
            }

            var input = inputObject.ToString();

            if (input.Trim() == string.Empty)
            {
                return 0;
            }

            if (input.StartsWith("."))
            {
                input = input.Insert(0, "0");
            }

            decimal output;
           
            if (!decimal.TryParse(input.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out output))
            {
                throw new ArgumentException("Input is not a decimal");
            }

            return output;
        }

        public static int ConvertToInt(this object inputObject)
        {
            if (inputObject == null)
            {
                throw new NullReferenceException("inputObject");
            }

            if (inputObject == DBNull.Value)
            {
                return 0;
            }

            var input = inputObject.ToString();

            if (input.Trim() == string.Empty)
            {
                return 0;
            }

            int output;
            // With NumberStyles.Any a decimal point is accepted only before zero digits, so "2,00"
            // gives 2 while "2,5" fails and throws.
            if (!int.TryParse(input.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out output))
            {
                throw new ArgumentException("Input is not a int");
            }

            return output;
        }

        public static long ConvertToLong(this object inputObject)
        {
            if (inputObject == null)
            {
                throw new NullReferenceException("inputObject");
            }

            if (inputObject == DBNull.Value)
            {
                return 0;
            }

            var input = inputObject.ToString();

            if (input.Trim() == string.Empty)
            {
                return 0;
            }

            long output;
            // Same rules as ConvertToInt, but for the long range.
            if (!long.TryParse(input.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out output))
            {
                throw new ArgumentException("Input is not a int");
            }

            return output;
        }

        public static int StringToInt(this string inputString)
        {
            if (string.IsNullOrWhiteSpace(inputString))
            {
                return 0;
            }

            int returnValue;
            // The TryParse result is ignored; on failure the out value is 0. It uses the current
            // culture, so "12.5" gives 0.
            int.TryParse(inputString, out returnValue);
            return returnValue;
        }
    }
}
