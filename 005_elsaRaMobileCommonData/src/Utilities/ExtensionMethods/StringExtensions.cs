/*
 * String helpers for cutting to a length, spacing out capital letters, case-insensitive search and
 * blank checks.
 */
using System;
using System.Linq;
using System.Text;

namespace elsaRa.Mobile.CommonData.Utilities.ExtensionMethods
{
    public static class StringExtensions
    {
        public static string TrimTo(this string input, int length)
        {
            // Keeps at most the first `length` characters, and null or empty input is returned
            // as-is. A negative length throws.
            return string.IsNullOrEmpty(input) ? input : input.Substring(0, Math.Min(input.Length, length));
        }

        public static string SplitOnCapitals(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            var whitespaceCount = input.TakeWhile(char.IsWhiteSpace).Count();
            // Copies leading whitespace and the first real character unchanged, so no space goes
            // before the first capital. "HelloWorld" becomes "Hello World" and "ABC" becomes "A B
            // C".
            StringBuilder bob = new StringBuilder(input.Substring(0, whitespaceCount + 1));

            foreach (char currentChar in input.Skip(whitespaceCount + 1))
            {
                if (char.IsUpper(currentChar))
                {
                    bob.Append(" " + currentChar);
                }
                else
                {
                    bob.Append(currentChar);
                }
            }

            return bob.ToString();
        }

        public static string LeftSubstring(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (value.Length > maxLength)
            {
                return value.Substring(0, maxLength);
            }

            return value;
        }

        public static bool CaseInsensitiveContains(this string text, string value, StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
        {
            // By default this uses a current-culture, ignore-case search. A null `text` throws.
            return text.IndexOf(value, stringComparison) >= 0;
        }

        public static bool IsNotBlank(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }
    }
}
