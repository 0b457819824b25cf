/*
 * Runs a service test as a set of tabs. SetupTabs registers tabs by tag, GetFragment turns a tag
 * into a new fragment, and InitializeFragment gives each fragment the shared controller according
 * to its type. GetController builds a ServiceTestController from product-specific helpers and
 * registers CompleteActivity as its completion callback. SetupTabs reads
 * controller.CaptureSignature, so the controller must exist before the tabs are set up.
 */
using Android.App;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.TestHelpers;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.UI.Droid.Support;
using CommonData = elsaRa.Mobile.CommonData;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ServiceTests
{
    [Activity(Label = "@string/Test", WindowSoftInputMode = SoftInput.AdjustPan)]
	class ServiceTestsActivity : TestActivity
    {
		public override void InitializeFragment(Fragment fragment)
		{
			// Subclasses such as MandatoryInspectionHeaderFragment also match this branch. A
			// fragment of any unlisted type gets no controller.
			if (fragment is ServiceTestHeaderFragment)
			{
				((ServiceTestHeaderFragment)fragment).Init(controller);
			}
			else if (fragment is TestResultsFragment)
			{
				((TestResultsFragment)fragment).Init(controller);
			}
			else if (fragment is TestSignatureFragment)
			{
				((TestSignatureFragment)fragment).Init(controller);
			}
		}

		protected override Fragment GetFragment(string tag)
		{
			// Any tag not listed below returns null.
			Fragment result = null;

			switch (tag)
			{
				case "TestHeaderFragment":
					return new ServiceTestHeaderFragment();

				case "TestResultsFragment":
					return new TestResultsFragment();

				// The signature tab reuses the tag "OffHireSignatureFragment" but maps to
				// TestSignatureFragment. This tag must match the one passed to AddFragment.
				case "OffHireSignatureFragment":
					return new TestSignatureFragment();
			}

			return result;
		}

		protected override void SetupTabs()
		{
			tabManager = new TabManager(this, GetFragment,
				1);

			tabManager.AddFragment(Resource.String.FormSectionTabTestHeaderTab,
				"TestHeaderFragment");

			tabManager.AddFragment(Resource.String.TestResultsTab,
				"TestResultsFragment");

			// Without signature capture there are only two tabs, header and results.
			if (controller.CaptureSignature)
			{
				tabManager.AddFragment(Resource.String.SignatureTab,
				"OffHireSignatureFragment");
			}
		}


		protected override void GetController()
		{
			TestHelperBase testHelper = TestHelperBase.GetProductSpecificInstance(Session);

			ItemHelper ItemHelper = ItemHelper.GetProductSpecificInstance(Session);
            TestTextManager testTextManager = new TestTextManager(Session);
            ServiceHelper serviceHelper = new ServiceHelper(Session);

			controller = new ServiceTestController(Session, new ImageLoader(Session, this), testHelper,
				ItemHelper, serviceHelper, testTextManager, CompleteActivity);

			taskFragment.Controller = controller;
		}

	}
}
