using System;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Stock
{
    /// <summary>
    /// The stock tiles from the main menu, signed in as the seed user against the server stand-in.
    /// </summary>
    public class StockMenuTests : IDisposable
    {
        private readonly AppShell app = new AppShell();

        public void Dispose() => app.Dispose();

        private static string From(string transcript, string command) =>
            transcript.Substring(transcript.LastIndexOf("> " + command, StringComparison.Ordinal));

        [Fact]
        public void MeterReadingTileTakesOnlyAConfirmedReading()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Meter reading", "type txtSearch GEN001", "tap btnSearch",
                "type txtMeterNew 50", "tap btnSaveMeterReading",
                "dialog No",
                "type txtMeterNew 999999", "tap btnSaveMeterReading", "dialog Yes",
            }).ToArray());

            Assert.Contains("Generator 20kVA", From(transcript, "tap btnSearch"));
            Assert.Contains("[Yes]", From(transcript, "type txtMeterNew 50"));
            Assert.Contains("Generator 20kVA", From(transcript, "dialog No"));
            Assert.Contains("Confirm the meter reading of 999999?", From(transcript, "type txtMeterNew 999999"));
            // The confirmed reading is queued and the screen goes back to the item search.
            var saved = From(transcript, "dialog Yes");
            Assert.DoesNotContain("layMeterReading", saved);
            Assert.Contains("GetMeterReadingHistory", System.IO.File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void StockInfoTileFindsAnItemOnTheServer()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Stock Info", "type txtSearch GEN001", "tap btnSearch", "wait 2",
            }).ToArray());

            Assert.Contains("== StockInfoActivity", From(transcript, "tap Stock Info"));
            Assert.Contains("GEN001 - Generator 20kVA", From(transcript, "wait 2"));
        }
    }
}
