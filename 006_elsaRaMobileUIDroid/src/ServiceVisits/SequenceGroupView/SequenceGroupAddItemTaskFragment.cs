/*
 * Runs the controller's add-item operation on a background task while a progress indicator is
 * shown. AddItem builds an AddItemTask and starts it. The task shows progress first, then calls
 * AddItemToList and raises FormStateChanged off the UI thread. When it finishes, it dismisses the
 * progress and marks the activity result Ok on success. Controller must be set before AddItem
 * runs, because the background work dereferences it.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.App;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Result = Android.App.Result;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
    internal class SequenceGroupAddItemTaskFragment : TaskFragment
    {
        public const string FragmentTag = "SequenceGroupTaskFragment";

        public SequenceGroupAddItemController Controller { get; set; }

        public void AddItem(bool overrideShortage)
        {
            this.Task = new AddItemTask(this, overrideShortage);
            this.Task.Execute();
        }

        class AddItemTask : AsyncTaskBase
        {
            private SequenceGroupAddItemTaskFragment parent;
            private bool overrideShortage;

            public AddItemTask(SequenceGroupAddItemTaskFragment parent, bool overrideShortage)
            {
                this.parent = parent;
                this.overrideShortage = overrideShortage;
            }
            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                this.parent.ShowProgress(Resource.Drawable.icon_world, Resource.String.setupformread, false);
            }
            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                var result = this.parent.Controller.AddItemToList(this.overrideShortage, false, "");

                // This event fires on the background thread, so subscribers such as the
                // added-items list must switch to the UI thread themselves.
                this.parent.Controller.RaiseFormStateChanged();

                return result;
            }
            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);
                this.parent.DismissProgress();

                // The result is the boxed bool returned by AddItemToList; a false result leaves
                // the activity's result as it was.
                if ((bool)result == true)
                {
                    parent.Activity.SetResult(Result.Ok);
                }
            }
        }
    }
}
