/*
 * Printer selection list. The host activity calls Init with its controller, which binds
 * controller.Printers to a PrinterAdapter and subscribes to PrintersRefreshed. Each refresh
 * rebinds the list on the UI thread. Tapping a row returns that printer's address and port number
 * to the caller as an Ok result and closes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.PrintTags;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using System;
using Zebra.Sdk.Printer.Discovery;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.PrintTags
{
    [Obsolete]
    class SelectZebraPrinterFragment : ListFragment, IInitializableFragment<SelectZebraPrinterController>
    {
        View v;
        SelectZebraPrinterController controller;
        PrinterAdapter adapter;

        /// <summary>
        /// The adapter is rebuilt only when a different controller arrives. The PrintersRefreshed
        /// subscription is added on every call.
        /// </summary>
        public void Init(SelectZebraPrinterController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                adapter = new PrinterAdapter(Activity, controller.Printers);
                ListAdapter = adapter;
            }
            controller.PrintersRefreshed += Controller_PrintersRefresh;
        }

        [Obsolete]
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var activity = Activity as MVVMSingleFragmentActivityBase<SelectZebraPrinterController>;

            if (activity != null)
            {
                activity.InitializeFragment(this);
            }

        }

        [Obsolete]
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.ZebraPrinterSelect, container, false);
            return v;
        }

        /// <summary>
        /// When the fragment is detached, Activity is null and the ?. skips the update. Otherwise
        /// the items are replaced and the list redrawn on the UI thread.
        /// </summary>
        void Controller_PrintersRefresh(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                adapter.UpdateItems(controller.Printers);
                adapter.NotifyDataSetChanged();
            });
        }

        [Obsolete]
        public override void OnDestroy()
        {
            base.OnDestroy();
            controller.PrintersRefreshed -= Controller_PrintersRefresh;
        }

        [Obsolete]
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            DiscoveredPrinter printer = controller.DiscoveredPrinters[position];
            string address = printer.Address;
            string portNumber = printer.DiscoveryDataMap["PORT_NUMBER"];
            Intent returnIntent = new Intent();
            returnIntent.PutExtra("SelectedPrinterAddress" ,address);
            returnIntent.PutExtra("SelectedPrinterPortNumber", portNumber);
            Activity.SetResult(Result.Ok, returnIntent);
            Activity.Finish();
        }
    }
}
