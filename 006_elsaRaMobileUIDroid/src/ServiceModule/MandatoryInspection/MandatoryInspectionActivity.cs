/*
 * Runs an inspection checklist with defects on top of the TestActivity flow. It builds a
 * MandatoryInspectionController, which also gets a DefectsHelper, and uses its own header fragment
 * in place of the generic item and test search header. When opened from login, it skips the intent
 * extras and tests the item on the user's licence. Once the test completes, it opens the main
 * menu.
 */
using Android.App;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.MandatoryInspection;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.TestHelpers;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.UI.Droid.App.Menu;
using elsaRa.Mobile.UI.Droid.ServiceModule.ServiceTests;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.MandatoryInspection
{
    /// <summary>
    /// The inspection checklist with its defects. Opened from login ("FromLogin") it inspects the
    /// user's own item with that item's inspection test, and goes on to the menu once saved.
    /// </summary>
    [Activity(Label = "@string/Inspection", WindowSoftInputMode = SoftInput.AdjustPan)]
    class MandatoryInspectionActivity : TestActivity
    {
        protected override void LoadFromIntent()
        {
            // The base OnCreate sets FromLogin from the intent before calling LoadFromIntent, so
            // this check sees the intent's value.
            if (controller.FromLogin)
            {
                // The stock item number comes from the user's licence; the intent's item, job and
                // test extras are ignored on this path.
                controller.SearchForItem(Session.Userlicence.StockItemNumber);
                return;
            }
            base.LoadFromIntent();
        }

        public override void InitializeFragment(Fragment fragment)
        {
            // Only the inspection header is handled here; the results and signature fragments fall
            // through to the base.
            if (fragment is MandatoryInspectionHeaderFragment)
            {
                ((MandatoryInspectionHeaderFragment)fragment).Init(controller);
            }
            else
            {
                base.InitializeFragment(fragment);
            }
        }

        protected override Fragment GetFragment(string tag)
        {
            if (tag == MandatoryInspectionHeaderFragment.FragmentTag)
            {
                return new MandatoryInspectionHeaderFragment();
            }
            return base.GetFragment(tag);
        }

        protected override void SetupTabs()
        {
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.Inspection, MandatoryInspectionHeaderFragment.FragmentTag);
            // The results tab is the generic TestResultsFragment, which the base GetFragment
            // creates.
            tabManager.AddFragment(Resource.String.Results, TestResultsFragment.FragmentTag);
            if (controller.CaptureSignature)
            {
                tabManager.AddFragment(Resource.String.Signature, TestSignatureFragment.FragmentTag);
            }
        }

        protected override void GetController()
        {
            controller = new MandatoryInspectionController(Session, new ImageLoader(Session, this),
                TestHelperBase.GetProductSpecificInstance(Session), ItemHelper.GetProductSpecificInstance(Session),
                new ServiceHelper(Session), new TestTextManager(Session), new DefectsHelper(Session), CompleteActivity);
            taskFragment.Controller = controller;
        }

        public override void CompleteActivity(bool partialSave)
        {
            // Login finished itself before opening the inspection, so the menu comes next.
            bool fromLogin = controller.FromLogin;
            base.CompleteActivity(partialSave);
            if (fromLogin)
            {
                // The base has already set the result by this point; the menu is started on top of
                // whatever follows.
                StartActivity(typeof(MenuActivity));
            }
        }
    }
}
