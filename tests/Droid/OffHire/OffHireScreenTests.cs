/*
 * Drives the Android app through scripted commands for the item, contract, OHNC, collection and
 * exchange off-hire screens and for damage registration. Each test checks two outputs: the screen
 * transcript that AppShell.Run returns, and the requests written to the file at Server.LogPath.
 * Most tests use the app field. Tests that need other mobile system options or changed data build
 * their own AppShell from a seed-rewriting function and dispose it with using. WithOptions builds
 * the rewrite that switches options on by putting entries at the front of MobileSystemOptions, so
 * it works only if the seed holds that exact array opening.
 */
using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.OffHire
{
    /// <summary>
    /// Item off-hire, contract off-hire and damage registration tiles from the main menu, signed in
    /// as the seed user against the server stand-in.
    /// </summary>
    public class OffHireScreenTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh AppShell with the
        /// unchanged seed, including the tests that go on to create their own.
        /// </summary>
        private readonly AppShell app = new AppShell();

        /// <summary>
        /// xUnit calls this after each test; tests that create their own AppShell dispose it in a
        /// using block instead.
        /// </summary>
        public void Dispose() => app.Dispose();

        /// <summary>
        /// Returns the transcript from the last "&gt; command" to its end. With a repeated command
        /// such as "wait 2", only the final one counts, and the slice covers every later step, not
        /// just that one. The match is a plain substring search, so "tap btnAdd" would also hit a
        /// later "tap btnAdditionalCharges". A command missing from the transcript makes
        /// LastIndexOf return -1, and Substring then throws.
        /// </summary>
        private static string From(string transcript, string command) =>
            transcript.Substring(transcript.LastIndexOf("> " + command, StringComparison.Ordinal));

        /// <summary>The seed with these mobile system options (ConstName, Value) put first.</summary>
        private static Func<string, string> WithOptions(params string[] names) => seed => seed.Replace("\"MobileSystemOptions\": [",
            "\"MobileSystemOptions\": [" + string.Concat(names.Select(n => "{ \"ConstName\": \"" + n + "\", \"Value\": \"True\" },")));

        /// <summary>
        /// Scans one unknown number and three known items. NOPE1 is refused, and the three items go
        /// out in one save even though ITEM300 is on C1002 and ITEM100 on C1001. ITEM200 shows 2 on
        /// site and gets one damaged, so it is sent as QtyDamaged 1, QtyOK 1, QtyLost 0, since 2 =
        /// 1 + 1 + 0.
        /// </summary>
        [Fact]
        public void ItemOffhireSendsEachItemWithItsDamagedCount()
        {
            // Login's commands run first; "dialog Yes" answers the confirmation that follows the
            // second btnSave.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Item Offhire", "type txtItemNo NOPE1", "enter txtItemNo", "wait 2",
                "type txtItemNo ITEM100", "enter txtItemNo", "wait 2",
                "type txtItemNo ITEM200", "enter txtItemNo", "wait 2",
                "type txtItemNo ITEM300", "enter txtItemNo", "wait 3",
                "tap ITEM200", "tap btnPlusDamaged", "tap btnSave",
                "tap btnSave", "dialog Yes", "wait 8",
            }).ToArray());

            // The slice runs from the only "wait 3", after the last scan, to the end, so the NOPE1
            // refusal has to appear somewhere in those later screens.
            Assert.Contains("Item NOPE1 is not on hire.", From(transcript, "wait 3"));
            Assert.Contains("On site: 2", From(transcript, "tap ITEM200"));
            // The fragments below are matched verbatim against the log, so field order and
            // spelling in the sent requests are part of what is checked.
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("\"ContractNumber\":\"C1001\",\"ItemCode\":\"ITEM100\",\"RecordID\":\"CI1\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"0\"", log);
            Assert.Contains("\"ItemCode\":\"ITEM200\",\"RecordID\":\"CI2\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"1\",\"QtyLost\":\"0\",\"QtyOK\":\"1\"", log);
            Assert.Contains("\"ContractNumber\":\"C1002\",\"ItemCode\":\"ITEM300\"", log);
        }

        [Fact]
        public void ItemOffhireSendsTheOtherItemsWhenOneItemsContractIsNotFound()
        {
            // The seed rewrite moves the Cement mixer line from C1002 to C1009, which the test
            // expects the server not to know. It works only if the seed has that exact text,
            // including the line break and the eight-space indent; otherwise Replace changes
            // nothing and the expected message never appears.
            using (var items = new AppShell(seed => seed.Replace("\"Cement mixer\",\n        \"ContNo\": \"C1002\"", "\"Cement mixer\",\n        \"ContNo\": \"C1009\"")))
            {
                var transcript = items.Run(items.Login("SMITH", "test").Concat(new[]
                {
                    "tap Item Offhire", "type txtItemNo ITEM300", "enter txtItemNo", "wait 2",
                    "type txtItemNo ITEM100", "enter txtItemNo", "wait 3",
                    "tap btnSave", "dialog Yes", "wait 8",
                }).ToArray());

                // Saving reports ITEM300's contract as not found, yet ITEM100 on C1001 is still
                // sent, as the log check shows.
                Assert.Contains("Contract not found.", From(transcript, "tap btnSave"));
                Assert.Contains("\"ContractNumber\":\"C1001\",\"ItemCode\":\"ITEM100\",\"RecordID\":\"CI1\"", File.ReadAllText(items.Server.LogPath));
            }
        }

        /// <summary>
        /// An unknown contract number opens the off-hire search screen, and back returns to entry.
        /// On C1002 only ITEM300 is counted, so only its line CI3 is sent and no ITEM400 request
        /// appears.
        /// </summary>
        [Fact]
        public void ContractOffhireSearchesAnUnknownNumberAndOffHiresTheCountedLine()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Contract Offhire", "type txtContractNo C9999", "tap btnContractSearch", "wait 2", "back",
                "type txtContractNo C1002", "tap btnContractSearch", "wait 2",
                "type txtItemNo ITEM300", "tap btnItemSearch",
                "tap btnSave", "dialog Yes", "wait 4",
            }).ToArray());

            Assert.Contains("== OffhireSearchActivity", From(transcript, "type txtContractNo C9999"));
            // The heading reads 0 of 3 before any item is entered; after the item search, the
            // count row shows one OK and nothing damaged or lost.
            Assert.Contains("\"Off-hire: 0 / 3\"", From(transcript, "type txtItemNo ITEM300"));
            Assert.Contains("\"OK 1  Item damaged 0  Lost 0\"", From(transcript, "tap btnItemSearch"));
            Assert.Contains("== MenuActivity", From(transcript, "wait 4"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("\"ContractNumber\":\"C1002\",\"ItemCode\":\"ITEM300\",\"RecordID\":\"CI3\"", log);
            Assert.DoesNotContain("\"ItemCode\":\"ITEM400\"", log);
        }

        [Fact]
        public void ContractOffhireOpensTheItemSearchForAnUnknownItemAndCountsTheOneChosen()
        {
            // A partial item number (CMP) opens the stock item search instead of counting.
            // Choosing row 0 of the CMP100 results counts that item, and the heading becomes 1 /
            // 1.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Contract Offhire", "type txtContractNo C1002", "tap btnContractSearch", "wait 2",
                "type txtItemNo CMP", "tap btnItemSearch", "type txtSearch CMP100", "tap searchButton", "wait 2", "select List 0",
            }).ToArray());

            Assert.Contains("== StockItemSearchActivity", From(transcript, "tap btnItemSearch"));
            Assert.Contains("\"Off-hire: 1 / 1\"", From(transcript, "select List 0"));
        }

        /// <summary>
        /// The item, account, contract and damage code are each looked up with their own button
        /// before saving. SCR resolves to its description, and the save goes back to the menu.
        /// </summary>
        [Fact]
        public void DamageRegistrationSavesTheChargeOnceAccountContractAndCodeAreFound()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Damage Registration", "type txtItemNo ITEM100", "tap btnItemNo",
                "type txtCustomerCode ACME01", "tap btnAccountSearch",
                "type txtContractNumber C1001", "tap btnContractSearch",
                "type txtDamageCode SCR", "tap btnDamageCodeSearch",
                "type txtMemo Scratch on door", "tap btnSave", "wait 2",
            }).ToArray());

            Assert.Contains("\"Scratched panel\"", From(transcript, "tap btnDamageCodeSearch"));
            Assert.Contains("== MenuActivity", From(transcript, "wait 2"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("InsertDamageCharges", log);
            // The charge reaches the log as a JSON string nested inside the request, so its quotes
            // appear escaped; each \\\" in the C# literal stands for a backslash followed by a
            // quote.
            Assert.Contains("\\\"Acct\\\":\\\"ACME01\\\",\\\"AcctName\\\":\\\"Acme Builders\\\",\\\"Code\\\":\\\"SCR\\\",\\\"ContNo\\\":\\\"C1001\\\"", log);
        }

        /// <summary>
        /// Covers two refusals. The first is an unknown item number. The second is an account code
        /// that is typed but never looked up with btnAccountSearch; after the Yes answer this
        /// blocks the save with 'Enter a valid account.', so InsertDamageCharges never reaches the
        /// log.
        /// </summary>
        [Fact]
        public void DamageRegistrationRefusesAnUnknownItemAndAnAccountTypedWithoutSearch()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Damage Registration", "type txtItemNo NOPE", "tap btnItemNo", "back",
                "type txtItemNo ITEM100", "tap btnItemNo", "type txtCustomerCode NOPE1", "type txtMemo Scratch",
                "tap btnSave", "dialog Yes",
            }).ToArray());

            Assert.Contains("Item not found.", From(transcript, "type txtItemNo NOPE"));
            Assert.Contains("ITEM100 - Mini digger 1.5t", From(transcript, "type txtCustomerCode NOPE1"));
            Assert.Contains("Enter a valid account.", From(transcript, "dialog Yes"));
            Assert.DoesNotContain("InsertDamageCharges", File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void OhncOffhireComesWithItsOptionAndSendsTheNoteItemsFromOhnc()
        {
            // With the seed's default options, the menu transcript has no OHNC tile;
            // USEOHNCOFFHIRE is switched on for the rest of the test.
            Assert.DoesNotContain("\"OHNC\"", app.Run(app.Login("SMITH", "test")));
            using (var ohnc = new AppShell(WithOptions("USEOHNCOFFHIRE")))
            {
                // Searching with an empty contract number gives the prompt; number 4001 loads
                // contract C1021 with all 4 counted. Row 1 gets one fewer returned and one more
                // lost, and the log shows ITEM800 sent as QtyOK 3, QtyLost 1. ITEM700 goes with
                // QtyOK 1, and both lines carry FromOHNC 1.
                var transcript = ohnc.Run(ohnc.Login("SMITH", "test").Concat(new[]
                {
                    "wait 3", "tap OHNC", "tap btnContractSearch", "back",
                    "type txtContractNo 4001", "tap btnContractSearch", "wait 2",
                    "select List 1", "tap btnMinusReturned", "tap btnPlusLost", "tap btnSave",
                    "tap btnSave", "dialog Yes", "wait 4",
                }).ToArray());

                Assert.Contains("Please enter a contract number.", From(transcript, "tap OHNC"));
                var loaded = From(transcript, "type txtContractNo 4001");
                Assert.Contains("txtContractDetails TextView \"C1021 ACME01 Acme Builders\"", loaded);
                Assert.Contains("\"Off-hire: 4 / 4\"", loaded);
                var log = File.ReadAllText(ohnc.Server.LogPath);
                Assert.Contains("\"ItemCode\":\"ITEM700\",\"RecordID\":\"CI22\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"0\",\"QtyLost\":\"0\",\"QtyOK\":\"1\",\"Meter\":\"0\",\"DaysUnavail\":\"0\",\"FromOHNC\":\"1\"", log);
                Assert.Contains("\"ItemCode\":\"ITEM800\",\"RecordID\":\"CI23\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"0\",\"QtyLost\":\"1\",\"QtyOK\":\"3\"", log);
            }
        }

        [Fact]
        public void CollectionOffhireLoadsTheCollectionNotesContractWithItsCollectedCounts()
        {
            // USECOLLECTIONOFFHIRE turns on the collection tile. Number 3002 falls back to the
            // search screen, while 3001 loads contract C1020 at 3 / 3. On row 1, one returned is
            // moved to damaged, so ITEM600 is sent as QtyOK 2, QtyDamaged 1, while ITEM500 goes
            // with QtyOK 1.
            using (var collection = new AppShell(WithOptions("USECOLLECTIONOFFHIRE")))
            {
                var transcript = collection.Run(collection.Login("SMITH", "test").Concat(new[]
                {
                    "wait 3", "tap Collection Offhire", "type txtContractNo 3002", "tap btnContractSearch", "wait 2", "back",
                    "type txtContractNo 3001", "tap btnContractSearch", "wait 2",
                    "select List 1", "tap btnMinusReturned", "tap btnPlusDamaged", "tap btnSave",
                    "tap btnSave", "dialog Yes", "wait 4",
                }).ToArray());

                Assert.Contains("== OffhireSearchActivity", From(transcript, "type txtContractNo 3002"));
                var loaded = From(transcript, "type txtContractNo 3001");
                Assert.Contains("txtContractDetails TextView \"C1020 BOB01 Bob's Plant\"", loaded);
                Assert.Contains("\"Off-hire: 3 / 3\"", loaded);
                Assert.Contains("== MenuActivity", From(transcript, "wait 4"));
                var log = File.ReadAllText(collection.Server.LogPath);
                Assert.Contains("\"ItemCode\":\"ITEM500\",\"RecordID\":\"CI20\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"0\",\"QtyLost\":\"0\",\"QtyOK\":\"1\"", log);
                Assert.Contains("\"ItemCode\":\"ITEM600\",\"RecordID\":\"CI21\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"1\",\"QtyLost\":\"0\",\"QtyOK\":\"2\"", log);
            }
        }

        [Fact]
        public void CollectionOffhireByProjectGroupOpensTheFirstChosenContract()
        {
            // With OFFHIREBYPROJECTGROUP as well, the collection tile opens project group
            // selection first. An unknown project is refused, and so is Continue with no group
            // chosen. With two phases picked, Continue opens the off-hire screen on C1001, the
            // first chosen contract.
            using (var pg = new AppShell(WithOptions("USECOLLECTIONOFFHIRE", "OFFHIREBYPROJECTGROUP")))
            {
                var transcript = pg.Run(pg.Login("SMITH", "test").Concat(new[]
                {
                    "tap Collection Offhire", "type txtProject P999", "tap btnProjectSearch", "back",
                    "type txtProject P100", "tap btnProjectSearch", "tap btnContinue", "back",
                    "tap Phase 1", "tap Phase 2", "tap btnContinue", "wait 3",
                }).ToArray());

                Assert.Contains("== ProjectGroupSelectionActivity", From(transcript, "tap Collection Offhire"));
                Assert.Contains("P999 was not found.", From(transcript, "type txtProject P999"));
                Assert.Contains("Select at least one group.", From(transcript, "type txtProject P100"));
                var offHire = From(transcript, "wait 3");
                Assert.Contains("== OffHireContract", offHire);
                Assert.Contains("txtContractDetails TextView \"C1001 ACME01 Acme Builders\"", offHire);
            }
        }

        [Fact]
        public void AdditionalChargesAreAddedToTheContractWhenItIsOffHired()
        {
            // OHRADDITIONALCHARGES adds btnAdditionalCharges to contract off-hire. Searching NOPE9
            // leaves the item search open, which is checked by its exact header and field text.
            // ALC300 starts at quantity 1 and two plus taps make 3; that 3 is sent as OffQty for
            // C1002, next to the off-hire of ITEM300.
            using (var charges = new AppShell(WithOptions("OHRADDITIONALCHARGES")))
            {
                var transcript = charges.Run(charges.Login("SMITH", "test").Concat(new[]
                {
                    "tap Contract Offhire", "type txtContractNo C1002", "tap btnContractSearch", "wait 2",
                    "tap btnAdditionalCharges", "type txtSearch NOPE9", "tap btnSearch", "wait 2", "back",
                    "type txtSearch ALC300", "tap btnSearch", "wait 2", "tap btnPlus", "tap btnPlus", "tap btnAdd", "tap btnSave",
                    "type txtItemNo ITEM300", "tap btnItemSearch", "tap btnSave", "dialog Yes", "wait 4",
                }).ToArray());

                Assert.Contains("== StockItemSearchActivity \"Item search\" [up]\n  txtSearch EditText \"NOPE9\"", transcript);
                Assert.Contains("lblQty TextView \"3\"", From(transcript, "tap btnAdd"));
                var log = File.ReadAllText(charges.Server.LogPath);
                Assert.Contains("\"ContractNo\":\"C1002\",\"Number\":\"ALC300\",\"OffQty\":\"3\"", log);
                Assert.Contains("\"ItemCode\":\"ITEM300\",\"RecordID\":\"CI3\"", log);
            }
        }

        [Fact]
        public void GroupedNonUniqueOffHireSpreadsTheCountsOverTheOpenLines()
        {
            // A second open ITEM400 line on C1002, with record CI8, quantity 2 and Unique false,
            // is put at the front of ContractItems next to the seed's own ITEM400 line, CI4.
            const string secondLine = "{\"ContNo\": \"C1002\", \"Recid\": \"CI8\", \"Paritem\": \"\", \"ItemNo\": \"ITEM400\", \"ItemDesc\": \"Site light\", \"SubGrp\": \"LGT\", \"SubGrpDesc\": \"LGT\", \"Type\": 0, \"ANLCODE\": \"\", \"CIGROUP\": \"\", \"CIGROUPNAME\": \"\", \"Status\": 1, \"Depot\": \"D1\", \"Barcode\": \"\", \"DocNo#2\": 0, \"DocNo#4\": 0, \"DocNo#5\": 0, \"DocDate#2\": \"2026-12-14T00:00:00\", \"DocDate#4\": \"2026-12-14T00:00:00\", \"DocDate#5\": \"2026-12-14T00:00:00\", \"Meter\": 0, \"DaysUnav\": 0, \"Container\": \"\", \"LevelNo\": 0, \"KitFlag\": false, \"Active\": true, \"HireDate\": \"2026-12-14T00:00:00\", \"EstRetD\": \"2027-01-14T00:00:00\", \"Unique\": false, \"MobileImages\": 0, \"DriverFlag\": 0, \"TSNo\": 0, \"MEMO\": \"\", \"EmployeeFlag\": false, \"Metered\": false, \"FUELMANAGEMENT\": false, \"FUELMANAGEDFUELITEM\": false, \"TestCode\": \"\", \"TestCertNo\": \"\", \"TestStatus\": \"\", \"location\": \"\", \"OHStatus\": 0, \"DEFECTCHECK\": false, \"HASDEFECTCHECKS\": false, \"RESOURCE\": false, \"ROWORDER\": 0, \"NAME\": \"\", \"BinCode\": \"\", \"SALEGROUP\": 0, \"Qty\": 2, \"MobileDelQty\": 2, \"ColQty\": 0, \"QtyRetd\": 0, \"QtyPicked\": 2, \"QtyOHInfoMobile\": 0, \"QtyOHInfoMobileFromJourney\": 0, \"BCOffHire\": 0, \"QtyOHInfo\": 0},";
            // WithOptions runs first and the line is inserted afterwards; each step needs its
            // exact array opening in the seed.
            using (var grouped = new AppShell(seed => WithOptions("NONUNIQUEOFFHIREDASGROUP")(seed)
                .Replace("\"ContractItems\": [", "\"ContractItems\": [" + secondLine)))
            {
                var transcript = grouped.Run(grouped.Login("SMITH", "test").Concat(new[]
                {
                    "tap Contract Offhire", "type txtContractNo C1002", "tap btnContractSearch", "wait 2",
                    "type txtItemNo ITEM400", "tap btnItemSearch", "wait 2",
                    "tap btnPlusReturned", "tap btnPlusReturned", "tap btnPlusReturned", "tap btnPlusDamaged", "tap btnSave", "wait 2",
                    "tap btnSave", "dialog Yes", "wait 4",
                }).ToArray());

                // Both lines together show 5 on site. Three returned and one damaged are then
                // spread across them: CI8 takes its 2 as OK, and CI4 gets the remaining 1 OK plus
                // the 1 damaged.
                Assert.Contains("On site: 5", From(transcript, "tap btnItemSearch"));
                var log = File.ReadAllText(grouped.Server.LogPath);
                Assert.Contains("\"ItemCode\":\"ITEM400\",\"RecordID\":\"CI8\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"0\",\"QtyLost\":\"0\",\"QtyOK\":\"2\"", log);
                Assert.Contains("\"ItemCode\":\"ITEM400\",\"RecordID\":\"CI4\",\"Username\":\"SMITH\",\"DeviceID\":\"\",\"QtyDamaged\":\"1\",\"QtyLost\":\"0\",\"QtyOK\":\"1\"", log);
            }
        }

        [Fact]
        public void OhrExchangeSwapsTheCollectedItemForTheChosenReplacement()
        {
            // The seed journey's date is replaced with today's date in sortable ("s") form, so the
            // journey date matches the day the test runs.
            using (var ohr = new AppShell(seed => seed.Replace(
                "\"JourneyDate\": \"2026-12-14T00:00:00\"", "\"JourneyDate\": \"" + DateTime.Today.ToString("s") + "\"")))
            {
                // Opens the journey, then the detail of row 2, and exchanges the collected
                // ITEM300. NOPE is searched as a replacement and then MX200, which leaves an empty
                // result list and becomes the chosen item. The off-hire is sent for MX200 on
                // record CI10, and no ITEM300 line is sent.
                var transcript = ohr.Run(ohr.Login("SMITH", "test").Concat(new[]
                {
                    "tap Journeys", "wait 3", "tap Leeds run", "wait 2", "tap List/2/clv_cml_pod_detail_button", "wait 3",
                    "tap btnExchange", "type txtSearch ITEM300", "enter txtSearch", "wait 2",
                    "type serItemNew/txtSearch NOPE", "enter serItemNew/txtSearch", "wait 2",
                    "type serItemNew/txtSearch MX200", "enter serItemNew/txtSearch", "wait 2",
                    "tap btnSave", "dialog Yes", "wait 4",
                }).ToArray());

                Assert.Contains("== OHRActivity \"Off-hire\" [up]\n  txtOHRDetails TextView \"OHR1 BOB01 Bob's Plant\"", transcript);
                Assert.Contains("\"ITEM300 - Cement mixer\"", transcript);
                Assert.Contains("List ListView (0 rows)", From(transcript, "type serItemNew/txtSearch MX200"));
                Assert.Contains("\"MX200 - Cement mixer 200l\"", From(transcript, "tap btnSave"));
                var log = File.ReadAllText(ohr.Server.LogPath);
                Assert.Contains("\"ContractNumber\":\"C1002\",\"ItemCode\":\"MX200\",\"RecordID\":\"CI10\"", log);
                Assert.DoesNotContain("\"ItemCode\":\"ITEM300\"", log);
            }
        }

        [Fact]
        public void OhrExchangeSavesTheReplacementChosenFromSeveralMatches()
        {
            // An extra exchange candidate for CI3 is put first in OHRExchangeCandidates, and the
            // journey date is moved to today as in the test above. Searching MX then lists several
            // rows; row 1 is picked, and the save must send MX200, not MX100.
            const string pump = "{ \"ForCIRecId\": \"CI3\", \"InspRecId\": \"CI11\", \"ContNo\": \"C1002\", \"ItemNo\": \"PMP100\", \"ItemDesc\": \"Pump 2in\", \"Meter\": 0, \"ItemType\": 0, \"Barcode\": \"PMP100\", \"DaysUnavailable\": 0, \"InspParItem\": \"\", \"Quantity\": 1, \"RequiredImageCount\": 0, \"SubGroup\": \"PMP\", \"Accessories\": [] },";
            using (var ohr = new AppShell(seed => seed.Replace("\"OHRExchangeCandidates\": [", "\"OHRExchangeCandidates\": [" + pump).Replace(
                "\"JourneyDate\": \"2026-12-14T00:00:00\"", "\"JourneyDate\": \"" + DateTime.Today.ToString("s") + "\"")))
            {
                var transcript = ohr.Run(ohr.Login("SMITH", "test").Concat(new[]
                {
                    "tap Journeys", "wait 3", "tap Leeds run", "wait 2", "tap List/2/clv_cml_pod_detail_button", "wait 3",
                    "tap btnExchange", "type txtSearch ITEM300", "enter txtSearch", "wait 2",
                    "type serItemNew/txtSearch MX", "enter serItemNew/txtSearch", "wait 2", "select List 1", "wait 2",
                    "tap btnSave", "dialog Yes", "wait 4",
                }).ToArray());

                Assert.Contains("\"MX200 - Cement mixer 200l\"", From(transcript, "tap btnSave"));
                var log = File.ReadAllText(ohr.Server.LogPath);
                Assert.Contains("\"ContractNumber\":\"C1002\",\"ItemCode\":\"MX200\",\"RecordID\":\"CI10\"", log);
                Assert.DoesNotContain("\"ItemCode\":\"MX100\"", log);
            }
        }
    }
}
