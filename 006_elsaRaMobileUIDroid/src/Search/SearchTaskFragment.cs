/*
 * Runs a search panel's DoSearch on a background task owned by a task fragment, with a progress
 * dialog shown while it runs and a short toast when nothing is found. ExecuteSearch ignores new
 * requests while an earlier task is still unfinished, so repeated Enter presses or scans do not
 * stack searches.
 */
using System;
using Android.OS;
using Android.Widget;
using System.Threading.Tasks;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Search
{
    internal class SearchTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "SearchTaskFragment";

        internal void ExecuteSearch(SearchBase parent, Boolean overrideConfiguredSearch = false)
        {
            if (Task != null && Task.GetStatus() != AsyncTask.Status.Finished)
                return;

            // The text is read from the panel now, on the UI thread, so the background step does
            // not need to read the text box.
            Task = new SearchTask(this, parent, parent.Text, overrideConfiguredSearch);
            Task.Execute();
        }

        private class SearchTask : elsaRa.Mobile.UI.Droid.ActivityBaseClasses.AsyncTaskBase
        {
            private SearchTaskFragment taskFragment;

            private SearchBase parent;
            private String searchText;

            private Boolean result;
            private Boolean overrideConfiguredSearch;

            public SearchTask(SearchTaskFragment taskFragment, SearchBase parent, String searchText, Boolean overrideConfiguredSearch = false)
            {
                this.taskFragment = taskFragment;

                this.parent = parent;
                this.searchText = searchText;
                this.overrideConfiguredSearch = overrideConfiguredSearch;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                taskFragment.ShowProgress(Resource.String.Loading, Resource.String.Searching);
            }

            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                // The outcome is kept in a field because the returned object is ignored;
                // OnPostExecute reads it back on the UI thread.
                result = parent.DoSearch(searchText, overrideConfiguredSearch);
                return true; //Return value doesn't matter.
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);
                taskFragment.DismissProgress();
                // A search that found nothing shows the panel's not-found message, unless that
                // message is empty.
                if (!this.result && !String.IsNullOrEmpty(parent.NotFoundText))
                {
                    Toast.MakeText(parent.Context, parent.NotFoundText, ToastLength.Short).Show();
                }
            }
        }
    }
}
