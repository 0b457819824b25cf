/*
 * Drives the job list screen in the signed-in device shell and checks the screen text each shell
 * command prints. It also counts timesheet transactions in the session's local database before and
 * after. One test takes a job through passenger travel, off-site, operator signature and travel
 * back, then expects two more timesheets for one MobileRecID. The other test leaves travel running
 * on one job and expects the list to refuse a second job. Each test calls Open before Run, because
 * Run uses the shell that Open starts.
 */
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Tests.Server;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Time
{
    /// <summary>
    /// Today's timesheet jobs (the QMyJobs tile) in the device shell over the app's own assembly,
    /// signed in as the seed user SMITH at depot D1 against the server stand-in.
    /// </summary>
    public class MyJobsTests : SignedInShell
    {
        public MyJobsTests(ServerStandIn server) : base(server)
        {
        }

        [Fact]
        public void APassengersDayOnAContractSavesItsTimesheet()
        {
            Open("elsaRa.Mobile.UI.Droid.QTimesheets.JobListActivity");
            // Counted before anything runs, so the final assertion measures only what this test
            // adds, whatever the database already holds.
            var before = Timesheets("CI41");
            // Both jobs must be listed, because the next steps pick them by list index.
            var screen = Run("wait");
            Assert.Contains("ACME01 C1010", screen);
            Assert.Contains("BRIX01 C1011", screen);

            Run("select list 1");
            Run("tap btnTravelPassenger");
            Run("tap btnStartTravel");
            Run("tap btnStopTravel");
            screen = Run("tap btnOffSite");
            Assert.Contains("[Timesheet]", screen);
            // Completing without a signature must be refused. Back leaves that refusal before the
            // signature is drawn and saved.
            Assert.Contains("Operator Signature is required.", Run("tap btnCompleteTimesheet"));
            Run("back");
            Run("tap btnOperatorSignature");
            Run("draw signatureView 1,1 20,20");
            Run("tap btnSignatureSave");
            // Once signed, completing leads to a travel role screen for the trip back, and
            // stopping that trip returns to the job list.
            Assert.Contains("[Travel role]", Run("tap btnCompleteTimesheet"));
            Run("tap btnTravelPassenger");
            Run("tap btnStartTravel");
            Assert.Contains("== JobListActivity", Run("tap btnStopTravel"));

            Assert.Equal(before + 2, Timesheets("CI41"));
        }

        [Fact]
        public void AnotherContractCannotStartWhileOneIsInProgress()
        {
            Open("elsaRa.Mobile.UI.Droid.QTimesheets.JobListActivity");
            Run("wait");
            // Travel is started on the first job and left unfinished, so that job stays in
            // progress.
            Run("select list 0");
            Run("tap btnTravelPassenger");
            Run("tap btnStartTravel");
            Run("back");
            Run("wait");

            // Picking the second job keeps the job list open and shows a message naming the job
            // still in progress.
            var screen = Run("select list 1");
            Assert.Contains("== JobListActivity", screen);
            Assert.Contains("Please complete Acme Builders", screen);
        }

        private int Timesheets(string userItemRecId)
        {
            // ToList before Where loads every transaction row, so the type filter runs in memory.
            // Each timesheet's parameters are loaded before Parameters is read.
            var timesheets = Session.DBData.GetTable<Transaction>().ToList().Where(t => t.Type == TransactionType.Timesheet).ToList();
            timesheets.ForEach(t => t.LoadParameters(Session));
            return timesheets.Count(t => t.Parameters.Any(p => p.Type == ParameterType.MobileRecID && p.Value == userItemRecId));
        }
    }
}
