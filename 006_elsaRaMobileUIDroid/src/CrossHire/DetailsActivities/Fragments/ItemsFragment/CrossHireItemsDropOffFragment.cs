/*
 * Lets the user adjust item quantities on a drop-off list. Tapping an item whose session quantity
 * differs from its collected quantity opens the quantity activity with request code 1, and the
 * returned quantity is written back through the controller. A long press offers to reset the
 * session quantity to zero. Saving calls the controller and then closes the host activity.
 */
using System;

using Android.Content;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.QuantityActivity;
using elsaRa.Mobile.UI.Droid.Support;

using Newtonsoft.Json;


namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.ItemsFragment
{
    internal class CrossHireItemsDropOffFragment : CrossHireItemNotesFragmentBase<CrossHireDropOffController>
    {
        protected override void SetUpControls()
        {
            base.SetUpControls();

            // A tap opens the quantity editor, and a long press offers to clear the session
            // quantity.
            ListView.ItemClick += ListViewOnItemClick;
            ListView.ItemLongClick += ListViewOnItemLongClick;
        }

        public override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            // Code 1 matches the one passed to StartActivityForResult in ListViewOnItemClick.
            // Other codes go to the base handler.
            if (requestCode == 1) // CrossHireItemQuantityActivity
            {
                if (resultCode == Android.App.Result.Ok)
                {
                    var recId = data.GetStringExtra("PopItemRecIdKey") ?? throw new NullReferenceException("recID");
                    // The click handler sent the quantity as a JSON string, so it is read back the
                    // same way.
                    var quantity = JsonConvert.DeserializeObject<decimal>(
                        data.GetStringExtra("QuantityOrderedKey"));
                    this.controller.UpdateItem(recId, quantity);

                    this.adapter.NotifyDataSetChanged();
                }

                // Returning here also keeps cancelled results for code 1 away from the base
                // handler.
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }


        private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            PopItem item = this.controller.Items[e.Position];

            // Items that are already complete open nothing. For example, with 5 collected and 5
            // processed this session, the tap is ignored.
            if (item.QuantityProcessedThisSession != item.QuantityCollected)
            {
                var intent = new Intent(this.Activity, typeof(CrossHireItemQuantityActivity));
                intent.PutExtra("PopItemRecIdKey", item.RecId);
                intent.PutExtra("ItemNoKey", item.ItemNo);
                intent.PutExtra("QuantityOrderedKey", JsonConvert.SerializeObject(item.QuantityCollected));
                intent.PutExtra("QuantityDeliveredKey", JsonConvert.SerializeObject(item.QuantityReturned));
                intent.PutExtra("QuantityThisSessionKey", JsonConvert.SerializeObject(item.QuantityProcessedThisSession));

                StartActivityForResult(intent, 1);
            }
        }

        private void ListViewOnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var item = this.adapter[e.Position];

            DialogHelper.ShowYesNo(
                this.Activity,
                this.Activity.Resources.GetString(Resource.String.text_clear_confirm),
                string.Format(this.Activity.Resources.GetString(Resource.String.lbl_clear_confirm), item.QuantityProcessedThisSession.ToString("0.##"), item.ItemNo),
                (x, y) =>
                    {
                        // Only the item object changes here. The controller is not called, and the
                        // adapter is refreshed to show the zero.
                        item.QuantityProcessedThisSession = 0;
                        this.adapter.NotifyDataSetChanged();
                    },
                (x, y) => { });
        }


        protected override void Save()
        {
            controller.Save();
            // Finish closes the host activity once the controller has saved.
            Activity.Finish();
        }
    }
}
