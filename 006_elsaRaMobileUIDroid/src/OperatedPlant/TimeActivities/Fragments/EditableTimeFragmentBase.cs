using Android.App;
using Android.Content;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;
using elsaRa.Mobile.UI.Droid.Support;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments
{
    public abstract partial class EditableTimeFragmentBase<TController> : TimeFragmentBase<TController>
        where TController : IEditableTimeController, IMVVMController
    {
        /// <summary>
        /// Request code for the period editor, kept apart from the signature request code 1 so
        /// results are not confused.
        /// </summary>
        public const int EditTimeSpansRequestCode = 2;

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A cancelled editor changes nothing. On Ok the editor's intent must carry
            // "TimePeriodKey", which the controller parses into the period.
            if ((int)resultCode == (int)Result.Ok)
            {
                var serializedDataString = data.GetStringExtra("TimePeriodKey");

                controller.UpdateTimeSheetPeriod(serializedDataString);
            }
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            // Handlers are added on each SetupControls call, so a repeated Init would fire them
            // twice per click.
            ListView.ItemClick += ListViewOnItemClick;
            ListView.ItemLongClick += ListView_ItemLongClick;
        }
    }
}
