/*
 * List tab that shows the controller's POD items through ContractItemAdapter and handles the
 * partial delivery and collection screens those rows start. OnActivityCreated asks the hosting
 * activity to call Init. Init subscribes to the controller's form-state and item events and builds
 * the adapter with two delegates that start those screens for a result. OnActivityResult applies
 * the returned values through the controller and refreshes the list. Controller events refresh the
 * whole list or a single item on the UI thread, and OnDestroy removes the subscriptions.
 */
using System;

using Android.App;
using Android.Content;
using Result = Android.App.Result;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Newtonsoft.Json;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.POD
{
    /// <summary>
    /// Marked Obsolete, though ManualJourneyBase still creates and initializes it.
    /// </summary>
    [Obsolete]
    internal class PODItemsFragment : ListFragment
    {
        private const int PartialDeliveryRequestCode = 1;
        private const int PartialCollectionRequestCode = 2;

        private ContractItemAdapter adapter;
        private PODController controller;

        public void Init(PODController activityController)
        {
            if (activityController == null)
            {
                throw new ArgumentNullException(nameof(activityController));
            }

            // Handlers are added only when the controller changes, so calling Init again with the
            // same controller does not subscribe twice. The adapter is still rebuilt on each call.
            if (this.controller != activityController)
            {
                this.controller = activityController;
                controller.FormStateChanged += Controller_FormStateChanged;
                this.controller.ItemUpdated += Controller_ItemUpdated;
            }

            this.adapter = new ContractItemAdapter(controller, this.Activity, controller.State.Items, (key, amountAlreadyOverDelivered) =>
            {
                Intent intent = new Intent(Activity, typeof(PartialDeliveryActivity));
                intent.PutExtra("IdKey", key);
                // The contract travels as a JSON string because intent extras hold simple values.
                intent.PutExtra("ContractKey", JsonConvert.SerializeObject(controller.State.Contract));
                intent.PutExtra("QuantityAlreadOverDeliveredKey", amountAlreadyOverDelivered);
                this.StartActivityForResult(intent, PartialDeliveryRequestCode);
            },
            (key, maxQTY, IsUnique) =>
            {
                Intent intent = new Intent(Activity, typeof(PartialCollectionActivity));
                intent.PutExtra("IdKey", key);
                intent.PutExtra("MaxQTY", maxQTY);
                intent.PutExtra("IsUnique", IsUnique);
                this.StartActivityForResult(intent, PartialCollectionRequestCode);
            },
            controller.PodType);

            ListAdapter = adapter;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // The activity calls Init through InitializeFragment. Until it does, the controller
            // and adapter are null.
            if (this.Activity is IFragmentActivity fragAct)
            {
                fragAct.InitializeFragment(this);
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            //The fragment's ListView should now be set up
            ListView.SetBackgroundColor(Resources.GetColor(Resource.Color.grey_background));
            ListView.Divider = null;
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if ((requestCode == PartialDeliveryRequestCode) && (resultCode == Result.Ok))
            {
                // A blank or missing result key skips both processing and the refresh.
                string resultKey = data.GetStringExtra("ResultKey");
                if (!string.IsNullOrWhiteSpace(resultKey))
                {
                    this.controller.ProcessPartialDelivery(resultKey);
                    RefreshItems();
                }
            }
            else if ((requestCode == PartialCollectionRequestCode) && (resultCode == Result.Ok))
            {
                string resultKey = data.GetStringExtra("ResultKey");
                // The collected quantity defaults to 0.0 when the QTY extra is absent. The state
                // is saved and the list refreshed even when the key is blank.
                double collectedQuantity = data.GetDoubleExtra("QTY", 0.0);

                if (!string.IsNullOrWhiteSpace(resultKey))
                {
                    var item = controller.State.Items.Find(a => a.Key == resultKey);
                    item.CollectedQuantity = collectedQuantity;
                }

                controller.SaveState();
                RefreshItems();
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public void RefreshItems()
        {
            if (this.Activity != null && this.adapter != null)
            {
                // Adapter changes are posted to the UI thread, so this method can be called
                // straight from controller events.
                this.Activity.RunOnUiThread(() =>
                {
                    // With no items, the adapter is left unchanged and keeps showing its previous
                    // rows.
                    if(controller.State.Items.Count > 0)
                        this.adapter.UpdateItems(this.controller.State.Items);
                });
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (this.controller != null)
            {
                // Unsubscribing stops the controller from calling into a destroyed fragment.
                controller.FormStateChanged -= Controller_FormStateChanged;
                this.controller.ItemUpdated -= Controller_ItemUpdated;
            }
        }

        private void Controller_FormStateChanged(object sender, EventArgs e)
        {
            RefreshItems();
        }

        private void Controller_ItemUpdated(object sender, PODController.ItemUpdatedEventArgs e)
        {
            if (adapter != null && this.Activity != null)
            {
                this.Activity.RunOnUiThread(() =>
                {
                    // Only the changed item is updated, not the whole list.
                    this.adapter.UpdateItem(e.Item);
                });
            }
        }
    }
}
