using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace elsaRa.Mobile.Tests.Server
{
    /// <summary>
    /// Runs the back-office server stand-in (ElsaRaServer.exe, copied beside the tests with its
    /// seed.json) under Mono on a free loopback port, with its write log in a temporary folder.
    /// </summary>
    public sealed class ServerStandIn : IDisposable
    {
        private readonly Process process;
        private readonly string seedCopy;

        public ServerStandIn() : this(null)
        {
        }

        /// <summary>A server on its own copy of the seed, its text changed by editSeed.</summary>
        internal ServerStandIn(Func<string, string> editSeed)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();

            var folder = AppDomain.CurrentDomain.BaseDirectory;
            LogPath = Path.Combine(Path.GetTempPath(), "ElsaRaServer-" + port + ".log");
            File.Delete(LogPath);
            var seed = Path.Combine(folder, "seed.json");
            if (editSeed != null)
            {
                seedCopy = Path.Combine(Path.GetTempPath(), "ElsaRaServer-" + port + ".json");
                File.WriteAllText(seedCopy, editSeed(File.ReadAllText(seed)));
                seed = seedCopy;
            }
            process = Process.Start(new ProcessStartInfo("mono",
                $"\"{Path.Combine(folder, "ElsaRaServer.exe")}\" {port} \"{seed}\" \"{LogPath}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // The stand-in prints one line once it listens.
            process.StandardOutput.ReadLine();
            Server = "127.0.0.1:" + port;
            Url = "http://" + Server + "/elsaRaWebService.asmx";
        }

        /// <summary>The server as a user types it on the login screen.</summary>
        public string Server { get; }

        public string Url { get; }

        public string LogPath { get; }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.Dispose();
            File.Delete(LogPath);
            if (seedCopy != null)
                File.Delete(seedCopy);
        }
    }
}
