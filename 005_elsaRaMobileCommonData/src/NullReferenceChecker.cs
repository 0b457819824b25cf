/*
 * Guard helpers that throw NullReferenceException, named after the given parameter, when a
 * reference is null. Some also throw ArgumentException for a blank string, and some copy the
 * checked value into an out variable. For a non-nullable value type `input == null` is always
 * false, so such values never throw.
 */
using System;

namespace elsaRa.Mobile.CommonData
{
    public static class NullReferenceChecker
    {
        #region Public Methods

        public static void CheckReference<T>(T input, string paramName)
        {
            if (input == null)
            {
                throw new NullReferenceException(paramName);
            }
        }

        public static void CheckReferenceAndAssign<T>(T input, out T destination)
        {
            // Uses the type's short name as the message, so a string argument that is null reports
            // "String".
            string paramName = typeof(T).Name;
            // Both overloads share the throw-then-assign order, so `destination` is only written
            // when the check passes.
            CheckReferenceAndAssign(input, paramName, out destination);
        }

        public static void CheckReferenceAndAssign<T>(T input, string paramName, out T destination)
        {
            if (input == null)
            {
                throw new NullReferenceException(paramName);
            }

            destination = input;
        }

        public static void CheckForEmptyStringAndAssign(string input, string paramName, out string destination)
        {
            if (input == null)
            {
                throw new NullReferenceException(paramName);
            }

            // Null is already handled above, so this catches only "" and whitespace-only input.
            // Its message is fixed and does not include paramName.
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentException("input.Trim() equals string.Empty");
            }

            destination = input;
        }

        public static void CheckForEmptyString(string input, string paramName)
        {
            if (input == null)
            {
                throw new NullReferenceException(paramName);
            }

            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentException("input.Trim() equals string.Empty");
            }
        }

        #endregion
    }
}
