/*
 * Runs a controller's search off the UI thread. ExecuteSearch starts a SearchTask that shows
 * progress, calls the controller's Search in the background, and dismisses the progress when it is
 * done. Results stay in the controller and are not returned from the task.
 */
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    class AdvancedSearchTaskFragment<TController, TResult> : TaskFragment where TController : SearchControllerBase<TResult>
    {
        internal const string FragmentTag = "AdvancedSearchTaskFragment";

        internal TController Controller { get; set; }

        /// <summary>
        /// Starts at most one search at a time: blank text is ignored, and so is a call made while
        /// the previous task has not reached Finished. An empty itemNo is passed on as null, so the
        /// task uses the one-argument Search overload.
        /// </summary>
        internal void ExecuteSearch(string searchText, string itemNo = null)
        {
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return;
            }

            if (Task != null && Task.GetStatus() != Android.OS.AsyncTask.Status.Finished)
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(searchText))
            {
                Task = new SearchTask(this, searchText, string.IsNullOrEmpty(itemNo) ? null : itemNo);
                Task.Execute();
            }
        }

        class SearchTask : AsyncTaskBase
        {
            AdvancedSearchTaskFragment<TController, TResult> parent;
            string searchText;
            public string itemNo;

            public SearchTask(AdvancedSearchTaskFragment<TController, TResult> parent, string searchText, string itemNo = null)
            {
                this.parent = parent;
                this.searchText = searchText;
                this.itemNo = itemNo;
            }

            /// <summary>
            /// Progress is shown before the background work starts and is dismissed in
            /// OnPostExecute on the UI thread.
            /// </summary>
            protected override void OnPreExecute()
            {
                base.OnPreExecute();

                parent.ShowProgress(2131624251, 2131624828, false);
            }

            /// <summary>
            /// Runs on the background thread; the returned true only marks completion.
            /// </summary>
            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                if (string.IsNullOrEmpty(itemNo))
                {
                    parent.Controller.Search(searchText);
                }
                else
                {
                    parent.Controller.Search(searchText, itemNo);
                }

                return true;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);

                parent.DismissProgress();
            }
        }
    }
}
