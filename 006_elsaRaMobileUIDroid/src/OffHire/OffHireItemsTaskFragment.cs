/*
 * Runs off-hire processing on a background task. ProcessOffHires starts a ProcessOffHiresTask,
 * which shows a progress dialog first and then calls the controller, passing progress to the UI
 * thread through the fragment's activity. When the work ends, the task dismisses the dialog and
 * shows any returned message as a warning. Controller must be set before ProcessOffHires is
 * called, because the background work uses it directly.
 */
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Java.Lang;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    /// <summary>
    /// Retained holder of the item off-hire controller; it also runs the off-hire processing in the
    /// background with a progress dialog.
    /// </summary>
    class OffHireItemsTaskFragment : TaskFragment
    {
        internal ItemOffHireController Controller { get; set; }

        internal void ProcessOffHires()
        {
            Task = new ProcessOffHiresTask(this);
            Task.Execute();
        }

        class ProcessOffHiresTask : AsyncTaskBase
        {
            OffHireItemsTaskFragment parent;
            string message;

            public ProcessOffHiresTask(OffHireItemsTaskFragment parent)
            {
                this.parent = parent;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Please_Wait, Resource.String.Working_on_it, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                // The controller returns a message only when the off-hire could not start.
                message = parent.Controller.ProcessOffHires(progress => parent.Activity?.RunOnUiThread(() => parent.UpdateProgress(progress)));
                // The result is always true, and the outcome travels back in the message field,
                // which OnPostExecute reads.
                return true;
            }

            protected override void OnPostExecute(Object result)
            {
                parent.DismissProgress();
                base.OnPostExecute(result);

                // No warning is shown when the fragment has no activity at that moment, for
                // example while it is detached.
                if (!string.IsNullOrEmpty(message) && parent.Activity != null)
                {
                    DialogHelper.ShowWarning(parent.Activity, string.Empty, message);
                }
            }
        }
    }
}
