/*
 * Shows the item found by the stock info search as "number - description" and sends barcode and
 * advanced-search results back into the search control. A host activity that implements
 * IFragmentActivity is asked to initialise the fragment, and Init takes the controller, subscribes
 * to its events, wires the scanner and draws the label. Later state changes redraw the label on
 * the UI thread, and OnDestroy removes the handlers. An ItemNo extra on the activity's intent
 * starts one search when the fragment starts.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Enquiry;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using UIS = elsaRa.Mobile.UI.Droid.Search.SearchItem;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    /// <summary>
    /// The item search of the stock info screen: the found item's number and description; its
    /// orders, services, tests and workshop history show in the fragments below.
    /// </summary>
    internal class StockInfoFragment : SearchFragmentBase<UIS>
    {
        public const string FragmentTag = "StockInfoFragment";
        /// <summary>
        /// These request codes tell the results in OnActivityResult apart: 1 comes from the scanner
        /// started by the barcode button, 2 from the advanced item search.
        /// </summary>
        const int BarcodeRequestCode = 1;
        const int AdvancedSearchRequestCode = 2;

        StockInfoController controller;
        TextView lblItem;

        public void Init(StockInfoController controller)
        {
            // Handlers are attached only when a different controller arrives, so calling Init
            // again with the same controller does not subscribe twice, which would redraw twice
            // and open the advanced search twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
                this.controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
            }

            // serItem is only set in OnCreateView, so Init must run after the view exists; the
            // barcode button registers this fragment with code 1 so that the scan result returns
            // here.
            serItem.Initialize(controller);
            serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);
            RefreshValues();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.StockInfoSearch, container, false);
            serItem = view.FindViewById<UIS>(Resource.Id.serStockInfoItem);
            lblItem = view.FindViewById<TextView>(Resource.Id.lblStockInfoItem);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Without a host that implements IFragmentActivity, Init is never called, the
            // controller stays null and RefreshValues does nothing.
            base.OnActivityCreated(savedInstanceState);
            (Activity as Interfaces.IFragmentActivity)?.InitializeFragment(this);
        }

        public override void OnStart()
        {
            base.OnStart();

            // An item handed over by the opening screen (recent items) is looked up once; the
            // extra is removed so a return to the screen does not search again.
            string itemNo = Activity.Intent.GetStringExtra("ItemNo");
            Activity.Intent.RemoveExtra("ItemNo");
            if (!string.IsNullOrWhiteSpace(itemNo))
            {
                serItem.Search(itemNo, true);
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The scan result goes back to the barcode button that started it, and no other
            // handling follows.
            if (requestCode == BarcodeRequestCode)
            {
                serItem.BtnBarcode.HandleBarcode(resultCode, data);
                return;
            }

            if (requestCode == AdvancedSearchRequestCode)
            {
                // A cancelled advanced search keeps the current item; an Ok result carries the
                // chosen number in the "Result" extra, and that number is searched.
                if (resultCode == Result.Ok)
                {
                    serItem.Search(data.GetStringExtra("Result"), true);
                }
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The controller is null if Init never ran, so there is nothing to unsubscribe.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
            }
        }

        void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Controller events may be raised off the UI thread, so the redraw is posted; once the
            // fragment is detached, Activity is null and the update is dropped.
            Activity?.RunOnUiThread(RefreshValues);
        }

        void RefreshValues()
        {
            // The label is left alone until both the view and the controller exist.
            if (controller == null || lblItem == null)
            {
                return;
            }

            var item = controller.State.Item;
            // For item "A100" described as "Drill" the label reads "A100 - Drill"; with no item it
            // is cleared.
            lblItem.Text = item == null ? string.Empty : $"{item.ItemNo} - {item.Description}";
        }
    }
}
