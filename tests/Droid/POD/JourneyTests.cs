using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.POD
{
    /// <summary>
    /// The Journeys tile from the main menu, against the server stand-in with the seed journey
    /// dated today (the list shows the day's journeys and only those steps can be started).
    /// </summary>
    public class JourneyTests : IDisposable
    {
        /// <summary>
        /// Today's date in sortable form puts the seed journey in the day's list, so its steps can
        /// be started. If the seed text differs, Replace leaves the old date.
        /// </summary>
        private readonly AppShell app = new AppShell(seed => seed.Replace(
            "\"JourneyDate\": \"2026-12-14T00:00:00\"", "\"JourneyDate\": \"" + DateTime.Today.ToString("s") + "\""));

        public void Dispose() => app.Dispose();

        [Fact]
        public void ADeliveryStepSendsItsPodAndIsDoneAndACollectionStepOpensItsPod()
        {
            var transcript = app.Run(app.Login("SMITH", "test")
                .Concat(new[] { "tap Journeys", "wait 3", "tap Leeds run", "wait 2", "tap Start", "wait 3", "tap Items" })
                .Concat(PODScreenTests.SignAndSave("POD journey"))
                .Concat(new[] { "tap btnSkip", "dialog Yes", "tap List/1/clv_cml_pod_detail_button", "wait 5" }).ToArray());

            Assert.Contains("\"Delivery  - 5001\"", LoginTests.From(transcript, "tap Leeds run"));
            Assert.Contains("\"Collection - 6002\"", LoginTests.From(transcript, "tap Leeds run"));
            Assert.Contains("Breaker 110v", LoginTests.From(transcript, "tap Items"));
            // Once its POD is sent, the step's Start button is disabled and shows the done icon.
            // The newline and indentation must match the transcript exactly.
            Assert.Contains("Button \"Start\" [disabled]\n      clv_cml_pod_detail_status ImageView {icon_ok}", LoginTests.From(transcript, "dialog Yes"));
            Assert.Contains("== Collection \"Proof of Collection\"", LoginTests.From(transcript, "tap List/1/clv_cml_pod_detail_button"));
            var log = File.ReadAllText(app.Server.LogPath);
            Assert.Contains("\"RecordId\":\"CI2\",\"Quantity\":\"2\"", log);
            // The step record and its chosen contract item are logged together with the POD.
            Assert.Contains("\"RecordId\":\"S1\",\"SelectedCIRecid\":\"CI1\",\"StepTypecode\":\"65\"", log);
        }
    }
}
