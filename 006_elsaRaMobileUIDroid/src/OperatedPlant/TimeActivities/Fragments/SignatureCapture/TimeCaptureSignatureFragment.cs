/*
 * Completes signing in the time-capture flow through CaptureTimeController, with the same steps as
 * the editing flow. A valid signature marks the booking time agreed, sends the booking back as
 * JSON under "BookingKey" with an Ok result, resets the controller and finishes the activity. Any
 * other result shows its mapped message and leaves the screen open.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments.SignatureCapture
{
    internal class TimeCaptureSignatureFragment : TimeSheetSignatureBaseFragment<CaptureTimeController>
    {
        protected override void Save_Click(object sender, System.EventArgs e)
        {
            // Each failure value ValidateSignatures can return must be a key here;
            // OverlappingTimeSpans, for example, shows timeperiod_not_agreed.
            var errors = new Dictionary<SignatureValidation, string>
            {
                {SignatureValidation.NoSignature, Resources.GetString(Resource.String.missing_customersignature)},
                {SignatureValidation.NoPrintedName, Resources.GetString(Resource.String.missing_printedname)},
                {SignatureValidation.OverlappingTimeSpans, Resources.GetString(Resource.String.timeperiod_not_agreed)},
            };

            var validation = controller.ValidateSignatures();

            if (validation == SignatureValidation.Success)
            {
                controller.AgreeBookingTime();
                // The booking is serialized once the agreement is recorded and before Reset runs,
                // so the result reflects the agreed state.
                var serializedString = JsonConvert.SerializeObject(controller.Booking);

                var returnIntent = new Intent();
                returnIntent.PutExtra("BookingKey", serializedString);
                Activity.SetResult(Result.Ok, returnIntent);
                controller.Reset();
                Activity.Finish();
            }
            else
            {
                Support.DialogHelper.ShowMessage(Activity, Resources.GetString(Resource.String.error_validating),
                    errors[validation]);
            }
        }
    }
}
