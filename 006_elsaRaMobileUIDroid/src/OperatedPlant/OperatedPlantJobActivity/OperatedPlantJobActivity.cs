/*
 * Shows one operated plant job in two tabs, a header and a diary, and both tabs share one
 * OperatedPlantJobController. That controller is built from the job whose rec id arrives in the
 * launching intent. The controller gets three callbacks that open the time screens; two of those
 * screens start for result, and their results come back through OnActivityResult as a booking
 * string the controller processes. The controller's OpenBookingsFound event is subscribed in
 * OnCreate and unsubscribed in OnDestroy. Each time it fires, the user answers a yes/no dialog
 * whose choice goes back through the event arguments.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.OperatedPlantJobController;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities;
using System;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.OperatedPlantJobActivity
{

    [Activity(Label = "@string/OperatedPlantJob", WindowSoftInputMode = SoftInput.StateUnspecified | SoftInput.AdjustResize)]
    class OperatedPlantJobActivity : MVVMMultiFragmentActivityBase<OperatedPlantJobController>
    {
        /// <summary>
        /// Intent extra key holding the rec id of the job to load, read in BuildNewController.
        /// </summary>
        public const string MyScheduleItemKey = "OperatedPlantJob";
        /// <summary>
        /// Extra key under which the time screens return the altered booking string.
        /// </summary>
        public const string BookingKey = "BookingKey";
        /// <summary>
        /// Tags passed to the tab manager and matched in GetFragment, so they must stay equal to
        /// its switch cases.
        /// </summary>
        private const string HeaderFragment = "HeaderFragment";
        private const string ScheduleFragment = "ScheduleFragment";
        /// <summary>
        /// Request codes for the two time screens; OnActivityResult acts only on these two.
        /// </summary>
        public const int CaptureTimeRequestCode = 1;
        public const int EditTimeRequestCode = 2;

        #region Setup

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Removed again in OnDestroy so the controller stops calling into this activity once
            // it is gone.
            controller.OpenBookingsFound += Controller_OpenBookingsFound;
        }
        #endregion

        #region Events
        public override void OnBackPressed()
        {
            // AbandonAndClose only calls Finish, so back and the toolbar home button both close
            // without a prompt.
            AbandonAndClose();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                AbandonAndClose();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // The controller is told the screen is stopping on every pause, not only when it is
            // destroyed.
            controller.OnActivityStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Guarded so teardown does not throw when no controller exists.
            if (controller != null)
            {
                controller.OpenBookingsFound -= Controller_OpenBookingsFound;
            }
        }
        #endregion

        #region Override Methods

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == EditTimeRequestCode || requestCode == CaptureTimeRequestCode)
            {

                // Both request codes return the booking the same way, under BookingKey. A false
                // result from the controller means the booking was not taken in, and the user sees
                // the already-added warning.
                if (resultCode == Result.Ok)
                {
                    var returnedBooking = data.GetStringExtra(BookingKey);
                    var processed = controller.ProcessAlteredBooking(returnedBooking);

                    if (!processed)
                    {
                        DialogHelper.ShowWarning(this, Resource.String.NotAddedTitle, Resource.String.ScheduleAlreadyAdded);
                    }
                }
            }
        }

        protected override OperatedPlantJobController BuildNewController()
        {
            var recId = Intent.GetStringExtra(MyScheduleItemKey);
            var helper = new OperatedPlantHelper(Session);
            // Loads the job from the local database by the rec id passed in the intent.
            var scheduleItem = helper.GetFromInternalDbByRecId(recId);

            // The time-capture callback runs StartTimeEditActivity, which opens
            // CaptureTimeActivity with EditTimeRequestCode. The editable callback runs
            // StartTimeCaptureActivity, which opens EditTimeActivity with CaptureTimeRequestCode.
            // The agreed callback opens AgreedTimeActivity without a result.
            var inputs = new OperatedPlantJobController.CtorInputs()
            {
                OperatedPlantJob = scheduleItem,
                DispatchTimeCaptureBookingActivity = StartTimeEditActivity,
                DispatchEditableBookingActivity = StartTimeCaptureActivity,
                DispatchAgreedBookingActivity = StartAgreedTimeActivity
            };

            var cont = new OperatedPlantJobController(Session, inputs);
            return cont;
        }

        protected override void SetupTabs()
        {
            // Tabs appear in the order added: the plant header first, then the diary.
            tabManager = new Support.TabManager(this,
                                                 GetFragment,
                                                 Resource.Id.OperatedPlantJobContainer);

            tabManager.AddFragment(Resource.String.OperatedPlant, HeaderFragment);
            tabManager.AddFragment(Resource.String.Diary, ScheduleFragment);
        }

        protected override Fragment GetFragment(string tag)
        {
            Fragment fragment = null;
            // An unknown tag returns null.
            switch (tag)
            {
                case HeaderFragment:
                    fragment = new OperatedPlantJobHeaderFragment();
                    break;
                case ScheduleFragment:
                    fragment = new OperatedPlantJobScheduleFragment();
                    break;
            }
            return fragment;
        }
        #endregion

        #region Methods

        void AbandonAndClose()
        {
            Finish();
        }

        void StartTimeCaptureActivity()
        {
            var editTimeIntent = new Intent(this, typeof(EditTimeActivity));
            StartActivityForResult(editTimeIntent, CaptureTimeRequestCode);
        }

        void StartTimeEditActivity()
        {
            var captureTimeIntent = new Intent(this, typeof(CaptureTimeActivity));
            StartActivityForResult(captureTimeIntent, EditTimeRequestCode);
        }

        void StartAgreedTimeActivity()
        {
            var agreedTimeIntent = new Intent(this, typeof(AgreedTimeActivity));
            // Started without a request code, so nothing from this screen reaches
            // OnActivityResult.
            this.StartActivity(agreedTimeIntent);
        }
        #endregion

        #region PodController Events
        void Controller_OpenBookingsFound(object sender, YesNoDialogEventArgs e)
        {
            // Marshalled to the UI thread in case the event is raised elsewhere. The dialog has an
            // empty title, and the user's answer is passed back through the event's YesHandler or
            // NoHandler.
            RunOnUiThread(() =>
            {
                DialogHelper.ShowYesNo(this, string.Empty, Resources.GetString(Resource.String.UnConfirmedBookingExists), (x, y) =>
                {
                    e.YesHandler();
                }
                    , (x, y) =>
                    {
                        e.NoHandler();
                    });
            });
        }

        #endregion
    }
}
