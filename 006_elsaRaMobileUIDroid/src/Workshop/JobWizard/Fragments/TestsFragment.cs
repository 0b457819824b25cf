/*
 * Lists the job's tests, marks passed ones with a green tick, and opens a test screen for any test
 * not yet passed. Init binds a JobWizardController, builds the adapter from its test list and asks
 * it to refresh results. The rows are rebuilt from GetVisibleTests on resume and whenever the
 * controller raises FormStateChanged. The screen that opens is chosen by the extended-tests
 * option, then inspection, then customer-created stock item. When a test screen returns OK, the
 * results are refreshed, an item-number mismatch is warned about, and office sessions update
 * record ids.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    class TestsFragment : ListFragment
    {
        JobWizardController controller;
        TestsAdapter adapter;

        /// <summary>
        /// The only request code handled here; any other code goes to the base class.
        /// </summary>
        const int TestActivityRequestCode = 1;

        public void Init(JobWizardController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += Controller_FormStateChanged;
            }

            // The rows start from State.Tests, and RefreshState later replaces them with
            // GetVisibleTests. IsOffice decides whether rows show the item number.
            adapter = new TestsAdapter(Activity, this.controller.State.Tests, this.controller.session.IsOffice);
            ListAdapter = adapter;
            ListView.Divider = null;

            //make sure test results are updated
            controller.RefreshTestResults();
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is Interfaces.IFragmentActivity fragActivity)
            {
                fragActivity.InitializeFragment(this);
            }
            
            // controller is used here without a null check, so it must already have been set by
            // Init.
            controller.RefreshTestResults();
        }
        public override void OnPause()
        {
            base.OnPause();
            // Saves the controller state each time the fragment leaves the foreground.
            controller.SaveState();
        }
        public override void OnResume()
        {
            base.OnResume();
            // Rebuilding on resume picks up results from a test screen that has just closed.
            RefreshState();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
                controller.FormStateChanged -= Controller_FormStateChanged;
        }
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            JobWizardFormStateTest item = adapter[position];

            // Passed tests can't be reopened; tapping one does nothing.
            if (!item.Passed)
            {
                Intent i;

                // Extended tests take priority over every other case, then inspections, then
                // customer-created stock items, and last the plain test screen.
                if(controller.session.SystemOptions.ExtendedTests)
                {
                    i = new Intent(Activity, typeof(ServiceModule.ExtendedTestDefinitions.ExtendedTestDefinitionsActivity));
                    i.PutExtra("JobItemRecIdKey", controller.State.SelectedItemRecId);
                    i.PutExtra("JobHdrRecIdKey", controller.State.Job.InspRECID);
                }

                else if (item.Inspection)
                {
                    i = new Intent(Activity, typeof(ServiceModule.MandatoryInspection.MandatoryInspectionActivity));
                }
                else if(controller.State.CustomerCreatedStockItem)
                {
                    i = new Intent(Activity, typeof(ServiceModule.NewStockItemTestActivity));
                    i.PutExtra("ParentRecIdKey", controller.State.Job.InspRECID);
                }
                else
                {
                    i = new Intent(Activity, typeof(ServiceModule.TestActivity));     
                }


                // Every branch gets these same extras. The extended and stock-item branches add
                // their own rec ids above.
                i.PutExtra("ServiceRecord", item.JobRecId);
                i.PutExtra("JobNo", item.JobNo);
                i.PutExtra("ItemNo", item.ItemNo);
                i.PutExtra("TestCode", item.TestCode);
                i.PutExtra("JobWizardFormStateTestKey", item.Key);
                StartActivityForResult(i, TestActivityRequestCode);
            }
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The white background and the removed divider are set here once the view exists, and
            // the divider is removed again in Init.
            view.SetBackgroundColor(Resources.GetColor(Resource.Color.white));
            ListView.Divider = null;
        }
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == TestActivityRequestCode)
            {
                // A cancelled or failed test screen changes nothing.
                if (resultCode == Result.Ok)
                {
                    //refresh state
                    controller.RefreshTestResults();

                    //verify item matches job item (if barcode was scanned)
                    if (data.GetStringExtra("ItemNo") != controller.State.SelectedItem.ItemNo)
                    {
                        DialogHelper.ShowWarning(Activity, Resource.String.warning_barcode_mismatch, "Test item doesn't match job item.");
                    }

                    //for corporate, otherwise we will have duplicates because we create a row after one is downloaded
                    if (controller.session.IsOffice)
                    {
                        //update rec ids
                        var mobileRecId = data.GetStringExtra("mobileRecIdKey");
                        // Both ids come from the returned extras and are passed to the controller
                        // as they arrive, including null when absent.
                        var testRecId = data.GetStringExtra("TestRecId");
                        controller.UpdateMobileRecId(mobileRecId, testRecId);
                    }
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        /// <summary>
        /// On controller's form state changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Controller_FormStateChanged(object sender, System.EventArgs e)
        {
            // Does nothing when detached. RefreshState touches the adapter, so it runs on the UI
            // thread.
            Activity?.RunOnUiThread(RefreshState);
        }

        void RefreshState()
        {
            // The rows are replaced with GetVisibleTests before the controller refreshes the test
            // results.
            adapter.UpdateItems(controller.GetVisibleTests());
            controller.RefreshTestResults();
        }

        #region Adapter
        /// <summary>
        /// The header reads code then title, so code T1 with title Leak check shows "T1 - Leak
        /// check". Office sessions also show the item number and others show an empty line; the
        /// status text is always hidden.
        /// </summary>
        class TestsAdapter : elsaRa.Mobile.UI.Droid.AdapterBaseClasses.ModelAdapter<JobWizardFormStateTest>
        {
            bool IsOffice;
            public TestsAdapter(Activity context, List<JobWizardFormStateTest> items, bool isOffice)
                : base(context, items)
            {
                IsOffice = isOffice;
            }
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = GetLayout(convertView, Resource.Layout.JobWizardTest_ListItem);

                JobWizardFormStateTest item = this[position];

                view.FindViewById<TextView>(Resource.Id.list_header).Text = item.TestCode + " - " + item.TestTitle;
                view.FindViewById<TextView>(Resource.Id.list_description).Text = IsOffice ? item.ItemNo : string.Empty;

                view.FindViewById<TextView>(Resource.Id.list_status).Visibility = ViewStates.Gone;
                if (item.Passed)
                {
                    // The arrow image doubles as the pass indicator: a green tick for passed
                    // tests, a right arrow for tests that can still be opened.
                    view.FindViewById<ImageView>(Resource.Id.arrow).SetImageResource(Resource.Drawable.img_greentick);
                }
                else
                {
                    view.FindViewById<ImageView>(Resource.Id.arrow).SetImageResource(Resource.Drawable.img_arrow_right_0);
                }

                return view;
            }
        }
        #endregion
    }
}
