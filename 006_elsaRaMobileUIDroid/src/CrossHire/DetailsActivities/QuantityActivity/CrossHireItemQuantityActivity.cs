/*
 * Edits one item's quantity. The extras named by the key constants carry in the item number, the
 * record id and three JSON-serialized decimal quantities, and these seed a controller that shows a
 * single quantity fragment. The controller reports back through CreateResult, which sets an OK
 * result holding the record id and chosen quantity for the pick-up items fragment to read in
 * OnActivityResult.
 */
using System;
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.QuantityActivity
{
    [Activity(Label = "@string/ItemQuantity", WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
    internal class CrossHireItemQuantityActivity : MVVMSingleFragmentActivityBase<CrossHireItemQuantityController>
    {
        public const string ItemNoKey = "ItemNoKey";
        public const string PopItemRecIdKey = "PopItemRecIdKey";
        public const string QuantityOrderedKey = "QuantityOrderedKey";
        public const string QuantityDeliveredKey = "QuantityDeliveredKey";
        public const string QuantityThisSessionKey = "QuantityThisSessionKey";

        protected override CrossHireItemQuantityController BuildNewController()
        {
            var itemNo = Intent.GetStringExtra(ItemNoKey) ?? throw new NullReferenceException(ItemNoKey);
            var recId = Intent.GetStringExtra(PopItemRecIdKey) ?? throw new NullReferenceException(PopItemRecIdKey);
            // Quantities travel as JSON strings rather than native extras, so the sender must
            // serialize them with JsonConvert, as the items fragment does.
            var quantityOrdered = JsonConvert.DeserializeObject<decimal>(Intent.GetStringExtra(QuantityOrderedKey));
            var quantityDelivered = JsonConvert.DeserializeObject<decimal>(Intent.GetStringExtra(QuantityDeliveredKey));
            var quantityThisSession = JsonConvert.DeserializeObject<decimal>(Intent.GetStringExtra(QuantityThisSessionKey));
            
            return new CrossHireItemQuantityController(itemNo, recId, quantityOrdered, quantityDelivered, quantityThisSession, CreateResult);
        }

        protected override string FragmentTag => nameof(CrossHireItemQuantityFragment);
        protected override Func<Fragment> FragmentConstructor => () => new CrossHireItemQuantityFragment();

        /// <summary>
        /// The quantity is written under the ordered-quantity key, where the pick-up fragment reads
        /// it back; when finish is false the result is only set, and a later call replaces it
        /// before the screen closes.
        /// </summary>
        private void CreateResult(string recId, decimal quantity, bool finish)
        {
            var result = new Intent();
            result.PutExtra(PopItemRecIdKey, recId);
            result.PutExtra(QuantityOrderedKey, JsonConvert.SerializeObject(quantity));
            SetResult(Result.Ok, result);
            if (finish)
            {
                Finish();
            }
        }
    }
}
