/*
 * End-to-end tests that drive the app shell with scripted text commands such as tap, type, select,
 * wait, back, dialog, draw, date, menu and longtap, after a scripted login. Each test checks two
 * things: the screen transcript the run returns, and the log file of requests that the app's
 * server receives. LoginTests.From slices the transcript from a given command onward, so each
 * assertion sees only the screens after that step. Log lines hold tab-separated fields, including
 * the transaction name and the user. Payloads appear as JSON, and some are escaped once more
 * inside another JSON string, which is why some patterns use backslash-quoted quotes.
 */
using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Workshop
{
    /// <summary>
    /// The workshop tiles in the device shell, signed in as SMITH against the server stand-in:
    /// the job wizard works a job through to sign-off, My Jobs lists the fitter's jobs.
    /// </summary>
    public class WorkshopTileTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new test class instance per test, so each test gets its own shell and
        /// server log, and Dispose releases it afterwards.
        /// </summary>
        private readonly AppShell app = new AppShell();

        public void Dispose() => app.Dispose();

        [Fact]
        public void JobWizardWorksBothItemsOfAJobAndSignsItOffAfterAnUnknownNumberOpensTheSearch()
        {
            // The unknown number WJ9999 first sends the wizard to the search screen. Back returns
            // to the wizard, and a known job is then worked item by item through to sign-off.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Job Wizard", "type txtSearch WJ9999", "tap btnSearch", "wait 2", "back",
                "type txtSearch WJ1002", "tap btnSearch", "wait", "tap Start", "tap btnStart",
                "select List 0", "tap Hours", "tap btnStop", "tap btnCompleteItem",
                "select List 1", "tap Hours", "tap btnCompleteItem", "type txtNotes Serviced both",
                "tap Finish", "tap btnEmployeeSignature", "draw signatureView 10,10 50,40 90,20", "tap btnSignatureSave",
                "type txtPrintedName J Smith", "tap btnFinish", "wait 10",
            }).ToArray());

            // The slice starts at "wait 2", right after the unknown number is searched, so it
            // shows the search screen that search opened.
            Assert.Contains("== WorkshopSearchActivity", LoginTests.From(transcript, "wait 2"));
            // After Start, the item list must show both of the job's items.
            var start = LoginTests.From(transcript, "tap btnStart");
            Assert.Contains("Breaker 1", start);
            Assert.Contains("Breaker 2", start);
            Assert.Contains("[Notes]", LoginTests.From(transcript, "type txtNotes Serviced both"));
            Assert.Contains("== WrkJobSheetEmailActivity", LoginTests.From(transcript, "wait 10"));
            // The whole log is read after the run, so these checks cover every request the
            // scripted steps sent.
            var log = File.ReadAllText(app.Server.LogPath);
            // Matches the transaction name and the signed-in user as tab-delimited fields.
            Assert.Contains("CompleteJobHeader\tSMITH\t", log);
            Assert.Contains("\"IssueNo\":\"WJ1002\"", log);
            Assert.Contains("\"PrintedName\":\"J Smith\"", log);
        }

        [Fact]
        public void JobWizardAddsAStockPartAndATextPartAfterBackFromAChosenPartReturnsToTheSearch()
        {
            // A part is chosen, then abandoned with back. The next search adds a stock part, and
            // then a text part is added through the item type spinner.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Job Wizard", "type txtSearch WJ1002", "tap btnSearch", "wait", "tap Start", "tap btnStart", "select List 0",
                "tap btnAddParts", "tap buttonLabel", "type txtSearch FILTER-1", "tap btnSearch", "wait", "back",
                "type txtSearch SEAL-KIT", "tap btnSearch", "wait", "tap btnSave",
                "tap buttonLabel", "select spiItemType 1", "type txtText Gasket sealant", "tap btnSave",
                "tap Finish", "check radCompleteNo", "tap btnFinish", "wait 10",
            }).ToArray());

            // After back from the chosen part, the search screen shows Save disabled again.
            Assert.Contains("btnSave Button \"Save\" [disabled]", LoginTests.From(transcript, "back"));
            var parts = LoginTests.From(transcript, "tap btnSave");
            Assert.Contains("list_header TextView \"Gasket sealant\"", parts);
            Assert.Contains("list_header TextView \"Pump seal kit\"", parts);
            var log = File.ReadAllText(app.Server.LogPath);
            // Exactly two AllocateItemToJob lines for the job: one for the stock part and one for
            // the text part. Each line of the log is counted separately.
            Assert.Equal(2, log.Split('\n').Count(l => l.Contains("\tAllocateItemToJob\tSMITH\t") && l.Contains("\"IssueNo\":\"WJ1002\"")));
            Assert.Contains("\"ItemNo\":\"SEAL-KIT\"", log);
            Assert.Contains("\"Notes\":\"Gasket sealant\"", log);
        }

        [Fact]
        public void JobWizardListsTheJobsUntestedTestAndPassesIt()
        {
            // The job's test is opened from the Tests tab and passed with Pass All. It is then
            // signed and saved, and back is confirmed in the dialog.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Job Wizard", "type txtSearch WJ1001", "tap btnSearch", "wait", "tap Start", "tap btnStart",
                "select List 0", "tap Tests", "select List 0", "tap Results", "tap btnPassAll", "tap btnContinue", "type txtCustomerName Ann Acme", "tap btnEmployeeSignature", "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave", "tap btnSave", "wait 8", "back", "dialog Yes",
            }).ToArray());

            Assert.Contains("list_header TextView \"ST01 - Annual service test\"", LoginTests.From(transcript, "tap Tests"));
            // After saving, the test row shows the green tick image.
            Assert.Contains("arrow ImageView {img_greentick}", LoginTests.From(transcript, "dialog Yes"));
            // Single requires exactly one SaveTest line in the log. The test payload is nested
            // JSON, so its quotes appear escaped.
            var sent = File.ReadAllLines(app.Server.LogPath).Single(l => l.Contains("\tSaveTest\tSMITH\t"));
            Assert.Contains("AssetNo\\\":\\\"MX100\\\"", sent);
        }

        [Fact]
        public void CustomerJobIsCreatedForOneOfTheCustomersItemsAfterAnUnknownCustomerFindsNone()
        {
            // An unknown customer code is searched first, back returns to the form, and then a
            // known customer's items are listed and the second one is chosen.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Create Workshop Job Customer", "type txtCustomerCode NOSUCH", "tap btnCustomerSearch", "wait 2", "back",
                "type txtCustomerCode ACME01", "tap btnCustomerSearch", "wait", "tap btnSearch", "wait",
                "select List 1", "type txtDescription Chuck loose", "tap btnStart", "tap Start", "tap btnStart",
                "select List 0", "tap Hours", "tap btnStop", "tap btnCompleteItem", "tap Finish",
                "tap btnEmployeeSignature", "draw signatureView 10,10 50,40 90,20", "tap btnSignatureSave",
                "type txtPrintedName J Smith", "enter txtPrintedName", "tap btnFinish",
                "type txtEmail office@example.com", "tap btnAdd", "tap btnSend", "wait 10",
            }).ToArray());

            // The unknown customer gives an empty list, not an error screen.
            Assert.Contains("List ListView (0 rows)", LoginTests.From(transcript, "wait 2"));
            var items = LoginTests.From(transcript, "tap btnSearch");
            Assert.Contains("Item Number CUST-001 - Serial No CS-1", items);
            Assert.Contains("Item Number CUST-002 - Serial No CS-2", items);
            // Selecting index 1 picks the second listed item, and the job form then shows that
            // item.
            Assert.Contains("txtItemNo TextView \"CUST-002 - Customer drill\"", LoginTests.From(transcript, "select List 1"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("WorkshopComplete\tSMITH\t", log);
            Assert.Contains("\\\"ItemNo\\\":\\\"CUST-002\\\"", log);
            Assert.Contains("\\\"Desc\\\":\\\"Chuck loose\\\"", log);
            Assert.Contains("\\\"Acct\\\":\\\"ACME01\\\"", log);
            Assert.Contains("office@example.com", log);
        }

        [Fact]
        public void CorporateJobIsCreatedForAStockItemWithTheSignedInUserAsManager()
        {
            // Builds a corporate job: an item is added from a search, typed, saved, and then the
            // header description is filled in before saving.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Create Workshop Job", "tap Items", "tap btnAdditem", "type txtSearch CMP100", "tap btnSearch", "wait",
                "select jobItemType 0", "tap jobItemFragmentBtnSave", "tap Job Header",
                "type txtShortDescription Compressor leaking", "tap btnSave", "wait 5",
            }).ToArray());

            var header = LoginTests.From(transcript, "tap Create Workshop Job");
            // The new job header opens with the signed-in user's name as manager and the type
            // spinner set to Normal.
            Assert.Contains("txtJobManagerName TextView \"Alex Example\"", header);
            Assert.Contains("spinType Spinner \"Normal\"", header);
            Assert.Contains("Item Number CMP100", LoginTests.From(transcript, "tap jobItemFragmentBtnSave"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("JobSaveCorporate\tSMITH\t", log);
            Assert.Contains("\\\"ShortDesc\\\":\\\"Compressor leaking\\\"", log);
            Assert.Contains("\\\"ItemNo\\\":\\\"CMP100\\\"", log);
        }

        [Fact]
        public void EditJobFindsTheJobAndSavesItsNewStatusAndDescription()
        {
            // The job is found through search, opened, given status index 1 and a longer
            // description, and saved.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Edit Workshop Job", "type txtSearch WJ1003", "tap searchButton", "wait 3", "select List 0", "wait",
                "select spnStatus 1", "type txtJobHeaderShortDesc Pump seized, quoted", "tap btnJobHeaderSave", "wait 5",
            }).ToArray());

            var edit = LoginTests.From(transcript, "select List 0");
            Assert.Contains("== EditWSJobActivity", edit);
            Assert.Contains("txtJobHeaderShortDesc EditText \"Pump seized\"", edit);
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("WorksOrderReception\tSMITH\t", log);
            Assert.Contains("\\\"RecId\\\":\\\"WJ1003-R\\\"", log);
            // The trailing comma stops this from also matching a status such as 10.
            Assert.Contains("\\\"HeaderStatus\\\":1,", log);
            Assert.Contains("\\\"ShortDesc\\\":\\\"Pump seized, quoted\\\"", log);
        }

        [Fact]
        public void EditJobKeepsTheJobsEstimatedCompletionDate()
        {
            // The job is saved with no edits, to show that save keeps fields the screen does not
            // change.
            app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Edit Workshop Job", "type txtSearch WJ1003", "tap searchButton", "wait 3", "select List 0", "wait",
                "tap btnJobHeaderSave", "wait 5",
            }).ToArray());

            // The estimated completion date from the seed data must reach the server unchanged.
            Assert.Contains("\\\"EstimatedCompletionDate\\\":\\\"2026-12-20T00:00:00\\\"", File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void ConvertToWorkshopJobRefusesMoreThanTheRecordsQuantityAndRequestsTheJobForPartOfIt()
        {
            // A quantity of 5 is refused with a message, back dismisses it, and a quantity of 2
            // with notes is then saved.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Convert To Workshop Job", "type txtSearch PMP400", "tap btnSearch", "wait",
                "type txtQuantity 5", "tap btnSave", "back", "type txtQuantity 2", "type txtNotes Seal kit needed",
                "tap btnSave", "wait 10",
            }).ToArray());

            // The search result fills the job type spinner with Repair.
            Assert.Contains("spiJobType Spinner \"Repair\"", LoginTests.From(transcript, "tap btnSearch"));
            Assert.Contains("The quantity is higher than the quantity of the service record.", LoginTests.From(transcript, "type txtQuantity 5"));
            var log = File.ReadAllText(app.Server.LogPath);
            // Exactly one ConvertToWorkshopJob line, so the refused attempt sent nothing to the
            // server.
            Assert.Equal(1, log.Split('\n').Count(l => l.Contains("\tConvertToWorkshopJob\tSMITH\t")));
            Assert.Contains("\\\"ServiceRecid\\\":\\\"SR-3002\\\"", log);
            Assert.Contains("\\\"Desc\\\":\\\"Seal kit needed\\\"", log);
            // The quantity is sent as the number 2.0, not as text.
            Assert.Contains("\\\"Quantity\\\":2.0", log);
        }

        [Fact]
        public void FitterBookingItemsTakeTheirPartsAndFaultsAndTheSignedBookingIsCompleted()
        {
            // Picks a day, goes on site at a booking, and adds parts: one is first saved with no
            // item, then entered by text, then chosen from a list. Each item's faults are then
            // completed before the booking is signed off.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Fitter Bookings", "wait 2", "tap lblDate", "date 2026-12-13", "dialog OK", "wait 2",
                "select List 1", "tap btnOnSite", "wait", "select List 0", "wait",
                "tap btnAdd", "wait", "select List 0", "select List 0", "tap btnSave", "back",
                "type txtItemNo Seal kit", "tap btnSave", "wait", "tap btnAdd", "wait", "select List 0", "select List 1", "tap btnSave", "wait",
                "tap Faults and photos", "tap btnCompleteItem", "dialog OK", "select List 0", "dialog Complete", "tap btnCompleteItem", "wait",
                "select List 1", "wait", "tap Faults and photos", "select List 0", "dialog Complete", "tap btnCompleteItem", "wait",
                "tap Signature", "tap btnSignature", "draw signatureView 10,10 50,40 90,20", "tap btnSignatureSave",
                "type txtSignatoryName A Foreman", "tap btnComplete", "wait 10",
            }).ToArray());

            var day = LoginTests.From(transcript, "wait 2");
            Assert.Contains("lblDate TextView \"12/13/2026\"", day);
            Assert.Contains("lblType TextView \"WJ1002\"", day);
            // Checks the whole transcript, because these messages appear between steps rather than
            // after one fixed command.
            Assert.Contains("Item is required.", transcript);
            Assert.Contains("lblItemNo TextView \"1 x Seal kit\"", transcript);
            Assert.Contains("lblItemDesc TextView \"Pump seal kit\"", transcript);
            Assert.Contains("Please complete all faults.", transcript);
            // The status image is the next indented line under the booking row, so this ties the
            // complete status to that exact booking.
            Assert.Contains("lblType TextView \"WJ1002\"\n      imgStatus ImageView {status_complete}", LoginTests.From(transcript, "wait 10"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("\"ItemNumber\":\"SEAL-KIT\"", log);
            Assert.Contains("SetBookingItemComplete\tSMITH\t", log);
            Assert.Contains("FitterBookingComplete\tSMITH\t", log);
            Assert.Contains("\"SignedName\":\"A Foreman\"", log);
        }

        [Fact]
        public void AnItemCompleteOnTheBookingStaysCompleteSoTheLastItemTakesTheBookingOffSite()
        {
            // The seed text is edited so that the first booking item starts complete. The replaced
            // text must match the seed's exact spacing and line breaks, or Replace changes
            // nothing.
            using (var edited = new AppShell(seed => seed.Replace("\"ItemDesc\": \"Breaker 1\",\n        \"ItemMemo\": \"\",\n        \"Complete\": false",
                "\"ItemDesc\": \"Breaker 1\",\n        \"ItemMemo\": \"\",\n        \"Complete\": true")))
            {
                var transcript = edited.Run(edited.Login("SMITH", "test").Concat(new[]
                {
                    "tap Fitter Bookings", "wait 2", "tap lblDate", "date 2026-12-13", "dialog OK", "wait 2",
                    "select List 1", "tap btnOnSite", "wait", "select List 1", "wait",
                    "tap Faults and photos", "select List 0", "dialog Complete", "tap btnCompleteItem", "wait",
                }).ToArray());

                // Completing the only item left makes the tabs switch to Off site.
                Assert.Contains("tabs: Booking | Items | [Off site] | Signature", LoginTests.From(transcript, "tap btnCompleteItem"));
            }
        }

        [Fact]
        public void MyJobsListsTheFittersJobsAndOpensTheWizardOnTheOneChosen()
        {
            // Another day is picked first, to see an empty list, before the day with jobs is
            // chosen and the second job is opened.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "tap My Jobs", "wait 2",
                "tap MyJobsFragment_Date", "date 2026-12-20", "dialog OK", "tap MyJobsFragment_Date", "date 2026-12-13", "dialog OK", "select List 1", "wait" }).ToArray());

            var otherDay = LoginTests.From(transcript, "date 2026-12-20");
            // Cuts the slice at the next date command, so only the screen for the first date
            // picked is checked.
            otherDay = otherDay.Substring(0, otherDay.IndexOf("> date 2026-12-13", StringComparison.Ordinal));
            Assert.Contains("List ListView (0 rows)", otherDay);
            Assert.DoesNotContain("Job WJ", otherDay);
            var jobs = LoginTests.From(transcript, "date 2026-12-13");
            Assert.Contains("Job WJ1001 - Acme Builders", jobs);
            Assert.Contains("Job WJ1002 - Brown Hire", jobs);
            Assert.Contains("Job WJ1003 - Acme Builders", jobs);
            var wizard = LoginTests.From(transcript, "wait");
            Assert.Contains("== JobWizardActivity", wizard);
            // The wizard opens with the chosen job's customer account and name already shown.
            Assert.Contains("txtCustomer TextView \"C200 Brown Hire\"", wizard);
        }

        [Fact]
        public void MyJobsLongPressOnAJobOpensEditJob()
        {
            // A long tap on the third row opens the context menu, and Edit job is chosen from it.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "tap My Jobs", "wait 2", "tap MyJobsFragment_Date", "date 2026-12-13", "dialog OK", "longtap List 2", "menu Edit job", "wait" }).ToArray());

            Assert.Contains("== context menu: CorporateJobsList_EditJobInCorporateMode \"Edit job\"", LoginTests.From(transcript, "longtap List 2"));
            var edit = LoginTests.From(transcript, "wait");
            Assert.Contains("== EditWSJobActivity", edit);
            Assert.Contains("txtJobHeaderShortDesc EditText \"Pump seized\"", edit);
        }

        [Fact]
        public void MyJobsSortsByItemFromARadioDialogOfOnlyItsOptions()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "tap My Jobs", "wait 2", "tap MyJobsFragment_Date", "date 2026-12-13", "dialog OK", "menu Sort", "tap Item" }).ToArray());

            // The sort dialog must show exactly four radio options, with Date/Time selected by
            // default.
            Assert.Contains("== dialog \"Sort Jobs\"\n  layOptions RadioGroup\n    - OptionRadioButton \"Date/Time\" [x]\n    - OptionRadioButton \"Item\" [ ]\n    - OptionRadioButton \"Job\" [ ]\n    - OptionRadioButton \"Sent\" [ ]\n", LoginTests.From(transcript, "menu Sort"));
            Assert.DoesNotContain("Template radio", transcript);
            var sorted = LoginTests.From(transcript, "tap Item");
            // After sorting by item, rows appear in item description order, so each earlier
            // entry's position must come before the later one's.
            Assert.True(sorted.IndexOf("Breaker 1 - BR200", StringComparison.Ordinal) < sorted.IndexOf("Cement mixer - MX100", StringComparison.Ordinal));
            Assert.True(sorted.IndexOf("Cement mixer - MX100", StringComparison.Ordinal) < sorted.IndexOf("Water pump - PMP100", StringComparison.Ordinal));
        }
    }
}
