/*
 * Sets up an offline session holding one SetOutOfService transaction that needs user input. It
 * saves that transaction to the session's data store and publishes the session through
 * SessionLocator before any screen starts. The test then starts the device shell on the
 * transactions screen, taps the transaction by its details text and expects an error message.
 * Dispose stops the main service, deletes the saved transaction, clears the locator and resets the
 * synchronization context, so that the next test starts without them.
 */
using System;
using System.IO;
using Android.Content;
using DeviceShell;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Database;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.App
{
    /// <summary>
    /// Tapping a transaction that needs the user's input on the transactions screen resolves it
    /// through the screen's task fragment (the device shell in process, an offline session set up
    /// by the test).
    /// </summary>
    public class TransactionResolveTests : IDisposable
    {
        private readonly Session session;
        private readonly Transaction waiting;

        public TransactionResolveTests()
        {
            session = new Session("1.0")
            {
                AppSettings = new AppSettings(),
                MobileSystemOptions = new MobileSystemOptions { ConnectionWorkerRefreshRate = 15000 },
                Userlicence = new UserLicence(),
                LoggedInOffline = true,
            };
            // The data store is built from this session and must be initialised before anything is
            // saved to it.
            session.DBData = DataDB.GetProductSpecificInstance(session);
            session.DBData.Init();
            waiting = new Transaction(TransactionType.SetOutOfService) { Status = Transaction.StatusEnum.NeedsUserInput, Details = "Item is on hire", Date = DateTime.Now };
            session.DBData.Save(waiting);
            // This is set last so that screens started afterwards find the finished session.
            SessionLocator.Session = session;
        }

        public void Dispose()
        {
            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            // MainService is found by name in the app assembly.
            Device.Application.StopService(new Intent(Device.Application, app.GetType("elsaRa.Mobile.UI.Droid.Services.MainService")));
            session.DBData.Delete(waiting);
            SessionLocator.Session = null;
            // Clearing the thread's synchronization context keeps the one left by this run from
            // carrying into the next test.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        }

        [Fact]
        public void ResolvingOfflineWarnsThatTheServerIsNeeded()
        {
            var output = new StringWriter();
            var shell = new Shell(output);
            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            shell.Start(app, launcher: app.GetType("elsaRa.Mobile.UI.Droid.App.Transactions.TransactionsActivity"));
            // Start-up output is cleared, so the assertion sees only what the tap and the wait
            // print.
            output.GetStringBuilder().Clear();

            // The row is tapped by its visible text, which is the transaction's Details.
            shell.Execute("tap Item is on hire");
            shell.Execute("wait 2");

            Assert.Contains("Something went wrong with the legacy system.", output.ToString());
        }
    }
}
