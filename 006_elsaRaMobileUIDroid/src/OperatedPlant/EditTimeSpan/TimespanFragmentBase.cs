/*
 * Shared base for the timespan entry fragments: it binds the start and end date and time text
 * views to a controller derived from TimespanControllerBase, checks the range on save and returns
 * the period to the caller. In OnActivityCreated the fragment passes itself to the host's
 * InitializeFragment, and Init, which receives the controller, runs SetupControls, so subclasses
 * must inflate v in OnCreateView first. A valid save serializes the period to JSON, wraps it with
 * the overridable BuildIntent and sets it as an Ok result; otherwise a warning names the failed
 * check.
 */
using Android.Widget;
using Android.Views;
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan;
using elsaRa.Mobile.UI.Droid.Support.Bindings;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.CommonData.Enums;
using Newtonsoft.Json;
using Android.Content;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan
{
    public abstract class TimespanFragmentBase<TController> : Android.App.Fragment, IInitializableFragment<TController> where TController : TimespanControllerBase
    {
        protected TController controller;
        protected View v;

        /// <summary>
        /// Every binding made in SetupControls is collected here so that OnDestroy can detach it.
        /// </summary>
        List<Binding> bindings = new List<Binding>();

        /// <summary>
        /// Extra key under which the serialized period is placed in the result intent.
        /// </summary>
        public const string TimePeriodKey = "TimePeriodKey";

        public Button Save { get; private set; }
        public TextView NewStartDate { get; private set; }
        public TextView NewEndDate { get; private set; }
        public TextView NewStartTime { get; private set; }
        public TextView NewEndTime { get; private set; }

        public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Only a host of the matching single-fragment activity type starts initialization;
            // under any other activity the controls stay unbound.
            if (Activity is MVVMSingleFragmentActivityBase<TController> hostActivity)
            {
                hostActivity.InitializeFragment(this);
            }
        }

        public void Init(TController controller)
        {
            // SetupControls runs on every call, even when the same controller is passed again.
            if (this.controller != controller)
            {
                this.controller = controller;
            }

            SetupControls();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Detaching stops controller property changes from updating this fragment's views once
            // it is destroyed.
            foreach (var binding in bindings)
            {
                binding.Detach();
            }
        }

        protected virtual Intent BuildIntent(string timePeriodJson)
        {
            var intent = new Intent();
            intent.PutExtra(TimePeriodKey, timePeriodJson);
            return intent;
        }

        protected void SaveClick(object sender, EventArgs e)
        {
            // AmendTimespan, serialization and the Ok result happen only when the check returns
            // Valid; any other result only shows a message and keeps the screen open.
            var validationResult = controller.AreNewDateTimesValid();
            if (validationResult == TimespanValidationEnum.TimespanValidation.Valid)
            {
                controller.AmendTimespan();
                // The period is serialized after AmendTimespan has run on the controller.
                var json = JsonConvert.SerializeObject(controller.MobileTimesheetPeriod);
                var result = BuildIntent(json);

                // The result is set before Finish so that it is delivered with the closing
                // activity.
                Activity.SetResult(Android.App.Result.Ok, result);
                Activity.Finish();
            }
            else
            {
                ShowInvalidMessage(validationResult);
            }
        }

        protected virtual void SetupControls()
        {
            NewStartDate = v.FindViewById<TextView>(Resource.Id.StartDate);
            NewStartTime = v.FindViewById<TextView>(Resource.Id.StartTime);

            NewEndDate = v.FindViewById<TextView>(Resource.Id.EndDate);
            NewEndTime = v.FindViewById<TextView>(Resource.Id.EndTime);

            // Date and time views for the same end share one controller property. For example,
            // picking a new start time writes NewStartDate, and both the start-date and start-time
            // bindings redisplay that value.
            var startDateBinder = new TextViewDateBindingHelper(NewStartDate, () => controller.NewStartDate, (time) => { controller.NewStartDate = time; }, FragmentManager);
            var endDateBinder = new TextViewDateBindingHelper(NewEndDate, () => controller.NewEndDate, (time) => { controller.NewEndDate = time; }, FragmentManager);

            var startTimeBinder = new TextViewTimeBindingHelper(NewStartTime, () => controller.NewStartDate, (time) => { controller.NewStartDate = time; }, FragmentManager);
            var endTimeBinder = new TextViewTimeBindingHelper(NewEndTime, () => controller.NewEndDate, (time) => { controller.NewEndDate = time; }, FragmentManager);


            // Two bindings per property, so one change refreshes both the date text and the time
            // text.
            bindings.Add(this.SetBinding(() => controller.NewStartDate).WhenSourceChanges(startDateBinder.UpdateText));
            bindings.Add(this.SetBinding(() => controller.NewEndDate).WhenSourceChanges(endDateBinder.UpdateText));
            bindings.Add(this.SetBinding(() => controller.NewStartDate).WhenSourceChanges(startTimeBinder.UpdateText));
            bindings.Add(this.SetBinding(() => controller.NewEndDate).WhenSourceChanges(endTimeBinder.UpdateText));


            Save = v.FindViewById<Button>(Resource.Id.SaveTimespan);
            Save.Click += SaveClick;
        }

        void ShowInvalidMessage(TimespanValidationEnum.TimespanValidation validationResult)
        {
            string invalidMessage = string.Empty;

            // Any other non-valid result leaves the message empty, and the warning dialog is still
            // shown.
            switch (validationResult)
            {
                case TimespanValidationEnum.TimespanValidation.StartAndEndTimesIdentical:
                    invalidMessage = Resources.GetString(Resource.String.TimeSpanIdenticalError);
                    break;

                case TimespanValidationEnum.TimespanValidation.EndDateTimeAfterAllowed:
                    // The limit is formatted with DateTime's default culture-based ToString and
                    // put into the resource string's placeholder.
                    invalidMessage = string.Format(Resources.GetString(Resource.String.TimeSpanEndAfterError),
                        controller.GetMaximumDateTime().ToString());
                    break;

                case TimespanValidationEnum.TimespanValidation.StartDateBeforeAllowed:
                    invalidMessage = string.Format(Resources.GetString(Resource.String.TimeSpanStartBeforeError),
                        controller.GetMinimumDateTime().ToString());
                    break;
            }

            DialogHelper.ShowWarning(Activity, string.Empty, invalidMessage);
        }
    }
}
