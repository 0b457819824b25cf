#region using

using System.Collections.Generic;
using System.Linq;

#endregion

namespace elsaRa.Mobile.Core.Email
{
    /// <summary>
    ///     The address builder.
    /// </summary>
    public static class AddressBuilder
    {
        #region Public Methods and Operators

        /// <summary>
        ///     The build addresses.
        /// </summary>
        /// <param name="ordByEmailAddress">
        ///     The ord by email address.
        /// </param>
        /// <param name="customerDefaultEmail">
        ///     The customer default email.
        /// </param>
        /// <param name="customerSpecificEmail">
        ///     The customer specific email.
        /// </param>
        /// <param name="deliveryEmailAddress">
        ///     The email delivery address
        /// </param>
        /// <returns>
        ///     Aggregates the entries provided as a semi-colon separated string.
        /// </returns>
        public static string BuildAddresses(
            string ordByEmailAddress,
            string customerDefaultEmail,
            string customerSpecificEmail,
            string deliveryEmailAddress = "")
        {
            // Addresses keep their input order: order-by, customer default, customer specific,
            // then delivery.
            List<string> rtn = new List<string>();

            // The order-by address is dropped only when null or empty, so a whitespace-only value
            // still gets through, unlike the other three.
            if (!string.IsNullOrEmpty(ordByEmailAddress))
            {
                rtn.Add(ordByEmailAddress);
            }

            if (!string.IsNullOrWhiteSpace(customerDefaultEmail))
            {
                rtn.Add(customerDefaultEmail);
            }

            if (!string.IsNullOrWhiteSpace(customerSpecificEmail))
            {
                rtn.Add(customerSpecificEmail);
            }

            if (!string.IsNullOrWhiteSpace(deliveryEmailAddress))
            {
                rtn.Add(deliveryEmailAddress);
            }

            // With no addresses the result is an empty string, never null.
            if (!rtn.Any())
            {
                return string.Empty;
            }

            // Duplicates are not removed, e.g. the same address as default and specific appears
            // twice: "a@x;a@x".
            return string.Join(";", rtn);
        }
        #endregion
    }
}
