/*
 * Hosts the enquiry screen. Its controller is built from the serialized string in the starting
 * intent, and its order, items and memo pages come from a tag-to-fragment map that is built once
 * and creates a fresh fragment on each lookup.
 */
using System;
using System.Collections.Generic;
using Android.App;
using elsaRa.Mobile.AppBusinessServices.CrossHire;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.HeaderFragments;
using elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities.Fragments.ItemsFragment;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.CrossHire.DetailsActivities
{
    [Activity(Label = "@string/CrossHireEnquiry", WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
    internal class CrossHireEnquiryActivity : CrossHireActivityBase<CrossHireEnquiryController>
    {
        protected override CrossHireEnquiryController BuildNewController()
        {
            // A missing serialized-data extra stops creation with an exception naming the key;
            // unlike pick-up and drop-off, no save callback is passed.
            var serializedData = Intent.GetStringExtra(SerializedDataKey) ?? throw new NullReferenceException(SerializedDataKey);
            return new CrossHireEnquiryController(Session, serializedData);
        }

        protected override Fragment GetFragment(string tag)
        {
            fragmentList ??= new Dictionary<string, Func<Fragment>>
            {
                {OrderFragment, () => new CrossHireEnquiryHeaderFragment()},
                {ItemsFragment, () => new CrossHireEnquiryItemsFragment()},
                {MemoFragment, ()=> new CrossHireMemoFragment()}
            };
            return fragmentList[tag]();
        }
    }
}
