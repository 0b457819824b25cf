/*
 * Runs depot-transfer allocation actions (auto-allocate, add an item to a group, add an item)
 * through small task objects. Each public method stores a new task in the base class's Task
 * property and executes it. The task shows a progress dialog in OnPreExecute, calls the matching
 * method on the shared Controller in DoBackgroundWork, and dismisses the dialog in OnPostExecute.
 * Controller must be assigned before any of these methods is called, because every task reads it
 * through the fragment.
 */
using Android.App;
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Java.Lang;

namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation
{
    internal class AllocationTaskFragment : TaskFragment
    {
        /// <summary>
        /// Tag string under which this fragment can be registered and found again by tag.
        /// </summary>
        internal const string FragmentTag = "DepotTransferAllocationTag";

        /// <summary>
        /// Set from outside; the tasks dereference it with no null check, so a missing controller
        /// makes DoBackgroundWork throw.
        /// </summary>
        internal AllocationControllerBase Controller { get; set; }

        public void AutoAllocate(StockItemSearchResult searchResultItem, bool overrideService, bool overrideStockCheck)
        {
            // Each call overwrites Task, so the property only refers to the most recently started
            // operation.
            Task = new AutoAllocationTask(this, searchResultItem, overrideService, overrideStockCheck);
            Task.Execute();
        }

        public void AddNewAllocationItem(string groupRecId, string newItemJSON)
        {
            Task = new AddNewAllocationItemTask(this, groupRecId, newItemJSON);
            Task.Execute();
        }

        public void AddNewItem(string newItemJSON)
        {
            Task = new AddNewItemTask(this, newItemJSON);
            Task.Execute();
        }

        /// <summary>
        /// Forwards the search result and both override flags unchanged to Controller.AutoAllocate;
        /// the fragment reference lets the nested task reach the progress dialog and controller.
        /// </summary>
        private class AutoAllocationTask : AsyncTaskBase
        {
            private readonly AllocationTaskFragment parent;
            private readonly StockItemSearchResult searchResultItem;
            private readonly bool overrideService;
            private readonly bool overrideStockCheck;

            public AutoAllocationTask(AllocationTaskFragment parent, StockItemSearchResult searchResultItem, bool overrideService, bool overrideStockCheck)
            {
                this.parent = parent;
                this.searchResultItem = searchResultItem;
                this.overrideService = overrideService;
                this.overrideStockCheck = overrideStockCheck;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                // The trailing false is passed in the same position in every task, so all three
                // operations share one dialog configuration apart from their text.
                parent.ShowProgress(Resource.String.Progress_FormTitle, Resource.String.Progress_PleaseWait, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                // The controller's outcome is not inspected; the task always reports true, and
                // that value is only handed on to the base OnPostExecute.
                parent.Controller.AutoAllocate(searchResultItem, overrideService, overrideStockCheck);
                return true;
            }

            protected override void OnPostExecute(Object result)
            {
                base.OnPostExecute(result);
                parent.DismissProgress();
            }
        }

        /// <summary>
        /// Same progress lifecycle as AutoAllocationTask, but passes the group record id and the
        /// item JSON to HandleNewAllocationItem.
        /// </summary>
        private class AddNewAllocationItemTask : AsyncTaskBase
        {
            private readonly string groupRecId;
            private readonly string newItemJSON;
            private readonly AllocationTaskFragment parent;

            public AddNewAllocationItemTask(AllocationTaskFragment parent, string groupRecId, string newItemJSON)
            {
                this.groupRecId = groupRecId;
                this.newItemJSON = newItemJSON;
                this.parent = parent;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Progress_FormTitle, Resource.String.Progress_PleaseWait, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                parent.Controller.HandleNewAllocationItem(groupRecId, newItemJSON);
                return true;
            }

            protected override void OnPostExecute(Object result)
            {
                base.OnPostExecute(result);
                parent.DismissProgress();
            }
        }

        /// <summary>
        /// Unlike the other two tasks, this one uses Progress_PleaseWait as the dialog title and
        /// Progress_Processing as the message.
        /// </summary>
        private class AddNewItemTask : AsyncTaskBase
        {
            private readonly string newItemJSON;
            private readonly AllocationTaskFragment parent;

            public AddNewItemTask(AllocationTaskFragment parent, string newItemJSON)
            {
                this.newItemJSON = newItemJSON;
                this.parent = parent;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Progress_PleaseWait, Resource.String.Progress_Processing, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                // The JSON string is passed through without being parsed or checked here.
                parent.Controller.HandleNewItem(newItemJSON);
                return true;
            }

            protected override void OnPostExecute(Object result)
            {
                base.OnPostExecute(result);
                parent.DismissProgress();
            }
        }
    }
}
