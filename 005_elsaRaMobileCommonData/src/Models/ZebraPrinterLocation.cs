/*
 * Holds a printer's network address as an IP string and a port number.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class ZebraPrinterLocation
    {
        public string IPAddress { get; set; }
        public int PortNumber { get; set; }
    }
}
