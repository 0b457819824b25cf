/*
 * Runs live time capture for today's booking in two tabs, the capture form and the customer's
 * signature. The controller is given delegates from this activity: PassDataBack to hand the
 * booking back, AskTravel for the outbound and return travel questions, and ShowDefects for the
 * machine inspection. A yes to a travel question opens the travel period form, and its result
 * comes back to this activity, which adds the period to the controller.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments.SignatureCapture;
using elsaRa.Mobile.UI.Droid.ServiceModule.MandatoryInspection;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities
{
    /// <summary>
    /// Today's booking timed with start and stop, with the travel questions, the machine's defect
    /// check and the customer's signature.
    /// </summary>
    [Activity(Label = "@string/CaptureTime", WindowSoftInputMode = SoftInput.AdjustResize)]
    class CaptureTimeActivity : TimeActivityBase<CaptureTimeController>
    {
        protected override CaptureTimeController BuildNewController()
        {
            return new CaptureTimeController(new CtorInputs
            {
                Session = Session,
                SetActivityResult = PassDataBack,
                AskTravelQuestion = () => AskTravel(false),
                AskReturnTravelQuestion = () => AskTravel(true),
                ShowDefects = ShowDefects
            });
        }

        protected override void SetUpFragmentList()
        {
            fragments = new List<FragmentDetails>
            {
                new FragmentDetails { LabelId = Resource.String.CaptureTime, FragmentType = typeof(CaptureTimeFragment) },
                new FragmentDetails { LabelId = Resource.String.Signature, FragmentType = typeof(TimeCaptureSignatureFragment) }
            };
        }

        private void AskTravel(bool returnTravel)
        {
            // Only a yes opens the form; a no does nothing. The booking date goes as JSON under
            // CurrentDateKey and the return flag under ReturnTravelKey, with CaptureTimeFragment's
            // request code 3.
            DialogHelper.ShowYesNo(this, string.Empty, GetString(returnTravel ? Resource.String.ReturnTravelQuestion : Resource.String.TravelQuestion), () =>
            {
                var intent = new Intent(this, typeof(AddTravelTimespanActivity));
                intent.PutExtra("CurrentDateKey", JsonConvert.SerializeObject(controller.Booking.Date));
                intent.PutExtra("ReturnTravelKey", returnTravel);
                StartActivityForResult(intent, CaptureTimeFragment.AddTravelRequestCode);
            }, () => { });
        }

        private void ShowDefects()
        {
            // Started without a request code, so nothing from the inspection comes back to this
            // screen.
            var intent = new Intent(this, typeof(OperatedPlantInspectionActivity));
            intent.PutExtra(OperatedPlantInspectionActivity.ItemNumberKey, controller.MachineItemNo);
            intent.PutExtra(OperatedPlantInspectionActivity.OperatedPlantTestDefKey, controller.OperatedPlantTestDef);
            StartActivity(intent);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // For request code 3, an Ok result carries the new period as a string under
            // TimePeriodKey, which the controller adds; a cancelled form adds nothing.
            if (requestCode == CaptureTimeFragment.AddTravelRequestCode && resultCode == Result.Ok)
            {
                controller.AddTimeSheetPeriod(data.GetStringExtra("TimePeriodKey"));
            }
        }
    }
}
