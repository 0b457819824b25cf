/*
 * Builds a FilterController subclass whose items are just the given codes, with fixed texts, and
 * drives it through SelectItem, GetTitle and ValidateSelection. The second test changes the
 * session's product type between calls on the same filter, so ValidateSelection has to read the
 * edition from the session each time it runs.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using Xunit;

namespace elsaRa.Mobile.Tests.Business
{
    /// <summary>
    /// The group filter of the contract lists: how "All" and the groups exclude each other, and
    /// how many groups each edition may check.
    /// </summary>
    public class ContractFilterTests
    {
        /// <summary>
        /// Fixed texts; the validation text keeps a {0} placeholder, which the tests expect to be
        /// filled with the group limit, 3 or 20.
        /// </summary>
        private class Texts : IContractFilterTextManager
        {
            public string All() => "All";
            public string Filter() => "Filter";
            public string AnalysisGroupValidation1() => "At most {0} groups";
            public string UnGrouped() => "Ungrouped";
        }

        /// <summary>
        /// Items here hold only the codes, yet the first test looks up a FilterAll row too, so that
        /// row has to come from the base class.
        /// </summary>
        private class GroupFilter : FilterController
        {
            public GroupFilter(FakeAppServices session, string[] codes)
                : base(session, codes, null, new Texts(), MenuSource.Hire, false)
            {
            }

            public override void InitializeList(string[] codes, double[] counts)
            {
                Items = codes.Select(a => new FilterItem { Code = a, Title = a }).ToList();
            }
        }

        /// <summary>
        /// Single throws if the code is missing or appears twice, so each lookup also asserts that
        /// the row exists exactly once.
        /// </summary>
        private static bool IsChecked(FilterController filter, string code) => filter.Items.Single(a => a.Code == code).Checked;

        [Fact]
        public void Selection_AllAndTheGroupsExcludeEachOther()
        {
            var filter = new GroupFilter(new FakeAppServices(), new[] { "A", "B" });
            Assert.True(IsChecked(filter, FilterController.FilterAll));

            // Checking groups one at a time with the third argument false keeps the earlier groups
            // checked and unchecks All.
            filter.SelectItem("A", true, false);
            filter.SelectItem("B", true, false);
            Assert.False(IsChecked(filter, FilterController.FilterAll));
            Assert.True(IsChecked(filter, "A") && IsChecked(filter, "B"));

            // With the third argument true, checking B leaves B as the only checked group and
            // unchecks A.
            filter.SelectItem("B", true, true);
            Assert.False(IsChecked(filter, "A"));

            // Checking All clears every group, and the title becomes the Filter text followed by
            // the All text in brackets.
            filter.SelectItem(FilterController.FilterAll, true, false);
            Assert.False(IsChecked(filter, "B"));
            Assert.Equal("Filter (All)", filter.GetTitle());
        }

        [Fact]
        public void Validation_OfficeMayCheckThreeGroupsAndCorporateTwenty()
        {
            // Office with four of 21 groups checked is one over its limit, so the message comes
            // back with 3 filled in.
            var session = new FakeAppServices();
            session.AppSettings.ProductType = MobileOptions.ElsaRaProductVersionEnum.Office;
            var codes = Enumerable.Range(1, 21).Select(a => "G" + a).ToArray();
            var filter = new GroupFilter(session, codes);
            foreach (var code in codes.Take(4))
            {
                filter.SelectItem(code, true, false);
            }

            Assert.Equal("At most 3 groups", filter.ValidateSelection());

            // The same four groups pass once the session is Corporate, where an empty string means
            // no error; checking all 21 then exceeds the limit of 20.
            session.AppSettings.ProductType = MobileOptions.ElsaRaProductVersionEnum.Corporate;
            Assert.Equal(string.Empty, filter.ValidateSelection());
            foreach (var code in codes)
            {
                filter.SelectItem(code, true, false);
            }
            Assert.Equal("At most 20 groups", filter.ValidateSelection());
        }
    }
}
