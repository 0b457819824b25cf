/*
 * Builds checklist rows from the list in the controller's state at construction time. Each row
 * shows the item text, a notes link and a tick/cross button. Tapping the button toggles the item
 * through the controller by its key. Tapping the notes opens an edit-text dialog carrying the same
 * key. Subclasses decide in EnableButton whether the button can be used, after its look has been
 * set.
 */
using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

namespace elsaRa.Mobile.UI.Droid.AdapterBaseClasses
{
    using Android.App;
    using Android.Views;
    using Android.Widget;

    internal abstract class CheckListAdapterBase<TController, TState> : ModelAdapter<ChecklistItem>
        where TController : CheckListBaseController<TState>
        where TState : ICheckListFormState
    {
        private TController controller;

        /// <summary>
        /// Passed to EditTextDialogFragment.Create with the item key, so the dialog's result can be
        /// told apart as a notes edit for that item.
        /// </summary>
        public const int DialogIdEditNotes = 1;

        protected CheckListAdapterBase(Activity context, TController controller)
            : base(context, controller.State.Checklist)
        {
            this.controller = controller;
        }

        /// <summary>
        /// Both click listeners are set again on every call. A recycled row therefore always acts
        /// on the item it now shows, not on the one it showed before.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            var view = GetLayout(convertView, Resource.Layout.check_list_item);
            view.FindViewById<TextView>(Resource.Id.check_item_text).Text = item.Text;

            var notesView = view.FindViewById<TextView>(Resource.Id.notes);
            SetupNotes(notesView, item);

            var button = view.FindViewById<Button>(Resource.Id.tick_cross_button);
            SetupButton(button, item);

            return view;
        }

        /// <summary>
        /// Holds the item key rather than the position, so the toggle names the item directly.
        /// </summary>
        private class ButtonClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private TController controller;
            private string key;

            public ButtonClickListener(TController controller, string key)
            {
                this.controller = controller;
                this.key = key;
            }

            public void OnClick(View v)
            {
                controller.ToggleChecklistItem(key);
            }
        }

        private class NotesClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private const string DialogFragmentTag = "Notes";

            private CheckListAdapterBase<TController, TState> parent;

            private string itemKey;

            /// <summary>
            /// Copied when the row is bound, so the dialog opens with the notes as they were at the
            /// last GetView.
            /// </summary>
            private string notes;

            public NotesClickListener(CheckListAdapterBase<TController, TState> parent, string itemKey, string notes)
            {
                this.parent = parent;
                this.itemKey = itemKey;
                this.notes = notes;
            }

            public void OnClick(View v)
            {
                // Shows the dialog on the adapter's activity through its fragment manager under
                // the "Notes" tag.
                EditTextDialogFragment.Create(notes, DialogIdEditNotes, this.itemKey).Show(parent.context.FragmentManager, DialogFragmentTag);
            }
        }

        private void SetupNotes(TextView textView, ChecklistItem item)
        {
            textView.SetOnClickListener(new NotesClickListener(this, item.Key, item.Notes));

            // The add-comment string is shown when the item has null or empty notes, so the link
            // is never blank.
            var defaultText = context.Resources.GetString(Resource.String.add_comment);
            var noteText = defaultText;

            if (!string.IsNullOrEmpty(item.Notes))
            {
                noteText = item.Notes;
            }

            TextViewHelper.SetTextAsLink(textView, noteText);
        }

        private void SetupButton(Button button, ChecklistItem item)
        {
            button.SetOnClickListener(new ButtonClickListener(controller, item.Key));

            // A checked item shows the checked label on green. An unchecked one shows the check
            // label on red.
            if (item.Checked)
            {
                button.Text = context.Resources.GetString(Resource.String.checked_label);
                button.SetBackgroundResource(Resource.Drawable.green_bkg);
            }
            else
            {
                button.Text = context.Resources.GetString(Resource.String.check_label);
                button.SetBackgroundResource(Resource.Drawable.red_bkg);
            }

            // Called after text and background are set, so the subclass's choice applies to a
            // fully styled button.
            EnableButton(button);
        }

        protected abstract void EnableButton(Button button);
    }
}
