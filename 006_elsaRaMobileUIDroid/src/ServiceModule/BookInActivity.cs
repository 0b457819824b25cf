/*
 * Opens the book-in screen. OnCreate reads the offered service levels and the preselected level
 * from the intent, builds the helpers, and creates a corporate or standard BookInController
 * depending on the session. BookInFragment is added once; when ready it calls InitializeFragment
 * and receives the controller with the item number, repair flag and test code read from the same
 * intent. The controller's state is saved on each pause.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    /// <summary>
    /// Books an item into service or repair. Callers may pass the item number (it is searched at
    /// once), a test code, Repair, and the service levels to offer with the one preselected.
    /// </summary>
    [Activity(Label = "@string/BookIn", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class BookInActivity : ActivityBase, IFragmentActivity
    {
        /// <summary>
        /// Intent extra keys a caller sets: ItemNo, Repair and TestCode go to the fragment, the two
        /// service level keys to the controller.
        /// </summary>
        public const string ItemNumberKey = "ItemNo";
        public const string TestCodeKey = "TestCode";
        public const string RepairKey = "Repair";
        public const string AvailableServiceLevelsKey = "AvailableServiceLevels";
        public const string SelectedServiceLevelKey = "SelectedServiceLevel";

        private BookInController controller;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Both are null when the caller passes no such extras; they are handed to the
            // controller unchanged.
            var levels = Intent.GetStringArrayExtra(AvailableServiceLevelsKey);
            var selectedLevel = Intent.GetStringExtra(SelectedServiceLevelKey);
            var textManager = new BookInTextManager(Session);
            var imageLoader = new ImageLoader(Session, this);
            var serviceHelper = new ServiceHelper(Session);
            var availabilityHelper = new StockItemAvailabilityHelper(Session);

            // A new controller is built on every OnCreate; unlike the service list, it is not kept
            // in a task fragment across recreation.
            controller = Session.IsCorporate
                ? new BookInControllerCorporate(Session, imageLoader, serviceHelper, availabilityHelper, textManager, levels, selectedLevel)
                : new BookInController(Session, imageLoader, serviceHelper, availabilityHelper, textManager, levels, selectedLevel);
            controller.Initialize();

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // The tag check stops a second book-in fragment being added when one already exists.
            if (FragmentManager.FindFragmentByTag(BookInFragment.FragmentTag) == null)
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, new BookInFragment(), BookInFragment.FragmentTag);
                transaction.Commit();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Saves the controller's state on each pause, before the activity can be stopped.
            controller.SaveState();
        }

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
            // A missing Repair extra reads as false and missing strings as null; the fragment
            // skips blank item numbers and test codes.
            if (fragment is BookInFragment)
            {
                ((BookInFragment)fragment).Init(controller, Intent.GetStringExtra(ItemNumberKey), Intent.GetBooleanExtra(RepairKey, false), Intent.GetStringExtra(TestCodeKey));
            }
        }
    }
}
