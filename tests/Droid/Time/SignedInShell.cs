/*
 * Base for the shell tests. Open logs in through the app's LoginController against the
 * ServerStandIn fixture and hands the session to both SessionLocator and the Session property. It
 * then starts a device Shell on the app assembly, with the named activity as launcher. Run clears
 * the shared output, executes one command and returns only that command's text. Dispose stops the
 * app's main service and clears the session locator and synchronization context.
 */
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
    /// A screen of the app's own assembly in the device shell, after a real login as the seed user
    /// SMITH at depot D1 against the server stand-in.
    /// </summary>
    public abstract class SignedInShell : IClassFixture<ServerStandIn>, IDisposable
    {
        private readonly ServerStandIn server;
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Null until Open runs, so calling Run first throws.
        /// </summary>
        private Shell shell;

        protected SignedInShell(ServerStandIn server)
        {
            this.server = server;
        }

        protected Session Session { get; private set; }

        public void Dispose()
        {
            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            // The null-conditional skips stopping the service when no application was started.
            Device.Application?.StopService(new Intent(Device.Application, app.GetType("elsaRa.Mobile.UI.Droid.Services.MainService")));
            SessionLocator.Session = null;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        }

        protected void Open(string screen)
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
            // If the login fails, the form's message becomes the assertion text.
            Assert.True(controller.Login(form, _ => { }, _ => { }), form.Message);
            SessionLocator.Session = form.Session;
            Session = form.Session;

            var app = typeof(elsaRa.Mobile.UI.Droid.Resource).Assembly;
            shell = new Shell(output);
            shell.Start(app, launcher: app.GetType(screen));
        }

        protected string Run(string command)
        {
            // Cleared first so the returned text holds only this command's output.
            output.GetStringBuilder().Clear();
            shell.Execute(command);
            return output.ToString();
        }
    }
}
