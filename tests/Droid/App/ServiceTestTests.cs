/*
 * Each test drives the app's test screens through an AppShell script: it logs in, runs a list of
 * shell commands, and then checks two things, the returned transcript and the server log file that
 * AppShell exposes. RecordTest holds the shared script, so the Service Test and Mandatory
 * Inspection tests differ only in the tile, the test code and the login. The class-level shell is
 * built from an edited seed. xUnit creates and disposes it around each test. The approval test
 * builds a second shell of its own from a differently edited seed.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.App
{
    /// <summary>
    /// The Service Test and Mandatory Inspection tiles: the test screen finds the item and the test
    /// on the server stand-in, its first line failed and its second passed, and the signed test is
    /// sent to it.
    /// </summary>
    public class ServiceTestTests : IDisposable
    {
        /// <summary>BROWN's mandatory inspection was done today, so his login reaches the menu.</summary>
        private readonly AppShell app = new AppShell(seed => seed.Replace("\"LastInspectionDate\": \"2026-01-05T00:00:00\"",
            "\"LastInspectionDate\": \"" + DateTime.Today.ToString("s") + "\""));

        public void Dispose() => app.Dispose();

        /// <summary>
        /// The defaults give the login used by the Service Test, and the Mandatory Inspection test
        /// overrides them. The script searches for item GEN001 and then for the given test code. It
        /// sets line results by tapping the first line's result button twice and the second line's
        /// once, so changing these tap counts changes what each line ends on. It then signs and
        /// saves. The final twelve-second wait gives the save time to reach the server before the
        /// tests read its log.
        /// </summary>
        private string RecordTest(string tile, string testCode, string user = "SMITH", string password = "test") => app.Run(app.Login(user, password).Concat(new[]
        {
            "wait MenuActivity 30", "tap " + tile, "type serItem/txtSearch GEN001", "tap serItem/btnSearch", "wait 2",
            "type serTest/txtSearch " + testCode, "tap serTest/btnSearch", "wait 2",
            "tap Results", "tap List/0/btnResult", "tap List/0/btnResult", "tap List/1/btnResult", "tap btnContinue",
            "type txtCustomerName Ann Acme", "tap btnEmployeeSignature", "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave",
            "tap btnSave", "wait 12",
        }).ToArray());

        [Fact]
        public void ServiceTestTileRecordsTheItemsTestWithItsLineResultsAndSignature()
        {
            var transcript = RecordTest("Service Test", "ST01");

            // The tile's screen must open on the Test tab, with Results as the second tab.
            var test = LoginTests.From(transcript, "tap Service Test");
            Assert.Contains("== ServiceTestsActivity", test);
            Assert.Contains("tabs: [Test] | Results", test);
            Assert.Contains("txtItemDescription TextView \"GEN001 Generator 20kVA\"", LoginTests.From(transcript, "tap serItem/btnSearch"));
            Assert.Contains("txtTestTitle TextView \"Annual service test\"", LoginTests.From(transcript, "tap serTest/btnSearch"));
            Assert.Contains("itemtextview TextView \"Load test - Load test\"", LoginTests.From(transcript, "tap Results"));
            Assert.Contains("btnResult Button \"Fail\"", LoginTests.From(transcript, "tap List/1/btnResult"));
            Assert.Contains("== TestCertEmailActivity", LoginTests.From(transcript, "tap btnSave"));
            // Single requires exactly one SaveTest line for this user, so a repeated or missing
            // send fails the test. The escaped quotes show that the test record travels as JSON
            // nested inside a string field.
            var sent = File.ReadAllLines(app.Server.LogPath).Single(l => l.Contains("\tSaveTest\tSMITH\t"));
            Assert.Contains("AssetNo\\\":\\\"GEN001\\\"", sent);
            Assert.Contains("TestCode\\\":\\\"ST01\\\"", sent);
            // The signature goes in its own SaveSignature call, and only the start of its
            // Data_Binary value is matched.
            Assert.Contains("\"Data_Binary\":\"iVBOR", File.ReadAllLines(app.Server.LogPath).Single(l => l.Contains("\tSaveSignature\tSMITH\t")));
        }

        [Fact]
        public void MandatoryInspectionTileRecordsTheInspectionItsDefectAndTheUsersInspectionDate()
        {
            // This login is the one whose inspection date the class seed sets to today.
            var transcript = RecordTest("Mandatory Inspection", "MI01", "BROWN", "brown1");

            Assert.Contains("== MandatoryInspectionActivity", LoginTests.From(transcript, "tap Mandatory Inspection"));
            Assert.Contains("txtTestTitle TextView \"Daily inspection\"", LoginTests.From(transcript, "tap serTest/btnSearch"));
            // Unlike the SaveTest checks above, these fields are matched unescaped, so the whole
            // log is read as one string.
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("\"ItemNumber\":\"GEN001\",\"Timestamp\":", log);
            Assert.Contains("\"TestCode\":\"MI01\"", log);
            // The inspection must also trigger an UpdateLicence call for this user.
            Assert.Contains("\tUpdateLicence\tBROWN\t", log);
            // The failed line is expected to come back as exactly one SaveDefect call, named after
            // the test line.
            Assert.Contains("\"DefectsTestName\":\"Fuel and oil\"", File.ReadAllLines(app.Server.LogPath).Single(l => l.Contains("\tSaveDefect\tBROWN\t")));
        }

        [Fact]
        public void PassAllOnATestThatNeedsApprovalSendsItAwaitingApproval()
        {
            // Both seed edits are needed: one turns on approval in the options and the other in
            // the test record. The using block disposes this shell, while the class shell is still
            // started and disposed as usual.
            using (var approving = new AppShell(seed => seed.Replace("\"TestCertsMustBeApproved\": false", "\"TestCertsMustBeApproved\": true")
                .Replace("\"RequiresApproval\": 0", "\"RequiresApproval\": 1")))
            {
                // Pass All replaces the per-line result taps of RecordTest.
                approving.Run(approving.Login("SMITH", "test").Concat(new[]
                {
                    "tap Service Test", "type serItem/txtSearch GEN001", "tap serItem/btnSearch", "wait 2", "type serTest/txtSearch ST01", "tap serTest/btnSearch", "wait 2",
                    "tap Results", "tap btnPassAll", "tap btnContinue", "type txtCustomerName Ann Acme", "tap btnEmployeeSignature",
                    "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave", "tap btnSave", "wait 12",
                }).ToArray());

                // The escaped OverallResult field must be 2 on the single SaveTest line.
                Assert.Contains("\\\"OverallResult\\\":2,", File.ReadAllLines(approving.Server.LogPath).Single(l => l.Contains("\tSaveTest\tSMITH\t")));
            }
        }

        [Fact]
        public void AnUnknownItemOnTheServiceTestOpensTheItemSearchWhosePickIsTested()
        {
            // An unknown item number sends the user to the stock item search. There the script
            // searches for GEN001 and picks the first row.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Service Test", "type serItem/txtSearch NOSUCH", "tap serItem/btnSearch", "wait 2",
                "type txtSearch GEN001", "tap searchButton", "wait 2", "select List 0", "wait 2",
            }).ToArray());

            Assert.Contains("== StockItemSearchActivity", LoginTests.From(transcript, "tap serItem/btnSearch"));
            // The unknown number is carried over into the search box.
            Assert.Contains("txtSearch EditText \"NOSUCH\"", LoginTests.From(transcript, "tap serItem/btnSearch"));
            Assert.Contains("txtItemDescription TextView \"GEN001 Generator 20kVA\"", LoginTests.From(transcript, "select List 0"));
        }
    }
}
