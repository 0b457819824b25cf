/*
 * Runs the controller's search and save off the UI thread through AsyncTaskBase subclasses, with a
 * progress dialog shown from OnPreExecute until OnPostExecute. An exception from the background
 * work is shown as a warning with its message. Search passes the fragment's runOnUiThread callback
 * to the controller, and Save calls finishActivity only when controller.Save returned true.
 */
using System;

using Android.App;

using Java.Lang;

using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

using Object = Java.Lang.Object;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly
{
    internal class ComposedItemAssemblyTaskFragment : TypedTaskFragment<ComposedItemAssemblyController>
    {
        /// <summary>
        /// A new task is created and executed on every call.
        /// </summary>
        public void ExecuteSearch(string searchText, Action<Action> runOnUiThread)
        {
            var task = new SearchTask(this, searchText, runOnUiThread);
            task.Execute();
        }

        public void Save(Action finishActivity)
        {
            var task = new SaveTask(this, finishActivity);
            task.Execute();
        }

        private class SearchTask : AsyncTaskBase
        {
            /// <summary>
            /// A null parent or callback is rejected, and searchText is passed to the controller as
            /// it is, null included.
            /// </summary>
            public SearchTask(ComposedItemAssemblyTaskFragment parent, string searchText, Action<Action> runOnUiThread)
            {
                this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
                this.searchText = searchText;
                this.runOnUiThread = runOnUiThread ?? throw new ArgumentNullException(nameof(runOnUiThread));
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Searching, Resource.String.PleaseWait, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                // The controller receives runOnUiThread so that it can apply list changes on the
                // UI thread while this method runs in the background.
                parent.Controller.ExecuteSearch(searchText, runOnUiThread);

                // The result is not read; errors reach OnPostExecute through exception.
                return true;
            }

            protected override void OnPostExecute(Object result)
            {
                parent.DismissProgress();

                if (exception != null)
                {
                    // The warning is shown over the activity that owns the task fragment.
                    DialogHelper.ShowWarning(parent.Activity, Resource.String.Alert, exception.Message);
                }
            }

            private readonly Action<Action> runOnUiThread;
            private readonly string searchText;

            readonly ComposedItemAssemblyTaskFragment parent;
        }

        private class SaveTask : AsyncTaskBase
        {
            public SaveTask(ComposedItemAssemblyTaskFragment parent, Action finishActivity)
            {
                this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
                this.finishActivity = finishActivity ?? throw new ArgumentNullException(nameof(finishActivity));
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Searching, Resource.String.PleaseWait, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                // Set in the background and read in OnPostExecute on the UI thread. If Save
                // throws, this line never completes and the field keeps its default of false.
                closeActivity = parent.Controller.Save();
                return true;
            }

            protected override void OnPostExecute(Object result)
            {
                parent.DismissProgress();

                if (exception != null)
                {
                    DialogHelper.ShowWarning(parent.Activity, Resource.String.Alert, exception.Message);
                }

                // After a failed save closeActivity is still false, so the warning is shown and
                // the screen stays open.
                if (closeActivity)
                {
                    finishActivity();
                }
            }

            private bool closeActivity;
            private readonly Action finishActivity;

            readonly ComposedItemAssemblyTaskFragment parent;
        }
    }
}
