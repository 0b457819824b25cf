using System.Collections.Generic;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Core.FormState;
using elsaRa.Mobile.Tests.Server;
using Xunit;

namespace elsaRa.Mobile.Tests.Core
{
    /// <summary>
    /// The login screen's functions against the server stand-in: logon and the connection test.
    /// </summary>
    [Collection("Core local databases")]
    public class LoginTests
    {
        [Fact]
        public void SeedUserLogsOnAndTheSessionIsReady()
        {
            using (var server = new ServerStandIn())
            {
                var controller = new LoginController("1.0");
                var form = controller.Initialize();
                form.Username = "SMITH";
                form.Password = "test";
                // The depot is typed in lower case, and the assertions below expect the session's
                // depot in upper case.
                form.Depot = "d1";
                form.Server = server.Server;
                var errors = new List<string>();

                // Login's two callbacks receive progress text and error text. Only the errors are
                // collected here. If the logon fails, the form's Message becomes the assertion
                // text.
                Assert.True(controller.Login(form, _ => { }, errors.Add), form.Message);

                Assert.Empty(errors);
                Assert.True(form.Session.LoggedIn);
                Assert.Equal("D1", form.Session.Depot);
                Assert.False(form.Session.HasHopLicense);
                Assert.NotNull(form.Session.Userlicence);
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedWithTheServersMessage()
        {
            using (var server = new ServerStandIn())
            {
                var controller = new LoginController("1.0");
                var form = controller.Initialize();
                form.Username = "SMITH";
                form.Password = "nope";
                form.Depot = "D1";
                form.Server = server.Server;

                Assert.False(controller.Login(form, _ => { }, _ => { }));
                // The refusal text is expected word for word in form.Message.
                Assert.Equal("Invalid username or password.", form.Message);
            }
        }

        [Fact]
        public void DepotAccessStoredAtAnEarlierLogonStaysWhenItsDownloadFails()
        {
            var controller = new LoginController("1.0");
            // A null server means a logon with WorkOffline set, aimed at an address where nothing
            // listens. Any other value is an online logon to that server.
            LoginFormState LogOn(string server)
            {
                var form = controller.Initialize();
                form.Username = "SMITH";
                form.Password = "test";
                form.Depot = "D1";
                form.Server = server ?? "127.0.0.1:1";
                form.WorkOffline = server == null;
                controller.Login(form, _ => { }, _ => { });
                return form;
            }

            // The first logon, against the normal seed, stores the user's depot access on the
            // device.
            using (var server = new ServerStandIn())
                Assert.True(LogOn(server.Server).Session.LoggedIn);
            // Renaming the GetDepotAccess key in the seed makes the depot access download fail,
            // yet this logon must still succeed.
            using (var server = new ServerStandIn(seed => seed.Replace("\"GetDepotAccess\":", "\"NoDepotAccess\":")))
                Assert.True(LogOn(server.Server).Session.LoggedIn);

            // The offline logon must not fail with InvalidDepotAccess for D1. This shows that the
            // access stored by the first logon survived the failed download.
            Assert.NotEqual(string.Format(Strings.InvalidDepotAccess, "D1"), LogOn(null).Message);
        }

        [Fact]
        public void ConnectionTestReportsReachableAndUnreachableServers()
        {
            var controller = new LoginController("1.0");
            controller.Initialize();
            using (var server = new ServerStandIn())
            {
                var form = controller.Initialize();
                form.Server = server.Server;
                Assert.True(controller.TestConnection(form));
                Assert.Equal(Strings.TestSuccess, form.Message);
            }

            // Port 1 on loopback refuses connections, so TestConnection returns false and puts
            // Strings.TestFail in the form's Message.
            var unreachable = controller.Initialize();
            unreachable.Server = "127.0.0.1:1";
            Assert.False(controller.TestConnection(unreachable));
            Assert.Equal(Strings.TestFail, unreachable.Message);
        }
    }
}
