/*
 * Each test logs in through RunAfterLogin, opens a main-menu tile and runs its commands. It then
 * checks screens in the transcript, sliced by LoginTests.From at the command that produced them,
 * and the calls recorded in the server log file. The Error Log test builds its own script, because
 * its error has to be logged before the login. The Collection and Item Offhire tests go past their
 * tiles into the email and scan-error forms. The class shell is created and disposed around each
 * test.
 */
using System;
using System.IO;
using System.Linq;
using elsaRa.Mobile.Tests.Droid.App;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Misc
{
    /// <summary>
    /// The About, Messages, Download Offline Data, Error Log and Sent Emails tiles, opened from the
    /// main menu in the device shell after SMITH's login against the server stand-in.
    /// </summary>
    public class MiscTileTests : IDisposable
    {
        private readonly AppShell app = new AppShell();

        public void Dispose() => app.Dispose();

        /// <summary>
        /// The login commands are always put before the commands the caller passes.
        /// </summary>
        private string RunAfterLogin(params string[] commands) => app.Run(app.Login("SMITH", "test").Concat(commands).ToArray());

        [Fact]
        public void AboutShowsTheServerUserAndDepot()
        {
            var about = LoginTests.From(RunAfterLogin("tap About"), "tap About");

            Assert.Contains("== AboutActivity", about);
            // The expected text is built from app.Server.Server, so the check follows whatever
            // address the shell uses.
            Assert.Contains("txtAboutServer TextView \"Server: http://" + app.Server.Server + "/elsaRaWebService.asmx\"", about);
            Assert.Contains("txtAboutUsername TextView \"User: SMITH\"", about);
            Assert.Contains("txtAboutDepot TextView \"Depot: D1\"", about);
        }

        [Fact]
        public void MessagesListsTheUsersPushMessagesAndAcceptsOne()
        {
            // The first message is accepted through the Yes dialog. The wait lets the status
            // update reach the server and the list refresh.
            var transcript = RunAfterLogin("tap Messages", "select List 0", "dialog Yes", "wait 8");

            var list = LoginTests.From(transcript, "tap Messages");
            Assert.Contains("textMessage TextView \"C1001\"", list);
            Assert.Contains("textMessageType TextView \"Fitter Booking\"", list);
            Assert.Contains("Please call the depot about contract C1001", LoginTests.From(transcript, "select List 0"));
            Assert.Contains("textMessageStatus TextView \"Accepted\"", LoginTests.From(transcript, "wait 8"));
            Assert.Contains("UpdateMessageStatus\tSMITH\t", File.ReadAllText(app.Server.LogPath));
            // Accepting is expected to send status 3 for the first message, and declining, in the
            // test below, status 4 for the second.
            Assert.Contains("\"MessageId\":\"M901\",\"Status\":\"3\"", File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void DecliningAMessageAsksForOneOfTheServersReasonsAndSendsIt()
        {
            // Answering No brings up a list of reasons from the server, and one is picked by its
            // text.
            var transcript = RunAfterLogin("tap Messages", "select List 1", "dialog No", "dialog Not my depot", "wait 8");

            var reasons = LoginTests.From(transcript, "dialog No");
            Assert.Contains("Text1 TextView \"Busy\"", reasons);
            Assert.Contains("Text1 TextView \"Not my depot\"", reasons);
            Assert.Contains("\"MessageId\":\"M902\",\"Status\":\"4\"", File.ReadAllText(app.Server.LogPath));
            Assert.Contains("\"Comment\":\"Not my depot\"", File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void DownloadOfflineDataDownloadsTheQueuedItemsAndReportsAnUnknownOne()
        {
            // The ten-second wait covers the whole download, and the progress count and the
            // per-item results are read from the screen after it.
            var result = LoginTests.From(RunAfterLogin("tap Download Offline Data", "tap btnDownloadData", "wait 10"), "wait 10");

            Assert.Contains("txtDownloadProgress TextView \"3 downloaded\"", result);
            Assert.Contains("\"Stock Item GEN001: OK\"", result);
            Assert.Contains("\"Stock Item NOSUCH1: Item not found.\"", result);
        }

        [Fact]
        public void ErrorLogShowsALoggedErrorEmailsItAndDeletesIt()
        {
            // A scan given up on the login screen is logged to the app's error store.
            var transcript = app.Run(new[] { "tap btnBarcode", "back" }.Concat(app.Login("SMITH", "test")).Concat(new[]
            {
                "tap Error Log", "select List 0", "tap btnSendErrorEmail", "wait 3", "back",
                "longtap List 0", "menu DeleteErrorMenu",
            }).ToArray());

            Assert.Contains("errorMessage TextView \"Error Scanning Barcode\"", LoginTests.From(transcript, "tap Error Log"));
            Assert.Contains("txtStackTrace TextView \"Exception: Scanner failed, please try again\"", LoginTests.From(transcript, "select List 0"));
            Assert.Contains("toast: The error will be emailed.", LoginTests.From(transcript, "tap btnSendErrorEmail"));
            // After the email is sent and the user goes back, the row shows Sent.
            Assert.Contains("errorStatusText TextView \"Sent\"", LoginTests.From(transcript, "back"));
            Assert.Contains("List ListView (0 rows)", LoginTests.From(transcript, "menu DeleteErrorMenu"));
            Assert.Contains("ErrorEmail\tSMITH\t", File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void SentEmailsListsTheUsersEmailsInTheDateRangeOnly()
        {
            // Both dates are typed as month/day/year, and the list is reloaded through the
            // refreshList menu item.
            var list = LoginTests.From(RunAfterLogin(
                "tap Sent Emails", "type txtSentEmailsStartDate 12/11/2026", "type txtSentEmailsEndDate 12/31/2026",
                "menu refreshList", "wait 2"), "wait 2");

            Assert.Contains("lstSentEmails ListView (1 rows)", list);
            // The row joins its fields with two spaces.
            Assert.Contains("CollectionNote  C1002  site@example.com", list);
            // SMITH's email of 10 December is outside the range; JONES's is another user's.
            Assert.DoesNotContain("C1001", list);
            Assert.DoesNotContain("C1003", list);
        }

        [Fact]
        public void CollectionNoteEmailRefusesABadAddressAndSendsToTheChosenOnes()
        {
            // Collection 6001 is signed and saved. Then one address is rejected, a valid one is
            // added, and the email is sent.
            var transcript = RunAfterLogin(
                "tap Collection", "type txtSearch 6001", "tap btnSearch", "wait 3", "type txtPrintedName Ann Acme",
                "tap btnSignature", "draw signatureView 10,10 50,40 90,10", "tap btnSignatureSave", "tap btnSave",
                "type txtEmail nobody", "tap btnAdd", "dialog OK",
                "type txtEmail office@example.com", "tap btnAdd", "tap btnSend", "wait 10");

            Assert.Contains("== CollectionNoteEmailActivity", LoginTests.From(transcript, "tap btnSave"));
            // The refusal text appears right after the bad address is typed.
            Assert.Contains("Address is required.", LoginTests.From(transcript, "type txtEmail nobody"));
            Assert.Contains("== Collection \"Proof of Collection\"", LoginTests.From(transcript, "tap btnSend"));
            Assert.Contains("SendEmail\tSMITH\t", File.ReadAllText(app.Server.LogPath));
            // The added address comes last, after the addresses already listed. They are joined by
            // a semicolon and a space.
            Assert.Contains("\"Email\":\"site@acme.example; site@acme.example; office@example.com\"", File.ReadAllText(app.Server.LogPath));
            Assert.Contains("\"CollNo\":\"6001\",\"ContNo\":\"C1001\"", File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void ReportScanErrorFromItemOffHireSendsTheErrorLog()
        {
            // The unknown item leads to the scan error report. There, one plus tap and a memo are
            // given before saving and confirming.
            var transcript = RunAfterLogin(
                "tap Item Offhire", "type txtItemNo NOSUCH1", "enter txtItemNo", "wait 2",
                "tap btnItemOffHireItemReportScanError", "tap btnPlus", "type txtMemo Label unreadable",
                "tap btnSave", "dialog Yes", "wait 5");

            var form = LoginTests.From(transcript, "tap btnItemOffHireItemReportScanError");
            Assert.Contains("== ReportScanErrorActivity", form);
            // With no description found, the label shows the item number followed by an empty
            // description.
            Assert.Contains("lblItem TextView \"NOSUCH1 - \"", form);
            Assert.Contains("== OffhireItems", LoginTests.From(transcript, "dialog Yes"));
            var sent = File.ReadAllLines(app.Server.LogPath).Single(l => l.Contains("\tSaveScanErrorLog\tSMITH\t"));
            Assert.Contains("NOSUCH1", sent);
            Assert.Contains("Label unreadable", sent);
            // The single plus tap leaves Qty at 2.0 in the escaped payload.
            Assert.Contains("Qty\\\":2.0", sent);
        }
    }
}
