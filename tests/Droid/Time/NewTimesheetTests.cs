using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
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
            // The contracts appear once the search completes, so they are read from the wait
            // output.
            var screen = Run("wait");

            Assert.Contains("C1001", screen);
            Assert.Contains("C1002", screen);
            Assert.DoesNotContain("C1003", screen);

            // The select and wait outputs are joined so the checks see the entry screen whichever
            // command printed it.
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
            // An item number that matches nothing moves to the advanced search with the text
            // carried over.
            var screen = Run("wait");
            Assert.Contains("== StockItemSearchActivity", screen);
            Assert.Contains("txtSearch EditText \"NOSUCH9\"", screen);
        }

        [Fact]
        public void ATimesheetIsSentOnceItsChecklistIsSignedItsDayStoppedAndItsHoursSigned()
        {
            // The sheet's week ends on Tuesday (seed Weekends 2): today's hours are in row 7 less the days to Tuesday.
            var today = "txtHours1_" + (7 - ((int)DayOfWeek.Tuesday - (int)DateTime.Today.DayOfWeek + 7) % 7);
            // Draws and saves a signature; reused for the defect, operator and customer
            // signatures.
            string[] sign = { "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave" };
            using (var app = new AppShell())
            {
                // Logs in, opens the second contract for the item, starts the day, ticks and signs
                // the first checklist line, then stops the day, sets 8 hours in today's cell, and
                // signs for operator and customer before saving.
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "wait 3", "tap New Timesheet", "type txtSearch CMP100", "tap btnSearch", "wait", "select List 1", "wait",
                    "tap btnStart", "tap Checklist", "tap List/0/tick_cross_button", "tap btnDefectSignature",
                }).Concat(sign).Concat(new[]
                {
                    "wait 2", "menu Stop", "tap Timesheet", "tap " + today, "wait", "type txtNumberPickerValue 8", "tap btnNumberPickerSelect", "wait",
                    "type txtPrintedName Bob Brix", "tap btnOperatorSignature",
                }).Concat(sign).Concat(new[] { "tap btnCustomerSignature" }).Concat(sign).Concat(new[] { "tap btnSave", "wait 18" }).ToArray());

                Assert.Contains("check_item_text TextView \"Oil level checked\"", LoginTests.From(transcript, "tap Checklist"));
                // If today is Thursday, (2 - 4 + 7) % 7 = 5 and the cell is txtHours1_2; on
                // Tuesday the remainder is 0 and the cell is txtHours1_7.
                Assert.Contains(today + " TextView \"8\"", LoginTests.From(transcript, "tap btnNumberPickerSelect"));
                // The long final wait lets the app send; exactly seven calls are expected, one
                // with today at midnight UTC and 8 hours for CI6.
                var sent = File.ReadAllLines(app.Server.LogPath).Where(l => l.Contains("\tAddTimeSheetInformation\tSMITH\t")).ToArray();
                Assert.Equal(7, sent.Length);
                Assert.Contains(sent, l => l.Contains("\"CIRecID\":\"CI6\",\"DateTime\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + " 00:00:00Z\",\"Hours1\":\"8\""));
            }
        }

        [Fact]
        public void ASavedTimesheetCannotBeSavedAgain()
        {
            string[] sign = { "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave" };
            using (var app = new AppShell())
            {
                // The same run without entering any hours.
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "wait 3", "tap New Timesheet", "type txtSearch CMP100", "tap btnSearch", "wait", "select List 1", "wait",
                    "tap btnStart", "tap Checklist", "tap List/0/tick_cross_button", "tap btnDefectSignature",
                }).Concat(sign).Concat(new[] { "wait 2", "menu Stop", "tap Timesheet", "type txtPrintedName Bob Brix", "tap btnOperatorSignature" })
                    .Concat(sign).Concat(new[] { "tap btnCustomerSignature" }).Concat(sign).Concat(new[] { "tap btnSave", "wait 18" }).ToArray());

                // After the save and the wait, Save is disabled.
                Assert.Contains("btnSave Button \"Save\" [disabled]", LoginTests.From(transcript, "wait 18"));
            }
        }
    }
}
