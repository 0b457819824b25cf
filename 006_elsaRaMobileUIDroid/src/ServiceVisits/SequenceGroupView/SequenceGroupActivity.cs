/*
 * Shows one sequence group in three tabs: items, photos and signature. All three tabs work on one
 * SequenceGroupController, and the controller's DisplayMessage events are turned into dialogs. The
 * controller is built once from the group key in the intent and kept in SequenceGroupTaskFragment;
 * when the task fragment already holds one, that instance is reused as it is and not initialized
 * again. TabManager asks GetFragment for each tab's fragment by tag, and InitializeFragment hands
 * the shared controller to whichever of the three fragment types it is given. The DisplayMessage
 * handler is attached in OnCreate and detached in OnDestroy.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
    /// <summary>
    /// One sequence group of the route, opened from the visit list under SequenceGroupKey: its
    /// items (allocate, collect), photos and the customer's signature, which completes the group.
    /// What stops the group completing is shown in a dialog.
    /// </summary>
    [Activity(Label = "@string/ServiceVisits", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class SequenceGroupActivity : ActivityBase, IFragmentActivity
    {
        public const string SequenceGroupKey = "SequenceGroupKey";
        private const string PhotosFragmentTag = "PhotosFragment";

        private SequenceGroupController controller;
        private TabManager tabManager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The task fragment is where the controller is kept between activity instances; a null
            // Controller means none has been built yet, so only then is one created and
            // initialized.
            var taskFragment = TaskFragment.GetFragment<SequenceGroupTaskFragment>(FragmentManager, SequenceGroupTaskFragment.FragmentTag);
            if (taskFragment.Controller == null)
            {
                controller = new SequenceGroupController(Session, Intent.GetStringExtra(SequenceGroupKey), new ImageLoader(Session, this));
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // Subscribed on every OnCreate, including when the controller is reused, and removed
            // again in OnDestroy, so a reused controller does not keep calling into a destroyed
            // activity.
            controller.DisplayMessage += controller_DisplayMessage;
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // The tags added here must match the cases in GetFragment, which returns null for a
            // tag it does not know.
            tabManager = new TabManager(this, GetFragment, 2);
            tabManager.AddFragment(Resource.String.Items, SequenceGroupItemsFragment.FragmentTag);
            tabManager.AddFragment(Resource.String.Photos, PhotosFragmentTag);
            tabManager.AddFragment(Resource.String.Signature, SequenceGroupSignatureFragment.FragmentTag);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            controller.DisplayMessage -= controller_DisplayMessage;
        }

        private void controller_DisplayMessage(object sender, ShowMessageEnumEventArgs<SequenceGroupController.Message> e)
        {
            // Marshalled to the UI thread so the dialog is shown there whichever thread the
            // controller raises the event on.
            RunOnUiThread(() => DialogHelper.ShowMessage(this, Title, Resources.GetString(MessageText(e.Message))));
        }

        private static int MessageText(SequenceGroupController.Message message)
        {
            switch (message)
            {
                case SequenceGroupController.Message.IncompleteItems:
                    return Resource.String.SequenceGroupIncompleteItems;
                case SequenceGroupController.Message.MissingPrintedName:
                    return Resource.String.missing_printedname;
                case SequenceGroupController.Message.MissingEmployeeSignature:
                    return Resource.String.WorkshopJobEmployeeSignature;
                // Any other message value shows the missing customer signature text.
                default:
                    return Resource.String.missing_customersignature;
            }
        }

        private Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case SequenceGroupItemsFragment.FragmentTag:
                    return new SequenceGroupItemsFragment();
                case PhotosFragmentTag:
                    return new SequenceGroupPhotosFragment();
                case SequenceGroupSignatureFragment.FragmentTag:
                    return new SequenceGroupSignatureFragment();
            }
            return null;
        }

        /// <summary>
        /// The action bar's up arrow just closes this screen, returning to whatever opened it.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void InitializeFragment(Fragment fragment)
        {
            switch (fragment)
            {
                case SequenceGroupItemsFragment items:
                    items.Init(controller);
                    break;
                case SequenceGroupPhotosFragment photos:
                    photos.Init(controller);
                    break;
                case SequenceGroupSignatureFragment signature:
                    signature.Init(controller);
                    break;
            }
        }
    }
}
