/*
 * Hosts the bulk agreement flow for operated-plant bookings in two tabs, a booking list and a
 * signature page, which share one BulkAcceptanceController. The bookings arrive as JSON in the
 * starting intent. Leaving the screen sends the current bookings back as JSON with result Ok.
 * Editing a booking opens BulkAgreementEditActivity, and the booking string it returns is passed
 * to the controller.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.BulkAcceptance;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments;
using Object = Java.Lang.Object;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.BulkAgreement
{
// ReSharper disable once ClassNeverInstantiated.Global
    [Activity(Label = "@string/BulkAgreement", WindowSoftInputMode = SoftInput.AdjustResize)]
    class BulkAgreementActivity : MVVMMultiFragmentActivityBase<BulkAcceptanceController>
    {
        /// <summary>
        /// Intent extra keys and request code shared with callers and child screens:
        /// BulkAcceptanceKey carries the bookings back and BookingKey carries an edited booking.
        /// </summary>
        public const String BookingsToAgreeKey = "BookingsToAgreeKey";
        public const String BookingKey = "BookingKey";
        public const Int32 CompleteRequestCode = 1;
        public const String BulkAcceptanceKey = "BulkAcceptanceKey";

        protected override BulkAcceptanceController BuildNewController()
        {
            // The caller must put the bookings to agree, serialized as a JSON collection, under
            // BookingsToAgreeKey.
            ObservableCollection<OperatedPlantBookingModel> daysToAgree =
                JsonConvert.DeserializeObject<ObservableCollection<OperatedPlantBookingModel>>(Intent.GetStringExtra(BookingsToAgreeKey));
            // StartEditActivity is handed to the controller as DispatchEditableBooking, so the
            // controller decides when the edit screen opens.
            var newctrl =
                new BulkAcceptanceController.CtorInputs()
                {
                    DaysToAgree = daysToAgree,
                    DispatchEditableBooking = StartEditActivity
                };
            return new BulkAcceptanceController(Session, newctrl);
        }

        protected override void SetupTabs()
        {
            tabManager = new TabManager(this, GetFragment, 1);
            // The list tab is tagged with the short class name and the signature tab with the full
            // type name; GetFragment compares against the same forms, so both places must change
            // together.
            tabManager.AddFragment(Resource.String.BulkAgreementBookingList, nameof(BulkAgreementBookingListFragment));
            tabManager.AddFragment(Resource.String.BulkAgreement, typeof(BulkAgreementSignatureFragment).FullName);
        }

        protected override Fragment GetFragment(String tag)
        {
            Fragment ret;
            if (tag == nameof(BulkAgreementBookingListFragment))
            {
                ret = new BulkAgreementBookingListFragment();
            }
            else if (tag == typeof(BulkAgreementSignatureFragment).FullName)
            {
                ret = new BulkAgreementSignatureFragment();
            }
            else
            {
                // Any tag other than the two registered in SetupTabs throws.
                throw new Exception("Unexpected fragment");
            }
            return ret;
        }

        private void StartEditActivity()
        {
            var intent = new Intent(this, typeof(BulkAgreementEditActivity));
            StartActivityForResult(intent, CompleteRequestCode);
        }

        /// <summary>
        /// Back and the Up button both go through OnActivityFinish, so leaving either way returns
        /// Ok with the bookings.
        /// </summary>
        public override void OnBackPressed()
        {
            OnActivityFinish();
        }

        public override Boolean OnOptionsItemSelected(
            IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnActivityFinish();
                return true;
            }
            
            return base.OnOptionsItemSelected(item);
        }

        void OnActivityFinish()
        {
            // Days are unchecked before serializing, so the returned JSON carries no selection.
            // Reset runs only after the JSON string is built, so it cannot change the payload.
            controller.UnCheckAllDays();
            Intent intent = new Intent();
            String daysToAgreeJson = JsonConvert.SerializeObject(controller.BookingsToAgree);
            intent.PutExtra(BulkAcceptanceKey, daysToAgreeJson);
            SetResult(Result.Ok, intent);
            controller.Reset();
            Finish();
        }

        protected override void OnActivityResult(Int32 requestCode, Result resultCode, Intent data)
        {
            if (requestCode == CompleteRequestCode &&
                resultCode == Result.Ok)
            {
                // The edit screen's booking comes back as a string under BookingKey; results with
                // another code or not Ok are ignored.
                String bookingModelIn = data.GetStringExtra(BookingKey);
                controller.ProcessAlteredBooking(bookingModelIn);
            }
        }
    }
}
