/*
 * Finds Zebra printers on the local network and turns them into Printer models. Refresh clears
 * Printers and calls DiscoverNearbyPrinters, which sends a local broadcast and blocks the calling
 * thread until the private handler reports that discovery finished or failed. Refresh then maps
 * each discovered printer's system name, product name and address into a new Printer. Refresh
 * itself does not raise PrintersRefreshed; that happens only through RaisePrintersRefreshed.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using System;
using System.Collections.Generic;
using Zebra.Sdk.Printer.Discovery;

namespace elsaRa.Mobile.AppBusinessServices.ServiceModule.PrintTags
{
    public class SelectZebraPrinterController : IMVVMController
    {
        public void Initialise()
        {

        }

        public List<Printer> Printers { get; set; } = new List<Printer>();

        public List<DiscoveredPrinter> DiscoveredPrinters { get; set; }= new List<DiscoveredPrinter>();

        public event EventHandler<EventArgs> PrintersRefreshed;

        public SelectZebraPrinterController()
        {
        }

        public void Refresh()
        {
            // Cleared first so that a repeated refresh replaces the list instead of appending
            // duplicates.
            Printers.Clear();
            DiscoverNearbyPrinters();
            foreach(DiscoveredPrinter printer in DiscoveredPrinters)
            {
                string systemName = printer.DiscoveryDataMap["SYSTEM_NAME"];
                string model = printer.DiscoveryDataMap["PRODUCT_NAME"];
                
                Printers.Add(new Printer()
                {
                    Address = printer.Address,
                    Model = model,
                    Name = systemName
                });
            }
        }

        public void RaisePrintersRefreshed()
        {
            if(PrintersRefreshed!=null)
            {
                PrintersRefreshed(this, new EventArgs());
            }
        }

        public void DiscoverNearbyPrinters()
        {
            List<DiscoveredPrinter> printers = new List<DiscoveredPrinter>();

            DiscoveryHandlerImplementation discoveryHandlerImplementation = new DiscoveryHandlerImplementation(printers);

            NetworkDiscoverer.LocalBroadcast(discoveryHandlerImplementation);

            // Polls every 100 ms. The loop ends only once DiscoveryFinished or DiscoveryError has
            // set Finished, so the wait lasts as long as discovery does.
            while(!discoveryHandlerImplementation.Finished)
            {
                System.Threading.Tasks.Task.Delay(100).Wait();
            }

            // The list is published only after discovery ends, so DiscoveredPrinters is not
            // swapped for a list that is still being filled.
            DiscoveredPrinters = printers;
        }

        private class DiscoveryHandlerImplementation : DiscoveryHandler
        {
            private List<DiscoveredPrinter> discoveredPrinters;

            /// <summary>
            /// Marked volatile because the handler callbacks may run on a different thread from the
            /// polling loop, and that loop must see the change.
            /// </summary>
            private volatile bool finished;

            public bool Finished { get { return finished; } private set { finished = value; } }

            public DiscoveryHandlerImplementation(List<DiscoveredPrinter> discoveredPrinters)
            {
                this.discoveredPrinters = discoveredPrinters;
            }

            /// <summary>
            /// An error ends the wait just as a normal finish does, and any printers found before
            /// it stay in the list.
            /// </summary>
            public void DiscoveryError(string message)
            {
                Finished = true;
            }

            public void DiscoveryFinished()
            {
                Finished = true;
            }

            public void FoundPrinter(DiscoveredPrinter printer)
            {
                discoveredPrinters.Add(printer);
            }
        }
    }
}
