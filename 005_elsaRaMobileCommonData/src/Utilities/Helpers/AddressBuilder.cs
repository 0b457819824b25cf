/*
 * Joins address parts into one multi-line string. Each non-blank part goes on its own line, blank
 * parts are skipped so no empty lines appear, and the final newline is removed. The corporate
 * builder can reorder the middle lines, and the office builders take either separate strings or an
 * AddressDTO.
 */
using System;
using System.Text;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;

namespace elsaRa.Mobile.CommonData.Utilities.Helpers
{
    public static class AddressBuilder
    {
        public static string BuildCorporateAddress(
            string line1,
            string line2,
            string line3,
            string line4,
            string line5,
            string postCode,
            bool gpaddresses)
        {
            var bob = new StringBuilder();

            AppendLineIfNotEmpty(bob, line1);
            AppendLineIfNotEmpty(bob, line2);

            // With gpaddresses the order is line1, 2, 3, 4, 5. Without it, line5 moves ahead of
            // line3, giving 1, 2, 5, 3, 4, then the postcode in both cases.
            if (gpaddresses)
            {
                AppendLineIfNotEmpty(bob, line3);
                AppendLineIfNotEmpty(bob, line4);
                AppendLineIfNotEmpty(bob, line5);
            }
            else
            {
                AppendLineIfNotEmpty(bob, line5);
                AppendLineIfNotEmpty(bob, line3);
                AppendLineIfNotEmpty(bob, line4);
            }


            // The postcode is always last when present.
            AppendLineIfNotEmpty(bob, postCode);
            // Must come after every append. With parts "A", blank and "B", the text before this
            // step is "A\nB\n" and after it "A\nB".
            RemoveLastCarriageReturn(bob);

            return bob.ToString();
        }

        public static string BuildOfficeAddress(
            string line1,
            string line2,
            string line3,
            string line4,
            string postcode)
        {
            var bob = new StringBuilder();

            AppendLineIfNotEmpty(bob, line1);
            AppendLineIfNotEmpty(bob, line2);
            AppendLineIfNotEmpty(bob, line3);
            AppendLineIfNotEmpty(bob, line4);
            AppendLineIfNotEmpty(bob, postcode);

            RemoveLastCarriageReturn(bob);

            return bob.ToString();
        }

        /// <summary>
        /// Uses Name plus three address lines. A null addressDTO throws NullReferenceException.
        /// </summary>
        public static string BuildOfficeAddress(AddressDTO addressDTO)
        {
            var bob = new StringBuilder();

            AppendLineIfNotEmpty(bob, addressDTO.Name);
            AppendLineIfNotEmpty(bob, addressDTO.Addr1);
            AppendLineIfNotEmpty(bob, addressDTO.Addr2);
            AppendLineIfNotEmpty(bob, addressDTO.Addr3);
            AppendLineIfNotEmpty(bob, addressDTO.PostCode);

            RemoveLastCarriageReturn(bob);

            return bob.ToString();
        }

        private static void AppendLineIfNotEmpty(StringBuilder bob, string s)
        {
            // Null, empty and whitespace-only parts add nothing, so they never create blank lines.
            if (!string.IsNullOrWhiteSpace(s))
            {
                bob.AppendLine(s);
            }
        }

        private static void RemoveLastCarriageReturn(StringBuilder bob)
        {
            if (bob.Length > 0)
            {
                // Assumes the last append ended with Environment.NewLine, which AppendLine
                // guarantees. An empty builder is left alone.
                bob.Remove(bob.Length - Environment.NewLine.Length, Environment.NewLine.Length);
            }
        }
    }
}
