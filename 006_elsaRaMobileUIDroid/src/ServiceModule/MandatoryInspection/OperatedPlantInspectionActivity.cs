/*
 * Runs an operated plant inspection on top of MandatoryInspectionActivity. GetController builds an
 * OperatedPlantInspectionController from session-based helpers and registers CompleteActivity as
 * its completion callback. OnCreate can jump straight to an item passed in the intent.
 * OperatedPlantInspectionActivityLocked is the same screen, but the user cannot leave it through
 * the Back button or the Home menu item.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.MandatoryInspection;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.TestHelpers;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.UI.Droid.Support;
using System;





namespace elsaRa.Mobile.UI.Droid.ServiceModule.MandatoryInspection
{
    [Activity(Label = "@string/Inspection", WindowSoftInputMode = SoftInput.AdjustPan)]
    class OperatedPlantInspectionActivity : MandatoryInspectionActivity
    {
        public const string ItemNumberKey = "ItemNumberKey";
		public const string OperatedPlantTestDefKey = "OperatedPlantTestDefKey";
		           
		protected override void GetController()
		{
			

			TestHelperOffice testHelper = new TestHelperOffice(Session);

			ItemHelper itemHelper = ItemHelper.GetProductSpecificInstance(Session);
			TestTextManager testTextManager = new TestTextManager(Session);
			ServiceHelper serviceHelper = new ServiceHelper(Session);
            DefectsHelper defectsHelper = new DefectsHelper(Session);

			// CompleteActivity is passed as a delegate, so the controller decides when the
			// activity completes.
			controller = new OperatedPlantInspectionController(Session, 
				new ImageLoader(Session, this), testHelper,
				itemHelper, serviceHelper, testTextManager, defectsHelper, CompleteActivity);

			// The task fragment gets the same controller instance as the activity.
			taskFragment.Controller = controller;
		}


        protected override void OnCreate(Bundle bundle)
        {
            // The base OnCreate is expected to have created the controller, which the search below
            // uses.
            base.OnCreate(bundle);

            String itemNumber = Intent.GetStringExtra(ItemNumberKey);

            // Removing the extra means a later OnCreate with the same Intent, such as after a
            // configuration change, does not search for the item again.
            Intent.RemoveExtra(ItemNumberKey);

			if (itemNumber != null)
			{
				// Without an item number, the inspection opens with no item preloaded.
				controller.SearchForItem(itemNumber, false);
			}
		}

		public override void CompleteActivity(bool partialSave)
		{
			// These values are copied before Reset runs, so FinishActivity and the email step get
			// the finished inspection's values whatever Reset does to State.
			string itemNo = controller.State.ItemNo;
			string linkrecid = controller.State.LinkRecId;
			string mobileRecid = controller.State.MobileRecid;
			bool pass = controller.State.OverallResult == TestFormState.OverallResultEnum.Pass;


			controller.Reset();
			
			// An email activity for the record is started only when a signature is captured and
			// the system options enable emailed reports.
			if (controller.CaptureSignature && Session.MobileSystemOptions.EmailReports)
			{
				CreateEmailActivity(mobileRecid);
			}

			FinishActivity(itemNo, linkrecid, mobileRecid, pass, partialSave);
		}

		public override void HandleQuestionDialogYes(int dialogId)
		{
			// Dialogs 1 and 2 both discard the inspection and close the activity. Any other dialog
			// id does nothing.
			switch (dialogId)
			{
				//Finish
				case 1:
				{
					controller.Reset();
					Finish();
					break;
				}
				case 2:
				{
					controller.Reset();
					Finish();
					break;
				}
			}

		}

	}

    [Activity(Label = "@string/Inspection", WindowSoftInputMode = SoftInput.AdjustPan)]
    class OperatedPlantInspectionActivityLocked : OperatedPlantInspectionActivity
    {
        /// <summary>
        /// Does not call the base method, so Back never closes this screen.
        /// </summary>
        public override void OnBackPressed()
        {
            //User is not supposed to be able to back out of the inspection
            return;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Returning true marks the Home (up) item as handled without navigating. All other
            // items go to the base handler.
            if(item.ItemId == global::Android.Resource.Id.Home)
            {
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }

}
