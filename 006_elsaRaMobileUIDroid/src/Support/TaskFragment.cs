/*
 * Keeps a background AsyncTask and its progress dialog alive across activity recreation.
 * Subclasses get or create their instance by tag through GetFragment, and RetainInstance keeps the
 * same object, with its task and its last title, message and progress, when the activity is
 * rebuilt. OnDetach closes the old activity's dialogs, and OnAttach shows a fresh dialog if the
 * task is still running, so progress stays visible on the new activity. ExecuteGenericTask runs an
 * Action through GenericTask, which shows a wait dialog before the work and dismisses it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;

namespace elsaRa.Mobile.UI.Droid.Support
{

    public abstract class TaskFragment : Fragment
    {
        protected AsyncTask Task { get; set; }

        /// <summary>
        /// Every dialog shown since the last detach; updates and dismissal act on the newest one.
        /// </summary>
        List<ProgressDialog>
            dialogs = new List<ProgressDialog>();

        /// <summary>
        /// Kept so that ShowProgress() can rebuild the same dialog after the fragment is attached
        /// to a new activity.
        /// </summary>
        string title, message;
        bool cancellable;

        int max, progressValue;
        bool showProgressBar;

        /// <summary>
        /// Returns the fragment already registered under tag, such as one retained from the
        /// previous activity, or else adds a new fragment with no UI under that tag.
        /// </summary>
        public static T GetFragment<T>(FragmentManager fm, string tag) where T : TaskFragment, new()
        {
            var fragment = fm.FindFragmentByTag(tag) as T;

            if (fragment == null)
            {
                fragment = new T();

                var transaction = fm.BeginTransaction();
                transaction.Add(fragment, tag);
                transaction.Commit();
            }

            return fragment;
        }

        /// <summary>
        /// Same lookup, but a new fragment is built by ctor from the tag.
        /// </summary>
        public static T GetFragment<T>(FragmentManager fm, string tag, Func<string, T> ctor) where T : TaskFragment
        {
            var fragment = fm.FindFragmentByTag(tag) as T;

            if (fragment == null)
            {
                fragment = ctor(tag);

                var transaction = fm.BeginTransaction();
                transaction.Add(fragment, tag);
                transaction.Commit();
            }

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Retaining keeps this instance, its Task and its dialog state when the activity is
            // recreated, instead of destroying it.
            RetainInstance = true;
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            // Only a task that is still running gets a new dialog; a finished task shows nothing.
            if (Task != null && Task.GetStatus() == AsyncTask.Status.Running)
            {
                ShowProgress();
            }
        }

        public override void OnDetach()
        {
            // Dialogs belong to the activity being left; a new one is shown on the next attach.
            foreach (var dialog in dialogs)
            {
                try { dialog.Dismiss(); }
                catch (Java.Lang.Exception) { }
            }
            dialogs.Clear();

            base.OnDetach();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (Task != null)
            {
                // Passing false lets running work finish without interrupting its thread. A
                // retained fragment is not destroyed by a configuration change, so this runs only
                // on a final destroy.
                Task.Cancel(false);
            }
        }

        public void ShowProgress(int title, int message, bool cancellable, int max)
        {
            ShowProgress(
                Activity.Resources.GetString(title),
                Activity.Resources.GetString(message),
                cancellable,
                max);
        }

        public void ShowProgress(string title, string message, bool cancellable, int max)
        {
            // Only set here, so later dialogs from this instance keep the horizontal bar.
            showProgressBar = true;
            this.max = max;
            ShowProgress(title, message, cancellable);
        }

        public void ShowProgress(int title, int message, bool cancellable = false)
        {
            ShowProgress(
                Activity.Resources.GetString(title),
                Activity.Resources.GetString(message),
                cancellable);
        }

        public void ShowProgress(string title, string message, bool cancellable)
        {
            this.title = title;
            this.message = message;
            this.cancellable = cancellable;

            ShowProgress();
        }

        public void UpdateMessage(string message)
        {
            // Stored first, so a dialog rebuilt after reattach shows the latest text even when no
            // dialog exists now.
            this.message = message;

            var dialog = dialogs.LastOrDefault();

            if (dialog != null)
            {
                dialog.SetMessage(message);
            }
        }

        public void UpdateProgress(int progressValue)
        {
            this.progressValue = progressValue;

            var dialog = dialogs.LastOrDefault();

            if (dialog != null)
            {
                dialog.Progress = progressValue;
            }
        }

        public void UpdateProgress(int progressValue, string message)
        {
            UpdateProgress(progressValue);
            UpdateMessage(message);
        }

        public void DismissProgress()
        {
            try
            {
                // Dismisses only the newest dialog that is still showing; exceptions from the
                // dismissal are swallowed.
                var dialog = dialogs?.LastOrDefault(a => a.IsShowing);

                if (dialog != null)
                {
                    try
                    {
                        dialog.Dismiss();
                    }
                    catch (Java.Lang.IllegalArgumentException) { }
                    catch (Java.Lang.Exception) { }
                    finally { dialog = null; }
                }
            }
            catch (ObjectDisposedException) { }
        }

        void ShowProgress()
        {
            var dialog = new ProgressDialog(Activity);

            dialog.SetTitle(title);
            dialog.SetMessage(message);

            dialog.SetCancelable(cancellable);
            // Cancelling the dialog, when cancellable is true, also cancels the task.
            dialog.CancelEvent += OnDialogCancel;


            if (showProgressBar)
            {
                dialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
                dialog.Max = max;
                dialog.Progress = progressValue;
            }

            dialogs.Add(dialog);

            dialog.Show();
        }

        void OnDialogCancel(object sender, EventArgs e)
        {
            // Passing true allows the task's thread to be interrupted.
            Task.Cancel(true);
        }

        public void ExecuteGenericTask(Action action)
        {
            Task = new GenericTask(this, action);
            Task.Execute();
        }

        protected class GenericTask : UI.Droid.ActivityBaseClasses.AsyncTaskBase
        {
            TaskFragment parent;
            Action action;

            public GenericTask(TaskFragment parent, Action action)
            {
                this.parent = parent;
                this.action = action;
            }

            protected override void OnPreExecute()
            {
                base.OnPreExecute();

                // Runs on the UI thread before the action, so the dialog is up before any work
                // starts.
                parent.ShowProgress(Resource.String.Please_Wait, Resource.String.Working_on_it, false);
            }

            protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] @params)
            {
                // Runs on the background thread, so the action must not touch views.
                action();

                return true;
            }

            protected override void OnPostExecute(Java.Lang.Object result)
            {
                base.OnPostExecute(result);

                parent.DismissProgress();
            }
        }
    }

    /// <summary>
    /// Retained task fragment that also holds a Controller of type T, which survives activity
    /// recreation together with the fragment.
    /// </summary>
    class TaskFragmentWrapper<T> : TaskFragment
    {
        public TaskFragmentWrapper() { }

        internal TaskFragmentWrapper(string tag)
        {
            this.Tag = tag;
        }

        public string Tag { get; private set; }

        public T Controller { get; set; }
    }
}
