/*
 * Builds or reuses the controller behind a hire-loading allocation group screen. SetUpController
 * looks up a task fragment by tag. If that fragment holds no controller, GetController builds a
 * HireLoadingController from the session, several helpers and the bay sent in the intent, and the
 * new controller is initialized and stored on the fragment. Otherwise the stored controller is
 * reused.
 */
using Android.App;
using Android.Views;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.AppBusinessServiceHelpers;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.UI.Droid.Allocation.TaskFragments;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Allocation.AllocationGroupActivities
{
    [Activity(WindowSoftInputMode = SoftInput.StateHidden)]
    class LoadingAllocationGroupActivity : GroupActivityBase<IGroupController>
    {       
        protected override void SetUpController()
        {
            // A fixed tag lets later calls find the same fragment and the controller it holds.
            var fragment = TaskFragment.GetFragment<LoadingAllocationGroupTaskFragment>(FragmentManager, "AllocationTaskFragment");
            taskFragment = fragment;

            if (fragment.Controller == null)
            {
                controller = GetController();
                // Initialize runs only on a new controller, so a reused one is not set up twice.
                controller.Initialize();
                fragment.Controller = controller;
            }
            else
            {
                controller = fragment.Controller;
            }
        }

        protected override IGroupController GetController()
        {
            // GetStringExtra yields null when the intent carries no bay, and that null is passed
            // on unchanged.
            var bay = Intent.GetStringExtra(BayKey);
            
            var contractHelper = new ContractHelperAllocations(Session, Session.MobileSystemOptions.GetFilterByModeAllocation(Session));
            var allocationsHelper = new AllocationsHelper(Session);
            var hireAllocationTextManager = new HireAllocationTextManager(Session, this);
            var hireLoadingHelper = new HireLoadingHelper(Session, contractHelper);

            return new HireLoadingController(Session, allocationsHelper, hireAllocationTextManager, hireLoadingHelper, new System.Collections.Generic.List<string>(), bay);
        }
    }
}
