/*
 * Stores the MyJobsController in a task fragment and reloads its items off the UI thread while a
 * progress dialog is shown. Controller must be set before RefreshItems is called, because the
 * background step uses it directly.
 */
using Android.App;
using Android.OS;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Workshop;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Java.Lang;

namespace elsaRa.Mobile.UI.Droid.Workshop.MyJobs
{
    internal class MyJobsTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "MyJobsTaskFragment";

        internal MyJobsController Controller
        {
            get;
            set;
        }

        public void RefreshItems()
        {
            // A new task is created on every call, because an Android AsyncTask can execute only
            // once.
            Task = new RefreshItemsTask(this);
            Task.Execute();
        }

        #region Nested type: RefreshItemsTask

        private class RefreshItemsTask : AsyncTaskBase
        {
            private readonly MyJobsTaskFragment parent;
            
            public RefreshItemsTask(MyJobsTaskFragment parent)
            {
                this.parent = parent;
            }
            
            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.AppTitle, Resource.String.LoadingItems, false);
            }

            protected override Object DoBackgroundWork(params Object[] @params)
            {
                // Runs on a background thread; the true result only marks completion, and
                // OnPostExecute closes the progress dialog whatever it is.
                parent.Controller.LoadItems();
                return true;
            }

            protected override void OnPostExecute(Object result)
            {
                base.OnPostExecute(result);
                parent.DismissProgress();
            }
        }

        #endregion
    }
}
