/*
 * Edits a booking's time in two tabs, the period list and then the customer's signature.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments.SignatureCapture;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities
{
    /// <summary>
    /// A booking's time periods to edit, then the customer's signature to agree them.
    /// </summary>
    [Activity(Label = "@string/EditTime", WindowSoftInputMode = SoftInput.AdjustResize)]
    class EditTimeActivity : TimeActivityBase<EditTimeController>
    {
        protected override EditTimeController BuildNewController()
        {
            // PassDataBack is the controller's way out: it puts the booking string under
            // BookingKey, sets Result.Ok, resets the controller and finishes, so the caller
            // receives the edited booking.
            return new EditTimeController(Session, PassDataBack);
        }

        protected override void SetUpFragmentList()
        {
            // The edit tab is listed before the signature tab.
            fragments = new List<FragmentDetails>
            {
                new FragmentDetails { LabelId = Resource.String.EditTimeFragment, FragmentType = typeof(EditTimeFragment) },
                new FragmentDetails { LabelId = Resource.String.Signature, FragmentType = typeof(EditTimeSignatureFragment) }
            };
        }
    }
}
