/*
 * Results tab of a test. It is given the controller by its host activity, rebuilds its list
 * adapter over the state's result lines on every state change, and binds the overall-result
 * spinner to the state by position. Its Save buttons store the test and, on success, call the
 * controller's CompleteActivity callback. Subclasses replace SetupControls, SetAdapter and
 * SetUpControlsThatNeedTheController to show the extra controls that this tab hides.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    /// <summary>
    /// Results tab of a test: one row per result line, the overall result, and the buttons that
    /// pass every line, save the test or move on to the signature.
    /// </summary>
    class TestResultsFragment : ListFragment
    {
        /// <summary>
        /// This tag is what the activities' GetFragment and SetupTabs use to create this tab.
        /// </summary>
        public const string FragmentTag = "TestResultsFragment";

        protected TestController controller;
        protected TestResultLineAdapter adapter;

        protected Button btnPassAll;
        protected Button btnSave;
        protected Button btnSaveIncomplete;
        protected Button btnContinue;
        protected Spinner spiOverallResult;
        protected Spinner spiCustomOverallResult;
        protected LinearLayout llApproval;
        protected RadioButton radRequiresApproval;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.test_results, container, false);
            SetupControls(view);
            return view;
        }

        protected virtual void SetupControls(View view)
        {
            btnPassAll = view.FindViewById<Button>(Resource.Id.btnPassAll);
            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
            btnSaveIncomplete = view.FindViewById<Button>(Resource.Id.btnSaveIncomplete);
            btnContinue = view.FindViewById<Button>(Resource.Id.btnContinue);
            spiOverallResult = view.FindViewById<Spinner>(Resource.Id.spiOverallResult);
            spiCustomOverallResult = view.FindViewById<Spinner>(Resource.Id.spiCustomOverallResult);
            llApproval = view.FindViewById<LinearLayout>(Resource.Id.llApproval);
            radRequiresApproval = view.FindViewById<RadioButton>(Resource.Id.radRequiresApproval);

            // The handlers read the controller field when clicked, so Init must have run by then.
            btnPassAll.Click += (s, e) => controller.PassAll();
            btnSave.Click += (s, e) => Save(false);
            btnSaveIncomplete.Click += (s, e) => Save(true);
            // The signature tab is the last one; saving happens there.
            btnContinue.Click += (s, e) => Activity.ActionBar.SetSelectedNavigationItem(Activity.ActionBar.TabCount - 1);
            // This also fires when RefreshState calls SetSelection, writing the same value back
            // into the state.
            spiOverallResult.ItemSelected += (s, e) =>
            {
                // The list holds Fail at 0 and Pass at 1, as the enum does.
                controller.State.OverallResult = (TestFormState.OverallResultEnum)e.Position;
            };
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            (Activity as IFragmentActivity)?.InitializeFragment(this);
        }

        public void Init(TestController controller)
        {
            // Subscribing only when the controller changes keeps repeated Init calls from adding
            // the handler twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                controller.FormStateChanged += controller_FormStateChanged;
            }
            // The spinner's positions must follow the enum's order, because both the handler and
            // RefreshState convert by position.
            spiOverallResult.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, controller.GetOverallResultList());
            SetUpControlsThatNeedTheController();
            // Here rather than in SetUpControlsThatNeedTheController, which the extended test's
            // results replace: with a signature to capture the test is saved from the signature tab.
            btnSave.Visibility = controller.CaptureSignature ? ViewStates.Gone : ViewStates.Visible;
            RefreshState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        /// <summary>
        /// A new adapter is built over the state's Results list on each refresh instead of updating
        /// the old one.
        /// </summary>
        protected virtual void SetAdapter()
        {
            adapter = new TestResultLineAdapter(Activity, controller.State.Results, controller);
            ListAdapter = adapter;
        }

        /// <summary>
        /// With a signature to capture Continue leads to the signature tab.
        /// </summary>
        protected virtual void SetUpControlsThatNeedTheController()
        {
            // The generic results hide Save Incomplete, the custom overall result and the approval
            // controls; subclasses that override this can show them.
            btnSaveIncomplete.Visibility = ViewStates.Gone;
            spiCustomOverallResult.Visibility = ViewStates.Gone;
            llApproval.Visibility = ViewStates.Gone;
            btnContinue.Visibility = controller.CaptureSignature ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The activity is only completed when SaveTest returns true; otherwise the user stays on
        /// the tab. The partialSave flag comes from the Save Incomplete button.
        /// </summary>
        private void Save(bool partialSave)
        {
            if (controller.SaveTest())
            {
                controller.CompleteActivity(partialSave);
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(RefreshState);
        }

        private void RefreshState()
        {
            // Before a test is loaded Results is null, so the list and spinner are left as they
            // are.
            if (controller.State.Results == null)
            {
                return;
            }
            SetAdapter();
            // The enum value is the spinner position, so Pass selects position 1.
            spiOverallResult.SetSelection((int)controller.State.OverallResult);
        }
    }
}
