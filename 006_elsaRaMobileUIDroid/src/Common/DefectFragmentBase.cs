/*
 * A checklist screen: OnCreateView inflates the layout and SetupControls wires the notes,
 * signature image and signature button. RefreshState copies the controller's state into those
 * views and enables them only when AllowEdits allows. Tapping the button saves typed input through
 * UpdateState and opens SignatureCapture with the current image. A returned signature is stored on
 * the controller, and StartSave runs at once. The protected event handlers are detached in
 * OnDestroy; nothing in this class attaches them.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Common
{
    /// <summary>
    /// A defect checklist: the checks (ticked and noted through the adapter), overall notes, and
    /// the signature button that captures the signature and then saves (StartSave). Subclasses
    /// say when edits are allowed and how the save runs.
    /// </summary>
    internal abstract class DefectFragmentBase<TController, TState> : ListFragment
        where TController : CheckListBaseController<TState>
        where TState : ICheckListFormState
    {
        /// <summary>
        /// The only request code this class handles; other results go to the base.
        /// </summary>
        private const int SignatureRequestCode = 1;

        /// <summary>
        /// RefreshState and OnDestroy check for null before using it.
        /// </summary>
        protected TController controller;
        protected CheckListAdapterBase<TController, TState> adapter;
        protected EditText txtNotes;
        protected ImageView imgSignature;
        protected Button btnSignature;

        /// <summary>
        /// Copies what was typed into the state.
        /// </summary>
        protected abstract void UpdateState();

        protected abstract bool AllowEdits();

        /// <summary>
        /// Saves the checklist once it is signed.
        /// </summary>
        protected abstract void StartSave();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.defect_checklist, container, false);
            SetupControls(view);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            (Activity as IFragmentActivity)?.InitializeFragment(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowMessage -= controller_ShowMessage;
            }
        }

        /// <summary>
        /// A signature that comes back is stored and the checklist saved straight away.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == SignatureRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    // The capture returns its image as bytes under "Image", the same key used to
                    // send the current one out.
                    controller.UpdateChecklistSignature(data.GetByteArrayExtra("Image"));
                    // Signing is what starts the save; a cancelled capture stores nothing and
                    // starts no save.
                    StartSave();
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        /// <summary>
        /// An override should call this base, or the notes, signature image and button stay
        /// unwired.
        /// </summary>
        protected virtual void SetupControls(View v)
        {
            txtNotes = v.FindViewById<EditText>(Resource.Id.txtDefectNotes);
            imgSignature = v.FindViewById<ImageView>(Resource.Id.imgDefectSignature);
            btnSignature = v.FindViewById<Button>(Resource.Id.btnDefectSignature);
            btnSignature.Click += btnSignature_Click;
        }

        protected void RefreshState()
        {
            // A null txtNotes means the view has not been created yet.
            if (controller == null || txtNotes == null)
            {
                return;
            }

            txtNotes.Text = controller.State.ChecklistNotes;
            ImageHelper.SetImageViewFromBytes(imgSignature, controller.State.ChecklistSignature);
            // A null signature hides the image; any bytes make it visible.
            imgSignature.Visibility = controller.State.ChecklistSignature == null ? ViewStates.Gone : ViewStates.Visible;

            // AllowEdits is asked on every refresh, so a state change that locks the checklist
            // disables the notes and button at once; the adapter is also redrawn against the new
            // state.
            var editable = AllowEdits();
            txtNotes.Enabled = editable;
            btnSignature.Enabled = editable;
            adapter?.NotifyDataSetChanged();
        }

        protected void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(RefreshState);
        }

        protected void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            Activity?.RunOnUiThread(() => DialogHelper.ShowMessage(Activity, Activity.Title, e));
        }

        private void btnSignature_Click(object sender, EventArgs e)
        {
            // Checked again at click time, since the state may have changed after the last refresh
            // enabled the button.
            if (!AllowEdits())
            {
                return;
            }

            // Typed input goes into the state before the capture screen opens, so the save that
            // follows signing uses the latest input.
            UpdateState();

            var intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            intent.PutExtra("ReadOnly", false);
            // The current signature, null when there is none, goes along as the starting image.
            intent.PutExtra("Image", controller.State.ChecklistSignature);
            StartActivityForResult(intent, SignatureRequestCode);
        }
    }
}
