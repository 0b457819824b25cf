namespace elsaRa.Mobile.UI.Droid.Workshop.MyJobs
{
    using System;

    using Android.App;
    using Android.OS;
    using Android.Views;

    using elsaRa.Mobile.Core.Workshop;
    using elsaRa.Mobile.Interfaces;
    using Resource = elsaRa.Mobile.UI.Droid.Resource;
    using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
    using elsaRa.Mobile.UI.Droid.Support;

    /// <summary>
    /// Activity for displaying my jobs.
    /// </summary>
    [Activity(Label = "@string/MyJobs", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class MyJobsActivity : ActivityBase, IFragmentActivity, RadioFragment.IRadioFragmentParent
    {
        /// <summary>
        /// The my jobs fragment tag.
        /// </summary>
        private const string MyJobsFragmentTag = "MyJobs";

        /// <summary>
        /// The dialog id sort by.
        /// </summary>
        private const int DialogIdSortBy = 1;

        /// <summary>
        /// The task fragment.
        /// </summary>
        private MyJobsTaskFragment taskFragment;

        /// <summary>
        /// The controller.
        /// </summary>
        private MyJobsController controller;

        /// <summary>
        /// Raised when the options menu is created.
        /// </summary>
        /// <param name="menu">The menu.</param>
        /// <returns>True when we are done</returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.MyJobsActions, menu);
            return true;
        }

        /// <summary>
        /// Raised when one of the options has been selected.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True if one of our options was selected otherwise the superclass is called</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                case Resource.Id.RefreshMyJobs:
                    // Refresh runs through the task fragment, whose controller is kept across
                    // activity restarts.
                    taskFragment.RefreshItems();
                    return true;
                case Resource.Id.SortMyJobs:
                    ShowSortDialog();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Handles the radio fragment selection.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="Text">The text.</param>
        public void HandleRadioFragmentSelection(int key, int value, string Text)
        {
            // The key tells the sort dialog apart from other radio dialogs this activity might
            // show.
            if (key == DialogIdSortBy)
            {
                controller.SetSortBy(value);
            }
        }

        /// <summary>
        /// Raised when the back key is pressed.
        /// </summary>
        public override void OnBackPressed()
        {
            // The controller is reset before leaving so the next visit starts fresh.
            controller.Reset();
            base.OnBackPressed();
        }

        /// <summary>
        /// Initializes the fragment.
        /// </summary>
        /// <param name="fragment">The fragment.</param>
        public void InitializeFragment(Fragment fragment)
        {
            // Other fragment types are left uninitialised.
            if (fragment is MyJobsFragment)
            {
                ((MyJobsFragment)fragment).Init(controller);
            }
        }

        /// <summary>
        /// Raised when created.
        /// </summary>
        /// <param name="bundle">The bundle.</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Get/init template fragment
            taskFragment = TaskFragment.GetFragment<MyJobsTaskFragment>(FragmentManager, "MyJobsTaskFragment");

            // A new controller is made only when the task fragment holds none yet; otherwise the
            // one kept in the task fragment is reused.
            if (taskFragment.Controller == null)
            {
                controller = new MyJobsController(Session);
                controller.Initialize();

                // Stored on the task fragment, which keeps it across activity restarts.
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // Add listener for field changes
            controller.FormStateChanged += controller_FormStateChanged;

            // If not restarting for any reason then clear fields
            if (bundle == null)
            {
                // A restart from saved state keeps the current fields; only a fresh start clears
                // them.
                controller.Reset();
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // Runs after the controller exists, since InitializeFragment passes it to the
            // fragment.
            SetupFragment();
        }

        /// <summary>
        /// Called when the activity is started.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // Only in the Initial state, so coming back to the screen does not reload the list.
            if (controller.State.State == MyJobsFormState.StateEnum.Initial)
            {
                // IF first start (ie. not onRestart) then immediately refresh data/screen.
                taskFragment.RefreshItems();
            }
        }

        /// <summary>
        /// Called when the activity is resumed.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // Raised again so the title matches the current state after a resume.
            controller.RaiseFormStateChanged();
        }

        /// <summary>
        /// Perform any final cleanup before an activity is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                // Unsubscribes so the controller does not keep this destroyed activity alive.
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        /// <summary>
        /// Controllers the form state changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // State can change on a background thread, so the title update is posted to the UI
            // thread.
            RunOnUiThread(() => { RefreshState(); });
        }

        /// <summary>
        /// Update state
        /// </summary>
        private void RefreshState()
        {
            string myJobs = Resources.GetString(Resource.String.MyJobs);

            if (controller.State.ShowAll)
            {
                string allJobs = Resources.GetString(Resource.String.AllJobs);
                Title = string.Format("{0} ({1})", myJobs, allJobs);
            }
            else
            {
                // Shows "My Jobs (12/03/2024)" style titles using the device's short date format.
                Title = string.Format("{0} ({1})", myJobs, controller.State.Date.ToShortDateString());
            }

        }

        /// <summary>
        /// Setups the fragment.
        /// </summary>
        private void SetupFragment()
        {
            // Looked up by tag so a restart reuses the restored fragment instead of adding a
            // second one.
            var fragment = FragmentManager.FindFragmentByTag(MyJobsFragmentTag);

            // Add if not exists
            if (fragment == null)
            {
                fragment = new MyJobsFragment();

                var fragmentTransaction = FragmentManager.BeginTransaction();
                // Added to the root content view, so this activity needs no layout of its own.
                fragmentTransaction.Add(Android.Resource.Id.Content, fragment, MyJobsFragmentTag);
                fragmentTransaction.Commit();
            }
        }

        /// <summary>
        /// Shows the sort dialog.
        /// </summary>
        private void ShowSortDialog()
        {
            var fragmentTransaction = DialogHelper.GetDialogTransaction(this, "Dialog");
            var title = Resources.GetString(Resource.String.MyJobsSortDialogTitle);

            var dialog = RadioFragment.NewInstance(
                DialogIdSortBy,
                title,
                controller.GetSortByList(),
                (int)controller.State.SortBy);

            dialog.Show(fragmentTransaction, "Dialog");
        }
    }
}
