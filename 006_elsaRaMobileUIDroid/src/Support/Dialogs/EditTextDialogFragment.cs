/*
 * Shows a dialog with no title, one editable text field and a Save button. Create puts the initial
 * text, a numeric id and a target key into the Arguments bundle. On Save, the hosting activity
 * gets the id, the key and the current text, and the dialog closes. The text survives view
 * re-creation because OnDestroyView writes it back into Arguments, which OnCreateView reads.
 */
namespace elsaRa.Mobile.UI.Droid.Support.Dialogs
{
    using System;
    using Android.App;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    internal class EditTextDialogFragment : DialogFragment
    {
        private const string DialogIdKey = "DialogId";
        private const string NotesKey = "Notes";
        private const string TargetKeyKey = "TargetKey";

        private EditText txtNotes;
        private Button btnSave;

        /// <summary>
        /// dialogId and targetKey are handed back exactly as they were passed to Create.
        /// </summary>
        public interface IEditTextDialogFragmentListener
        {
            void EditTextDialogFinished(int dialogId, string targetKey, string text); 
        }

        public static EditTextDialogFragment Create(string notes, int dialogId, string targetKey)
        {
            var args = new Bundle();
            args.PutString(NotesKey, notes);
            args.PutInt(DialogIdKey, dialogId);
            args.PutString(TargetKeyKey, targetKey);

            return new EditTextDialogFragment
            {
                Arguments = args
            };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);
            // RequestFeature has to run before the dialog's content is set, so it is done here
            // before any view exists.
            dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            return dialog;
        }

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.EditTextDialogLayout_Phone, container, false);

            this.txtNotes = view.FindViewById<EditText>(Resource.Id.txtNotes);
            // Falls back to an empty string when the key is missing or holds null.
            this.txtNotes.Text = this.Arguments.GetString(NotesKey, string.Empty);

            this.btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
            this.btnSave.Click += this.btnSave_Click;

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            // The keyboard is only requested when focus actually moved to the field.
            if (this.txtNotes.RequestFocus())
            {
                this.Activity.Window.SetSoftInputMode(SoftInput.AdjustPan | SoftInput.StateVisible);
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Saving the current text here means a re-created view starts from the user's edit
            // rather than the original notes.
            this.Arguments.PutString(NotesKey, this.txtNotes.Text);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // If the activity does not implement the listener, an exception is thrown before
            // Dismiss, so the dialog stays open.
            if (this.Activity is IEditTextDialogFragmentListener listener)
            {
                listener.EditTextDialogFinished(
                    this.Arguments.GetInt(DialogIdKey),
                    this.Arguments.GetString(TargetKeyKey),
                    this.txtNotes.Text);
            }
            else
            {
                throw new Exception("Activity must implement IEditTextDialogFragmentListener");
            }

            this.Dismiss();
        }
    }
}
