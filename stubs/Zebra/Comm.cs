// Stands in for the Zebra printer SDK's connections (Zebra.Sdk.Comm). No printer is reached: a
// connection appends what it is sent to a file, the printer file.
using System;
using System.IO;

namespace Zebra.Sdk.Comm
{
    public interface Connection
    {
        bool Connected { get; }

        void Open();

        void Close();

        void Write(byte[] data);
    }

    /// <summary>
    /// A network printer at an address and port. The printer file is the address itself when it
    /// is a full path (as discovery gives it), else "address_port.prn" in the folder named by
    /// the ZEBRA_PRINTER_DIR environment variable (default: Zebra under the user's local
    /// application data).
    /// </summary>
    public class TcpConnection : Connection
    {
        private FileStream stream;

        public TcpConnection(string address, int port)
        {
            Address = address;
            Port = port;
        }

        public string Address { get; }

        public int Port { get; }

        public bool Connected => stream != null;

        public string FilePath
        {
            get
            {
                if (Path.IsPathRooted(Address))
                {
                    return Address;
                }
                var folder = Environment.GetEnvironmentVariable("ZEBRA_PRINTER_DIR");
                if (string.IsNullOrWhiteSpace(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zebra");
                }
                return Path.Combine(folder, $"{Address}_{Port}.prn");
            }
        }

        public void Open()
        {
            if (stream != null) return;
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            stream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.Read);
        }

        public void Close()
        {
            stream?.Dispose();
            stream = null;
        }

        public void Write(byte[] data)
        {
            if (stream == null) throw new InvalidOperationException("The connection is not open.");
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }
    }
}
