/*
 * Runs allocation work off the UI thread while a TaskFragment shows progress.
 * AllocationTaskFragmentBase keeps a controller and starts a new AllocationTask for each Allocate
 * call, storing it in the inherited Task property. Each task shows the progress dialog before it
 * starts, calls the controller in the background and dismisses the dialog when done.
 * CommitAllocationsTask does the same for CommitAllocations against any TaskFragment parent.
 */
using Android.OS;

using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Allocation.TaskFragments
{
    /// <summary>
    /// Keeps an allocation controller across activity re-creation and runs allocations in the
    /// background behind a progress dialog.
    /// </summary>
    class AllocationTaskFragmentBase<TController> : TaskFragment, IAllocationTaskFragment where TController : IExecuteAllocations
    {
        /// <summary>
        /// Must be set before Allocate, because the background work reads it through the parent.
        /// </summary>
        public TController Controller { get; set; }

        public void Allocate(StockItem item, double quantity, ContractPrepListItem group)
        {
            // Each call replaces the stored Task with a new one and starts it.
            Task = new AllocationTask(this, item, quantity, group);
            Task.Execute();
        }

        protected class AllocationTask : AsyncTask
        {
            protected readonly AllocationTaskFragmentBase<TController> parent;
            protected readonly StockItem item;
            protected readonly double quantity;
            protected readonly ContractPrepListItem group;

            public AllocationTask(AllocationTaskFragmentBase<TController> parent, StockItem item, double quantity, ContractPrepListItem group)
            {
                this.parent = parent;
                this.item = item;
                this.quantity = quantity;
                this.group = group;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Progress_FormTitle, Resource.String.Progress_PleaseWait, false);
            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                // Runs off the UI thread. Note that the arguments go to the controller in the
                // order group, item, quantity, unlike the order Allocate takes them in.
                return parent.Controller.Allocate(group, item, quantity, false);
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);
                // The result is not read beyond passing it to the base.
                parent.DismissProgress();
            }
        }
    }

    /// <summary>
    /// Commits the pending allocations of a controller in the background.
    /// </summary>
    class CommitAllocationsTask<TController> : ActivityBaseClasses.AsyncTaskBase where TController : IAllocationItemsController
    {
        /// <summary>
        /// Any TaskFragment can host the progress, not only an allocation fragment.
        /// </summary>
        private readonly TaskFragment parent;
        private readonly TController controller;

        public CommitAllocationsTask(TaskFragment parent, TController controller)
        {
            this.parent = parent;
            this.controller = controller;
        }

        protected override void OnPreExecute()
        {
            base.OnPreExecute();
            parent.ShowProgress(Resource.String.Progress_FormTitle, Resource.String.Progress_PleaseWait, false);
        }

        protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
        {
            controller.CommitAllocations();
            // Returns true once CommitAllocations has returned.
            return true;
        }

        protected override void OnPostExecute(Java.Lang.Object result)
        {
            // The dialog is dismissed before the base OnPostExecute runs.
            parent.DismissProgress();
            base.OnPostExecute(result);
        }
    }
}
