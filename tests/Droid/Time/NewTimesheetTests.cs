using elsaRa.Mobile.Tests.Server;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Time
{
    /// <summary>
    /// The new timesheet tile in the device shell over the app's own assembly, signed in as the seed
    /// user SMITH at depot D1 against the server stand-in.
    /// </summary>
    public class NewTimesheetTests : SignedInShell
    {
        public NewTimesheetTests(ServerStandIn server) : base(server)
        {
        }

        [Fact]
        public void AnItemsContractsAreListedForANewTimesheet()
        {
            Open("elsaRa.Mobile.UI.Droid.Timesheets.NewTimesheetActivity");
            Run("type txtSearch CMP100");
            Run("tap btnSearch");
            var screen = Run("wait");

            Assert.Contains("C1001", screen);
            Assert.Contains("C1002", screen);
            Assert.DoesNotContain("C1003", screen);

            screen = Run("select List 1") + Run("wait");
            Assert.Contains("== TimesheetEntryActivity", screen);
            Assert.Contains("lblContract TextView \"C1002\"", screen);
        }

        [Fact]
        public void AnUnknownItemNumberOpensTheAdvancedSearch()
        {
            Open("elsaRa.Mobile.UI.Droid.Timesheets.NewTimesheetActivity");
            Run("type txtSearch NOSUCH9");
            Run("tap btnSearch");
            var screen = Run("wait");
            Assert.Contains("== StockItemSearchActivity", screen);
            Assert.Contains("txtSearch EditText \"NOSUCH9\"", screen);
        }
    }
}
