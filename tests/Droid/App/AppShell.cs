using System;
using System.Diagnostics;
using System.IO;
using elsaRa.Mobile.Tests.Server;

namespace elsaRa.Mobile.Tests.Droid.App
{
    /// <summary>
    /// The app in the device shell (DeviceShell.exe over elsaRaMobileUIDroid.dll, both beside the
    /// tests) against the server stand-in, with a home folder of its own for the app's databases.
    /// </summary>
    internal sealed class AppShell : IDisposable
    {
        private readonly string home = Path.Combine(Path.GetTempPath(), "app-shell-" + Guid.NewGuid().ToString("N"));

        public AppShell(Func<string, string> editSeed = null)
        {
            Directory.CreateDirectory(home);
            Server = new ServerStandIn(editSeed);
        }

        public ServerStandIn Server { get; }

        /// <summary>The device's storage (its sdcard folder is external storage).</summary>
        public string Storage => Path.Combine(home, "storage");

        /// <summary>The device's location given to the shell ("LATITUDE,LONGITUDE"), or null for none.</summary>
        public string Location { get; set; }

        /// <summary>Starts the app, gives it the commands one a line and returns what the shell printed.</summary>
        public string Run(params string[] commands)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var start = new ProcessStartInfo("mono",
                $"\"{Path.Combine(folder, "DeviceShell.exe")}\" \"{Path.Combine(folder, "elsaRaMobileUIDroid.dll")}\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = home,
            };
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["DEVICE_STORAGE"] = Storage;
            if (Location != null)
                start.EnvironmentVariables["DEVICE_LOCATION"] = Location;
            using (var process = Process.Start(start))
            {
                foreach (var command in commands)
                    process.StandardInput.WriteLine(command);
                process.StandardInput.WriteLine("quit");
                process.StandardInput.Close();
                var transcript = process.StandardOutput.ReadToEnd();
                process.WaitForExit(60000);
                return transcript;
            }
        }

        /// <summary>The commands that fill in the server (connection panel), then the login panel, and sign in.</summary>
        public string[] Login(string username, string password, bool offline = false) => new[]
        {
            "type txtServer " + Server.Server,
            "back",
            "tap btnOpenLogin",
            "type txtUsername " + username,
            password.Length == 0 ? "show" : "type txtPassword " + password,
            "type txtDepot D1",
            offline ? "check chkWorkOffline" : "show",
            "tap btnLogin",
            password == "test" && !offline ? "wait MenuActivity 30" : "wait 5",
        };

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(home, true);
        }
    }
}
