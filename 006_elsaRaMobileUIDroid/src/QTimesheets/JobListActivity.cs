/*
 * Shows the user's timesheet jobs for a selected date and starts the matching job screen when an
 * entry is tapped. JobListActivity keeps the JobListController in a task fragment looked up by
 * tag, reusing it when that fragment already holds one. The activity adds the JobListFragment and
 * shows controller messages as dialogs. The list fragment gets the controller through
 * InitializeFragment and redraws the date and items on each FormStateChanged. It routes refreshes
 * and date changes through the task fragment's ExecuteGenericTask. Back, Home and starting a job
 * all reset the controller.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
    [Activity(Label = "@string/MyJobs", WindowSoftInputMode = SoftInput.AdjustPan)]
    class JobListActivity : ActivityBase, IFragmentActivity
    {
        /// <summary>
        /// Tag used to find an existing list fragment, so that only one is ever added to the
        /// content view.
        /// </summary>
        public const string JobListFragmentTag = "JobList";

        /// <summary>
        /// Holds the controller between activity instances and runs controller work through
        /// ExecuteGenericTask.
        /// </summary>
        private JobListTaskFragment taskFragment;
        private JobListController controller;

        #region Activity State

        /// <summary>
        /// Inflates the job list menu, which includes the refresh button handled below.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.qtimesheets_joblist, menu);
            return true;
        }

        public override void OnBackPressed()
        {
            // Back behaves like Home: the controller is reset before the activity closes.
            controller.Reset();
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    controller.Reset();
                    Finish();
                    return true;
                case Resource.Id.refreshButton:
                    // The item is disabled while the refresh is handed to the task fragment, then
                    // enabled again.
                    item.SetEnabled(false);
                    RefreshItems();
                    item.SetEnabled(true);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Only a JobListFragment is given the controller. Other fragments passed in are ignored.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is JobListFragment)
            {
                ((JobListFragment)fragment).Init(controller);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Fetched by tag, so a task fragment that already exists, with any controller it
            // holds, is found again.
            taskFragment = TaskFragment.GetFragment<JobListTaskFragment>(FragmentManager, JobListTaskFragment.FragmentTag);
            // A new controller is built only when the task fragment does not yet hold one;
            // the else branch reads the one held by the task fragment.
            if (taskFragment.Controller == null)
            {
                // Initialize runs only for a newly built controller. In both branches ShowMessage
                // is subscribed for this activity instance and removed again in OnDestroy.
                controller = new JobListController(Session);
                controller.Initialize();
                taskFragment.Controller = controller;
                controller.ShowMessage += controller_ShowMessage;
            }
            else
            {
                controller = taskFragment.Controller;
                controller.ShowMessage += controller_ShowMessage;
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // Runs after the controller is set, because the fragment's initialisation asks this
            // activity for the controller.
            SetupFragment();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Items load automatically only while the state is Initial. After that, reloading
            // happens through the refresh button or a date change.
            if (controller.State.State == JobListFormState.StateEnum.Initial)
            {
                RefreshItems();
            }

            // Raised on every resume so the fragment redraws even when nothing has changed.
            controller.RaiseFormStateChanged();
        }

        protected override void OnDestroy()
        {
            if (controller != null)
            {
                // Unsubscribing keeps a controller that lives on in the task fragment from calling
                // this destroyed activity.
                controller.ShowMessage -= controller_ShowMessage;
            }

            base.OnDestroy();
        }

        private void SetupFragment()
        {
            Fragment fragment = FragmentManager.FindFragmentByTag(JobListFragmentTag);
            // After a recreation the fragment manager already holds the tagged fragment, so a
            // second one is not added.
            if (fragment == null)
            {
                fragment = new JobListFragment();
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, fragment, JobListFragmentTag);
                transaction.Commit();
            }
        }

        private void RefreshItems()
        {
            // The refresh runs through the task fragment rather than directly on this thread.
            taskFragment.ExecuteGenericTask(() => controller.RefreshItems());
        }

        private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {

            // The dialog is posted to the UI thread because the message can be raised from work
            // started by the task fragment.
            RunOnUiThread(() => DialogHelper.ShowMessage(this, e));
        }
        #endregion
    }

    /// <summary>
    /// List of job entries. It shows the selected date as a tappable link, opens an entry on tap,
    /// and offers cancel through a context menu.
    /// </summary>
    class JobListFragment : ListFragment
    {
        private JobListController controller;
        private TextView txtDate;
        private JobListItemAdapter adapter;

        #region Constructors

        public JobListFragment()
        {
        }

        #endregion

        #region Controls Initialisation and Load

        public void Init(JobListController controller)
        {
            // As in the checklist fragment, the handler is added only when a different controller
            // arrives, so repeated Init calls never double-subscribe.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // The adapter is built over controller.State.Items, and RefreshState then loads the
            // current date and items into the views.
            this.adapter = new JobListItemAdapter(this.Activity, this.controller);
            this.ListAdapter = adapter;

            // This relies on txtDate already being found. It is, because Init is reached from
            // OnActivityCreated, which runs after OnCreateView.
            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.qtimesheets_joblist, container, false);
            SetupControls(v);

            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Asks the hosting activity for the controller, which calls Init.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }

            // Registering the list makes a long press show the item context menu with its cancel
            // entry.
            RegisterForContextMenu(this.ListView);
        }

        #endregion
        #region Fragment State

        public override void OnPause()
        {
            base.OnPause();

            // Flushes UI values into the form state before saving. UpdateState currently has
            // nothing to write.
            this.UpdateState();

            // Save transient form state
            this.controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (this.controller != null)
            {
                this.controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        #endregion

        /// <summary>
        /// Callback for the date picker. The task fragment is looked up again by tag, and the date
        /// change runs through it.
        /// </summary>
        public void UpdateDate(DateTime date)
        {
            var taskFragment = TaskFragment.GetFragment<JobListTaskFragment>(Activity.FragmentManager, JobListTaskFragment.FragmentTag);
            taskFragment.ExecuteGenericTask(() => controller.UpdateDate(date));
        }

        #region Events and Handlers
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            // The tapped row is mapped to its form-state item through the adapter position.
            JobListFormStateItem item = this.adapter[position];
            StartItemActivity(item);
        }

        /// <summary>
        /// Builds the long-press menu. The cancel entry is enabled only when the controller says
        /// the pressed item can be cancelled.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            Activity.MenuInflater.Inflate(Resource.Menu.qtimesheets_joblist_item, menu);

            AdapterView.AdapterContextMenuInfo mi = (AdapterView.AdapterContextMenuInfo)menuInfo;
            JobListFormStateItem item = this.adapter[mi.Position];

            IMenuItem cancelItem = menu.FindItem(Resource.Id.jobListItemCancelMenuItem);
            cancelItem.SetEnabled(this.controller.CheckItemCancellable(item));
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // The pressed row comes from the menu info's adapter position, which is the same one
            // used to build the menu.
            AdapterView.AdapterContextMenuInfo mi = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            JobListFormStateItem task = this.adapter[mi.Position];

            if (item.ItemId == Resource.Id.jobListItemCancelMenuItem)
            {
                this.controller.CancelItem(task);
                return true;
            }

            return base.OnContextItemSelected(item);
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Opens the screen for an item, but only when the controller reports that it can be
        /// started.
        /// </summary>
        private void StartItemActivity(JobListFormStateItem item)
        {
            if (!controller.CheckItemStartable(item))
            {
                // A non-startable item returns before Reset, so the controller state is kept.
                return;
            }

            // A new internal job opens with no key. A hire contract opens the slimmed-down or full
            // contract screen, depending on the SlimmedDownTimesheets option, and passes CIRecId
            // and ContNo. An existing internal job passes its JobKey. Any other item type starts
            // nothing.
            switch (item.ItemType)
            {
                case JobListFormStateItem.ItemTypeEnum.NewInternalJob:
                    Intent internalIntent = new Intent(Activity, typeof(InternalJobActivity));                   
                    StartActivity(internalIntent);
                    break;
                case JobListFormStateItem.ItemTypeEnum.HireContract:
                      Intent contractIntent;

                      if (this.controller.Session.MobileSystemOptions.SlimmedDownTimesheets)
                      {
                          contractIntent = new Intent(Activity, typeof(SlimmedDownTimesheets.SlimmedDownContractJobActivity)); 

                      }
                      else
                      {
                          contractIntent = new Intent(Activity, typeof(ContractJobActivity));  
                      }


                    contractIntent.PutExtra("CIRecId", item.TargetIdentifier);
                    contractIntent.PutExtra("ContNo", item.TargetIdentifier2);
                    StartActivity(contractIntent);
                    break;
                case JobListFormStateItem.ItemTypeEnum.InternalJob:
                    Intent resumeIntent = new Intent(Activity, typeof(InternalJobActivity));
                    resumeIntent.PutExtra("JobKey", item.TargetIdentifier);
                    StartActivity(resumeIntent);
                    break;
            }

            // Reached after every startable item, including types the switch does not handle.
            controller.Reset();
        }

        private void SetupControls(View v)
        {
            txtDate = v.FindViewById<TextView>(Resource.Id.txtDate);
            txtDate.Click += txtDate_Click;
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // When the fragment is detached, Activity is null and the redraw is skipped.
            if (Activity != null)
            {
                this.Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            JobListFormState state = this.controller.State;

            // The selected date is drawn as a link. Tapping it opens the date picker wired up in
            // SetupControls.
            TextViewHelper.SetTextAsLink(txtDate, state.SelectedDate.ToShortDateString());

            // The adapter is given the state's current item list on every refresh.
            this.adapter.UpdateItems(state.Items);

        }

        private void UpdateState()
        {
            // nothing to update yet
        }

        #region Control Events and Handlers

        private void txtDate_Click(Object sender, EventArgs e)
        {
            // Opens the picker on the current selected date. Picking a date calls UpdateDate,
            // which reloads the list through the task fragment.
            new DatePickerFragment(
                this.controller.State.SelectedDate, //JobList always has selected date so no need for null check
                UpdateDate)
                .Show(FragmentManager, "DatePicker");
        }
        #endregion
        #endregion

        #region Nested Classes

        /// <summary>
        /// Row adapter over the controller's items. Each row shows the title, two detail lines and
        /// a status icon.
        /// </summary>
        class JobListItemAdapter : ModelAdapter<JobListFormStateItem>
        {
            private JobListController controller;

            public JobListItemAdapter(Activity context, JobListController controller)
                : base(context, controller.State.Items)
            {
                this.controller = controller;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                JobListFormStateItem item = this[position];

                View v = GetLayout(convertView, Resource.Layout.qtimesheets_joblist_item);
                v.FindViewById<TextView>(Resource.Id.titleTextView).Text = item.Title;
                v.FindViewById<TextView>(Resource.Id.line1TextView).Text = item.Details;
                v.FindViewById<TextView>(Resource.Id.line2TextView).Text = item.Details2;

                SetImage(item, v.FindViewById<ImageView>(Resource.Id.imageView));

                return v;
            }

            private void SetImage(JobListFormStateItem item, ImageView imageView)
            {
                // Initial shows the new icon, Complete the complete icon and InProgress the tick.
                // Any other status leaves the image as it was.
                switch (item.Status)
                {
                    case JobListFormStateItem.StatusEnum.Initial:
                        imageView.SetImageResource(Resource.Drawable.new_icon);
                        break;
                    case JobListFormStateItem.StatusEnum.Complete:
                        imageView.SetImageResource(Resource.Drawable.complete_icon);
                        break;
                    case JobListFormStateItem.StatusEnum.InProgress:
                        imageView.SetImageResource(Resource.Drawable.tick_icon);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
    }

    #region Fragments

    /// <summary>
    /// Task fragment used by JobListActivity to keep the controller, under FragmentTag.
    /// </summary>
    class JobListTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "JobListTaskFragment";

        internal JobListController Controller { get; set; }
    }

    #endregion
}
