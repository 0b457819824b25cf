/*
 * Exercises the service screens end to end, including visits, allocation, service due, extended
 * test tags and POD checklists. Each test builds its own AppShell, often from a rewritten seed,
 * runs a command script and checks both the returned transcript and the server's request log. Log
 * filters the tab-separated log lines by transaction and user. Most tests call Single on its
 * result to prove a transaction was sent exactly once. Unsigned and the inline Regex or Replace
 * rewrites take effect only when the seed holds the exact text they look for.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Service
{
    /// <summary>
    /// Route visits, service due, test tags and POD checklists from the main menu, signed in as the
    /// seed user against the server stand-in (its seed changed where a job needs other options).
    /// </summary>
    [Collection("Service screens")]
    public class ServiceJobsTests
    {
        /// <summary>
        /// Opens the visits list for one fixed date and refreshes it; tests append their own steps
        /// after Login and these.
        /// </summary>
        private static readonly string[] OpenVisits =
        {
            "wait 3", "tap Service Visits", "type txtServiceVisitsDate 2026-12-13", "tap btnServiceVisitsRefresh",
        };

        /// <summary>
        /// Slices from the last occurrence of the command to the end of the transcript, and throws
        /// if the command is absent.
        /// </summary>
        private static string From(string transcript, string command) =>
            transcript.Substring(transcript.LastIndexOf("> " + command, StringComparison.Ordinal));

        /// <summary>The seed without the test signature, for jobs whose tests are saved from their results.</summary>
        private static string Unsigned(string seed) => Regex.Replace(seed, "(\"TESTSIGNATURE\",\\s*\"Value\": )\"True\"", "${1}\"False\"");

        /// <summary>
        /// Keeps lines where the transaction and SMITH appear as whole tab-delimited fields, so
        /// "OffHire" does not also match a longer transaction name that starts with it.
        /// </summary>
        private static string[] Log(AppShell app, string transaction) =>
            File.ReadAllLines(app.Server.LogPath).Where(l => l.Contains("\t" + transaction + "\tSMITH\t")).ToArray();

        /// <summary>
        /// Row 2 of the all items list opens Book Out on PMP400, showing its repair line with
        /// quantity 3.
        /// </summary>
        [Fact]
        public void AllItemsOpensBookOutOnTheTappedItem()
        {
            using (var app = new AppShell())
            {
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "wait 3", "tap Service All Items", "wait 2", "select lstAllItems 2", "wait 2" }).ToArray());

                var screen = From(transcript, "wait 2");
                Assert.Contains("== BookOutActivity", screen);
                Assert.Contains("fragment_server_book_itemno TextView \"PMP400\"", screen);
                Assert.Contains("Repair: seal leaking - Quantity 3", screen);
            }
        }

        [Fact]
        public void AVisitGroupsAllocationAllocatesAddsRemovesAndDeAllocatesOnItsContract()
        {
            using (var app = new AppShell())
            {
                // Visit row 2 is allocated and a search for NOSUCH returns no rows. ALC100 is then
                // allocated, CON100 is added with quantity 4, and ALC200 is removed. De-allocating
                // 9 of CON100 is refused because only 4 are allocated, and 2 is then accepted.
                // Single on each transaction proves there was one request apiece, so the refused 9
                // sent nothing.
                var transcript = app.Run(app.Login("SMITH", "test").Concat(OpenVisits).Concat(new[]
                {
                    "tap lstServiceVisits/2/Text1", "tap btnAllocate", "wait 3", "tap Summary",
                    "type txtSearch NOSUCH", "tap btnSearch", "wait", "back",
                    "type txtSearch ALC100", "tap btnSearch", "wait",
                    "menu MenuAddItem", "type SeqGrpAddSerItem/txtSearch CON100", "tap SeqGrpAddSerItem/btnSearch", "wait",
                    "type SeqGrpAddItemTxtQty 4", "tap SeqGrpAddItemBtnAdd", "tap SeqGrpAddItemBtnSave", "wait",
                    "menu MenuRemoveItem", "type txtSearch ALC200", "tap btnSearch", "wait", "back",
                    "menu MenuDeAllocateItem", "type txtSearch CON100", "tap btnSearch", "wait",
                    "type txtQuantity 9", "tap btnRemove", "back", "type txtQuantity 2", "tap btnRemove", "wait",
                    "menu MenuCommit", "wait 8",
                }).ToArray());

                Assert.Contains("txtSearch EditText \"NOSUCH\"\n  searchButton ImageButton\n  List ListView (0 rows)", transcript);
                Assert.Contains("itemnumbertext TextView \"CON100\"", From(transcript, "tap SeqGrpAddItemBtnAdd"));
                Assert.Contains("The items to remove must be fewer than the items allocated.", transcript);
                Assert.Contains("\"ContNo\":\"C3001\",\"ItemNo\":\"ALC100\"", Log(app, "Allocate").Single());
                Assert.Contains("\"Contract\":\"C3001\",\"ItemNo\":\"CON100\",\"Quantity\":\"4\"", Log(app, "Add_Item").Single());
                Assert.Contains("\"ContNo\":\"C3001\",\"ItemNo\":\"ALC200\"", Log(app, "PrepCompleteRemoveLine").Single());
                Assert.Contains("\"Item\":\"CON100\",\"Quantity\":\"2\"", Log(app, "DeallocateItem").Single());
            }
        }

        [Fact]
        public void AVisitGroupIsCompletedOnceEveryItemHasAResultAndTheCustomerHasSigned()
        {
            using (var app = new AppShell())
            {
                // The first send has a result only on item 0, so it is refused. After OK, item 1
                // gets its result, and the send succeeds without signing again and returns to the
                // visits list. The one SequenceGroupComplete request carries both RI-1 and RI-2.
                var transcript = app.Run(app.Login("SMITH", "test").Concat(OpenVisits).Concat(new[]
                {
                    "tap lstServiceVisits/0/Text1", "tap List/0/btnResult",
                    "tap Signature", "type txtPrintedName Ann Acme", "tap btnCustomerSignature",
                    "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave", "tap btnSave",
                    "type txtEmail site@acme.example", "tap btnAdd", "tap btnSend", "wait 2", "dialog OK",
                    "tap Items", "tap List/1/btnResult", "tap Signature", "tap btnSave",
                    "type txtEmail site@acme.example", "tap btnAdd", "tap btnSend", "wait 6",
                }).ToArray());

                Assert.Contains("Every item needs a result before the visit is completed.", From(transcript, "wait 2"));
                Assert.Contains("== ServiceVisitsActivity", From(transcript, "wait 6"));
                var sent = Log(app, "SequenceGroupComplete").Single();
                Assert.Contains("RI-1", sent);
                Assert.Contains("RI-2", sent);
            }
        }

        /// <summary>
        /// The regex sets DocNo#4 to 7001 and ColQty to 1 on record CI5. Without
        /// RegexOptions.Singleline its dots stop at line ends, so both fields must be on the same
        /// line as "Recid": "CI5". The seed also switches on USECOLLECTIONOFFHIRE and gets an
        /// OffHireSearch row for C1001 and 7001.
        /// </summary>
        [Fact]
        public void AVisitGroupsCollectionOffHiresItsCollectionNotesItems()
        {
            // The group's collection item CMP100 (RI-2) is on collection note 7001 of C1001.
            using (var app = new AppShell(seed => Regex.Replace(seed, "(\"Recid\": \"CI5\".*?\"DocNo#4\": )0(.*?\"ColQty\": )0", "${1}7001${2}1")
                .Replace("\"MobileSystemOptions\": [", "\"MobileSystemOptions\": [{\"ConstName\": \"USECOLLECTIONOFFHIRE\", \"Value\": \"True\"}, ")
                .Replace("\"OffHireSearch\": [", "\"OffHireSearch\": [{ \"ContNo\": \"C1001\", \"DocNo#4\": 7001, \"DocNo#5\": 0, \"Acct\": \"ACME01\", \"AcctName\": \"Acme Builders\" },")))
            {
                var transcript = app.Run(app.Login("SMITH", "test").Concat(OpenVisits).Concat(new[]
                {
                    "tap lstServiceVisits/0/Text1", "tap btnOffHireCollection", "wait 3", "tap btnSave", "dialog Yes", "wait 5",
                }).ToArray());

                // The group's collection off-hire opens with its single item counted. Saving
                // returns to the visit group and sends one OffHire for CMP100 on CI5.
                Assert.Contains("txtItemSubHeading TextView \"Off-hire: 1 / 1\"", From(transcript, "wait 3"));
                Assert.Contains("== SequenceGroupActivity", From(transcript, "wait 5"));
                Assert.Contains("\"ContractNumber\":\"C1001\",\"ItemCode\":\"CMP100\",\"RecordID\":\"CI5\"", Log(app, "OffHire").Single());
            }
        }

        [Fact]
        public void AllocatingAnItemWithServicesDueOpensTheServiceDueScreenAndItsOkAllocatesItAnyway()
        {
            // Switches on AlternateServiceTypes and VALIDATESERVICEDUEALLOCATIONCORP. Allocating
            // ALC100 then opens the service due screen with code S12. Take Into Service with
            // nothing selected is refused, while OK returns to allocation with the item counted as
            // 1/2.
            using (var app = new AppShell(seed => seed.Replace("\"AlternateServiceTypes\": false", "\"AlternateServiceTypes\": true")
                .Replace("\"MobileSystemOptions\": [", "\"MobileSystemOptions\": [{\"ConstName\": \"VALIDATESERVICEDUEALLOCATIONCORP\", \"Value\": \"True\"}, ")))
            {
                var transcript = app.Run(app.Login("SMITH", "test").Concat(OpenVisits).Concat(new[]
                {
                    "tap lstServiceVisits/2/Text1", "tap btnAllocate", "wait 3", "tap Summary",
                    "type txtSearch ALC100", "tap btnSearch", "wait 2", "tap btnTakeIntoService", "dialog OK", "tap btnOK",
                }).ToArray());

                var screen = From(transcript, "wait 2");
                Assert.Contains("txtItem TextView \"ALC100 - Lighting tower 1\"", screen);
                Assert.Contains("txtServiceCode TextView \"S12 - Annual service\"", screen);
                Assert.Contains("No service item is selected.", From(transcript, "tap btnTakeIntoService"));
                Assert.Contains("== SequenceGroupAllocation", From(transcript, "tap btnOK"));
                Assert.Contains("quantity_text TextView \"1/2\"", From(transcript, "tap btnOK"));
            }
        }

        [Fact]
        public void AnExtendedTestWhoseDefinitionAsksForATagPrintsItOnThePrinterPicked()
        {
            // The printer-file environment variable names a unique temp file. The printer list
            // shows its name without the extension, and the printed tag lines are read back from
            // it.
            var printer = Path.Combine(Path.GetTempPath(), "tag-printer-" + Guid.NewGuid().ToString("N") + ".prn");
            Environment.SetEnvironmentVariable("ZEBRA_PRINTER_FILE", printer);
            try
            {
                // Unsigned lets the extended test save from its results, and ExtendedTests true
                // enables it. The same test steps run twice. The first save opens printer
                // selection, where a refreshed list is picked and printed to. The second save
                // reaches the selection again and leaves it with back.
                using (var app = new AppShell(seed => Unsigned(seed).Replace("\"ExtendedTests\": false", "\"ExtendedTests\": true")))
                {
                    string[] test = { "tap fragment_server_book_btn_newtest", "dialog Yes", "wait 2", "tap Results", "select List/0/CboExtendedResultOptions 0", "tap btnSave", "wait 2" };
                    var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "wait 3", "tap Service Book Out", "type txtSearch ALC400", "tap btnSearch", "wait" })
                        .Concat(test).Concat(new[] { "menu menu_selectPrinters_refresh", "wait 2", "tap List/0/lblFriendlyName", "wait 2" })
                        .Concat(test).Concat(new[] { "back", "wait 2" }).ToArray());

                    // From picks the last btnSave, which is in the second run, so this checks that
                    // printer selection opens again.
                    Assert.Contains("== Select_ZebraPrinterActivity", From(transcript, "tap btnSave"));
                    Assert.Contains("lblFriendlyName TextView \"" + Path.GetFileNameWithoutExtension(printer) + "\"", From(transcript, "menu menu_selectPrinters_refresh"));
                    // Both runs save ST02, so two SaveExtendedTestDef requests name it.
                    Assert.Equal(2, Log(app, "SaveExtendedTestDef").Count(l => l.Contains("\"TestCode\":\"ST02\"")));
                    // Only the first test's tag is printed: the second leaves the printer list unpicked.
                    Assert.Single(File.ReadAllLines(printer).Where(l => l.Contains(" IMAGE x=0 y=0 width=8 height=4 ")));
                }
            }
            finally
            {
                // The variable applies to the whole process, so it is cleared in finally even when
                // an assertion fails; File.Delete does not throw when the file was never created.
                Environment.SetEnvironmentVariable("ZEBRA_PRINTER_FILE", null);
                File.Delete(printer);
            }
        }

        [Fact]
        public void APodChecklistIsCompletedFromTheDeliveryOnceEveryLineHasAResult()
        {
            // This seed drops the test signature and sets ConnectedTo to Office. Saving before any
            // result is refused with 'Not all tests are complete.'. Pass All followed by save then
            // sends one PODtest for CL01 on POD 5003 of C3001.
            using (var app = new AppShell(seed => Unsigned(seed).Replace("\"ConnectedTo\": \"Corporate\"", "\"ConnectedTo\": \"Office\"")))
            {
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "wait 3", "tap Delivery", "type txtSearch 5003", "tap btnSearch", "wait 3", "tap Checklist", "tap List/0/testTitle", "wait 2",
                    "tap btnSave", "dialog OK", "tap btnPassAll", "tap btnSave", "wait 5",
                }).ToArray());

                Assert.Contains("testTitle TextView \"CL01 - Delivery handover checklist\"", From(transcript, "tap Checklist"));
                Assert.Contains("Not all tests are complete.", transcript);
                Assert.Contains("{tick_unfilled_icon}", From(transcript, "wait 5"));
                var sent = Log(app, "PODtest").Single();
                Assert.Contains("\"TestCode\":\"CL01\"", sent);
                Assert.Contains("\"ContNo\":\"C3001\",\"PODNo\":\"5003\"", sent);
            }
        }

        [Fact]
        public void APodChecklistWhoseMandatoryLinesPassedIsSavedFromTheSignatureTab()
        {
            // Here the test signature stays on and Mandatory#1 becomes -1. After Pass All,
            // Continue leads to the signature tab, where a customer name and an employee signature
            // allow the save that sends one PODtest for CL01.
            using (var app = new AppShell(seed => seed.Replace("\"ConnectedTo\": \"Corporate\"", "\"ConnectedTo\": \"Office\"").Replace("\"Mandatory#1\": true", "\"Mandatory#1\": -1")))
            {
                app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "wait 3", "tap Delivery", "type txtSearch 5003", "tap btnSearch", "wait 3", "tap Checklist", "tap List/0/testTitle", "wait 2",
                    "tap btnPassAll", "tap btnContinue", "type txtCustomerName Ann Acme", "tap btnEmployeeSignature",
                    "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave", "tap btnSave", "wait 5",
                }).ToArray());

                Assert.Contains("\"TestCode\":\"CL01\"", Log(app, "PODtest").Single());
            }
        }
    }
}
