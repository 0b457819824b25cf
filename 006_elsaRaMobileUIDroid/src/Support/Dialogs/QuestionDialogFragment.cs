/*
 * Asks a yes/no question and reports the answer, with a numeric dialog id, to a listener found
 * when a button is clicked. Settings are kept in the Arguments bundle through private properties,
 * so they can be read back after re-creation. The listener is the fragment registered under
 * ParentFragmentTag when a tag was given, and the hosting activity otherwise. Either one must
 * implement IQuestionDialogListener, or the click throws. Custom Yes and No captions replace the
 * Yes and No string resources, and when both are present the buttons also get custom background
 * and text colors.
 */
namespace elsaRa.Mobile.UI.Droid.Support.Dialogs
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Graphics;
    using Android.Widget;

    // References: XMSDK - QuestionDialogFragment class as a starting point
    internal class QuestionDialogFragment : DialogFragment
    {
        private const string ParentFragmentTagKey = "ParentFragmentTag";

        private const string DialogIdKey = "ID";
        private const string TitleKey = "Title";
        private const string MessageKey = "Message";
        private const string YesKey = "Yes";
        private const string NoKey = "No";

        /// <summary>
        /// Kept so OnStart can reach the buttons, which exist only after base.OnStart has shown the
        /// dialog.
        /// </summary>
        private AlertDialog _dialog;

        private string ParentFragmentTag
        {
            get { return this.Arguments.GetString(ParentFragmentTagKey, string.Empty); }
            set { this.Arguments.PutString(ParentFragmentTagKey, value); }
        }

        private int DialogId
        {
            // Reads 0 when no id was stored, though both Create overloads always store one.
            get { return this.Arguments.GetInt(DialogIdKey); }
            set { this.Arguments.PutInt(DialogIdKey, value); }
        }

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

        private string Yes
        {
            get { return this.Arguments.GetString(YesKey, string.Empty); }
            set { this.Arguments.PutString(YesKey, value); }
        }

        private string No
        {
            get { return this.Arguments.GetString(NoKey, string.Empty); }
            set { this.Arguments.PutString(NoKey, value); }
        }

        /// <summary>
        /// Yes and No stay unset here, so the buttons show the Yes and No string resources and keep
        /// their default styling.
        /// </summary>
        public static QuestionDialogFragment Create(string title, string message, int dialogId, string parentFragmentTag)
        {
            return new QuestionDialogFragment
            {
                Arguments = new Bundle(),
                Title = title,
                Message = message,
                DialogId = dialogId,
                ParentFragmentTag = parentFragmentTag
            };
        }

        public static QuestionDialogFragment Create(string title, string message, int dialogId, string parentFragmentTag, string yes, string no)
        {
            return new QuestionDialogFragment
            {
                Arguments = new Bundle(),
                Title = title,
                Message = message,
                DialogId = dialogId,
                ParentFragmentTag = parentFragmentTag,
                Yes = yes,
                No = no
            };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
            alert.SetTitle(this.Title);
            alert.SetMessage(this.Message);
            // An empty or missing caption falls back to the resource string; for example, yes
            // "Delete" with no set to null shows Delete and the No resource.
            alert.SetPositiveButton(!string.IsNullOrEmpty(this.Yes) ? this.Yes : this.Resources.GetString(Resource.String.Yes), OnYesClick);
            alert.SetNegativeButton(!string.IsNullOrEmpty(this.No) ? this.No : this.Resources.GetString(Resource.String.No), OnNoClick);

            this._dialog = alert.Create();
            return this._dialog;
        }

        public override void OnStart()
        {
            base.OnStart();

            AlertDialog dialog = this._dialog;

            // Coloring needs both custom captions, so in the example above the buttons keep their
            // default look; GetButton can return the buttons here because base.OnStart has already
            // shown the dialog.
            if (dialog != null && !string.IsNullOrEmpty(this.Yes) && !string.IsNullOrEmpty(this.No))
            {
                Button positiveButton = dialog.GetButton((int)DialogButtonType.Positive);
                Button negativeButton = dialog.GetButton((int)DialogButtonType.Negative);

                if (positiveButton != null)
                    positiveButton.SetBackgroundColor(Color.ParseColor("#F44336"));

                negativeButton?.SetBackgroundColor(Color.ParseColor("#4CAF50"));

                if (positiveButton != null)
                    positiveButton.SetTextColor(Color.White);

                negativeButton?.SetTextColor(Color.White);
            }
        }

        private void OnYesClick(object sender, DialogClickEventArgs args)
        {
            // The listener is looked up on each click instead of being stored, so it reflects the
            // activity and fragments that exist at that moment.
            this.GetListener().HandleQuestionDialogYes(this.DialogId);
        }

        private void OnNoClick(object sender, DialogClickEventArgs args)
        {
            this.GetListener().HandleQuestionDialogNo(this.DialogId);
        }

        private IQuestionDialogListener GetListener()
        {
            object frag = null;

            // With a tag, the lookup goes only through the activity's FragmentManager; a fragment
            // that isn't found gives null, which fails the type check below and throws.
            if (!string.IsNullOrEmpty(this.ParentFragmentTag))
            {
                frag = this.Activity.FragmentManager.FindFragmentByTag(this.ParentFragmentTag);
            }
            else
            {
                frag = this.Activity;
            }

            if (frag is IQuestionDialogListener listener)
            {
                return listener;
            }
            else
            {
                throw new System.Exception("Parent must implement QuestionDialogListener.");
            }
        }

        /// <summary>
        /// Both methods receive the id passed to Create, so one listener can tell several questions
        /// apart.
        /// </summary>
        public interface IQuestionDialogListener
        {
            void HandleQuestionDialogYes(int dialogId);
            void HandleQuestionDialogNo(int dialogId);
        }
    }
}
