/*
 * Hosts a three-step tabbed flow that allocates an item to a fitter booking: choose a group,
 * choose a part, then enter the quantity. A FitterBookingAllocationController built from the
 * intent extras is stored on a FitterBookingPartTaskFragment found by tag, so a later OnCreate
 * that finds one there reuses it instead of building another. Each tab fragment gets that
 * controller through InitializeFragment. FormStateChanged decides which tabs are shown and
 * selected, and ShowMessage shows dialogs. RequestOverride asks a yes/no question whose yes answer
 * saves with override. Leaving by Home or Back resets the controller's in-process state before
 * finishing.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    [Activity(Label = "@string/Item", WindowSoftInputMode = SoftInput.AlwaysHidden)]
    class FitterBookingPartActivity :
        ActivityBase,
        IFragmentActivity,
        QuestionDialogFragment.IQuestionDialogListener
    {
        /// <summary>
        /// Intent extra keys read in OnCreate, which callers starting this activity must use.
        /// Labour is a boolean that defaults to false when absent. BookingItemRecId is a string and
        /// is null when absent.
        /// </summary>
        public const string LabourKey = "Labour";
        public const string BookingItemRecIdKey = "BookingItemRecId";
        /// <summary>
        /// Id passed to the yes/no dialog and checked in HandleQuestionDialogYes, so answers to
        /// other dialogs are ignored.
        /// </summary>
        const int DialogIdOverride = 1;

        FitterBookingPartTaskFragment taskFragment;

        FitterBookingAllocationController controller;

        /// <summary>
        /// Built in SetupTabs at the end of OnCreate and driven by Controller_FormStateChanged.
        /// </summary>
        TabManager tabManager;

        #region OnMenuItemSelected

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The action bar's up arrow, enabled in OnCreate, is handled the same way as Back.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Need to reset any 'in process' state
                controller.Reset();
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Base is not called; the reset followed by Finish closes the activity directly.
        /// </summary>
        public override void OnBackPressed()
        {
            // Need to reset any 'in process' state
            controller.Reset();
            Finish();
        }

        #endregion

        /// <summary>
        /// Called by each tab fragment from its OnActivityCreated, handing all three the same
        /// controller. Fragments of any other type are ignored.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is FitterBookingPartGroupFragment)
            {
                ((FitterBookingPartGroupFragment)fragment).Init(controller);
            }
            else if (fragment is FitterBookingPartItemFragment)
            {
                ((FitterBookingPartItemFragment)fragment).Init(controller);
            }
            else if (fragment is FitterBookingPartFragment)
            {
                ((FitterBookingPartFragment)fragment).Init(controller);
            }
        }

        public void HandleQuestionDialogYes(int dialogId)
        {
            // Only the override question is acted on. The save runs as a task on the task fragment
            // with override set to true. The lambda discards SaveItem's result, so Finish follows
            // regardless of it, whereas the normal save in FitterBookingPartFragment finishes only
            // on true.
            if (dialogId == DialogIdOverride)
            {
                taskFragment.ExecuteGenericTask(
                    // Override
                    () => controller.SaveItem(true));

                Finish();
            }
        }

        /// <summary>
        /// Answering no leaves the allocation unsaved and the activity open.
        /// </summary>
        public void HandleQuestionDialogNo(int dialogId)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Fetched first because the controller lives on it.
            taskFragment = TaskFragment.GetFragment<FitterBookingPartTaskFragment>(
                FragmentManager, FitterBookingPartTaskFragment.FragmentTag);

            // Without a controller on the task fragment this branch builds a fresh controller from
            // the intent extras.
            if (taskFragment.Controller == null)
            {
                var labour = Intent.GetBooleanExtra(LabourKey, false);
                var bookingItemRecId = Intent.GetStringExtra(BookingItemRecIdKey);

                controller = new FitterBookingAllocationController(
                    Session, labour, bookingItemRecId);

                // Initialize runs only for a newly built controller; a reused one keeps the state
                // it already had.
                controller.Initialize();

                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // These handlers are attached on every OnCreate, even with a reused controller.
            // OnDestroy detaches them, so a destroyed instance stops receiving events.
            controller.FormStateChanged +=
                Controller_FormStateChanged;

            controller.ShowMessage +=
                Controller_ShowMessage;

            controller.RequestOverride +=
                Controller_RequestOverride;

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetupTabs();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.ShowMessage -=
                    Controller_ShowMessage;

                controller.FormStateChanged -=
                    Controller_FormStateChanged;

                controller.RequestOverride -=
                    Controller_RequestOverride;
            }
        }

        private void Controller_FormStateChanged(object sender, System.EventArgs e)
        {
            RunOnUiThread(() =>
            {
                // All tabs are hidden first, and then only the ones reachable at the current step
                // are shown, so stepping back hides later tabs. Example: ItemDetails shows Group,
                // Part and Quantity and selects Quantity, while SelectItem shows Group and Part.
                // Any state not listed leaves every tab hidden.
                tabManager.HideTabs();

                switch (controller.State.State)
                {
                    case FitterBookingAllocationFormState.StateEnum.SelectGroup:
                    case FitterBookingAllocationFormState.StateEnum.Initial:
                        tabManager.ShowTabs(new string[] { FitterBookingPartGroupFragment.FragmentTag });
                        tabManager.SelectTab(FitterBookingPartGroupFragment.FragmentTag);
                        break;
                    case FitterBookingAllocationFormState.StateEnum.SelectItem:
                        tabManager.ShowTabs(new string[] { FitterBookingPartGroupFragment.FragmentTag, FitterBookingPartItemFragment.FragmentTag });
                        tabManager.SelectTab(FitterBookingPartItemFragment.FragmentTag);
                        break;
                    case FitterBookingAllocationFormState.StateEnum.ItemDetails:
                        tabManager.ShowTabs(new string[] { FitterBookingPartGroupFragment.FragmentTag, FitterBookingPartItemFragment.FragmentTag, FitterBookingPartFragment.FragmentTag });
                        tabManager.SelectTab(FitterBookingPartFragment.FragmentTag);
                        break;
                }
            });
        }
        private void Controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() =>
            {
                elsaRa.Mobile.UI.Droid.Support.DialogHelper.ShowMessage(this, e);
            });
        }

        private void Controller_RequestOverride(object sender, System.EventArgs e)
        {
            RunOnUiThread(() =>
            {
                // The answer comes back through HandleQuestionDialogYes or HandleQuestionDialogNo
                // carrying DialogIdOverride.
                DialogHelper.ShowYesNoFragment(
                    this, string.Empty, this.Resources.GetString(Resource.String.OverrideRequested), 
                    DialogIdOverride, string.Empty);
            });
        }

        private void SetupTabs()
        {
            // Tabs are registered in step order: Group, Part, Quantity. Their tags must match
            // those used in GetFragment and Controller_FormStateChanged.
            tabManager = new TabManager(
                this,
                GetFragment,
                1);

            tabManager.AddFragment(Resource.String.Group, FitterBookingPartGroupFragment.FragmentTag);
            tabManager.AddFragment(Resource.String.Part, FitterBookingPartItemFragment.FragmentTag);
            tabManager.AddFragment(Resource.String.Quantity, FitterBookingPartFragment.FragmentTag);
        }

        /// <summary>
        /// Factory passed to TabManager that builds a tab's fragment from its tag. An unknown tag
        /// returns null.
        /// </summary>
        private Fragment GetFragment(string fragmentTag)
        {
            // Switching on these tags compiles only because each FragmentTag is a const string.
            switch (fragmentTag)
            {
                case FitterBookingPartGroupFragment.FragmentTag:
                    return new FitterBookingPartGroupFragment();
                case FitterBookingPartItemFragment.FragmentTag:
                    return new FitterBookingPartItemFragment();
                case FitterBookingPartFragment.FragmentTag:
                    return new FitterBookingPartFragment();
            }

            return null;
        }
    }
}
