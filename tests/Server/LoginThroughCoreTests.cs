/*
 * Tests drive the login screen's online login through LoginController against a local server
 * process answering from a seed file, then check the session and the rows written into the app
 * database. xunit builds one ServerStandIn for the whole class and passes it to each test's
 * instance, so the tests share the server while each Login call builds its own controller and
 * form. One test starts a separate server on an edited copy of the seed and disposes of it at the
 * end.
 */
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.FormState;
using Xunit;

namespace elsaRa.Mobile.Tests.Server
{
    /// <summary>
    /// The online login job through the Core, as the login screen runs it (LoginController.Login,
    /// Session.Start) against the back-office server stand-in, which answers from its seed file.
    /// </summary>
    public class LoginThroughCoreTests : IClassFixture<ServerStandIn>
    {
        /// <summary>
        /// Shared across the class's tests; only its Server string is read here.
        /// </summary>
        private readonly ServerStandIn server;

        public LoginThroughCoreTests(ServerStandIn server)
        {
            this.server = server;
        }

        /// <summary>The login screen's job: LoginController.Login with the form as the user fills it in.</summary>
        internal LoginFormState Login(string username, string password, string depot, out bool success)
        {
            var controller = new LoginController("1.0.0.0");
            var form = controller.Initialize();
            // Takes the host and port the way a user types them, not the full service URL.
            form.Server = server.Server;
            form.Username = username;
            form.Password = password;
            form.Depot = depot;
            form.WorkOffline = false;
            form.DeviceId = "DEVICE-1";
            form.ElsaRaVersionNumber = "1.0.0.0";
            form.IPAddress = "127.0.0.1";
            // The two callbacks discard whatever they are given, so the result is read only from
            // the form and the returned flag.
            success = controller.Login(form, _ => { }, _ => { });
            return form;
        }

        [Fact]
        public void SeedUserLogsOnAndSystemDataLandsInTheAppDatabase()
        {
            // Username and depot go in lower case, yet the assertions below expect them back in
            // upper case.
            var form = Login("smith", "test", "d2", out var success);

            // Passing form.Message makes a failed login report the server's own text.
            Assert.True(success, form.Message);
            var session = form.Session;

            Assert.True(session.LoggedIn);
            Assert.True(session.IsCorporate);
            Assert.Equal("D2", session.Depot);
            Assert.Equal("SMITH", session.MobileUsername);
            Assert.False(session.VersionMismatch);
            // The server grants no licence.
            Assert.False(session.HasHopLicense);

            Assert.Equal("SMITH", session.Userlicence.Username);
            Assert.Equal("SMITH", session.MenuAccessDetails.MobileUsername);
            Assert.True(session.MenuAccessDetails.HireAllocation);
            Assert.Contains(session.DBData.LoadAll<Depot>(), d => d.Code == "D2" && d.Name == "Riverside Depot" && d.Region == "NORTH");
            // Sorting first makes the comparison independent of the order the rows load in.
            Assert.Equal(new[] { "D1", "D2" }, session.DBData.LoadAll<DepotAccess>().Select(a => a.DepotCode).OrderBy(c => c));
            Assert.Equal(new[] { "ACC", "GEN", "TLS" }, session.DBData.LoadAll<AnalysisGroup>().Select(g => g.Code).OrderBy(c => c));
            Assert.Equal(2, session.DBData.LoadAll<ContractItemGroup>().Count);
            Assert.True(session.SystemOptions.MultipleMobileDevices);
            Assert.Equal(2, session.SystemOptions.Weekends);
            Assert.Equal(3, session.MobileSystemOptions.FailedTransactionAttempts);
            Assert.True(session.ElsaRaUserOptionsCorporate.UpdateMobileTimesheet);
        }

        [Fact]
        public void DamageAdminSettingTurnsOnDamageAdminAndLeavesRechargeablePartsOff()
        {
            // The replacement puts a DAMAGEADMIN entry at the start of the seed's
            // MobileSystemOptions array; disposing of the server deletes its seed copy and log.
            using (var edited = new ServerStandIn(seed => seed.Replace("\"MobileSystemOptions\": [",
                "\"MobileSystemOptions\": [{ \"ConstName\": \"DAMAGEADMIN\", \"Value\": \"True\" },")))
            {
                // A second instance bound to the edited server lets the test reuse the Login
                // helper.
                var form = new LoginThroughCoreTests(edited).Login("SMITH", "test", "D1", out var success);

                Assert.True(success, form.Message);
                Assert.True(form.Session.MobileSystemOptions.OverrideDamageAdmin);
                Assert.False(form.Session.MobileSystemOptions.SetWsjPartsAsRechargeable);
            }
        }

        [Fact]
        public void ActiveDirectoryUserIsAskedForThePlainPasswordAndGetsTheGroupMenu()
        {
            // The server answers the hashed logon with "ADHashed"; the session logs on again with
            // the plain password.
            var form = Login("JONES", "jones1", "D2", out var success);

            Assert.True(success, form.Message);
            var session = form.Session;

            Assert.Equal("JONES", session.MobileUsername);
            // The menu access carries the group name DRIVERS, not the user's own name.
            Assert.Equal("DRIVERS", session.MenuAccessDetails.MobileUsername);
            Assert.True(session.MenuAccessDetails.Delivery);
            Assert.False(session.MenuAccessDetails.HireAllocation);
        }

        [Fact]
        public void WrongPasswordGivesTheServersMessage()
        {
            var form = Login("SMITH", "wrong", "D1", out var success);

            Assert.False(success);
            Assert.Equal("Invalid username or password.", form.Message);
            // A refused login leaves the form with no session.
            Assert.Null(form.Session);
        }
    }
}
