/*
 * Runs the add-item save off the UI thread and holds the controller that AddItemActivity reuses.
 * SaveItem starts a task that first shows a progress dialog. In the background it calls the
 * controller's SaveItem with the override flag. Afterwards it dismisses the progress and closes
 * the activity only when the save returned true.
 */
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Resource = elsaRa.Mobile.UI.Droid.Resource;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.AddItem
{
    internal class AddItemTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "AddItemTaskFragment";

        internal AddItemController Controller { get; set; }

        internal void SaveItem(bool overrideShortage)
        {
            // Each call replaces Task with a new task that carries the override flag through to
            // the background call.
            Task = new SaveItemTask(this, overrideShortage);
            Task.Execute();
        }

        private class SaveItemTask : AsyncTaskBase
        {
            private readonly AddItemTaskFragment parent;
            private readonly bool overrideShortage;

            public SaveItemTask(AddItemTaskFragment parent, bool overrideShortage)
            {
                this.parent = parent;
                this.overrideShortage = overrideShortage;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Progress, Resource.String.SavingItem, false);
            }

            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                return parent.Controller.SaveItem(overrideShortage);
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);
                parent.DismissProgress();
                // A false result leaves the screen open.
                if ((bool)result)
                {
                    parent.Activity.Finish();
                }
            }
        }
    }
}
