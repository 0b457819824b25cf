/*
 * Plain model of one discovered printer, holding the address, name and model that
 * SelectZebraPrinterController.Refresh fills in.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.PrintTags
{
    public class Printer : ModelBase
    {
        public string Address { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }

        public Printer()
        {

        }
    }
}
