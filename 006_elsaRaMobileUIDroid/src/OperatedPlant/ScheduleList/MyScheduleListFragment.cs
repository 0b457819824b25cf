/*
 * Shows operated-plant jobs between two dates as a pull-to-refresh list and opens a job screen
 * when a row is tapped. Once Init receives a MyScheduleController, SetupControls ties the start
 * and end date text views to the controller's dates, builds the adapter from its item list and
 * wires the refresh gesture. Bindings are kept so OnDestroy can detach them, and a job screen
 * returning Ok makes the controller reload. ExtensionMethods turns each job status into the word
 * shown on its row.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.ScheduleList;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Bindings;
using SwipeRefreshLayout = AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.ScheduleList
{
    internal static class ExtensionMethods
    {
        /// <summary>
        /// Any status other than the three listed falls to the default case and shows as an empty
        /// string rather than throwing.
        /// </summary>
        internal static String GetStatusString(
            this OperatedPlantJob.JobStatus status)
        {
            switch (status)
            {
                case OperatedPlantJob.JobStatus.Completed:
                    return elsaRa.Mobile.Common.Resources.Strings.Complete;
                case OperatedPlantJob.JobStatus.NotStarted:
                    return elsaRa.Mobile.Common.Resources.Strings.NotStarted;
                case OperatedPlantJob.JobStatus.InProgress:
                    return elsaRa.Mobile.Common.Resources.Strings.WorkInProgress;
                default:
                    return String.Empty;
            }
        }
    }
    class MyScheduleListFragment: ListFragment, 
        IInitializableFragment<MyScheduleController>
    {
        View v;

        MyScheduleController controller;
        /// <summary>
        /// Request code that OnActivityResult checks to recognise a return from the job screen.
        /// </summary>
        Int32 MyScheduleWizardRequestCode = 1;
        /// <summary>
        /// Holds every binding SetupControls creates so OnDestroy can detach them all.
        /// </summary>
        List<Binding> bindings = new List<Binding>();

        public SwipeRefreshLayout swipeRefreshLayout;

        public TextView StartDate { get; private set; }
        public TextView EndDate { get; private set; }

        /// <summary>
        /// SetupControls runs only when a different controller arrives, so a repeated Init with the
        /// same instance adds no second ItemClick handler or duplicate bindings. It reads views
        /// from v, so Init must come after OnCreateView.
        /// </summary>
        public void Init(MyScheduleController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                SetupControls();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.my_schedules, container, false);
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Only a MVVMSingleFragmentActivityBase host is handed the fragment; with any other
            // host type this step is skipped.
            var act = Activity as MVVMSingleFragmentActivityBase<MyScheduleController>;
            if (act != null)
            {
                act.InitializeFragment(this);
            }
        }

        public override void OnDestroy()
        {
            foreach (var binding in bindings)
            {
                binding.Detach();
            }
            base.OnDestroy();
        }

        void SetupControls()
        {
            StartDate = v.FindViewById<TextView>(Resource.Id.startDateText);
            EndDate = v.FindViewById<TextView>(Resource.Id.endDateText);

            // Each helper gets the text view, a getter and a setter for the matching controller
            // date, and the fragment manager, so the view can both show and change that date.
            TextViewDateBindingHelper startHelper =
                new TextViewDateBindingHelper(
                    StartDate, () => controller.StartDate, time => controller.StartDate = time, FragmentManager);
            TextViewDateBindingHelper endHelper =
                new TextViewDateBindingHelper(
                    EndDate, () => controller.EndDate, time => controller.EndDate = time, FragmentManager);

            // When a controller date changes, the binding calls the helper's UpdateText to refresh
            // the matching text view.
            bindings.Add(this.SetBinding(() => controller.StartDate).WhenSourceChanges(startHelper.UpdateText));
            bindings.Add(this.SetBinding(() => controller.EndDate).WhenSourceChanges(endHelper.UpdateText));

            // Rows come from the controller's MyScheduleListItems, each built by GetAdapter below.
            ListAdapter = controller.MyScheduleListItems.GetAdapter<OperatedPlantJob>(GetAdapter);
            ListView.ItemClick += ListViewOnItemClick;

            swipeRefreshLayout = v.FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeRefreshLayoutMySchedule);
            // Refreshing is cleared right after LoadList returns, so the spinner shows only while
            // that call runs.
            swipeRefreshLayout.Refresh += (a, b) =>
            {
                controller.LoadList();
                swipeRefreshLayout.Refreshing = false;
            };
        }

        View GetAdapter(Int32 position, OperatedPlantJob item, View view)
        {
            // A recycled row is reused as is; only a null view causes a fresh inflate of
            // my_schedules_list_row.
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.my_schedules_list_row, null);
            }

            view.FindViewById<TextView>(Resource.Id.machineTextRow).Text = item.ContNo;

            // Only .Date is compared, so times of day are ignored: a job starting 3 March and
            // ending 5 March shows both short dates joined by " - ", while one starting and ending
            // the same day shows a single date.
            var dateString = item.StartDate.Date != item.EndDate.Date
                ? $"{item.StartDate.ToShortDateString()} - {item.EndDate.ToShortDateString()}"
                : item.StartDate.ToShortDateString();
            view.FindViewById<TextView>(Resource.Id.startDateText).Text = dateString;
            view.FindViewById<TextView>(Resource.Id.machineTypeText).Text = item.MachineItemNo;
            // These blocks show the views when the field has a value and hide or clear them
            // otherwise, so a recycled row does not keep a label or text from an earlier job.
            if (!String.IsNullOrWhiteSpace(item.AcctName))
            {
                view.FindViewById<TextView>(Resource.Id.contractorText).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.contractorText).Text = item.AcctName;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.contractorText).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.contractorText).Text = String.Empty;
            }
            if (!String.IsNullOrWhiteSpace(item.SiteAddressLine1))
            {
                view.FindViewById<TextView>(Resource.Id.siteLabel).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.siteText).Text = item.SiteAddressLine1;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.siteLabel).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.siteText).Text = String.Empty;
            }
            if (!String.IsNullOrWhiteSpace(item.SitePostCode))
            {
                view.FindViewById<TextView>(Resource.Id.sitePostcodeLabel).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.sitePostcodeText).Text = item.SitePostCode;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.sitePostcodeLabel).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.sitePostcodeText).Text = String.Empty;
            }
            view.FindViewById<TextView>(Resource.Id.statusText).Text = item.Status.GetStatusString();
            return view;
        }

        void ListViewOnItemClick(
            Object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes the controller list directly, which relies on the adapter showing
            // items in that same order.
            OperatedPlantJob op = controller.MyScheduleListItems[e.Position];

            Intent intent =
                new Intent(Activity, typeof(OperatedPlantJobActivity.OperatedPlantJobActivity));
            // The job screen receives only the job's Recid, under the "OperatedPlantJob" key.
            intent.PutExtra("OperatedPlantJob", op.Recid);
            StartActivityForResult(intent, MyScheduleWizardRequestCode);
        }

        public override void OnActivityResult(Int32 requestCode, Result resultCode, Intent data)
        {
            // The list reloads only when the job screen reports Ok; a cancelled return leaves the
            // list as it was.
            if (requestCode == MyScheduleWizardRequestCode &&
                resultCode == Result.Ok)
            {
                controller.LoadList();
            }
        }
    }
}
