// Stands in for the company's back-office server (the SOAP web service behind the app's
// MobileWorkingService proxy). Start: mono ElsaRaServer.exe <port> [seed file] [log file]
// It listens on http://127.0.0.1:<port>/ (any path), answers from the seed file (default: seed.json
// beside the exe) and appends every write to the log file (default: ElsaRaServer.log beside the seed).
using System;
using System.IO;
using System.Net;
using System.Text;

namespace ElsaRaServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: mono ElsaRaServer.exe <port> [seed file] [log file]");
                return 2;
            }

            var seedPath = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"));
            var logPath = Path.GetFullPath(args.Length > 2 ? args[2] : Path.Combine(Path.GetDirectoryName(seedPath), "ElsaRaServer.log"));
            var service = new SoapService(new SeedStore(seedPath, logPath));

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/ seed " + seedPath + " log " + logPath);

            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context, service);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        private static void Answer(HttpListenerContext context, SoapService service)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            int status;
            var reply = service.Handle(body, context.Request.Headers["SOAPAction"], out status);
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }
    }
}
