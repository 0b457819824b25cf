/*
 * Hosts the drop-off screen. Its controller is built from a serialized string passed in the
 * starting intent, and its order, items and memo pages come from a tag-to-fragment map. Controller
 * state is saved on every pause. A confirmed cancel resets the controller and closes the screen
 * without a result. A save, reported through the controller's callback, closes the screen with an
 * OK result carrying the remove-item flag.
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
    [Activity(Label = "@string/CrossHireDropOff", WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
    internal class CrossHireDropOffActivity : CrossHireActivityBase<CrossHireDropOffController>
    {
        public const int ItemQuantityRequestCode = 1;

        protected override CrossHireDropOffController BuildNewController()
        {
            // If the starting intent has no serialized-data extra, creation stops with an
            // exception naming the key instead of passing null to the controller.
            var serializedData =
                Intent.GetStringExtra(SerializedDataKey) ?? throw new NullReferenceException(SerializedDataKey);
            return new CrossHireDropOffController(Session, serializedData, FinishOnSave);
        }

        protected override Fragment GetFragment(string tag)
        {
            // The map is built on the first call only, but each lookup runs its factory, so every
            // call returns a new fragment; an unknown tag throws from the dictionary indexer.
            fragmentList ??= new Dictionary<string, Func<Fragment>>
            {
                {OrderFragment, () => new CrossHireDropOffHeaderFragment()},
                {ItemsFragment, () => new CrossHireItemsDropOffFragment()},
                {MemoFragment, ()=> new CrossHireMemoReturnFragment()}
            };
            return fragmentList[tag]();
        }

        protected override void OnPause()
        {
            base.OnPause();
            controller?.SaveState();
        }

        protected override void HandleActivityCancel()
        {
            var title = Resources.GetString(Resource.String.AreYouSure);
            title = string.Format(title, Resources.GetString(Resource.String.MemoDropOffTitle));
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

        private void FinishOnSave(bool removeItem)
        {
            var intent = new Intent();
            intent.PutExtra(GenericBaseKeys.RemoveItemKey, removeItem);
            SetResult(Result.Ok, intent);
            Finish();
        }
    }
}
