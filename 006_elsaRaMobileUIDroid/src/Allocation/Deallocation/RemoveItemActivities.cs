/*
 * Provides two Android screens for removing an item during deallocation. Both use a
 * RemoveItemController built from the session and a container number. One screen stays open after
 * each removal and clears the current item for the next one. The other removes an item as soon as
 * the controller finds it, then returns Ok and closes.
 */
using Android.App;
using Android.Content;
using Android.Views;

using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

using System;

namespace elsaRa.Mobile.UI.Droid.Allocation.Deallocation
{
    abstract class RemoveItemActivityBase : DeAllocationActivityBase<RemoveItemController>
    {
        /// <summary>
        /// Going back to allocation sets the result to Canceled before the base return runs, so the
        /// caller can tell it apart from a completed removal.
        /// </summary>
        protected override void ReturnToAllocation()
        {
            SetResult(Result.Canceled);
            base.ReturnToAllocation();
        }

        protected override RemoveItemController CreateNewController(string contNo)
        {
            return new RemoveItemController(Session, contNo);
        }
    }

    [Activity(Label = "@string/RemoveItem", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class RemoveItemWithQuantityActivity : RemoveItemActivityBase
    {
        /// <summary>
        /// Clears the container item instead of closing, so several items can be removed in one
        /// visit.
        /// </summary>
        protected override void controller_ItemRemoved(object sender, EventArgs e)
        {
            controller.ClearContItem();
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            chkRemoveAccess.Visibility = ViewStates.Gone;
        }
    }

    [Activity(Label = "@string/RemoveItem", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class RemoveItemActivity : RemoveItemActivityBase
    {
        protected override void controller_ItemRemoved(object sender, EventArgs e)
        {
            // Reports success with Cancelled set to false, resets the controller and closes, so
            // this screen removes one item per visit.
            Intent intent = new Intent();
            intent.PutExtra(Cancelled, false);
            SetResult(Result.Ok, intent);
            controller.Reset();
            Finish();
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // The handler is attached after base.OnCreate and detached in OnDestroy, which checks
            // for a null controller first.
            controller.ItemFound += controller_ItemFound;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.ItemFound -= controller_ItemFound;
            }
        }

        protected override void SetupControls()
        {
            // Replaces the base setup with the search controls only, because base.SetupControls is
            // not called.
            SetupSearchControls();
        }

        protected override void controller_StateUpdated(object sender, RemovalStateUpdateEventArgs e)
        {
            UpdateSearchState(e);
        }

        private void controller_ItemFound(object sender, EventArgs e)
        {
            // A found item is removed at once, with no further step from the user.
            RemoveTheItem(true);
        }
    }
}
