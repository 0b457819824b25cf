/*
 * Hosts the book-out flow. OnCreate builds a corporate or office BookOutController, hands it the
 * item number and history record from the intent, and listens for its finish and message events; a
 * corporate controller also reports supplier recalls to a warning manager. BookOutHeaderFragment
 * is added once and gets the controller through InitializeFragment. Back with an item loaded asks
 * first, and yes resets the controller and finishes, while Up finishes without asking. The
 * handlers added in OnCreate are removed in OnDestroy.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.TestHelpers;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using static elsaRa.Mobile.UI.Droid.Support.Dialogs.QuestionDialogFragment;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    /// <summary>
    /// Books a serviced item out of service or repair; hosts BookOutHeaderFragment. Callers may
    /// pass the item number and history record, which the fragment searches at once.
    /// </summary>
    [Activity(Label = "@string/bookOutTitle", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class BookOutActivity : ActivityBase, IFragmentActivity, IQuestionDialogListener
    {
        /// <summary>
        /// Keys AllItemsFragment also uses when it opens this screen for a tapped row.
        /// </summary>
        public const string ItemNumberKey = "ItemNo";
        public const string HistoryRecIdKey = "HistoryRecId";

        /// <summary>
        /// Passed to the question dialog; the yes and no handlers don't check it.
        /// </summary>
        private const int DialogIdAbandon = 1;

        private BookOutController controller;
        private SupplierRecallWarningManager supplierRecallWarningManager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var imageLoader = new ImageLoader(Session, this);
            var serviceHelper = new ServiceHelper(Session);
            var textManager = new BookOutTextManager(Session);

            if (Session.IsCorporate)
            {
                var corporate = new BookOutControllerCorporate(Session, imageLoader, serviceHelper, textManager, new TestHelperCorporate(Session));
                // Made only for corporate sessions and null otherwise; OnDestroy unsubscribes it
                // only when the controller is the corporate type.
                supplierRecallWarningManager = new SupplierRecallWarningManager(this);
                corporate.SupplierRecallsFound += supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
                controller = corporate;
            }
            else
            {
                controller = new BookOutController(Session, imageLoader, serviceHelper, textManager, new TestHelperOffice(Session));
            }
            controller.Initialize();
            // Set after Initialize; a caller that passes no extras leaves both null.
            controller.ItemNumber = Intent.GetStringExtra(ItemNumberKey);
            controller.HistoryRecId = Intent.GetStringExtra(HistoryRecIdKey);
            controller.FinishActivity += controller_FinishActivity;
            controller.ShowMessage += controller_ShowMessage;

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            if (FragmentManager.FindFragmentByTag(BookOutHeaderFragment.FragmentTag) == null)
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, new BookOutHeaderFragment(), BookOutHeaderFragment.FragmentTag);
                transaction.Commit();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            controller.FinishActivity -= controller_FinishActivity;
            controller.ShowMessage -= controller_ShowMessage;
            // The pattern check keeps the recall unsubscribe to corporate controllers, the only
            // case where the warning manager exists.
            if (controller is BookOutControllerCorporate corporate)
                corporate.SupplierRecallsFound -= supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
        }

        private void controller_FinishActivity(object sender, EventArgs e)
        {
            // Finish runs on the UI thread whichever thread raises the event.
            RunOnUiThread(Finish);
        }

        private void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() => DialogHelper.ShowWarning(this, e.Title, e.Message));
        }

        /// <summary>
        /// Leaving with an item loaded asks first; leaving then clears the form.
        /// </summary>
        public override void OnBackPressed()
        {
            if (controller.CheckShowAbandonDialog())
            {
                // The leave text is filled with this screen's title.
                var message = string.Format(Resources.GetString(Resource.String.LeaveDialog), Resources.GetString(Resource.String.bookOutTitle));
                DialogHelper.ShowAreYouSureFragment(this, message, DialogIdAbandon);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        public void HandleQuestionDialogYes(int dialogId)
        {
            // Reset runs before Finish so the abandoned item is cleared from the controller.
            controller.Reset();
            Finish();
        }

        public void HandleQuestionDialogNo(int dialogId) { }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up finishes at once and skips the abandon question that Back asks.
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is BookOutHeaderFragment)
            {
                ((BookOutHeaderFragment)fragment).Init(controller);
            }
        }
    }
}
