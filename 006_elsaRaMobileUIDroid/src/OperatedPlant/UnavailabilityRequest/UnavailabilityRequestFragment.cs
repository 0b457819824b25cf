/*
 * Runs the unavailability request form: the fragment inflates its layout, asks the hosting
 * activity to initialise it, and Init then finds the controls once per controller and binds them
 * to UnavailabilityRequestController. Dates and times flow from the controller to their labels
 * through helper objects, description and notes bind both ways, and the type spinner and time
 * checkbox write straight into the controller. Saving validates first and shows a warning for a
 * failed check; otherwise it saves, resets the controller and closes the activity.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using GalaSoft.MvvmLight.Helpers;
using Android.Widget;
using Android.App;
using Android.Views;
using Java.Lang;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.UnavailabilityRequest;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Bindings;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.UnavailabilityRequest
{
    class UnavailabilityRequestFragment : Fragment, IInitializableFragment<UnavailabilityRequestController>
    {
        private UnavailabilityRequestController controller;
        private View v;
        /// <summary>
        /// Maps each failing validation result to the warning text BtnSaveOnClick shows.
        /// </summary>
        private Dictionary<UnavailabilityRequestResult, string> validationDictionary;
        /// <summary>
        /// Every binding made in SetupControls, kept so OnDestroy can detach them.
        /// </summary>
        private List<Binding> bindings = new List<Binding>();

        public TextView StartDate { get; private set; }
        public TextView EndDate { get; private set; }
        public CheckBox ChkEnableTimes { get; set; }
        public RelativeLayout TimePeriodLayout { get; set; }
        public TextView StartTime { get; private set; }
        public TextView EndTime { get; private set; }
        public Spinner SpiType { get; set; }
        public EditText EditDescription { get; set; }
        public EditText EditNotes { get; set; }
        public Button BtnSave { get; set; }

        public void Init(UnavailabilityRequestController controller)
        {
            // The messages are rebuilt on every call, even when the controller is unchanged.
            validationDictionary = new Dictionary<UnavailabilityRequestResult, string>
            {
                { UnavailabilityRequestResult.RequestEndTimeLaterThanStart, Resources.GetString(Resource.String.DATE_REQ_START_END_VALIDATION) },
                { UnavailabilityRequestResult.RequestDatesClash, Resources.GetString(Resource.String.DATE_REQ_CLASH_VALIDATION) }
            };

            // Controls are found and bound only when a different controller arrives, so repeated
            // Init calls with the same controller add no duplicate bindings or event handlers, and
            // only then is the request marked new.
            if (this.controller != controller)
            {
                this.controller = controller;
                SetupControls();
                controller.NewRequest = true; 
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Kept in v because SetupControls looks up every control in it, so Init must come
            // after this method.
            v = inflater.Inflate(Resource.Layout.UnavailabilityRequest, container, false);
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // If the host is not this single-fragment base type, the fragment is not initialised
            // here and its controls stay unset.
            var activity = Activity as MVVMSingleFragmentActivityBase<UnavailabilityRequestController>;
            if (activity != null)
            {
                activity.InitializeFragment(this);
            }
        }

        public override void OnDestroy()
        {
            // Bindings are only created in Init, so they are detached when the fragment is
            // destroyed rather than on stop, keeping them live across a stop and restart.
            foreach (var b in bindings)
            {
                b.Detach();
            }
            base.OnDestroy();
        }

        public override void OnResume()
        {
            // Re-applies the time panel visibility from the checkbox state, which relies on
            // SetupControls having already run.
            TimePeriodLayout.Visibility = ChkEnableTimes.Checked.BoolToVisibility();
            v?.PostInvalidate();
            base.OnResume();
        }

        private void SetupControls()
        {
            StartDate = v.FindViewById<TextView>(Resource.Id.txt_start_date);
            EndDate = v.FindViewById<TextView>(Resource.Id.txt_end_date);
            ChkEnableTimes = v.FindViewById<CheckBox>(Resource.Id.chkEnableTimes);
            TimePeriodLayout = v.FindViewById<RelativeLayout>(Resource.Id.timeModepanel);
            StartTime = v.FindViewById<TextView>(Resource.Id.txt_start_time);
            EndTime = v.FindViewById<TextView>(Resource.Id.txt_end_time);
            SpiType = v.FindViewById<Spinner>(Resource.Id.spinner_type);
            EditDescription = v.FindViewById<EditText>(Resource.Id.edit_description);
            EditNotes = v.FindViewById<EditText>(Resource.Id.edit_notes);
            BtnSave = v.FindViewById<Button>(Resource.Id.btn_save);

            SetUpTypeAdapter();

            // Each helper is given a getter and a setter for one controller property plus the
            // FragmentManager; the bindings below call its UpdateText whenever that property
            // changes.
            var startDateLabelHelper = new TextViewDateBindingHelper(StartDate, () => controller.StartDate, time => controller.StartDate = time, FragmentManager);
            var endDateLabelHelper = new TextViewDateBindingHelper(EndDate, () => controller.EndDate, time => controller.EndDate = time, FragmentManager);
            var startTimeLabelHelper = new TextViewTimeBindingHelper(StartTime, () => controller.StartTime, time => controller.StartTime = time, FragmentManager);
            var endTimeLabelHelper = new TextViewTimeBindingHelper(EndTime, () => controller.EndTime, time => controller.EndTime = time, FragmentManager);

            bindings.Add(this.SetBinding(() => controller.StartDate).WhenSourceChanges(() => startDateLabelHelper.UpdateText()));
            bindings.Add(this.SetBinding(() => controller.EndDate).WhenSourceChanges(() => endDateLabelHelper.UpdateText()));
            bindings.Add(this.SetBinding(() => controller.StartTime).WhenSourceChanges(() => startTimeLabelHelper.UpdateText()));
            bindings.Add(this.SetBinding(() => controller.EndTime).WhenSourceChanges(() => endTimeLabelHelper.UpdateText()));
            // Description and notes bind both ways, so typing updates the controller and
            // controller changes show in the fields.
            bindings.Add(this.SetBinding(() => controller.Description, () => EditDescription.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.Notes, () => EditNotes.Text, BindingMode.TwoWay));

            ChkEnableTimes.Click += ChkEnableTimes_Click;
            SpiType.ItemSelected += SpiTypeOnItemSelected;
            BtnSave.Click += BtnSaveOnClick;
        }

        private void BtnSaveOnClick(object sender, EventArgs e)
        {
            // A failed result shows its mapped message and leaves the form open with the entered
            // values.
            var validationResult = controller.ValidateRequestParameters();
            if (validationResult != UnavailabilityRequestResult.ValidRequest)
            {
                DialogHelper.ShowWarning(Activity, string.Empty, validationDictionary[validationResult]);
                return;
            }

            // Reset runs after the save so the saved request still carries the entered values; the
            // activity then finishes.
            controller.SaveUnavailabilityRequest();
            controller.ResetControllerPropertyValues();
            Activity.Finish();
        }

        private void SpiTypeOnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The spinner position is stored as the reason index, so it follows the order of
            // GetUnavailabilityTypes: 0 is the permitted type and 4 the other type.
            controller.UnavailabilityReasonIndex = e.Position;
        }

        private void SetUpTypeAdapter()
        {
            var adapter = new ArrayAdapter<string>(Activity, global::Android.Resource.Layout.SimpleSpinnerItem, GetUnavailabilityTypes());
            adapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            SpiType.Adapter = adapter;
        }

        private string[] GetUnavailabilityTypes()
        {
            // The order here defines the reason index the controller receives, so reordering
            // changes what each index means.
            return new[] {
                Resources.GetString(Resource.String.DATE_REQ_TYPE_PERMITTED),
                Resources.GetString(Resource.String.DATE_REQ_TYPE_RESERVED),
                Resources.GetString(Resource.String.DATE_REQ_TYPE_SCHEDULED),
                Resources.GetString(Resource.String.DATE_REQ_TYPE_UNPERMITTED),
                Resources.GetString(Resource.String.DATE_REQ_TYPE_OTHER) };
        }

        void ChkEnableTimes_Click(object sender, EventArgs e)
        {
            TimePeriodLayout.Visibility = ChkEnableTimes.Checked.BoolToVisibility();
            // Turning times off resets them to cover today from 00:00 to 23:59, as for a whole-day
            // request; turning them on keeps the current values.
            if (ChkEnableTimes.Checked == false)
            {
                controller.StartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                controller.EndTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 0);
            }
            v.PostInvalidate();
        }
    }
}
