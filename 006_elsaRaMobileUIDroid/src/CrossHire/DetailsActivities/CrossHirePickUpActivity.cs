/*
 * Hosts the pick-up screen. Its controller is built from the serialized string in the starting
 * intent and is given FinishOnSave as its save callback. The order, items and memo pages come from
 * a lazily built tag-to-fragment map. State is saved on every pause, and cancelling asks for
 * confirmation before resetting the controller. The request code declared here is the one the
 * pick-up items fragment uses to open and recognise the quantity screen.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.HeaderFragments;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.ItemsFragment;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities
{
    [Activity(Label = "@string/CrossHirePickUp", WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
    internal class CrossHirePickUpActivity : CrossHireActivityBase<CrossHirePickUpController>
    {
        public const int ItemQuantityRequestCode = 1;

        protected override CrossHirePickUpController BuildNewController()
        {
            var serializedData = Intent.GetStringExtra(SerializedDataKey) ?? throw new NullReferenceException(SerializedDataKey);
            return new CrossHirePickUpController(Session, serializedData, FinishOnSave);
        }

        protected override Fragment GetFragment(string tag)
        {
            fragmentList ??= new Dictionary<string, Func<Fragment>>
            {
                {OrderFragment, () => new CrossHirePickUpHeaderFragment()},
                {ItemsFragment, () => new CrossHireItemsPickUpFragment()},
                {MemoFragment, ()=> new CrossHireMemoCollectionFragment()}
            };
            return fragmentList[tag]();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Persists controller state whenever the screen leaves the foreground; the
            // null-conditional skips the call while no controller exists.
            controller?.SaveState();
        }

        protected override void HandleActivityCancel()
        {
            var title = Resources.GetString(Resource.String.AreYouSure);
            title = string.Format(title, Resources.GetString(Resource.String.MemoCollectionTitle));
            // On confirmation the controller is reset and the screen closes without setting a
            // result; the empty negative handler leaves the screen open.
            DialogHelper.ShowAreYouSure(this, title, (x, y) =>
            {
                ResetAndFinish();
            }, (x, y) =>
            {
            });
        }

        public void ResetAndFinish()
        {
            controller.Reset();
            Finish();
        }
        /// <summary>
        /// Handed to the controller as its save callback; it returns OK to the calling activity
        /// with the remove-item flag under the shared key, then closes.
        /// </summary>
        private void FinishOnSave(bool removeItem)
        {
            var intent = new Intent();
            intent.PutExtra(GenericBaseKeys.RemoveItemKey, removeItem);
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}
