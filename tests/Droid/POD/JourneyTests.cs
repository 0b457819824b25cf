using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.Tests.Droid.App;
using elsaRa.Mobile.Tests.Server;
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
        /// Every shell built from this field gets the seed with its journey moved to today, since
        /// the list shows only the day's journeys.
        /// </summary>
        private readonly AppShell app = new AppShell(Today);

        /// <summary>
        /// Swaps the seed's fixed journey date for today's in the sortable "s" format. The match is
        /// on exact text, so a change in the seed's spacing would leave the date as it was.
        /// </summary>
        private static string Today(string seed) => seed.Replace(
            "\"JourneyDate\": \"2026-12-14T00:00:00\"", "\"JourneyDate\": \"" + DateTime.Today.ToString("s") + "\"");

        /// <summary>The seed dated today, with its collection step S2 (POD 6002) a workshop step.</summary>
        private static string WorkshopStep(string seed) =>
            Today(seed).Replace("\"OrderType\": \"CollectionToDepot\"", "\"OrderType\": \"ClipboardDeliveryToSiteIn\"");

        /// <summary>
        /// Opens the journey list, then the Leeds run journey, then the POD button of list row 1,
        /// with a wait after each screen opens.
        /// </summary>
        private static readonly string[] OpenWorkshopStep = { "tap Journeys", "wait 3", "tap Leeds run", "wait 2", "tap List/1/clv_cml_pod_detail_button", "wait 5" };

        public void Dispose() => app.Dispose();

        [Fact]
        public void ADeliveryStepSendsItsPodAndIsDoneAndACollectionStepOpensItsPod()
        {
            // Starts the first step, signs and saves its POD, skips the note and confirms with
            // Yes, then opens the POD of row 1.
            var transcript = app.Run(app.Login("SMITH", "test")
                .Concat(new[] { "tap Journeys", "wait 3", "tap Leeds run", "wait 2", "tap Start", "wait 3", "tap Items" })
                .Concat(PODScreenTests.SignAndSave("POD journey"))
                .Concat(new[] { "tap btnSkip", "dialog Yes", "tap List/1/clv_cml_pod_detail_button", "wait 5" }).ToArray());

            Assert.Contains("\"Delivery  - 5001\"", LoginTests.From(transcript, "tap Leeds run"));
            Assert.Contains("\"Collection - 6002\"", LoginTests.From(transcript, "tap Leeds run"));
            Assert.Contains("Breaker 110v", LoginTests.From(transcript, "tap Items"));
            // The finished delivery step must show its Start button disabled and an ok icon. The
            // text is matched with the transcript's exact newline and indent.
            Assert.Contains("Button \"Start\" [disabled]\n      clv_cml_pod_detail_status ImageView {icon_ok}", LoginTests.From(transcript, "dialog Yes"));
            Assert.Contains("== Collection \"Proof of Collection\"", LoginTests.From(transcript, "tap List/1/clv_cml_pod_detail_button"));
            var log = File.ReadAllText(app.Server.LogPath);
            // The server log must carry the delivered item line and the step update that names its
            // selected item.
            Assert.Contains("\"RecordId\":\"CI2\",\"Quantity\":\"2\"", log);
            Assert.Contains("\"RecordId\":\"S1\",\"SelectedCIRecid\":\"CI1\",\"StepTypecode\":\"65\"", log);
        }

        [Fact]
        public void ASignedWorkshopStepOpensReadOnly()
        {
            // A shell of its own whose seed makes POD 6002 a workshop step's POD and gives it a
            // printed name, which the screen should treat as signed.
            using (var signed = new AppShell(text =>
            {
                var seed = Newtonsoft.Json.Linq.JObject.Parse(WorkshopStep(text));
                seed["Tables"]["ProofOfDelivery"].First(p => (int) p["docno"] == 6002)["printedname"] = "Bob Plant";
                return seed.ToString();
            }))
            {
                var transcript = signed.Run(signed.Login("SMITH", "test").Concat(OpenWorkshopStep).ToArray());

                // Login ends with "wait MenuActivity 30", so the only "wait 5" in these commands
                // is the one after opening the workshop step's POD.
                Assert.Contains("txtPrintedName EditText \"Bob Plant\" [disabled]", LoginTests.From(transcript, "wait 5"));
                Assert.Contains("btnSave Button \"Save\" [disabled]", LoginTests.From(transcript, "wait 5"));
            }
        }

        [Fact]
        public void AWorkshopStepWhosePodHasNoWorksOrderSavesItsPod()
        {
            // POD 6002 belongs to contract C1002, so the workshop step loads no works order.
            using (var workshop = new AppShell(WorkshopStep))
            {
                var transcript = workshop.Run(workshop.Login("SMITH", "test")
                    .Concat(OpenWorkshopStep).Concat(PODScreenTests.SignAndSave("POD collection")).ToArray());

                // Saving a workshop step's POD moves on to the workshop collection note email
                // screen, and the log shows POD 6002 sent.
                Assert.Contains("== WorkshopCollectionNoteEmailActivity", LoginTests.From(transcript, "tap btnSave"));
                Assert.Contains("\"OrderNumber\":\"6002\"", File.ReadAllText(workshop.Server.LogPath));
            }
        }

        [Fact]
        public void RefreshingTheListOnlineStoresACollectionStepsPodAsACollection()
        {
            // An office journey whose steps name no item order type: a plain delivery and collection.
            using (var office = new ServerStandIn(text =>
            {
                // Edits the seed so the server reports itself connected to Office and every
                // journey step's item order type is empty.
                var seed = Newtonsoft.Json.Linq.JObject.Parse(text);
                seed["Server"]["ConnectedTo"] = "Office";
                foreach (var step in seed["Tables"]["JourneySteps"])
                    step["ItemOrdType"] = "";
                return seed.ToString();
            }))
            {
                // Logs in through the core library rather than the shell; if the login fails, the
                // form's message is shown as the reason.
                var form = new LoginThroughCoreTests(office).Login("SMITH", "test", "D1", out var success);
                Assert.True(success, form.Message);

                // Initialize comes first, then SetDate moves the list to the seed's own journey
                // date, since this server's seed is not moved to today. The refresh that follows
                // runs online and stores each step's POD locally.
                var controller = new JourneyListController(form.Session);
                controller.Initialize();
                controller.SetDate(new DateTime(2026, 12, 14));

                // 6002 is the collection step's POD, and with no item order type it must be stored
                // as a plain Collection.
                Assert.Contains(form.Session.DBData.GetTable<ProofOfDel>().ToList(), p => p.DocNo == 6002 && p.Type == ProofOfDel.ProofOfDelType.Collection);
            }
        }
    }
}
