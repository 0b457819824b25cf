/*
 * Results tab for the checklist: it binds the state's result lines through PODChecklistAdapter and
 * hides the test-ID field.
 */
using Android.Views;
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.PODChecklists
{
    class PODChecklistResultsFragment : TestResultsFragment
    {
        /// <summary>
        /// new hides the base tag, so the activity's tab and factory use this distinct value.
        /// </summary>
        public new const string FragmentTag = "PODChecklistResultsFragment";

        protected override void SetAdapter()
        {
            adapter = new PODChecklistAdapter(Activity, controller.State.Results, controller);
            ListAdapter = adapter;
        }

        protected override void SetupControls(View view)
        {
            base.SetupControls(view);
            view.FindViewById(Resource.Id.txtTestID).Visibility = ViewStates.Gone;
        }
    }
}
