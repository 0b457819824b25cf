/*
 * Sets up an offline session with two cross-hire orders saved as search results. Each order
 * carries its full details as JSON in SerializedData. It then starts the device shell on the
 * pick-up search. Before seeding, it removes XT orders, XIssue transactions and saved pick-up
 * controller state, so that leftovers from earlier runs cannot change what opens or what gets
 * counted. Run returns the output of one command only. Most tests drive the search, the order and
 * the quantity screens through it. The return test instead uses a full AppShell login and that
 * shell's own data.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Android.Content;
using DeviceShell;
using elsaRa.Mobile.AppBusinessServices.CrossHire.SearchControllers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Database;
using elsaRa.Mobile.Tests.Droid.App;
using Newtonsoft.Json;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Cross
{
    /// <summary>
    /// The cross-hire pick-up job in the device shell over the app's own assembly: search the
    /// orders held on the device (offline session set up by the test), open one, change a line's
    /// quantity.
    /// </summary>
    public class CrossHireScreenTests : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly Shell shell;
        private readonly Session session;

        public CrossHireScreenTests()
        {
            session = new Session("1.0")
            {
                AppSettings = new AppSettings(),
                MobileSystemOptions = new MobileSystemOptions { ConnectionWorkerRefreshRate = 15000 },
                Userlicence = new UserLicence { Username = "TESTER" },
                DeviceId = "DEV1",
                Depot = "D1",
                LoggedInOffline = true,
            };
            // AppDB holds the saved controller state, separately from the DBData store.
            session.DBApp = new AppDB();
            // Work in progress kept by an earlier run would be reopened instead of the seed order.
            foreach (var saved in session.DBApp.GetTable<SerializedController>().Where(a => a.Tag == "CrossHirePickUpController").ToList())
            {
                session.DBApp.Delete(saved);
            }
            session.DBData = DataDB.GetProductSpecificInstance(session);
            session.DBData.Init();
            // Clearing the XIssue transactions lets the pick-up test require exactly one after its
            // save.
            session.DBData.DeleteByFilter<CrossHireSearchResult>(a => a.OrderNumber.StartsWith("XT"));
            session.DBData.DeleteByFilter<Transaction>(t => t.Type == TransactionType.XIssue);
            // XT001 is packed with two ordered and none collected. XT002 is out on hire with its
            // only unit already collected.
            session.DBData.Save(Order("XT001", CrossHireStatus.Packed, new PopItem { ItemNo = "GEN100", ItemDescription = "Generator", QuantityOrdered = 2, RecId = "PL1" }));
            session.DBData.Save(Order("XT002", CrossHireStatus.OutOnHire, new PopItem { ItemNo = "LGT200", ItemDescription = "Lighting tower", QuantityOrdered = 1, QuantityCollected = 1, RecId = "PL2" }));
            SessionLocator.Session = session;

            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            shell = new Shell(output);
            shell.Start(app, launcher: app.GetType("elsaRa.Mobile.UI.Droid.CrossHire.Search.CrossHirePickUpSearchActivity"));
        }

        /// <summary>
        /// The status is passed as an int taken from CrossHireStatus constants. Items go into the
        /// serialized details, not into the search result itself.
        /// </summary>
        private static CrossHireSearchResult Order(string number, int status, PopItem item)
        {
            var details = new CrossHireDetails { OrderNumber = number, PopHdrRecId = "POP" + number, Account = "ACME", InternalMemo = "Call first", Items = new ObservableCollection<PopItem> { item } };
            return new CrossHireSearchResult { OrderNumber = number, Status = status, AccountName = "ACME", SerializedData = JsonConvert.SerializeObject(details) };
        }

        public void Dispose()
        {
            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            Device.Application.StopService(new Intent(Device.Application, app.GetType("elsaRa.Mobile.UI.Droid.Services.MainService")));
            // Only the XT orders are removed here. XIssue transactions and saved controllers are
            // cleared by the next constructor.
            session.DBData.DeleteByFilter<CrossHireSearchResult>(a => a.OrderNumber.StartsWith("XT"));
            SessionLocator.Session = null;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        }

        private string Run(string command)
        {
            output.GetStringBuilder().Clear();
            shell.Execute(command);
            return output.ToString();
        }

        [Fact]
        public void PickUpFindsAnOrderAndOpensItsItems()
        {
            // The prefix XT0 matches both seeded orders, so the missing XT002 shows that the
            // filter excludes it, not the search text.
            var screen = Run("type txtSearch XT0") + Run("tap btnSearch");
            Assert.True(screen.Contains("XT001"), screen);
            // Fully collected orders are not offered for pick-up.
            Assert.DoesNotContain("XT002", screen);

            // After the search, the current screen is already the pick-up screen for XT001.
            screen = Run("show");
            Assert.Contains("== CrossHirePickUpActivity", screen);
            Assert.True(screen.Contains("Order: XT001"), screen);

            Run("tap Items");
            Assert.Contains("CrossHireItemQuantityActivity", Run("select list 0"));
            // Starting from none collected, the two plus taps bring the line to two of two.
            Run("tap crosshire_quantity_plus");
            screen = Run("tap crosshire_quantity_plus");
            // Two of two ordered: no more can be added.
            Assert.Contains("crosshire_quantity_plus Button \"+\" [disabled]", screen);
            screen = Run("tap crosshire_quantity_save");
            Assert.True(screen.Contains("Generator - Quantity 2/2"), screen);

            // Saving from the menu closes the pick-up screen and must write exactly one XIssue
            // transaction.
            screen = Run("menu crosshire_save");
            Assert.False(screen.Contains("CrossHirePickUpActivity"), screen);
            Assert.Single(session.DBData.GetTable<Transaction>().Where(t => t.Type == TransactionType.XIssue).ToList());
        }

        [Fact]
        public void PickUpOpensTheChosenOrderAndNotWorkLeftOnAnother()
        {
            // Saved controller state for another order is stored before the search. Opening XT001
            // must show that order's items, not the saved ones.
            var other = new CrossHireDetails { OrderNumber = "XT009", PopHdrRecId = "POPXT009", Account = "ACME", Items = new ObservableCollection<PopItem> { new PopItem { ItemNo = "PMP300", ItemDescription = "Pump", QuantityOrdered = 1, RecId = "PL9" } } };
            session.DBApp.Save(new SerializedController { Tag = "CrossHirePickUpController", Data = JsonConvert.SerializeObject(other) });

            var screen = Run("type txtSearch XT001") + Run("tap btnSearch") + Run("show");
            Assert.True(screen.Contains("Order: XT001"), screen);
            screen = Run("tap Items");
            Assert.True(screen.Contains("Generator") && !screen.Contains("Pump"), screen);
        }

        [Fact]
        public void AnUnknownOrderNumberFindsNothingAndStaysOnTheSearch()
        {
            var screen = Run("type txtSearch XT999") + Run("tap btnSearch");

            Assert.Contains("== CrossHirePickUpSearchActivity", screen);
            Assert.Contains("List ListView (0 rows)", screen);
        }

        [Fact]
        public void ReturnOffersOnlyWhatWasCollected()
        {
            // This shell logs in with its own seed data, while the class shell started by the
            // constructor still runs and is disposed as usual.
            using (var app = new AppShell())
            {
                var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
                {
                    "tap Cross Hire Return", "tap btnSearch", "wait 2", "select List 1", "tap Items",
                }).ToArray());

                // XH002: one of three scissor lifts collected, the boom lift not yet.
                var items = LoginTests.From(transcript, "tap Items");
                // The quantities shown are out of what was collected, not out of what was ordered.
                Assert.Contains("Scissor lift 8m - Quantity 0/1", items);
                Assert.Contains("Boom lift 40ft - Quantity 0/0", items);
            }
        }
    }
}
