/*
 * Lists the off-hire checklists from a contract off-hire controller and opens PODChecklistActivity
 * for any that has not passed. Init attaches the controller and builds the adapter when checklists
 * already exist, and RefreshState rebuilds the visible list on resume and on each
 * FormStateChanged. The POD number of the tapped checklist is kept in podNo, and also in the saved
 * instance state, so the returned result can be tied back to it in office sessions.
 */
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.ServiceModule.PODChecklists;
using Resource = elsaRa.Mobile.UI.Droid.Resource;
using JourneyType = elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel.ProofOfDelType;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    class OHChecklistsFragment : ListFragment
    {
        /// <summary>
        /// Distinguishes the checklist activity's result from other results, which are passed to
        /// the base class.
        /// </summary>
        private const int TestActivityRequestCode = 1;

        private TestsAdapter adapter;
        private ContractOffHireControllerBase controller;
        private long podNo; // set in OnListItemClick, used when the checklist result comes back

        /// <summary>
        /// Throws ArgumentNullException on a null controller. The FormStateChanged handler is
        /// attached only when the controller changes, so repeated calls with the same controller
        /// don't duplicate it.
        /// </summary>
        public void Init(ContractOffHireControllerBase activityController)
        {
            if (activityController == null)
            {
                throw new System.ArgumentNullException(nameof(activityController));
            }

            if (controller != activityController)
            {
                controller = activityController;

                controller.FormStateChanged += Controller_FormStateChanged;
            }

            // With no checklists, no adapter is created here; RefreshState creates it once the
            // checklists are available.
            if (controller.State.Checklists != null)
            {
                adapter = new TestsAdapter(Activity, controller.State.Checklists);
                ListAdapter = adapter;
                // Drops the list dividers here too, since this adapter is created after
                // OnViewCreated.
                ListView.Divider = null;

                controller.RefreshChecklistResults();
            }
        }

        /// <summary>
        /// Restores podNo so a checklist result that arrives after the fragment was recreated still
        /// refers to the tapped POD.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (savedInstanceState != null)
                podNo = savedInstanceState.GetLong("OHChecklistPODNo");
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutLong("OHChecklistPODNo", podNo);
        }

        /// <summary>
        /// The hosting activity must implement IFragmentActivity and call Init, because the next
        /// line uses the controller.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var activity = Activity as IFragmentActivity;
            if (activity != null)
                activity.InitializeFragment(this);

            controller.RefreshChecklistResults();
        }

        //We need to make sure we save the form state when paused
        public override void OnPause()
        {
            base.OnPause();
            controller.SaveState();
        }

        public override void OnResume()
        {
            base.OnResume();
            RefreshState();
        }

        /// <summary>
        /// Taps on passed checklists do nothing. A failed one records its POD number, then opens
        /// the checklist for OffHire, with the POD number sent as a string and the journey type as
        /// an int.
        /// </summary>
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            PODFormStateChecklist item = adapter[position];

            if (!item.Passed)
            {
                podNo = item.PODNo;

                var intent = new Android.Content.Intent(Activity, typeof(PODChecklistActivity));

                intent.PutExtra("ContNo", item.ContNo);
                intent.PutExtra("PODNo", item.PODNo.ToString());
                intent.PutExtra("ItemNo", item.ItemNo);
                intent.PutExtra("TestCode", item.TestCode);
                intent.PutExtra("JobWizardFormStateTestKey", item.Key);
                intent.PutExtra("JourneyType", (int)JourneyType.OffHire);
                intent.PutExtra("IsXHire", item.XHireItem);

                this.StartActivityForResult(intent, TestActivityRequestCode);
            }
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ListView.SetBackgroundColor(Resources.GetColor(Resource.Color.LightGray));
            ListView.Divider = null;
        }

        /// <summary>
        /// On an Ok result the checklist results are refreshed. In office sessions the returned
        /// mobile record id is then stored against the podNo saved at tap time. Non-Ok results for
        /// this request code are ignored.
        /// </summary>
        public override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Android.App.Result resultCode, Android.Content.Intent data)
        {
            if (requestCode == TestActivityRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    controller.RefreshChecklistResults();

                    if (controller.Session.IsOffice)
                    {
                        string mobileRecId = data.GetStringExtra("mobileRecIdKey");
                        string testRecId = data.GetStringExtra("TestRecId");
                        controller.UpdateMobileRecId(mobileRecId, podNo);
                    }
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= Controller_FormStateChanged;
            }
        }

        private void Controller_FormStateChanged(object sender, System.EventArgs e)
        {
            // When the fragment has no activity, the refresh is skipped; OnResume refreshes it
            // later.
            Activity?.RunOnUiThread(RefreshState);
        }

        /// <summary>
        /// When the controller returns null, nothing changes. The first non-null list creates the
        /// adapter from State.Checklists, and every call then replaces the adapter's rows with the
        /// visible list.
        /// </summary>
        private void RefreshState()
        {
            //We get the checklists every time. It is less complicated than figuring out if one has been added
            var list = controller.GetVisibleChecklists();

            if (list != null)
            {
                if (adapter == null)
                {
                    adapter = new TestsAdapter(Activity, controller.State.Checklists);
                    ListAdapter = adapter;
                }

                adapter.UpdateItems(list); // this will refresh the complete visible status
                controller.RefreshChecklistResults();
            }
        }

        /// <summary>
        /// Each row shows "code - title", for example "T1 - Brakes". The details text is cleared
        /// and the default result is hidden. A passed checklist shows the PageComplete image and
        /// any other shows ArrowRight.
        /// </summary>
        private class TestsAdapter : ModelAdapter<PODFormStateChecklist>
        {
            public TestsAdapter(Activity context, List<PODFormStateChecklist> items) : base(context, items) { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var rootView = GetLayout(convertView, Resource.Layout.test_trailer_list_item);

                PODFormStateChecklist item = this[position];
                rootView.FindViewById<TextView>(Resource.Id.tvTestCode).Text = item.TestCode + " - " + item.TestTitle;
                rootView.FindViewById<TextView>(Resource.Id.tvTestDetails).Text = string.Empty;
                rootView.FindViewById<TextView>(Resource.Id.tvTestDefaultResult).Visibility = ViewStates.Gone;

                if (item.Passed)
                {
                    rootView.FindViewById<ImageView>(Resource.Id.testResultImage).SetImageResource(Resource.Drawable.PageComplete);
                }
                else
                {
                    rootView.FindViewById<ImageView>(Resource.Id.testResultImage).SetImageResource(Resource.Drawable.ArrowRight);
                }

                return rootView;
            }
        }
    }
}
