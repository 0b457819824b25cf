using System;
using System.IO;
using Android.Content;
using DeviceShell;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Tests.Server;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Time
{
    /// <summary>
    /// The new timesheet tile in the device shell over the app's own assembly, signed in as the seed
    /// user SMITH at depot D1 against the server stand-in.
    /// </summary>
    public class NewTimesheetTests : IClassFixture<ServerStandIn>, IDisposable
    {
        private readonly ServerStandIn server;
        private readonly StringWriter output = new StringWriter();
        private Shell shell;

        public NewTimesheetTests(ServerStandIn server)
        {
            this.server = server;
        }

        public void Dispose()
        {
            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            Device.Application?.StopService(new Intent(Device.Application, app.GetType("elsaRa.Mobile.UI.Droid.Services.MainService")));
            SessionLocator.Session = null;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        }

        private void Open(string screen)
        {
            var controller = new LoginController("1.0.0.0");
            var form = controller.Initialize();
            form.Server = server.Server;
            form.Username = "SMITH";
            form.Password = "test";
            form.Depot = "D1";
            form.WorkOffline = false;
            form.DeviceId = "DEVICE-1";
            form.ElsaRaVersionNumber = "1.0.0.0";
            form.IPAddress = "127.0.0.1";
            Assert.True(controller.Login(form, _ => { }, _ => { }), form.Message);
            SessionLocator.Session = form.Session;

            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            shell = new Shell(output);
            shell.Start(app, launcher: app.GetType(screen));
        }

        private string Run(string command)
        {
            output.GetStringBuilder().Clear();
            shell.Execute(command);
            return output.ToString();
        }

        [Fact]
        public void AnItemsContractsAreListedForANewTimesheet()
        {
            Open("elsaRa.Mobile.UI.Droid.Timesheets.NewTimesheetActivity");
            Run("type txtSearch CMP100");
            Run("tap btnSearch");
            var screen = Run("wait");

            Assert.Contains("C1001", screen);
            Assert.Contains("C1002", screen);
            Assert.DoesNotContain("C1003", screen);

            screen = Run("select List 1") + Run("wait");
            Assert.Contains("== TimesheetEntryActivity", screen);
            Assert.Contains("lblContract TextView \"C1002\"", screen);
        }

        [Fact]
        public void AnUnknownItemNumberOpensTheAdvancedSearch()
        {
            Open("elsaRa.Mobile.UI.Droid.Timesheets.NewTimesheetActivity");
            Run("type txtSearch NOSUCH9");
            Run("tap btnSearch");
            var screen = Run("wait");
            Assert.Contains("== StockItemSearchActivity", screen);
            Assert.Contains("txtSearch EditText \"NOSUCH9\"", screen);
        }
    }
}
