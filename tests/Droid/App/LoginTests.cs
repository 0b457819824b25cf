/*
 * Runs the whole app as a separate process through AppShell. xunit makes a new instance for each
 * test, so each test gets its own home folder and ServerStandIn. Tests check the printed
 * transcript and the server's log file. AppShell.Login supplies the commands that fill in the
 * connection and login panels, and tests append further commands. From cuts the transcript to what
 * was printed from a given command on. Dispose stops the server and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.App
{
    /// <summary>
    /// The login screen's jobs, driven through the app's Login activity in the device shell against
    /// the server stand-in (seed user SMITH, password "test", depot D1).
    /// </summary>
    public class LoginTests : IDisposable
    {
        private readonly AppShell app = new AppShell();

        public void Dispose() => app.Dispose();

        /// <summary>What the shell printed from the last run of the given command on (toasts show once, whenever the work ends).</summary>
        internal static string From(string transcript, string command)
        {
            // The match includes the "> " prompt and the newline, so one command that begins
            // another one, such as "wait 5" and "wait 50", is not mistaken for it. LastIndexOf
            // picks the later run when a command repeats, as "tap btnLogin" does after a logout.
            // If the command is missing, the assertion prints the whole transcript.
            var start = transcript.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
            Assert.True(start >= 0, "no command '" + command + "' in:\n" + transcript);
            return transcript.Substring(start);
        }

        [Fact]
        public void OnlineLoginReachesTheMenuOfTheUsersTilesAndLogoutReturnsToLogin()
        {
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[] { "tap Logout" }).ToArray());

            // "wait MenuActivity 30" is the last login command for the password "test" online, so
            // the menu screen follows it.
            var menu = From(transcript, "wait MenuActivity 30");
            Assert.Contains("== MenuActivity", menu);
            Assert.Contains("Menu_Text TextView \"Service Test\"", menu);
            Assert.Contains("Menu_Text TextView \"Logout\"", menu);

            Assert.Contains("== Login", From(transcript, "tap Logout"));
        }

        [Fact]
        public void AMessageAnsweredAfterLogoutAndANewLoginReachesTheServer()
        {
            // After a logout the user signs in again and answers the first message with Yes. The
            // server log must record that message's status update.
            var transcript = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Logout", "type txtPassword test", "tap btnLogin", "wait MenuActivity 30",
                "tap Messages", "select List 0", "dialog Yes", "wait 8",
            }).ToArray());

            Assert.DoesNotContain("Transaction Failed", From(transcript, "tap Logout"));
            Assert.Contains("\"MessageId\":\"M901\",\"Status\":\"3\"", File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void LoginRefusesABlankPasswordAWrongPasswordAndOfflineWorkOnAnExpiredLicence()
        {
            // With an empty password, Login puts "show" in place of typing one, so the field stays
            // blank.
            var blank = app.Run(app.Login("SMITH", string.Empty));
            Assert.Contains("toast: Password is required.", From(blank, "tap btnLogin"));

            var wrong = app.Run(app.Login("SMITH", "wrong"));
            Assert.Contains("toast: Invalid username or password.", From(wrong, "tap btnLogin"));

            // Offline work checks the licence the online login stored: every enable string reads as expired.
            var offline = app.Run(app.Login("SMITH", "test").Concat(new[]
            {
                "tap Logout", "type txtPassword test", "check chkWorkOffline", "tap btnLogin", "wait 3",
            }).ToArray());
            Assert.Contains("toast: Your licence has expired.", From(offline, "tap btnLogin"));
            Assert.DoesNotContain("== MenuActivity", From(offline, "tap btnLogin"));
        }

        [Fact]
        public void LoginWithTheInspectionDueOpensTheMandatoryInspectionFirstThenTheMenu()
        {
            // This seed user has an inspection due at logon. The commands pass every result, sign
            // and save before the menu opens.
            var transcript = app.Run(app.Login("BROWN", "brown1").Concat(new[]
            {
                "wait MandatoryInspectionActivity 30", "wait 2", "tap Results", "tap btnPassAll", "tap btnContinue", "type txtCustomerName Ann Acme", "tap btnEmployeeSignature", "draw signatureView 10,10 50,60 90,20", "tap btnSignatureSave", "tap btnSave", "wait MenuActivity 30", "wait 8",
            }).ToArray());

            var inspection = From(transcript, "wait MandatoryInspectionActivity 30");
            Assert.Contains("== MandatoryInspectionActivity", inspection);
            Assert.Contains("txtTestTitle TextView \"Daily inspection\"", inspection);
            Assert.Contains("== MenuActivity", From(transcript, "tap btnSave"));
            // The log's fields are separated by tabs. An UpdateLicence line for this user must
            // have been written.
            Assert.Contains("\tUpdateLicence\tBROWN\t", System.IO.File.ReadAllText(app.Server.LogPath));
        }

        [Fact]
        public void ConnectionPanelTestsTheServerDiagnosesItAndScansItsAddress()
        {
            var transcript = app.Run(
                "type txtServer " + app.Server.Server, "tap btnTestConnection", "wait 5",
                "tap btnDiagnoseWebService", "wait 5",
                "tap btnBarcode", "scan http://" + app.Server.Server + "/elsara.mobile.apk");

            Assert.Contains("toast: Connection test succeeded.", From(transcript, "tap btnTestConnection"));
            Assert.Contains("toast: Success", From(transcript, "tap btnDiagnoseWebService"));
            // Scanning an address with a file path fills txtServer with only the scheme, host and
            // trailing slash.
            Assert.Contains("txtServer EditText \"http://" + app.Server.Server + "/\"", From(transcript, "scan http://" + app.Server.Server + "/elsara.mobile.apk"));
        }

        [Fact]
        public void TermsLinkStartsTheBrowserOutsideTheApp()
        {
            // As in Login, "back" first leaves the connection panel to reach the login screen.
            var transcript = app.Run("back", "tap linkTextView");

            Assert.Contains("outside the app: android.intent.action.VIEW https://vendor.example/page/site/documentation-v2", From(transcript, "tap linkTextView"));
        }

        [Fact]
        public void AUserLoggedInOnAnotherDeviceIsAskedAndYesLogsThatSessionOff()
        {
            var transcript = app.Run(app.Login("GREEN", "green1").Concat(new[] { "dialog Yes", "wait 2", "tap btnLogin", "wait MenuActivity 30" }).ToArray());

            // The password here is not "test", so the login commands end with "wait 5". Yes then
            // logs the other session off, and the login is tapped again.
            Assert.Contains("This user is already logged in on another device.", From(transcript, "wait 5"));
            // The log must show a Logoff for this user that names the other device's session.
            Assert.Contains("\tLogoff\tGREEN\tsession 3f2c9a1e-7b4d-4e5a-9c61-0d8e2b7f4a10", File.ReadAllText(app.Server.LogPath));
            Assert.Contains("Menu_Text TextView \"Stock Info\"", From(transcript, "wait MenuActivity 30"));
        }

        [Fact]
        public void MultiEnvironmentListOffersTheLinkedServersAndTheOneChosenIsLoggedInto()
        {
            // The master's seed points its linked environment at the first shell's server address.
            // The environment file written to this shell's external storage points at the master.
            using (var master = new AppShell(seed => seed.Replace("127.0.0.1:8081", app.Server.Server)))
            {
                var folder = Directory.CreateDirectory(Path.Combine(master.Storage, "sdcard", "Documents", "elsaRa")).FullName;
                File.WriteAllText(Path.Combine(folder, "1.xml"), "<Settings><MasterUrl>" + master.Server.Server + "</MasterUrl></Settings>");
                var transcript = master.Run("select spnMultiEnvironment 1", "type txtUsername SMITH", "type txtPassword test", "type txtDepot D1", "tap btnLogin", "wait MenuActivity 30");

                Assert.Contains("spnMultiEnvironment Spinner \"Live\" of [Live | Training]", transcript);
                Assert.Contains("== MenuActivity", From(transcript, "wait MenuActivity 30"));
                // The Logon must appear in the first shell's server log. This shows that the logon
                // went to the linked server and not to the master.
                Assert.Contains("\tLogon\tSMITH\t", File.ReadAllText(app.Server.LogPath));
            }
        }

        [Fact]
        public void AnEmptyEnvironmentFileIsReportedAndTheLoginStillReachesTheMenu()
        {
            var folder = Directory.CreateDirectory(Path.Combine(app.Storage, "sdcard", "Documents", "elsaRa")).FullName;
            File.WriteAllText(Path.Combine(folder, "1.xml"), string.Empty);
            // An empty 1.xml makes the multi-environment button show its dialog, and the normal
            // login still has to reach the menu.
            var transcript = app.Run(new[] { "back", "tap BtnMultiEnvironment" }.Concat(app.Login("SMITH", "test")).ToArray());

            Assert.Contains("== dialog \"Multi Environment Feature\"", transcript);
            Assert.Contains("== MenuActivity", From(transcript, "wait MenuActivity 30"));
        }

        [Fact]
        public void WithLocationCaptureOnAnOfficeServerLogsTheDevicesLocation()
        {
            // The seed edits turn on location capture, connect as Office and set the location
            // update interval to 1. Location is the position the shell gives the device.
            using (var located = new AppShell(seed => seed.Replace("\"CaptureUsersLocation\": false", "\"CaptureUsersLocation\": true")
                .Replace("\"ConnectedTo\": \"Corporate\"", "\"ConnectedTo\": \"Office\"")
                .Replace("\"LOCATIONUPDATEINTERVAL\",\n        \"Value\": \"60\"", "\"LOCATIONUPDATEINTERVAL\",\n        \"Value\": \"1\"")) { Location = "53.8008,-1.5491" })
            {
                located.Run(located.Login("SMITH", "test").Concat(new[] { "wait 70" }).ToArray());

                // The long final wait gives the app time to send a WriteUserLocation for this
                // user. That line must carry both coordinates.
                var sent = File.ReadAllLines(located.Server.LogPath).First(l => l.Contains("\tWriteUserLocation\tSMITH\t"));
                Assert.Contains("53.8008", sent);
                Assert.Contains("-1.5491", sent);
            }
        }
    }
}
