/*
 * Holds values used across the app: a minimum date, a web prefix and its length, contact and link
 * text, list option indexes, a transaction timeout and mobile option names.
 */
using System;

namespace elsaRa.Mobile.CommonData.Constants
{
    public class SharedConstants
    {
        public const String ElsaRaMinDateString = "1899/12/30";
        public const String HttpPrefix = "http://";
        public const String MobileDevEmail = "mobiledev@vendor.example";
        public const String MailTitle = "elsaRa Android Error";
        /// <summary>
        /// Set once when the type is initialized, from the 7 characters of HttpPrefix.
        /// </summary>
        public static int HttpPrefixLength = HttpPrefix.Length;
        public static DateTime ElsaRaMinDate
        {
            get
            {
                // Parsed again on every read by DateTime.Parse rather than stored.
                return DateTime.Parse(ElsaRaMinDateString);
            }
        }
        public static int ContItemOnHireStatus
        {
            get
            {
                return 1;
            }
        }


        public const int ContractSearchResult = 3;
        public const int AllItemsSpinnerOption = 0;
        public const int HireItemsSpinnerOption = 2;

        public const String TermsAndConditionsLink = "https://www.vendor.example/page/site/documentation-v2";
        public const int DefaultSqlTransactionTimeOut = 30;

        public const String MobileOptionActiveDirectory = "ActiveDirectoryLogin";
        public const String MobileOptionDomain = "Domain";
    }
}
