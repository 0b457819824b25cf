/*
 * Lists cross-hire items and, for pick-ups, lets the user change how much of each item is
 * processed this session. The shared base fills a PopItemAdapter from a new list of the
 * controller's items. Tapping an item sends its number, record id and JSON-serialized quantities
 * to the quantity screen under the pick-up request code. The returned quantity is applied through
 * controller.UpdateItem and the list is refreshed. A long press can zero the session quantity, and
 * saving goes through the controller before the host activity closes.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.QuantityActivity;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.ItemsFragment
{
    internal class CrossHireItemsPickUpFragment : CrossHireItemNotesFragmentBase<CrossHirePickUpController>
    {
        protected override void SetUpControls()
        {
            base.SetUpControls();
            ListView.ItemClick += ListViewOnItemClick;
            ListView.ItemLongClick += ListViewOnItemLongClick;
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only the quantity-screen code is handled here, and it returns even when the result
            // is not OK, so a cancelled quantity screen changes nothing; other codes go to the
            // base.
            if (requestCode == CrossHirePickUpActivity.ItemQuantityRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    // Retrieve results
                    var recId = data.GetStringExtra(CrossHireItemQuantityActivity.PopItemRecIdKey) ??
                                throw new NullReferenceException("recID");
                    // The chosen quantity comes back as a JSON decimal string under the
                    // ordered-quantity key, matching what the quantity screen's CreateResult
                    // writes.
                    var quantityOrdered = JsonConvert.DeserializeObject<decimal>(
                        data.GetStringExtra(CrossHireItemQuantityActivity.QuantityOrderedKey));
                    
                    // Update item
                    controller.UpdateItem(recId, quantityOrdered);
                    adapter.NotifyDataSetChanged();
                }
                return;
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = controller.Items[e.Position];
            // The quantity screen opens only while the session quantity differs from what is left
            // to collect: with 10 ordered and 4 collected, 6 is left, so a session quantity of 6
            // ignores the tap and a session quantity of 2 opens the screen.
            if (item.QuantityProcessedThisSession != item.QuantityOrdered - item.QuantityCollected)
            {
                var intent = new Intent(Activity, typeof(CrossHireItemQuantityActivity));
                intent.PutExtra(CrossHireItemQuantityActivity.PopItemRecIdKey, item.RecId);
                intent.PutExtra(CrossHireItemQuantityActivity.ItemNoKey, item.ItemNo);
                intent.PutExtra(CrossHireItemQuantityActivity.QuantityOrderedKey, JsonConvert.SerializeObject(item.QuantityOrdered));
                intent.PutExtra(CrossHireItemQuantityActivity.QuantityDeliveredKey, JsonConvert.SerializeObject(item.QuantityCollected));
                intent.PutExtra(CrossHireItemQuantityActivity.QuantityThisSessionKey, JsonConvert.SerializeObject(item.QuantityProcessedThisSession));
                StartActivityForResult(intent, CrossHirePickUpActivity.ItemQuantityRequestCode);
            }
        }
        
        private void ListViewOnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var item = adapter[e.Position];
            // After a yes, the item's session quantity is set to 0 and the list is redrawn; the
            // message shows the current amount with at most two decimals, so 2.5 shows as 2.5 and
            // 3.00 as 3.
            DialogHelper.ShowYesNo(Activity, Activity.Resources.GetString(Resource.String.ResetQuantityTo),
                string.Format(Activity.Resources.GetString(Resource.String.ResetQuantityMessage), item.QuantityProcessedThisSession.ToString("0.##"), item.ItemNo),
                (x, y) =>
                {
                    item.QuantityProcessedThisSession = 0;
                    adapter.NotifyDataSetChanged();
                },
                (x,y) => { });
        }

        protected override void Save()
        {
            // Saves through the controller, then closes the host activity directly.
            controller.Save();
            Activity.Finish();
        }
    }

    internal abstract class CrossHireItemsFragmentBase<TController>: MVVMListFragmentBase<TController> where TController : CrossHireEnquiryController
    {
        protected PopItemAdapter adapter;
        public override int ViewId => Resource.Layout.fragment_crosshire_items_view;

        protected override void SetUpControls()
        {
            // The adapter gets a new list built from the controller's items, and its third
            // argument is true only when the controller is a drop-off controller.
            adapter = new PopItemAdapter(Activity, controller.Items.ToList(), controller is CrossHireDropOffController);
            ListAdapter = adapter;
        }

        protected virtual View GetAdapter(int position, PopItem item, View listItemView)
        {
            view = Activity.LayoutInflater.Inflate(Resource.Layout.fragment_crosshire_items_view_list_item, null);
            
            view.FindViewById<TextView>(Resource.Id.fragment_crosshire_items_view_list_item_item_no_text_view).Text = item.ItemNo;
            view.FindViewById<TextView>(Resource.Id.fragment_crosshire_items_view_list_item_item_description_text_view).Text = item.ItemDescription;
            
            return view;
        }
    }
}
