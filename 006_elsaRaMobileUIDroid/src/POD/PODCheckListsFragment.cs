/*
 * Lists the proof-of-delivery checklists held in a shared PODController and opens a checklist
 * activity for any checklist that has not passed. Through IFragmentActivity, the hosting activity
 * is asked to hand over the controller by calling Init. Init subscribes to FormStateChanged, binds
 * the adapter to the controller's checklist list and refreshes the results. Both a state change
 * and OnResume rebuild the list from the visible checklists, and OnPause saves the controller
 * state. When a checklist activity returns Ok, the results are refreshed, and for office sessions
 * the returned mobile record id is stored against the POD number remembered at click time.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.ServiceModule.PODChecklists;

namespace elsaRa.Mobile.UI.Droid.POD
{
    class PODCheckListsFragment : ListFragment
    {
        /// <summary>
        /// Request code passed to StartActivityForResult, so that OnActivityResult can tell a
        /// returning checklist activity apart from other results.
        /// </summary>
        private const int TestActivityRequestCode = 1;

        private TestsAdapter adapter;

        private PODController controller;

        /// <summary>
        /// POD number of the checklist opened last. It is kept so that the result handler can
        /// attach the returned record id to the same POD.
        /// </summary>
        private long podNo;

        #region Controls Initialisation and Load

        public void Init(PODController activityController)
        {
            if (activityController == null) throw new ArgumentNullException("activityController");

            // Subscribing only when the controller instance differs stops a repeated Init with the
            // same controller from adding a second handler, which would refresh twice per state
            // change.
            if (this.controller != activityController)
            {
                this.controller = activityController;
                this.controller.FormStateChanged += Controller_FormStateChanged;
            }

            // A new adapter is built on every Init call, over the controller's own checklist list
            // rather than a copy of it.
            this.adapter = new TestsAdapter(Activity, this.controller.State.Checklists);
            ListAdapter = this.adapter;

            this.ListView.Divider = null;

            this.controller.RefreshChecklistResults();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var fragmentActivity = this.Activity as IFragmentActivity;
            if (fragmentActivity != null)
            {
                fragmentActivity.InitializeFragment(this);
            }

            // This runs straight after asking the activity to initialise the fragment. The
            // activity's InitializeFragment must therefore call Init, or controller is still null
            // here.
            this.controller.RefreshChecklistResults();
        }

        #endregion

        #region Activity State

        public override void OnPause()
        {
            base.OnPause();
            // Persists the controller's form state whenever the fragment leaves the foreground.
            this.controller.SaveState();
        }

        public override void OnResume()
        {
            base.OnResume();
            RefreshState();
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var test = this.adapter[position];

            // A passed checklist is not reopened, so tapping it does nothing and podNo keeps its
            // earlier value.
            if (!test.Passed)
            {
                podNo = test.PODNo;
                // The checklist activity reads these extras by key. PODNo is sent as a string,
                // JourneyType as its int value and IsXHire as the item's cross-hire flag.
                var intent = new Intent(Activity, typeof(PODChecklistActivity));
                intent.PutExtra("ContNo", test.ContNo);
                intent.PutExtra("PODNo", test.PODNo.ToString());
                intent.PutExtra("ItemNo", test.ItemNo);
                intent.PutExtra("TestCode", test.TestCode);
                intent.PutExtra("JobWizardFormStateTestKey", test.Key);
                intent.PutExtra("JourneyType", (int)test.JourneyType);
                intent.PutExtra("IsXHire", test.XHireItem);

                StartActivityForResult(intent, TestActivityRequestCode);
            }

        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            this.ListView.SetBackgroundColor(this.Resources.GetColor(Resource.Color.Grey60));
            this.ListView.Divider = null;
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == TestActivityRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    controller.RefreshChecklistResults();

                    // The record id extra is read only for office sessions, and only after an Ok
                    // result from this request code.
                    if (controller.Session.IsOffice)
                    {
                        string mobileRecId = data.GetStringExtra("mobileRecIdKey");
                        this.controller.UpdateMobileRecId(mobileRecId, podNo);
                    }
                }
            }
            else
            {
                // Results for any other request code are left to the base fragment.
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public override void OnDestroy()
        {
            // Detaching the handler stops a controller that outlives this fragment from calling
            // back into it.
            base.OnDestroy();
            if (this.controller != null)
            {
                this.controller.FormStateChanged -= Controller_FormStateChanged;
            }
        }

        private void Controller_FormStateChanged(object sender, EventArgs e)
        {
            // The event may be raised off the UI thread, so the refresh is posted to it. When
            // Activity is null the fragment is detached and the refresh is skipped.
            Activity?.RunOnUiThread(RefreshState);
        }

        private void RefreshState()
        {
            // The adapter shows only the controller's visible checklists. The results are then
            // refreshed against them.
            this.adapter.UpdateItems(this.controller.GetVisibleChecklists());
            this.controller.RefreshChecklistResults();
        }

        #endregion

  
        #region Nested Classes

        /// <summary>
        /// Row adapter for the checklists: each row shows the test code and title, and an icon for
        /// its pass state.
        /// </summary>
        class TestsAdapter : ModelAdapter<PODFormStateChecklist>
        {
            public TestsAdapter(Activity context, List<PODFormStateChecklist> items)
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = GetLayout(convertView, Resource.Layout.job_test);
                var item = this[position];
                view.FindViewById<TextView>(Resource.Id.testTitle).Text = item.TestCode + " - " + item.TestTitle;
                // The description is cleared and the message hidden on every bind, so a row shows
                // only its title and icon.
                view.FindViewById<TextView>(Resource.Id.testResultDescription).Text = string.Empty;
                view.FindViewById<TextView>(Resource.Id.txtMessage).Visibility = ViewStates.Gone;

                // Passed checklists get the tick icon and all others get the new icon, which
                // matches the click handler that opens only non-passed items.
                if (item.Passed)
                {
                    view.FindViewById<ImageView>(Resource.Id.imageView).SetImageResource(Resource.Drawable.tick_unfilled_icon);
                }
                else
                {
                    view.FindViewById<ImageView>(Resource.Id.imageView).SetImageResource(Resource.Drawable.new_icon);
                }


                return view;
            }


        }

        #endregion
    }
}
