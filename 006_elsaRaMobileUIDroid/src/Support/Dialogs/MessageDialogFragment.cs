/*
 * Shows a simple alert with a title, a message, an optional icon and an optional OK button. The
 * Create overloads chain, each adding one setting. Every setting lives in the Arguments bundle
 * through the private properties, so the values are still there when the fragment is re-created.
 * OnCreateDialog reads them back to build an AlertDialog.
 */
namespace elsaRa.Mobile.UI.Droid.Support.Dialogs
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;

    // References: Creating a dialog on a specific button click using DialogFragment in xamarin Android 4.2
    //             https://stackoverflow.com/questions/11373549/creating-a-dialog-on-a-specific-button-click-using-dialogfragment-in-xamarin-an
    internal class MessageDialogFragment : DialogFragment
    {
        private const string TitleKey = "Title";
        private const string MessageKey = "Message";
        private const string IconKey = "Icon";
        private const string NoButtonKey = "NoButton";
        /// <summary>
        /// Icon returns this when the key was never stored, so the two-argument Create leaves the
        /// dialog without an icon.
        /// </summary>
        private const int NoIcon = -1;

        private string Title
        {
            get { return this.Arguments.GetString(TitleKey, string.Empty); }
            set { this.Arguments.PutString(TitleKey, value); }
        }

        private string Message
        {
            get { return this.Arguments.GetString(MessageKey, string.Empty); }
            set { this.Arguments.PutString(MessageKey, value); }
        }

        private int Icon
        {
            get { return this.Arguments.GetInt(IconKey, NoIcon); }
            set { this.Arguments.PutInt(IconKey, value); }
        }

        private bool NoButton
        {
            get { return this.Arguments.GetBoolean(NoButtonKey, false); }
            set { this.Arguments.PutBoolean(NoButtonKey, value); }
        }

        public static MessageDialogFragment Create(string title, string message, int icon, bool noButton)
        {
            MessageDialogFragment messageDialogFragment = Create(title, message, icon);
            // Works only because the two-argument Create has already given the fragment a Bundle;
            // every property setter writes into Arguments.
            messageDialogFragment.NoButton = noButton;
            return messageDialogFragment;
        }

        public static MessageDialogFragment Create(string title, string message, int icon)
        {
            MessageDialogFragment messageDialogFragment = Create(title, message);
            messageDialogFragment.Icon = icon;
            return messageDialogFragment;
        }

        public static MessageDialogFragment Create(string title, string message)
        {
            return new MessageDialogFragment
            {
                Arguments = new Bundle(),
                Title = title,
                Message = message
            };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
            alert.SetTitle(this.Title);
            alert.SetMessage(this.Message);

            if (this.Icon != NoIcon)
            {
                alert.SetIcon(this.Icon);
            }

            // NoButton defaults to false, so only the four-argument Create can hide the OK button.
            if (!this.NoButton)
            {
                // The click handler is empty because an AlertDialog button dismisses the dialog by
                // itself, so OK only closes it.
                alert.SetNeutralButton(
                    Resource.String.OK,
                    (x, y) =>
                    {
                    });
            }

            return alert.Create();
        }
    }
}
