/*
 * Builds an offline session with one failed ErrorEmail transaction in its data store, publishes it
 * through SessionLocator, and then starts the device shell on the transactions screen. All of this
 * happens in the constructor, so each test begins on that screen. Run sends one command and
 * returns only that command's output, because the shared writer is cleared first. One test reads
 * the listed transaction, and the other taps the error banner and counts the transactions screens
 * that are open. Dispose stops the main service, deletes the transaction and clears the session
 * and the synchronization context.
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

namespace elsaRa.Mobile.Tests.Droid.Base
{
    /// <summary>
    /// The transactions screen and the failed-transaction banner of every ActivityBase screen, run
    /// in the device shell over the app's own assembly with a session set up by the test (offline,
    /// so nothing is sent).
    /// </summary>
    public class TransactionsScreenTests : IDisposable
    {
        /// <summary>
        /// The shell writes into this writer, and Run clears it before each command.
        /// </summary>
        private readonly StringWriter output = new StringWriter();
        private readonly Shell shell;
        private readonly Session session;
        private readonly Transaction failed;

        public TransactionsScreenTests()
        {
            // ShowErrorIndicator is turned on here, and the banner test expects btnError to be
            // shown.
            session = new Session("1.0")
            {
                AppSettings = new AppSettings(),
                MobileSystemOptions = new MobileSystemOptions { ShowErrorIndicator = true, ConnectionWorkerRefreshRate = 15000 },
                Userlicence = new UserLicence(),
                LoggedInOffline = true,
            };
            session.DBData = DataDB.GetProductSpecificInstance(session);
            session.DBData.Init();

            // The details text is what both tests look for on the screen.
            failed = new Transaction(TransactionType.ErrorEmail) { Status = Transaction.StatusEnum.Failed, Details = "Refused by the server", Date = DateTime.Now };
            session.DBData.Save(failed);
            SessionLocator.Session = session;

            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            shell = new Shell(output);
            shell.Start(app, launcher: app.GetType("elsaRa.Mobile.UI.Droid.App.Transactions.TransactionsActivity"));
        }

        public void Dispose()
        {
            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            Device.Application.StopService(new Intent(Device.Application, app.GetType("elsaRa.Mobile.UI.Droid.Services.MainService")));
            session.DBData.Delete(failed);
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
        public void TheScreenListsAFailedTransactionFromTheSessionStore()
        {
            var screen = Run("show");

            Assert.Contains("== TransactionsActivity", screen);
            Assert.Contains("ErrorEmail", screen);
            // A Failed status is shown as Error.
            Assert.Contains("txtTransactionStatus TextView \"Error\"", screen);
            Assert.Contains("Refused by the server", screen);
        }

        [Fact]
        public void TheBannerOpensTheTransactionsScreen()
        {
            Assert.Contains("btnError", Run("show"));

            // The banner is tapped while the transactions screen is already open.
            var opened = Run("tap btnError");

            // The banner opens a second transactions screen on top of the first, so exactly two
            // are counted.
            Assert.Equal(2, Device.Activities.Count(a => a.GetType().Name == "TransactionsActivity"));
            Assert.Contains("Refused by the server", opened);
        }
    }
}
