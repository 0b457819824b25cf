/*
 * Hosts the unavailability request screen as a single fragment over an
 * UnavailabilityRequestController built from the session. Cancelling resets the controller's
 * values and closes the screen. When the request is not new, the user must confirm first, and
 * declining leaves the screen open. Every pause tells the controller the activity is stopping.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.UnavailabilityRequest;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using System;
using Fragment = Android.App.Fragment;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.UnavailabilityRequest
{
    [Activity(Label = "@string/RequestUnavailability", WindowSoftInputMode = SoftInput.StateUnspecified | SoftInput.AdjustResize)]
    class DaysUnavailableActivity : MVVMSingleFragmentActivityBase<UnavailabilityRequestController>
    {
        protected override UnavailabilityRequestController BuildNewController()
        {
            return new UnavailabilityRequestController(Session);
        }

        /// <summary>
        /// These two give the single-fragment base its fragment's tag and a way to create the
        /// fragment.
        /// </summary>
        protected override string FragmentTag => "UnavailabilityRequestFragment";

        protected override Func<Fragment> FragmentConstructor => () => { return new UnavailabilityRequestFragment(); };

        protected override void HandleActivityCancel()
        {
            // Declining the prompt runs an empty handler, so nothing is reset and the screen
            // stays.
            if(!controller.NewRequest)
            {
                DialogHelper.ShowAreYouSure(this, GetString(Resource.String.DaysAreYouSureUnavailability),
                                   (x, y) =>
                                   {
                                       controller.ResetControllerPropertyValues();
                                       Finish();
                                   },
                                  (x, y) => { });
            }
            else
            {
                controller.ResetControllerPropertyValues();
                Finish();
            }
        }

        protected override void OnPause()
        {
            controller.OnActivityStop();
            base.OnPause();
        } 
    }
}
