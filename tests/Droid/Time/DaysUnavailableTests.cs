/*
 * Tests the days-unavailable screen and its controller against an offline session built by the
 * constructor. The constructor creates the app database, initialises its data and publishes the
 * session through SessionLocator. One test starts the activity directly in a shell over the app
 * assembly and reads the queued transaction. Two tests run the whole app through AppShell and read
 * its server log. The last test checks date and time order on the controller alone. Dispose
 * deletes the queued unavailability requests so that counts stay exact.
 */
using System;
using System.IO;
using System.Linq;
using DeviceShell;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.UnavailabilityRequest;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Database;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Time
{
    /// <summary>
    /// The days-unavailable screen in the device shell over the app's own assembly, with a session
    /// set up by the test (offline, so the request stays queued), and the date rules it rests on.
    /// </summary>
    public class DaysUnavailableTests : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly Session session;

        public DaysUnavailableTests()
        {
            // StockItemNumber is the item the saved request must name. LoggedInOffline keeps the
            // request in the local queue, where the first test reads it.
            session = new Session("1.0")
            {
                MobileSystemOptions = new MobileSystemOptions { ConnectionWorkerRefreshRate = 15000 },
                Userlicence = new UserLicence { StockItemNumber = "OP100" },
                LoggedInOffline = true,
            };
            // The database must exist before the data instance is created, and Init runs after
            // that.
            session.CreateAppDatabase();
            session.DBData = DataDB.GetProductSpecificInstance(session);
            session.DBData.Init();
            SessionLocator.Session = session;
        }

        public void Dispose()
        {
            // Only unavailability requests are removed; a leftover one would break Assert.Single
            // in the next test.
            foreach (var t in Requests())
            {
                session.DBData.Delete(t);
            }
            SessionLocator.Session = null;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        }

        private Transaction[] Requests()
        {
            // GetTable loads the table and the type filter then runs in memory.
            return session.DBData.GetTable<Transaction>().Where(t => t.Type == TransactionType.CreateUnavailabilityTimeRequestByStockNoNew).ToArray();
        }

        [Fact]
        public void SavingQueuesARequestForTheOperatorsItem()
        {
            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            var shell = new Shell(output);
            // Starts straight on the activity through launcher:, skipping login, so the screen
            // works only with the session set in the constructor.
            shell.Start(app, launcher: app.GetType("elsaRa.Mobile.UI.Droid.OperatedPlant.UnavailabilityRequest.DaysUnavailableActivity"));
            shell.Execute("type edit_description Holiday");
            shell.Execute("tap btn_save");

            // Exactly one request must be queued. LoadParameters fills Parameters and must run
            // before they are read.
            var request = Assert.Single(Requests());
            request.LoadParameters(session);
            var sent = request.Parameters.Single(p => p.Type == ParameterType.CreateUnavailabilityRequestByStockNo).Value;
            Assert.Contains("\"ItemNo\":\"OP100\"", sent);
            Assert.Contains("Holiday", sent);
        }

        [Fact]
        public void AnEndBeforeTheStartIsRefusedWithTheAppsMessageAndNothingIsSent()
        {
            using (var app = new AppShell())
            {
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "tap Operated Plant Days Unavailable", "tap txt_start_date", "date 2026-12-20", "dialog OK",
                    "tap txt_end_date", "date 2026-12-18", "dialog OK", "tap btn_save", "back",
                    "tap txt_end_date", "date 2026-12-20", "dialog OK", "check chkEnableTimes",
                    "tap txt_start_time", "time 10:00", "dialog OK", "tap txt_end_time", "time 09:00", "dialog OK", "tap btn_save", "wait 2",
                }).ToArray());

                // There are two saves. times starts at the last save, the time check. Cutting that
                // tail off leaves the earlier text, whose last save is the date check.
                var times = LoginTests.From(transcript, "tap btn_save");
                var dates = LoginTests.From(transcript.Substring(0, transcript.Length - times.Length), "tap btn_save");
                Assert.Contains("txt_end_date TextView \"12/18/2026\"", dates);
                Assert.Contains("The end date must be after the start date.", dates);
                Assert.Contains("txt_end_time TextView \"09:00\"", times);
                Assert.Contains("The end date must be after the start date.", times);
                // Neither refused save reaches the server log.
                Assert.DoesNotContain("CreateUnavailability", File.ReadAllText(app.Server.LogPath));
            }
        }

        [Fact]
        public void TheRequestFromTheMenuNamesTheSignedInOperatorsMachine()
        {
            using (var app = new App.AppShell())
            {
                app.Run(app.Login("SMITH", "test").Concat(new[] { "tap Operated Plant Days Unavailable", "type edit_description Holiday", "tap btn_save", "wait 4" }).ToArray());

                // Single throws unless exactly one log line is this request from this user.
                var sent = File.ReadAllLines(app.Server.LogPath).Single(l => l.Contains("\tCreateUnavailabilityTimeRequestByStockNoNew\tSMITH\t"));
                // The item comes from the signed-in operator's seed data, not from the OP100 in
                // this class's session.
                Assert.Contains("\\\"ItemNo\\\":\\\"EXC100\\\"", sent);
            }
        }

        [Fact]
        public void DatesAndTimesAreCheckedInOrder()
        {
            // Dates are checked before times. An end date a day before the start gives
            // NewDateError. Equal dates with the end time an hour early give TimeError. With the
            // same times and the end a day later the result is Ok, so times only count when the
            // dates are equal.
            var controller = new UnavailabilityRequestController(session);
            controller.StartDate = new DateTime(2026, 3, 5);
            controller.EndDate = new DateTime(2026, 3, 4);
            Assert.Equal(UnavailabilityRequestResult.NewDateError, controller.ValidateRequestParameters());

            controller.EndDate = controller.StartDate;
            controller.StartTime = new DateTime(2026, 3, 5, 10, 0, 0);
            controller.EndTime = new DateTime(2026, 3, 5, 9, 0, 0);
            Assert.Equal(UnavailabilityRequestResult.TimeError, controller.ValidateRequestParameters());

            controller.EndDate = new DateTime(2026, 3, 6);
            Assert.Equal(UnavailabilityRequestResult.Ok, controller.ValidateRequestParameters());
        }
    }
}
