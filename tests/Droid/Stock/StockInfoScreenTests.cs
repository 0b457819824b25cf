/*
 * Runs the stock info and recent items screens in the device shell with no server behind them. The
 * constructor builds an offline session by hand, opens the device stores, replaces two test items
 * and publishes the session through SessionLocator; each test then starts the shell on its own
 * launcher activity and reads what one command printed. Dispose undoes the global state
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Android.Content;
using DeviceShell;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Database;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Stock
{
    /// <summary>
    /// The stock info and recent items screens in the device shell over the app's own assembly,
    /// with an offline session set up by the test: items come from the device store.
    /// </summary>
    public class StockInfoScreenTests : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Assigned in the constructor; each test starts it on its own activity.
        /// </summary>
        private readonly Shell shell = null;
        private readonly Session session;
        private readonly System.Reflection.Assembly app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;

        public StockInfoScreenTests()
        {
            session = new Session("1.0")
            {
                AppSettings = new AppSettings(),
                MobileSystemOptions = new MobileSystemOptions { ConnectionWorkerRefreshRate = 15000 },
                Userlicence = new UserLicence { Username = "TESTER" },
                LoggedInOffline = true,
            };
            // Both the app store and the product's data store are set before the shell starts, and
            // Init prepares the data store for use.
            session.DBApp = new AppDB();
            session.DBData = DataDB.GetProductSpecificInstance(session);
            session.DBData.Init();
            // Deleting first keeps reruns from finding duplicates; both items get the session's
            // depot so a search there finds them.
            session.DBData.DeleteByFilter<StockItemCorporate>(i => i.ItemNo == "MTR1" || i.ItemNo == "MTR2");
            session.DBData.Save(new StockItemCorporate { ItemNo = "MTR1", Description = "Dumper", Depot = session.Depot, Active = true, Unique = true, Meter = 120 });
            session.DBData.Save(new StockItemCorporate { ItemNo = "MTR2", Description = "Roller", Depot = session.Depot, Active = true, Unique = true, Meter = 40 });
            SessionLocator.Session = session;
            shell = new Shell(output);
        }

        public void Dispose()
        {
            // Stops the app's service when an application exists, then clears the shared session
            // and the thread's synchronization context.
            Device.Application?.StopService(new Intent(Device.Application, app.GetType("elsaRa.Mobile.UI.Droid.Services.MainService")));
            SessionLocator.Session = null;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        }

        private string Run(string command)
        {
            // Clearing first means the returned text is only this command's output.
            output.GetStringBuilder().Clear();
            shell.Execute(command);
            return output.ToString();
        }

        [Fact]
        public void AnItemFoundOnTheStockInfoScreenShowsItsNumberAndDescription()
        {
            shell.Start(app, launcher: app.GetType("elsaRa.Mobile.UI.Droid.Enquiry.StockInfoActivity"));
            Run("type txtSearch MTR2");

            var found = Run("tap btnSearch");

            // A found item stays on the same screen and shows its number and description.
            Assert.Contains("== StockInfoActivity", found);
            Assert.Contains("MTR2 - Roller", found);
        }

        [Fact]
        public void AnUnknownItemOnTheStockInfoScreenShowsItsNotFoundMessage()
        {
            shell.Start(app, launcher: app.GetType("elsaRa.Mobile.UI.Droid.Enquiry.StockInfoActivity"));
            Run("type txtSearch NOSUCH9");

            // A number the store does not hold gives a toast instead.
            Assert.Contains("toast: No Item found.", Run("tap btnSearch"));
        }

        [Fact]
        public void ARecentItemReopensTheStockInfoScreenOnItsItem()
        {
            // Removes any earlier recent entry for the item so exactly one is added from the
            // stored item.
            session.DBData.DeleteByFilter<RecentItem>(r => r.Target == "MTR1");
            elsaRa.Mobile.AppBusinessServices.Helpers.RecentItemHelper.AddStockItem(session, session.DBData.LoadAll<StockItemCorporate>().Single(i => i.ItemNo == "MTR1"));
            shell.Start(app, launcher: app.GetType("elsaRa.Mobile.UI.Droid.Enquiry.RecentItemsActivity"));
            Assert.Contains("Dumper", Run("show"));

            // Selecting the row offers a choice of screens; choosing Stock Info opens that screen
            // already on the item.
            Assert.Contains("Stock Info", Run("select List 0"));

            var reopened = Run("dialog Stock Info");

            Assert.Contains("== StockInfoActivity", reopened);
            Assert.Contains("MTR1 - Dumper", reopened);
        }
    }
}
