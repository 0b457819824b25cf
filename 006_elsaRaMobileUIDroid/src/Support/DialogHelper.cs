/*
 * Wraps Android dialogs in static helpers of two kinds. The fragment-based helpers build a
 * QuestionDialogFragment or MessageDialogFragment and show it through the activity's
 * FragmentManager under one shared tag, passing a dialog id and an optional parent fragment tag
 * through unchanged. The builder-based helpers use AlertDialog.Builder and call the supplied click
 * handlers directly. Overloads that take resource ids resolve them through the resources and then
 * delegate to the string overloads, so most call chains end in a few Show calls. A vibration
 * helper and a helper for replacing a tagged dialog fragment sit alongside them.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

namespace elsaRa.Mobile.UI.Droid.Support
{
    internal class DialogHelper
    {
        /// <summary>
        /// Every fragment dialog here is shown under this one tag, so the tag alone cannot tell two
        /// of them apart.
        /// </summary>
        private const string FragmentTag = "Dialog";

        /// <summary>
        /// The message is always the shared are_you_sure string, and the title is a resource id;
        /// dialogId and parentFragmentTag go unchanged to QuestionDialogFragment.Create.
        /// </summary>
        internal static void ShowAreYouSure(Activity activity, int title, int dialogId, string parentFragmentTag)
        {
            ShowYesNo(activity, title, Resource.String.are_you_sure, dialogId, parentFragmentTag);
        }

        /// <summary>
        /// Both ids are resolved before the fragment is created, so an unknown id makes GetString
        /// throw before anything is shown.
        /// </summary>
        internal static void ShowYesNo(Activity activity, int title, int message, int dialogId, string parentFragmentTag)
        {
            var resources = activity.Resources;
            var titleString = resources.GetString(title);
            var messageString = resources.GetString(message);

            QuestionDialogFragment.Create(titleString, messageString, dialogId, parentFragmentTag).Show(activity.FragmentManager, FragmentTag);
        }

        internal static void ShowYesNo(Activity activity, int title, string message, int dialogId, string parentFragmentTag)
        {
            var resources = activity.Resources;
            var titleString = resources.GetString(title);
            var messageString = message;

            QuestionDialogFragment.Create(titleString, messageString, dialogId, parentFragmentTag).Show(activity.FragmentManager, FragmentTag);
        }

        /// <summary>
        /// Supplies a do-nothing handler for the No button, so only a Yes answer produces a
        /// callback.
        /// </summary>
        internal static void ShowAreYouSure(Context context, string title, EventHandler<DialogClickEventArgs> yesListener)
        {
            ShowAreYouSure(context, title, yesListener, (x, y) => { });
        }

        internal static void ShowAreYouSure(Context context, string title, EventHandler<DialogClickEventArgs> yesListener, EventHandler<DialogClickEventArgs> noListener)
        {
            string message = context.Resources.GetString(Resource.String.are_you_sure);
            ShowYesNo(context, title, message, yesListener, noListener);
        }

        internal static void ShowYesNo(Context context, string title, string message, EventHandler<DialogClickEventArgs> yesListener, EventHandler<DialogClickEventArgs> noListener)
        {
            // This dialog is not held by the FragmentManager, so it is not restored when the
            // activity is recreated, unlike the fragment variants.
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetPositiveButton(Resource.String.yes, yesListener);
            builder.SetNegativeButton(Resource.String.no, noListener);
            builder.Show();
        }

        /// <summary>
        /// Adapts parameterless actions to click handlers. A null noListener becomes an empty
        /// handler, but yesListener is invoked without a check and must not be null.
        /// </summary>
        internal static void ShowYesNo(Context context, string title, string message, Action yesListener, Action noListener)
        {
            EventHandler<DialogClickEventArgs> yes = delegate (object sender, DialogClickEventArgs args) { yesListener(); };
            EventHandler<DialogClickEventArgs> no;
            if (noListener != null)
                no = delegate (object sender, DialogClickEventArgs args) { noListener(); };
            else
                no = delegate (object sender, DialogClickEventArgs args) { };
            ShowYesNo(context, title, message, yes, no);
        }

        internal static void ShowYesNoFragment(Activity activity, string title, string message, int dialogId, string parentFragmentTag = null)
        {
            QuestionDialogFragment.Create(title, message, dialogId, parentFragmentTag).Show(activity.FragmentManager, FragmentTag);
        }

        /// <summary>
        /// Passes the abandon and exit resource strings as two extra arguments to
        /// QuestionDialogFragment.Create.
        /// </summary>
        internal static void ShowAbandonOrExitFragment(Activity activity, string title, string message, int dialogId, string parentFragmentTag)
        {
            string buttonAbandon = activity.Resources.GetString(Resource.String.abandon);
            string buttonExit = activity.Resources.GetString(Resource.String.exit);
            QuestionDialogFragment.Create(title, message, dialogId, parentFragmentTag, buttonAbandon, buttonExit).Show(activity.FragmentManager, FragmentTag);
        }

        internal static void ShowWarning(Activity activity, int title, int message)
        {
            ShowWarning(activity, activity.Resources.GetString(title), activity.Resources.GetString(message));
        }

        internal static void ShowWarning(Activity activity, int titleId, string message)
        {
            string title = activity.Resources.GetString(titleId);
            ShowWarning(activity, title, message);
        }

        internal static void ShowWarning(Activity activity, string title, string message)
        {
            // All ShowWarning overloads end here, and only this path passes the Warning drawable
            // and the true flag to MessageDialogFragment.Create.
            MessageDialogFragment.Create(title, message, Resource.Drawable.Warning, true).Show(activity.FragmentManager, FragmentTag);
        }

        internal static void ShowMessage(Activity activity, string title, ShowMessageEventArgs args)
        {
            // Only args.Message is used. The args' own title and type are ignored in favour of the
            // title parameter.
            ShowMessage(activity, title, args.Message);
        }

        internal static void ShowMessage(Activity activity, string title, string message, Type targetActivityType)
        {
            // SetCancelable(false) blocks Back, so OK is the only way out, and OK always starts
            // targetActivityType. The current activity is not finished here, and the button label
            // is a literal rather than a resource.
            AlertDialog.Builder builder = new AlertDialog.Builder(activity);
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetCancelable(false);
            builder.SetPositiveButton("OK", delegate (object sender, DialogClickEventArgs args)
            {
                Intent intent = new Intent(activity, targetActivityType);
                activity.StartActivity(intent);
            });
            builder.Show();
        }

        internal static void ShowMessage(Activity activity, ShowMessageEventArgs args)
        {
            // Error and Warning both get the warning dialog with its icon, and every other type
            // gets a plain message dialog.
            if ((args.Type == ShowMessageEventArgs.MessageType.Error || args.Type == ShowMessageEventArgs.MessageType.Warning))
            {
                DialogHelper.ShowWarning(activity, args.Title, args.Message);
            }
            else
            {
                DialogHelper.ShowMessage(activity, args.Title, args.Message);
            }
        }

        internal static void ShowMessage(Activity activity, string title, string message)
        {
            // This is the endpoint of every ShowMessage overload except the one that starts an
            // activity.
            MessageDialogFragment.Create(title, message).Show(activity.FragmentManager, FragmentTag);
        }

        internal static void ShowAreYouSureFragment(Activity activity, string title, int dialogId, string parentFragmentTag = null)
        {
            string message = activity.Resources.GetString(Resource.String.are_you_sure);
            ShowYesNoFragment(activity, title, message, dialogId, parentFragmentTag);
        }

        internal static void ShowAbandonExitFragment(Activity activity, string title, int dialogId, string parentFragmentTag)
        {
            string message_ = activity.Resources.GetString(Resource.String.are_you_sure);
            // Title and message both come from the exit_without_saving resources, so the caller
            // supplies only the dialog id and the parent tag.
            ShowAbandonOrExitFragment(activity, activity.Resources.GetString(Resource.String.exit_without_saving), activity.Resources.GetString(Resource.String.exit_without_saving_fullmessage), dialogId, parentFragmentTag);
        }

        internal static void ShowOK(Context context, string title, string message, EventHandler<DialogClickEventArgs> okListener)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            // Cancelling is disabled, so the dialog closes only through the OK button and
            // okListener.
            builder.SetCancelable(false);
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetPositiveButton(Resource.String.ok, okListener);
            builder.Show();
            builder.Create().SetCanceledOnTouchOutside(false);
        }

        internal static void ShowList(Context context, string title, string[] listItems, EventHandler<DialogClickEventArgs> clickHandler)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            // clickHandler receives the index of the chosen item in args.Which.
            builder.SetTitle(title).SetItems(listItems, clickHandler).Show();
        }

        internal static void Vibrate(Context context)
        {
            // Vibrates for 500 milliseconds. The cast assumes the vibrator service is available.
            Vibrator v = (Vibrator)context.GetSystemService(Context.VibratorService);
            v.Vibrate(500);
        }

        internal static Android.App.FragmentTransaction GetDialogTransaction(Activity activity, string dialogTag)
        {
            // Removes any fragment already under dialogTag and puts the transaction on the back
            // stack, then returns it uncommitted. The caller must commit it, for example through
            // DialogFragment.Show(ft, tag), or nothing is removed.
            FragmentTransaction ft = activity.FragmentManager.BeginTransaction();
            Fragment prev = activity.FragmentManager.FindFragmentByTag(dialogTag);
            if (prev != null)
            {
                ft.Remove(prev);
            }
            ft.AddToBackStack(null);
            return ft;
        }
    }
}
