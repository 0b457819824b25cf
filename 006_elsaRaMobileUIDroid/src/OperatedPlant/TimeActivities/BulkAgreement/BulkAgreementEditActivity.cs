/*
 * Edit screen opened from bulk agreement to change one booking's times: it builds an
 * EditTimeController with the session and the inherited PassDataBack callback and shows a single
 * EditTimeFragment tab.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.BulkAgreement
{
    // ReSharper disable once ClassNeverInstantiated.Global
    [Activity(Label = "@string/EditTime", WindowSoftInputMode = SoftInput.AdjustResize)]
    class BulkAgreementEditActivity : 
        TimeActivityBase<EditTimeController>
    {
        protected override EditTimeController BuildNewController()
        {
            // PassDataBack is handed to the controller, which decides when to call it.
            return new EditTimeController(Session, PassDataBack);
        }

        protected override void SetupTabs()
        {
            tabManager = new TabManager(this, GetFragment, 1);
            // The tag is the fragment's short class name, matching the check in GetFragment.
            tabManager.AddFragment(Resource.String.EditTimeFragment, nameof(EditTimeFragment));
        }

        protected override Fragment GetFragment(String tag)
        {
            Fragment ret = null;
            if (tag == nameof(EditTimeFragment))
            {
                ret = new EditTimeFragment();
            }
            else
            {
                // Only the EditTimeFragment tag is known; any other tag throws.
                throw new Exception("Unexpected fragment");
            }
            return ret;
        }
    }
}
