/*
 * Hosts the add-item screen. On creation it takes the add-item controller the task fragment
 * already holds, or builds one from the intent extras, and stores it on that fragment so later
 * creations can reuse it. Corporate sessions get the corporate controller variant. It then adds
 * AddItemFragment, which calls back through InitializeFragment to receive the controller.
 * Controller events become dialogs on the UI thread. A shortage override request becomes a yes/no
 * question, and a yes restarts the save through the task fragment with the override flag set.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.Core.Workshop;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.AddItem
{
    [Activity(Label = "@string/AddItem", WindowSoftInputMode = SoftInput.StateHidden)]
    internal class AddItemActivity : ActivityBase, IFragmentActivity, 
        QuestionDialogFragment.IQuestionDialogListener
    {
        /// <summary>
        /// Intent extra keys a caller fills to pass the job JSON, the parent record id, the item
        /// number and whether the screen was opened during job creation. They are read only when a
        /// new controller is built in OnCreate.
        /// </summary>
        public const string JobJsonKey = "JobJsonKey";
        public const string ParentRecIdKey = "ParentRecId";
        public const string ItemNoKey = "ItemNumber";
        public const string FromCreationKey = "FromCreation";

        private const string FragmentTag = "Fragment";
        /// <summary>
        /// Identifies the shortage override question, so HandleQuestionDialogYes can tell its
        /// answer apart from other dialogs.
        /// </summary>
        private const int DialogIdOverride = 1;

        private AddItemTaskFragment taskFragment;
        private AddItemController controller;
        private SupplierRecallWarningManager supplierRecallWarningManager;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// In the Default form state, back only resets the controller and keeps the screen open. In
        /// any other state it resets and then closes the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            if (controller.State.State == AddItemFormState.StateEnum.Default)
            {
                controller.Reset();
            }
            else
            {
                controller.Reset();
                Finish();
            }
        }

        /// <summary>
        /// Called by AddItemFragment from its OnActivityCreated. By then OnCreate has set
        /// controller, so the fragment receives the same instance the task fragment holds.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is AddItemFragment)
                ((AddItemFragment) fragment).Init(controller);
        }

        /// <summary>
        /// A yes to the override question saves again with overrideShortage true. Other dialog ids
        /// are ignored.
        /// </summary>
        public void HandleQuestionDialogYes(int dialogId)
        {
            if (dialogId == DialogIdOverride)
                taskFragment.SaveItem(true);
        }

        public void HandleQuestionDialogNo(int dialogId)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            taskFragment = TaskFragment.GetFragment<AddItemTaskFragment>(FragmentManager, AddItemTaskFragment.FragmentTag);

            // When the task fragment holds no controller yet, this branch builds and initialises
            // a new one from the intent extras.
            if (taskFragment.Controller == null)
            {
                var jobJson = Intent.GetStringExtra(JobJsonKey);
                var parentRecId = Intent.GetStringExtra(ParentRecIdKey);
                var itemNo = Intent.GetStringExtra(ItemNoKey);
                var fromJobCreation = Intent.GetBooleanExtra(FromCreationKey, false);
                var textManager = new AddItemTextManager(Session);
                var availabilityHelper = new StockItemAvailabilityHelper(Session);
                controller = Session.IsCorporate
                    ? new AddItemControllerCorporate(Session, availabilityHelper, textManager, jobJson, parentRecId, itemNo, fromJobCreation)
                    : new AddItemController(Session, availabilityHelper, textManager, jobJson, parentRecId, itemNo, fromJobCreation);
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                // A controller already kept by the task fragment is reused without calling
                // Initialize again, so its form state carries over.
                controller = taskFragment.Controller;
            }
            // Handlers are attached on every creation, including for a reused controller, and
            // detached in OnDestroy, so the controller does not keep handlers of a destroyed
            // activity.
            controller.RequestOverride += controller_RequestOverride;
            controller.ShowMessage += controller_ShowMessage;
            supplierRecallWarningManager = new SupplierRecallWarningManager(this);
            // The supplier recall event is declared on the corporate controller type, so it is
            // subscribed only when this cast succeeds.
            var corporateController = controller as AddItemControllerCorporate;
            if (corporateController != null)
            {
                corporateController.SupplierRecallsFound += supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
            }

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetupFragment();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Raising the form state event makes the fragment redraw its views from the controller
            // state each time the screen resumes.
            controller.RaiseFormStateChanged();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes exactly the handlers added in OnCreate, because the controller lives on in
            // the task fragment after this activity is gone.
            if (controller != null)
            {
                controller.RequestOverride -= controller_RequestOverride;
                controller.ShowMessage -= controller_ShowMessage;
                var corporateController = controller as AddItemControllerCorporate;
                if (corporateController != null)
                {
                    corporateController.SupplierRecallsFound -= supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
                }
            }
        }

        /// <summary>
        /// Controller events can be raised from any thread, so dialog work is posted to the UI
        /// thread.
        /// </summary>
        private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() => DialogHelper.ShowMessage(this, e));
        }

        /// <summary>
        /// Asks the shortage override question under DialogIdOverride. The answer comes back
        /// through HandleQuestionDialogYes or HandleQuestionDialogNo.
        /// </summary>
        private void controller_RequestOverride(object sender, System.EventArgs e)
        {
            RunOnUiThread(() => DialogHelper.ShowYesNoFragment(this,
                string.Empty,
                Resources.GetString(Resource.String.QuestionOverrideShortage),
                DialogIdOverride,
                string.Empty));
        }

        private void SetupFragment()
        {
            // The fragment is added only when none with this tag exists. A recreated activity
            // whose fragment manager already holds one therefore does not get a second copy.
            Fragment fragment = FragmentManager.FindFragmentByTag(FragmentTag);
            if (fragment == null)
            {
                fragment = new AddItemFragment();

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Add(Android.Resource.Id.Content, fragment, FragmentTag);
                ft.Commit();
            }
        }
    }
}
