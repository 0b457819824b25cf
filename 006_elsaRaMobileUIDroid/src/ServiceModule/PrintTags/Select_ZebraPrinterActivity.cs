/*
 * Hosts printer selection. The base class builds a SelectZebraPrinterController and places
 * SelectZebraPrinterFragment under its tag, and this class supplies the task fragment that owns
 * background work. The refresh menu item starts printer discovery through that task fragment.
 */
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.PrintTags;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using System;
using Zebra.Sdk.Printer.Discovery;
using Environment = Android.OS.Environment;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.PrintTags
{
    [Activity(Label = "@string/SelectPrinter", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class Select_ZebraPrinterActivity : MVVMSingleFragmentActivityBase<SelectZebraPrinterController>
    {

        protected override string FragmentTag
        {
            get { return "SelectZebraPrinterFragment"; }
        }

        protected override Func<Fragment> FragmentConstructor
        {
            get { return () => new SelectZebraPrinterFragment(); }
        }

        protected override SelectZebraPrinterController BuildNewController()
        {
            return new SelectZebraPrinterController();
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_SelectZebraPrinters, menu);
            return true;
        }

        /// <summary>
        /// This tag must match the one used in OnOptionsItemSelected so that both look up the same
        /// task fragment.
        /// </summary>
        protected override TypedTaskFragment<SelectZebraPrinterController> GetTaskFragment()
        {
            return TaskFragment.GetFragment<SelectZebraPrinterTaskFragment>(FragmentManager, "SelectZebraPrinterTaskFragment");
        }

        /// <summary>
        /// Only the refresh item is handled here, returning true once discovery has started. Every
        /// other item goes to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_selectPrinters_refresh)
            {
                SelectZebraPrinterTaskFragment fragment = TaskFragment.GetFragment<SelectZebraPrinterTaskFragment>(FragmentManager,
                    "SelectZebraPrinterTaskFragment");
                fragment.Refresh();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
