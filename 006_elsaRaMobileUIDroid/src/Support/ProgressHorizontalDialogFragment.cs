/*
 * Turns the progress dialog into a horizontal bar with a maximum. SetProgress moves the bar and,
 * like SetMessage, works only once OnCreateDialog has built the dialog.
 */
using Android.App;
using Android.OS;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class ProgressHorizontalDialogFragment : ProgressDialogFragment
    {
        public ProgressHorizontalDialogFragment()
        {
        }

        public ProgressHorizontalDialogFragment(Activity activity, int title, int message, int max)
            : base(activity, title, message)
        {
            Max = max;
        }

        public int Max { get; set; }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The base builds and stores the dialog, and this override restyles it and starts the
            // bar at 0 of Max.
            base.OnCreateDialog(savedInstanceState);

            ProgressDialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
            ProgressDialog.Progress = 0;
            ProgressDialog.Max = Max;

            return ProgressDialog;
        }

        public void SetProgress(int progress)
        {
            ProgressDialog.Progress = progress;
        }
    }
}
