/*
 * Saves the bulk agreement signature. When the controller's signature check succeeds, it marks the
 * booking time agreed, saves the signature, returns the bookings as JSON with result Ok under the
 * activity's key and closes the screen. On any failure it shows the message for that failure.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Enums;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.BulkAcceptance;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments.SignatureCapture;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.BulkAgreement
{
    class BulkAgreementSignatureFragment :
        TimeSheetSignatureBaseFragment<BulkAcceptanceController>
    {
        protected override void Save_Click(
            Object sender, EventArgs e)
        {
            // Each of the four failure results maps to its message; a result that is neither
            // Success nor one of these would make the indexer below throw KeyNotFoundException.
            var messageDictionary = new Dictionary<SignatureValidation, String>
            {
                { SignatureValidation.NoSignature, Resources.GetString(Resource.String.EmptySignatures) },
                { SignatureValidation.NoPrintedName, Resources.GetString(Resource.String.OperatorNameMissing) },
                { SignatureValidation.NoAcceptedDays, Resources.GetString(Resource.String.SignatureMissmatch) },               
                { SignatureValidation.OverlappingTimeSpans, Resources.GetString(Resource.String.TimeSheetSignatureEmpty) }
            };
            var valRes = controller.ValidateSignatures();
            if ( valRes == SignatureValidation.Success)
            {
                controller.AgreeBookingTime();
                controller.SaveSignature();
                Intent intent = new Intent();
                // The bookings are serialized before Reset, so the JSON is built from the bookings
                // as AgreeBookingTime left them.
                String daysToAgreeJson =
                    JsonConvert.SerializeObject(controller.BookingsToAgree);
                intent.PutExtra(BulkAgreementActivity.BulkAcceptanceKey, daysToAgreeJson);
                Activity.SetResult(Result.Ok, intent);
                controller.Reset();
                Activity.Finish();
                return;
            }
            DialogHelper.ShowMessage(Activity, Resources.GetString(Resource.String.BulkAgreement), messageDictionary[valRes]);
        }
    }
}
