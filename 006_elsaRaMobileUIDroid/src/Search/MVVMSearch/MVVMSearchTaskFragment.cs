/*
 * Runs an MVVM search controller's search on a background task owned by a task fragment, with a
 * progress dialog shown from start to finish. SearchTask calls ExecuteSearch in the background.
 * When that finishes, it hands the results to UpdateResultsList, selects the only item when
 * exactly one is found, and dismisses the progress dialog.
 */
namespace elsaRa.Mobile.UI.Droid.Search.MVVMSearch
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Android.OS;

    using elsaRa.Mobile.AppBusinessServices.Search;
    using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
    using elsaRa.Mobile.UI.Droid.Support;

    class MVVMSearchTaskFragment<TController, TResultItems> : TypedTaskFragment<TController> where TController : IMVVMSearchController<TResultItems>
    {
        public static string Tag => "MVVMSearchTaskFragment";

        public void Search()
        {
            var task = new SearchTask(this);
            task.Execute();
        }

        private class SearchTask : AsyncTaskBase
        {
            MVVMSearchTaskFragment<TController, TResultItems> parent;
            IEnumerable<TResultItems> items;

            public SearchTask(MVVMSearchTaskFragment<TController, TResultItems> parent)
            {
                // A null parent throws here at construction rather than later on the background
                // thread.
                this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                parent.ShowProgress(Resource.String.Searching, Resource.String.PleaseWait);
            }

            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                // Results go into a field because the background step's return value carries only
                // a flag; OnPostExecute reads them from here.
                items = parent.Controller.ExecuteSearch();

                return true;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                parent.Controller.UpdateResultsList(items);

                if (items.Count() == 1)
                {
                    parent.Controller.SelectItem(0);
                }

                parent.DismissProgress();
            }

            private void RunOnUiThread(Action action)
            {
                parent.Activity.RunOnUiThread(action);
            }
        }
    }
}
