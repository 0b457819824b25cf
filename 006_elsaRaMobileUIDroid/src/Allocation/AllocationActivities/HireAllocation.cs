/*
 * Two screens built on the shared hire allocation base. HireAllocation supplies only its task
 * fragment, so it runs the base's HireAllocationController. HirePacking puts in a
 * HireLoadingController, sends its loading quantities event to the base's group screen handler,
 * commits through its packing fragment and handles the result of the replace items screen.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;

using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.AppBusinessServiceHelpers;
using elsaRa.Mobile.UI.Droid.Allocation.TaskFragments;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Allocation.AllocationActivities
{
    /// <summary>
    /// Hire allocation: items are allocated to the lines of a hire contract.
    /// </summary>
    [Activity(Label = "@string/HireAllocation", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class HireAllocation : HireAllocationBase<HireAllocationController, AllocationTaskFragment>
    {
        protected override void GetTaskFragment()
        {
            // Finds the task fragment by its tag. SetUpController then reuses any controller that
            // fragment still holds.
            taskFragment = TaskFragment.GetFragment<AllocationTaskFragment>(FragmentManager, AllocationTaskFragment.FragmentTag);
        }
    }

    /// <summary>
    /// Hire packing: the items allocated to a hire contract are packed (loaded).
    /// </summary>
    [Activity(Label = "@string/HirePacking", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class HirePacking : HireAllocationBase<HireLoadingController, HirePackingTaskFragment>
    {
        protected override void GetTaskFragment()
        {
            taskFragment = TaskFragment.GetFragment<HirePackingTaskFragment>(FragmentManager, HirePackingTaskFragment.FragmentTag);
        }

        /// <summary>
        /// Builds a loading controller with a loading helper over a contract helper filtered by the
        /// allocation mode, an empty list and the bay that SetUpController read from the intent.
        /// </summary>
        protected override HireLoadingController GetController(string bay)
        {
            var contractHelper = new ContractHelperAllocations(Session, Session.MobileSystemOptions.GetFilterByModeAllocation(Session));
            return new HireLoadingController(Session, new AllocationsHelper(Session), new HireAllocationTextManager(Session, this), new HireLoadingHelper(Session, contractHelper), new List<string>(), bay);
        }

        protected override void RegisterControllerEvents()
        {
            base.RegisterControllerEvents();
            // Loading raises its own quantities event. It goes to the base handler, which saves
            // state and opens the group screen.
            controller.OpenNonUniqueQuantitiesForLoading += controller_OpenNonUniqueQuantities;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // base.OnDestroy has already unhooked the base events. The null check covers an
            // activity whose OnCreate stopped before making a controller.
            if (controller != null)
                controller.OpenNonUniqueQuantitiesForLoading -= controller_OpenNonUniqueQuantities;
        }

        protected override void CommitAllocations()
        {
            // Commits through the packing fragment itself, not through the base's cast to
            // AllocationTaskFragment.
            taskFragment.CommitAllocations();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an OK result from the replace items screen is handled. Its text goes unchanged
            // to the live or the standard replace, chosen by the controller's live allocation
            // mode, and Initialize is called afterwards.
            if (requestCode == AllocationFragments.ItemsFragmentBase.ReplaceItemsRequestCode && resultCode == Result.Ok)
            {
                var replaceItems = data.GetStringExtra(ReplaceItems.ReplaceItemsActivity.ReplaceItemsKey);
                if (controller.GetLiveAllocationsMode)
                    controller.ReplaceItemsLive(replaceItems);
                else
                    controller.ReplaceItemsStandard(replaceItems);
                controller.Initialize();
            }
        }
    }
}
