/*
 * Completes a sequence group through a task and closes the screen when that succeeds.
 * CompleteGroup creates a task that captures this fragment's Controller, so Controller must be set
 * before it is called. The background work calls the controller's CompleteGroup, logs any
 * exception and counts it as not completed. Afterwards the progress display is dismissed, and the
 * controller, its state and its group must be non-null or an exception is thrown. A completed
 * group returns Ok with the group key to a calling activity, saves the controller state and
 * finishes.
 */
using System;
using Android.App;
using Android.Runtime;
using elsaRa.Mobile.AppBusinessServices.ErrorManagement;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using Java.Lang;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
    internal class SequenceGroupTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "SequenceGroupTaskFragment";
        internal SequenceGroupController Controller { get; set; }

        public void CompleteGroup()
        {
            Task = new SequenceGroupTask(this);
            Task.Execute();
        }
        private class SequenceGroupTask : AsyncTaskBase
        {
            private readonly SequenceGroupTaskFragment parent;
            private readonly SequenceGroupController controller;
            private bool groupCompleted;

            public SequenceGroupTask(SequenceGroupTaskFragment parent)
            {
                // The parent is required because OnPostExecute uses it to dismiss progress and
                // reach the activity; the controller is read once here.
                this.parent = parent ?? throw new NullReferenceException("parent");
                this.controller = parent.Controller;
            }

            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                try
                {
                    groupCompleted = controller.CompleteGroup();
                }
                catch (System.Exception ex)
                {
                    ErrorDatabaseWrapper.ManualLog("SequenceGroupTaskFragment.DoBackgroundWork()", "Error Found at groupCompleted = controller.CompleteGroup(); Exception: " + ex.Message + ", " + ex.StackTrace);
                    // An exception is logged and treated as an incomplete group, so the screen
                    // stays open.
                    groupCompleted = false;
                }
                // The outcome travels in groupCompleted rather than in the returned object.
                return true;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);

                parent.DismissProgress();

                if (controller == null)
                {
                    throw new System.NullReferenceException("controller");
                }

                if (controller.State == null)
                {
                    throw new System.NullReferenceException("controller.State");
                }

                if (controller.State.SequenceGroup == null)
                {
                    throw new System.NullReferenceException("SequenceGroup");
                }

                if (groupCompleted)
                {
                    // Only an activity started for a result is finished; without a calling
                    // activity the screen stays open even after a successful completion.
                    if (parent.Activity?.CallingActivity != null)
                    {
                        var intent = new Android.Content.Intent();
                        intent.PutExtra("SequenceGroupKey", controller.State.SequenceGroup.Key);

                        parent.Activity.SetResult(Result.Ok, intent);
                        // State is saved after the result is set and before the activity finishes.
                        controller.SaveState();
                        parent.Activity.Finish();
                    }
                }

            }
        }
    }
}
