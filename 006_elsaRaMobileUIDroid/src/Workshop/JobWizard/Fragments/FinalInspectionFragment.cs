/*
 * Shows a job's final inspection tests as a list, opens the extended test screen for a pending
 * test, and records the pass or fail result that comes back. Init binds an adapter to the
 * controller's FinalInspections list and subscribes to FormStateChanged. That handler and OnResume
 * both rebind the adapter from current state. Tapping a row is refused until the controller
 * reports all items complete. A pending row starts the test activity under request code 1, and
 * OnActivityResult updates the controller and the list, but only for a full save. OnPause saves
 * the controller state and OnDestroy unsubscribes the handler.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.ServiceModule.ExtendedTestDefinitions;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    [System.ObsoleteAttribute]
    public class FinalInspectionFragment : ListFragment
    {
        public const String FragmentTag = "FinalInspectionFragment";
        /// <summary>
        /// Request code sent with the extended test activity and matched in OnActivityResult;
        /// results under any other code go to the base class.
        /// </summary>
        private const int FinalInspectionActivityRequestCode = 1;
        JobWizardController controller;
        FinalInspectionAdapter adapter;

        public void Init(JobWizardController controller)
        {
            // Subscribes only when a different controller arrives, so calling Init again with the
            // same controller does not attach the handler twice; the adapter is still rebuilt on
            // every call.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // The adapter wraps the controller's current FinalInspections list; because the next
            // lines use ListView, Init must run after the fragment's view exists.
            adapter = new FinalInspectionAdapter(Activity, this.controller.State.FinalInspections);
            ListAdapter = adapter;

            ListView.Divider = null;
        }
        
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            IFragmentActivity fragmentActivity = Activity as IFragmentActivity;

            if (fragmentActivity != null)
            {
                fragmentActivity.InitializeFragment(this);
            }

            // Calls this.controller directly, so the controller must already be set by this point
            // or the call fails.
            this.controller.RefreshTestResults();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            view.SetBackgroundColor(Resources.GetColor(Resource.Color.listBackgroundColor));
            ListView.Divider = null;
        }

        public override void OnPause()
        {
            base.OnPause();

            // Persists controller state whenever the fragment leaves the foreground, so results
            // recorded on this screen survive the pause.
            controller.SaveState();
        }

        public override void OnResume()
        {
            base.OnResume();

            // Rebinds the list from controller state, picking up changes made while the fragment
            // was paused.
            RefreshState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                // Detaches the handler so the controller no longer calls back into a destroyed
                // fragment.
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }
        
        [System.ObsoleteAttribute]
        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == FinalInspectionActivityRequestCode)
            {
                if(resultCode == Result.Ok)
                {
                    // handle result
                    bool partialSave = data.GetBooleanExtra("PartialSaveKey", false);
                    String jobItemTestRecid = data.GetStringExtra("JobItemTestRecidKey");
                    bool failed = data.GetBooleanExtra("FailedKey", false);

                    // A partial save leaves the inspection and the list untouched. Only a full
                    // save passes the returned test record id and failed flag to the controller
                    // and rebinds the adapter. Results other than Ok are ignored entirely.
                    if (!partialSave)
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            controller.UpdateFinalInspection(jobItemTestRecid, failed);

                            adapter.UpdateItems(controller.State.FinalInspections);
                        });
                    }                   
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        [System.ObsoleteAttribute]
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            JobWizardFormStateFinalInspection selected = adapter[position];
            
            // Final inspections can be opened only after every item is complete, and this is
            // checked before the row's status is looked at.
            if (!controller.AllItemsComplete())
            {
                DialogHelper.ShowWarning(Activity, Resource.String.complete_items, Resource.String.workflowelements_none);
                return;
            }

            // Only a pending test opens the test screen; tapping a passed or failed row does
            // nothing.
            if (selected.Status == JobItemTestsEnum.Status.Pending)
            {
                Intent etd = new Intent(Activity, typeof(ExtendedTestDefinitionsActivity));

                // These extras carry the item, job header and test record ids and the display
                // values the test activity receives; FinalInspectionKey is always sent as true
                // from this screen.
                etd.PutExtra("JobItemRecIdKey", selected.JobItemRecid);
                etd.PutExtra("JobHdrRecIdKey", controller.State.Job.InspRECID);
                etd.PutExtra("FinalInspectionKey", true);
                etd.PutExtra("JobItemTestRecidKey", selected.JobItemTestsRecid);

                etd.PutExtra("ServiceRecord", selected.JobRecid);
                etd.PutExtra("JobNo", selected.JobNo);
                etd.PutExtra("ItemNo", selected.ItemNo);
                etd.PutExtra("TestCode", selected.TestCode);

                StartActivityForResult(etd, FinalInspectionActivityRequestCode);
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Activity is null once the fragment is detached, so events arriving then are dropped;
            // otherwise the refresh is posted to the UI thread, whichever thread raised the event.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => { RefreshState(); });
            }            
        }

        private void RefreshState()
        {
            // Without a view, either before it is created or after it is destroyed, the adapter is
            // not touched.
            if (View != null)
            {
                adapter.UpdateItems(controller.State.FinalInspections);
            }
        }

        private class FinalInspectionAdapter : ModelAdapter<JobWizardFormStateFinalInspection>
        {
            public FinalInspectionAdapter(Activity context, System.Collections.Generic.List<JobWizardFormStateFinalInspection> items)
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = GetLayout(convertView, Resource.Layout.final_inspection_list_element);

                JobWizardFormStateFinalInspection listItem = this[position];

                TextView txtTest = view.FindViewById<TextView>(Resource.Id.txtTest);
                txtTest.Text = listItem.TestCode + " - " + listItem.TestName;

                // Example: ItemNo "A12" with a blank SerialNo gives "A12"; with SerialNo "S9" it
                // gives "A12 - S9".
                string itemText = (string.IsNullOrWhiteSpace(listItem.SerialNo) ? listItem.ItemNo : listItem.ItemNo + " - " + listItem.SerialNo);
                view.FindViewById<TextView>(Resource.Id.txtItem).Text = itemText;

                TextView txtDesc = view.FindViewById<TextView>(Resource.Id.txtDesc);

                // Both branches set Visibility, so a recycled row that hid its description shows
                // it again when the next item has one.
                if (string.IsNullOrWhiteSpace(listItem.ItemDesc))
                {
                    txtDesc.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    txtDesc.Visibility = Android.Views.ViewStates.Visible;
                    txtDesc.Text = listItem.ItemDesc;
                }

                // The required marker is hidden on every row of this list.
                view.FindViewById<TextView>(Resource.Id.txtRequired).Visibility = Android.Views.ViewStates.Gone;

                // Pass shows the checked icon, Fail shows the cross, and every other status,
                // including Pending, shows the dash.
                if (listItem.Status == JobItemTestsEnum.Status.Pass)
                {
                    view.FindViewById<ImageView>(Resource.Id.listIcon).SetImageResource(Resource.Drawable.checked_icon);
                }
                else if (listItem.Status == JobItemTestsEnum.Status.Fail)
                {
                    view.FindViewById<ImageView>(Resource.Id.listIcon).SetImageResource(Resource.Drawable.cross_icon);
                }
                else
                {
                    view.FindViewById<ImageView>(Resource.Id.listIcon).SetImageResource(Resource.Drawable.dash_icon);
                }
                
                return view;
            }
        }
    }
}
