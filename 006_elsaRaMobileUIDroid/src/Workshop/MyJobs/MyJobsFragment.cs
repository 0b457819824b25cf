/*
 * Lists the jobs held in a MyJobsController's form state, with a date link and an "all" link above
 * the list, and rebuilds the list whenever the controller raises FormStateChanged. The host
 * activity supplies the controller through IFragmentActivity once the activity is created. Picking
 * a date or tapping "all" updates the controller and then asks the MyJobsTaskFragment found by tag
 * to reload items in the background. Tapping a job opens the job wizard for its number, and the
 * list is reloaded when the wizard returns a result. In corporate sessions, a long press offers a
 * menu that opens the job in the corporate edit screen.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Common;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Workshop;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.EditJob.Corporate;
using elsaRa.Mobile.UI.Droid.Workshop.JobWizard;
using elsaRa.Mobile.UI.Droid.Workshop.MyJobs;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.Workshop.MyJobs
{
    internal class MyJobsFragment : ListFragment
    {
        /// <summary>
        /// Request code used to recognise the wizard's result in OnActivityResult.
        /// </summary>
        private const int JobWizardResultCode = 1;

        private MyJobsController controller;
        private bool refreshRequired;

        private TextView lblDate;
        private TextView lblAll;

        public MyJobsFragment()
        {
        }

        /// <summary>
        /// Called by the host activity from InitializeFragment, which this fragment triggers in
        /// OnActivityCreated, after OnCreateView has found the labels that RefreshState writes to.
        /// </summary>
        public void Init(MyJobsController controller)
        {
            // If the controller is different from the current one, rebind events
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            RefreshState();
            ListView.Divider = null;

            // The context menu is registered only for corporate sessions, so OnCreateContextMenu
            // and OnContextItemSelected only ever run for them.
            if (SessionLocator.GetSession(false).IsCorporate)
            {
                RegisterForContextMenu(ListView);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.MyJobsFragment, container, false);
            SetupControls(view);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            if (refreshRequired)
            {
                refreshRequired = false;
                TaskFragment.GetFragment<MyJobsTaskFragment>(Activity.FragmentManager, "MyJobsTaskFragment").RefreshItems();
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Form state is saved through the controller each time the fragment pauses.
            UpdateState();
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The adapter is rebuilt from State.Items on every refresh, so the clicked position
            // indexes the list currently shown.
            var item = ((JobAdapter)ListAdapter)[position];

            var intent = new Intent(Activity, typeof(JobWizardActivity));
            intent.PutExtra("JobNo", item.JobNo);
            intent.PutExtra("FinishOnReset", true);
            StartActivityForResult(intent, JobWizardResultCode);
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only results from the job wizard are handled here; any other request code goes to
            // the base class.
            if (requestCode == JobWizardResultCode)
            {
                HandleJobWizardResult(resultCode, data);
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        #region Private Methods

        private void SetupControls(View v)
        {
            lblDate = v.FindViewById<TextView>(Resource.Id.MyJobsFragment_Date);
            lblAll = v.FindViewById<TextView>(Resource.Id.MyJobsFragment_All);

            lblDate.Click += lblDate_Click;
            lblAll.Click += lblAll_Click;
        }

        private void lblDate_Click(object sender, EventArgs e)
        {
            // The picker opens on the state's current date and passes the chosen date to
            // UpdateDate.
            new DatePickerFragment(controller.State.Date, UpdateDate)
                .Show(Activity.FragmentManager, "DatePicker");
        }

        private void UpdateDate(DateTime date)
        {
            controller.UpdateDate(date);
            // The date is changed on the controller first, so the background reload uses the new
            // date.
            TaskFragment.GetFragment<MyJobsTaskFragment>(Activity.FragmentManager, "MyJobsTaskFragment").RefreshItems();
        }

        private void lblAll_Click(object sender, EventArgs e)
        {
            controller.ShowAll();
            TaskFragment.GetFragment<MyJobsTaskFragment>(Activity.FragmentManager, "MyJobsTaskFragment").RefreshItems();
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // After the fragment is detached Activity is null, and a state change arriving then is
            // ignored; otherwise the refresh is moved to the UI thread.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            // Guards against calls that come before Init has supplied a controller or before the
            // controller holds any state.
            if (controller == null || controller.State == null)
            {
                return;
            }

            TextViewHelper.SetTextAsLink(lblDate, controller.State.Date.ToShortDateString());
            // The label's current text is set again only to give it link styling.
            TextViewHelper.SetTextAsLink(lblAll, lblAll.Text);
            
            // A new adapter is built over State.Items each time, so the list always shows the
            // latest items.
            ListAdapter = new JobAdapter(Activity, controller.State.Items);
        }

        private void UpdateState()
        {
        }

        private void HandleJobWizardResult(Result resultCode, Intent data)
        {
            refreshRequired = false;
            TaskFragment.GetFragment<MyJobsTaskFragment>(Activity.FragmentManager, "MyJobsTaskFragment").RefreshItems();
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.Activity.MenuInflater.Inflate(Resource.Menu.CorporateJobsListContexMenu, menu);
            // The edit entry is always enabled.
            menu.FindItem(Resource.Id.CorporateJobsList_EditJobInCorporateMode).SetEnabled(true);
        }


        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.CorporateJobsList_EditJobInCorporateMode)
            {
                var menuInfo = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
                int index = menuInfo.Position;

                // Index 2 in the list is item 2 of State.Items, because the adapter was built
                // directly from that list.
                var state = controller.State.Items[index];

                var intent = new Intent(Activity, typeof(EditWSJobActivity));
                intent.PutExtra("JobNoKey", state.JobNo);
                this.StartActivity(intent);
                // This activity is closed once the editor starts, so going back from the editor
                // does not return to this list.
                Activity.Finish();
                return true;
            }
            return base.OnContextItemSelected(item);
        }
        #endregion

        #region Nested type: JobAdapter

        /// <summary>
        /// Row adapter over MyJobsFormStateItem that fills in the title, the two detail lines and
        /// the status icon.
        /// </summary>
        private class JobAdapter : ModelAdapter<MyJobsFormStateItem>
        {
            public JobAdapter(Activity context, List<MyJobsFormStateItem> items)
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = GetLayout(convertView, Resource.Layout.MyJobsFragment_Item);

                var item = items[position];
                view.FindViewById<TextView>(Resource.Id.MyJobsFragment_Item_LabelText).Text = item.Title;
                view.FindViewById<TextView>(Resource.Id.MyJobsFragment_Item_Details1).Text = item.Details1;
                view.FindViewById<TextView>(Resource.Id.MyJobsFragment_Item_Details2).Text = item.Details2;
                SetStatusImage(view, item);
                return view;
            }

            #region Private Methods

            private void SetStatusImage(View view, MyJobsFormStateItem item)
            {
                var imageStatus = view.FindViewById<ImageView>(Resource.Id.MyJobsFragment_Item_ImageStatus);

                // PartiallyComplete takes precedence: Complete and PartiallyComplete both true
                // shows the partial icon, Complete alone shows the completed icon, and neither
                // shows the incomplete icon.
                if (item.Complete && !item.PartiallyComplete)
                {
                    imageStatus.SetImageResource(Resource.Drawable.ListItemIcon_Completed);
                }
                else if (item.PartiallyComplete)
                {
                    imageStatus.SetImageResource(Resource.Drawable.ListItemIcon_PartialComplete);
                }
                else
                {
                    imageStatus.SetImageResource(Resource.Drawable.ListItemIcon_Incomplete);
                }
            }

            #endregion
        }

        #endregion
    }
}
