/*
 * Shows a ProgressDialog inside a DialogFragment under one fixed tag. Show first removes any
 * fragment already under that tag and then commits the new one. Dismiss removes the fragment by
 * that tag instead of calling the base dismissal. The dialog itself is built only in
 * OnCreateDialog, so SetMessage and the subclass's progress calls work only after the fragment has
 * been shown.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class ProgressDialogFragment : DialogFragment
    {
        private const string DialogKey = "Progress";

        public ProgressDialogFragment()
        {
        }

        public ProgressDialogFragment(string title, string message)
            : this(title, message, false, null)
        {
        }

        public ProgressDialogFragment(Activity activity, int title, int message)
            : this(activity, title, message, false, null)
        {
        }

        /// <summary>
        /// The flag goes into the base Cancelable property, which OnCreateDialog hands to the
        /// dialog.
        /// </summary>
        public ProgressDialogFragment(string title, string message, bool cancellable, EventHandler cancelHandler)
        {
            this.Title = title;
            this.Message = message;
            this.Cancelable = cancellable;
            this.CancelHandler = cancelHandler;
        }

        public ProgressDialogFragment(Activity activity, int title, int message, bool cancellable, EventHandler cancelHandler)
            : this(activity.Resources.GetString(title), activity.Resources.GetString(message), cancellable, cancelHandler)
        {
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public bool Indeterminate { get; set; }

        public bool Cancellable { get; set; }

        public EventHandler CancelHandler { get; set; }

        protected ProgressDialog ProgressDialog { get; set; }

        /// <summary>
        /// The new transaction goes on the back stack, and any earlier fragment under the same tag
        /// is removed in its own committed transaction first. Show(ft, tag) then commits the add.
        /// </summary>
        public void Show(FragmentManager fm)
        {
            FragmentTransaction ft = fm.BeginTransaction();
            ft.AddToBackStack(null);
            RemoveFragment(fm);

            Show(ft, DialogKey);
        }

        /// <summary>
        /// Removes the fragment by tag while allowing state loss, so this can run after the
        /// activity has saved its state. Before the fragment is attached, Activity is null and
        /// nothing happens.
        /// </summary>
        public override void Dismiss()
        {
            if (Activity != null)
            {
                RemoveFragment(Activity.FragmentManager);
            }
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            ProgressDialog = new ProgressDialog(Activity);
            ProgressDialog.SetTitle(Title);
            ProgressDialog.SetMessage(Message);
            ProgressDialog.Indeterminate = Indeterminate;
            ProgressDialog.SetCancelable(Cancelable);

            return ProgressDialog;
        }

        /// <summary>
        /// This fires only when the user cancels, which requires Cancelable to be true. The sender
        /// is the dialog, not this fragment.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            if (CancelHandler != null)
            {
                CancelHandler(dialog, new EventArgs());
            }
        }

        /// <summary>
        /// OnCreateDialog must have run first, or ProgressDialog is still null.
        /// </summary>
        public void SetMessage(string message)
        {
            ProgressDialog.SetMessage(message);
        }

        private void RemoveFragment(FragmentManager fm)
        {
            Fragment fragment = fm.FindFragmentByTag(DialogKey);
            if (fragment != null)
            {
                FragmentTransaction ft = fm.BeginTransaction();
                ft.Remove(fragment);
                ft.CommitAllowingStateLoss();
            }
        }
    }
}
