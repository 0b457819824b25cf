/*
 * Runs the test-code search off the UI thread for the job item screen and applies its result on
 * the UI thread. A progress dialog is shown before the search and dismissed after it. The
 * controller performs the search, and the result is either added as a test or reported as a
 * duplicate through the caller's callback.
 */
using System;
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.JobItem
{
    internal class JobItemTaskFragment : TypedTaskFragment<JobItemController>
    {
        public void SearchForTest(Action showDuplicateWarning)
        {
            var searchTask = new TestSearchTask(this, showDuplicateWarning);
            searchTask.Execute();
        }

        private class TestSearchTask : AsyncTaskBase
        {
            private readonly JobItemTaskFragment parent;
            private readonly Action showDuplicateWarning;

            /// <summary>
            /// Written by the background step and read in OnPostExecute. It is null when the search
            /// returns nothing.
            /// </summary>
            private CommonData.Models.TestCodeSearchResult test;

            public TestSearchTask(JobItemTaskFragment parent, Action showDuplicateWarning)
            {
                this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
                this.showDuplicateWarning = showDuplicateWarning ?? throw new ArgumentNullException(nameof(showDuplicateWarning));
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.searching, Resource.String.pleasewait1, false);
            }

            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                test = parent.Controller.SearchForTest();
                // The return value is not read by OnPostExecute; the search result travels through
                // the test field instead.
                return true;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                // The entered code is cleared whether or not a test was found, so each search
                // starts from an empty field.
                parent.Controller.TestCode = string.Empty;
                if (test != null)
                {
                    // A duplicate is not added. The caller's callback shows the warning instead.
                    if (parent.Controller.IsTestDuplicate(test))
                    {
                        showDuplicateWarning();
                    }
                    else
                    {
                        parent.Controller.AddTest(test);
                    }
                }

                // Reached on every path through OnPostExecute, so the progress dialog closes
                // whether the search found a test, found a duplicate or found nothing.
                parent.DismissProgress();
            }
        }
    }
}
