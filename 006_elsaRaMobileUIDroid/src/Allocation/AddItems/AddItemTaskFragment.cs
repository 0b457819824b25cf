/*
 * Adds an item to the allocation list on a background task owned by a task fragment. Before the
 * work starts, a progress dialog is shown. On the background thread the controller adds the item
 * and raises its form-state-changed event. Afterwards the dialog is dismissed, and the host
 * activity's result is set to Ok only when the add was accepted. Controller must be assigned
 * before AddItem is called.
 */
namespace elsaRa.Mobile.UI.Droid.Allocation.AddItems
{
    using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
    using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
    using elsaRa.Mobile.UI.Droid.Support;

    using Result = Android.App.Result;

    internal class AddItemTaskFragment : TaskFragment
    {
        public const string FragmentTag = "AddItemTaskFragment";

        public AddItemController Controller { get; set; }

        /// <summary>
        /// Each call starts a new task and replaces the Task reference. overrideShortage is passed
        /// unchanged to AddItemToList.
        /// </summary>
        public void AddItem(bool overrideShortage)
        {
            Task = new AddItemTask(this, overrideShortage);
            Task.Execute();
        }

        private class AddItemTask : AsyncTaskBase
        {
            private AddItemTaskFragment parent;

            private bool overrideShortage;

            public AddItemTask(AddItemTaskFragment parent, bool overrideShortage)
            {
                this.parent = parent;
                this.overrideShortage = overrideShortage;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.pleaseWait, Resource.String.addingItem);
            }

            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                // The two trailing arguments are fixed as false and an empty string for every add
                // made here.
                var accepted = parent.Controller.AddItemToList(overrideShortage, false, string.Empty);
                parent.Controller.RaiseFormStateChanged();
                // The bool returns as a Java.Lang.Object and is cast back to bool in
                // OnPostExecute.
                return accepted;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);
                parent.DismissProgress();
                // When the add is rejected, the activity's result is left as it was.
                if ((bool)result)
                {
                    parent.Activity.SetResult(Result.Ok);
                }
            }
        }
    }
}
