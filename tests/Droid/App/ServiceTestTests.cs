using System;
using System.IO;
using System.Linq;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.App
{
    /// <summary>
    /// The Service Test and Mandatory Inspection tiles: the test screen finds the item and the test
    /// on the server stand-in, and the passed test is sent to it.
    /// </summary>
    public class ServiceTestTests : IDisposable
    {
        /// <summary>BROWN's mandatory inspection was done today, so his login reaches the menu.</summary>
        private readonly AppShell app = new AppShell(seed => seed.Replace("\"LastInspectionDate\": \"2026-01-05T00:00:00\"",
            "\"LastInspectionDate\": \"" + DateTime.Today.ToString("s") + "\""));

        public void Dispose() => app.Dispose();

        private string RecordTest(string tile, string testCode, string user = "SMITH", string password = "test") => app.Run(app.Login(user, password).Concat(new[]
        {
            "wait MenuActivity 30", "tap " + tile, "type serItem/txtSearch GEN001", "tap serItem/btnSearch", "wait 2",
            "type serTest/txtSearch " + testCode, "tap serTest/btnSearch", "wait 2",
            "tap Results", "tap btnPassAll", "tap btnSave", "wait 8",
        }).ToArray());

        [Fact]
        public void ServiceTestTileRecordsAPassedTestOfTheItem()
        {
            var transcript = RecordTest("Service Test", "ST01");

            var test = LoginTests.From(transcript, "tap Service Test");
            Assert.Contains("== ServiceTestsActivity", test);
            Assert.Contains("tabs: [Test] | Results", test);
            Assert.Contains("txtItemDescription TextView \"GEN001 Generator 20kVA\"", LoginTests.From(transcript, "tap serItem/btnSearch"));
            Assert.Contains("txtTestTitle TextView \"Annual service test\"", LoginTests.From(transcript, "tap serTest/btnSearch"));
            Assert.Contains("itemtextview TextView \"Load test - Load test\"", LoginTests.From(transcript, "tap Results"));
            Assert.Contains("== MenuActivity", LoginTests.From(transcript, "tap btnSave"));
            var sent = File.ReadAllLines(app.Server.LogPath).Single(l => l.Contains("\tSaveTest\tSMITH\t"));
            Assert.Contains("AssetNo\\\":\\\"GEN001\\\"", sent);
            Assert.Contains("TestCode\\\":\\\"ST01\\\"", sent);
        }

        [Fact]
        public void MandatoryInspectionTileRecordsTheInspectionAndTheUsersInspectionDate()
        {
            var transcript = RecordTest("Mandatory Inspection", "MI01", "BROWN", "brown1");

            Assert.Contains("== MandatoryInspectionActivity", LoginTests.From(transcript, "tap Mandatory Inspection"));
            Assert.Contains("txtTestTitle TextView \"Daily inspection\"", LoginTests.From(transcript, "tap serTest/btnSearch"));
            Assert.Contains("== MenuActivity", LoginTests.From(transcript, "tap btnSave"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("\"ItemNumber\":\"GEN001\",\"Timestamp\":", log);
            Assert.Contains("\"TestCode\":\"MI01\"", log);
            Assert.Contains("\tUpdateLicence\tBROWN\t", log);
        }
    }
}
