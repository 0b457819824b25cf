/*
 * Wraps a single non-cancelable spinner ProgressDialog: Show does nothing while one is visible,
 * and Dismiss hides it and clears the field so the next Show builds a new dialog.
 */
using Android.App;
using Android.Content;

public class ProgressDialogHelper
{
    private ProgressDialog _dialog;

    public void Show(Context context, string message = "Loading...")
    {
        if (_dialog != null && _dialog.IsShowing)
            return; // Don't show again if already visible

        _dialog = new ProgressDialog(context);
        _dialog.SetMessage(message);
        _dialog.SetCancelable(false);
        _dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
        _dialog.Show();
    }

    public void Dismiss()
    {
        if (_dialog != null && _dialog.IsShowing)
        {
            _dialog.Dismiss();
            _dialog = null;
        }
    }
}
