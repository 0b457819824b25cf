// Stands in for the Zebra printer SDK's printers (Zebra.Sdk.Printer, Zebra.Sdk.Printer.Discovery).
// Printing writes a record of the image to the connection's printer file. Discovery finds no
// printer unless the ZEBRA_PRINTER_FILE environment variable names a printer file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Zebra.Sdk.Comm;
using Zebra.Sdk.Graphics;

namespace Zebra.Sdk.Printer
{
    public class PrinterLanguage
    {
        public static readonly PrinterLanguage ZPL = new PrinterLanguage("ZPL");
        public static readonly PrinterLanguage CPCL = new PrinterLanguage("CPCL");
        public static readonly PrinterLanguage LINE_PRINT = new PrinterLanguage("LINE_PRINT");

        private readonly string name;

        private PrinterLanguage(string name)
        {
            this.name = name;
        }

        public override string ToString() => name;
    }

    public interface ZebraPrinter
    {
        PrinterLanguage PrinterControlLanguage { get; }

        void PrintImage(ZebraImageI image, int x, int y, int width, int height, bool insideFormat);
    }

    public static class ZebraPrinterFactory
    {
        public static ZebraPrinter GetInstance(Connection connection)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            return new FilePrinter(connection);
        }

        private class FilePrinter : ZebraPrinter
        {
            private readonly Connection connection;

            public FilePrinter(Connection connection)
            {
                this.connection = connection;
            }

            /// <summary>
            /// Always ZPL in this stub, whatever the connection; the Zebra SDK's factory asks the
            /// printer for its control language.
            /// </summary>
            public PrinterLanguage PrinterControlLanguage => PrinterLanguage.ZPL;

            public void PrintImage(ZebraImageI image, int x, int y, int width, int height, bool insideFormat)
            {
                var data = image.ImageData ?? new byte[0];
                // A text record with the image's size and base64 bytes is written, where the SDK
                // sends the image to the printer as printer graphics.
                var record = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} IMAGE x={x} y={y} width={width} height={height} bytes={data.Length}{Environment.NewLine}"
                    + Convert.ToBase64String(data) + Environment.NewLine;
                connection.Write(Encoding.UTF8.GetBytes(record));
            }
        }
    }
}

namespace Zebra.Sdk.Printer.Discovery
{
    public class DiscoveredPrinter
    {
        public DiscoveredPrinter(string address, Dictionary<string, string> discoveryDataMap)
        {
            Address = address;
            DiscoveryDataMap = discoveryDataMap;
        }

        public string Address { get; }

        public Dictionary<string, string> DiscoveryDataMap { get; }
    }

    public interface DiscoveryHandler
    {
        void FoundPrinter(DiscoveredPrinter printer);

        void DiscoveryFinished();

        void DiscoveryError(string message);
    }

    public static class NetworkDiscoverer
    {
        public static void LocalBroadcast(DiscoveryHandler handler)
        {
            // Unlike the SDK's LocalBroadcast, which broadcasts on the local network, nothing is
            // sent here, and DiscoveryError is never called.
            var file = Environment.GetEnvironmentVariable("ZEBRA_PRINTER_FILE");
            if (!string.IsNullOrWhiteSpace(file))
            {
                var path = Path.GetFullPath(file);
                handler.FoundPrinter(new DiscoveredPrinter(path, new Dictionary<string, string>
                {
                    ["SYSTEM_NAME"] = Path.GetFileNameWithoutExtension(path),
                    ["PRODUCT_NAME"] = "File printer",
                    ["PORT_NUMBER"] = "9100"
                }));
            }
            handler.DiscoveryFinished();
        }
    }
}
