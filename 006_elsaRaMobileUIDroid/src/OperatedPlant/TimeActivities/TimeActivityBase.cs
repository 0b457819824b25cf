using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities
{
    /// <summary>
    /// Base for the tabbed screens that edit a booking's time: the controller keeps its state while
    /// the screen is paused, and leaving hands the booking back to the caller under BookingKey.
    /// </summary>
    internal abstract class TimeActivityBase<TController> : MVVMMultiFragmentActivityBase<TController>
        where TController : IMVVMController, IEditableTimeController
    {
        protected override void OnPause()
        {
            base.OnPause();
            controller.OnActivityStop();
        }

        protected override void RequestCancel()
        {
            controller.OnActivityFinish();
        }

        protected void PassDataBack(string booking)
        {
            var intent = new Intent();
            intent.PutExtra(OperatedPlantJobActivity.OperatedPlantJobActivity.BookingKey, booking);
            SetResult(Result.Ok, intent);
            controller.Reset();
            Finish();
        }
    }
}
