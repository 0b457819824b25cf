/*
 * Runs a test screen for a new stock item by building a NewStockTestController from helpers chosen
 * by the session and a parent record id passed in the intent. When the controller signals
 * completion, CompleteActivity copies the test state, resets the controller and may open an email
 * screen for the saved test and finish the activity. GetController must run before completion,
 * since CompleteActivity reads the controller it assigns.
 */
namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
  using System;
  using Android.App;
  using Android.Content;
  using AppBusinessServices.Helpers.StockItemHelpers;
  using Core.Helpers;
  using Core.ServiceModule;
  using AppBusinessServices.ServiceModule;
  using Support;
  using Workshop.JobCreation.Office.EmailActivities;
  using static AppBusinessServices.ServiceModule.TestFormState;
  using TestHelpers = Core.Helpers.TestHelpers;

  [Activity(Label = "@string/Test", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize)]
  internal class NewStockItemTestActivity : TestActivity
  {
    public const string CreatedStockItemKey = "CreatedStockItemKey";
    public const string ParentRecIdKey = "ParentRecIdKey";

    protected override void GetController ()
    {
      // Corporate sessions get the corporate test helper; all others get the office helper.
      var testHelper = Session.IsCorporate ? (AppBusinessServices.Interfaces.ITestHelper)new TestHelpers.TestHelperCorporate(this.Session) : new TestHelpers.TestHelperOffice(this.Session);

      var itemHelper = ItemHelper.GetProductSpecificInstance(this.Session);
      var testTextPopulator = new TestTextManager(this.Session);
      var serviceHelper = new ServiceHelper(this.Session);
      // A missing parent record id extra stops setup with a NullReferenceException.
      var parentRecId = Intent.GetStringExtra(ParentRecIdKey) ?? throw new NullReferenceException("parentRecId");
      this.controller = new NewStockTestController(this.Session, new ImageLoader(Session, this), testHelper, itemHelper, serviceHelper, testTextPopulator, this.CompleteActivity, parentRecId);

      taskFragment.Controller = this.controller;
    }

    public override void CompleteActivity (bool partialSave)
    {
      // State values are copied before Reset so the later steps use them as they stood when the
      // test was saved.
      var itemNo = this.controller.State.ItemNo;
      var linkRecId = this.controller.State.LinkRecId;
      var mobileRecId = this.controller.State.MobileRecid;
      var finishOnSave = this.controller.State.FinishOnSave;
      // Only a Pass overall result counts as success; any other result is passed on as false.
      var success = this.controller.State.OverallResult == OverallResultEnum.Pass;

      this.controller.Reset();

      // The email screen is started before any finish, so both can happen for one save.
      if (this.controller.CaptureSignature)
      {
        this.CreateEmailActivity(mobileRecId);
      }

      if (finishOnSave)
      {
        this.FinishActivity(itemNo, linkRecId, mobileRecId, success, partialSave);
      }
    }

    protected override void CreateEmailActivity (string mobileRecId)
    {
      // Controllers of any other type start no email screen.
      if (this.controller is NewStockTestController newStockController)
      {
        var emailActivity = new Intent(this, typeof(TestEmailActivity));
        emailActivity.PutExtra("Address1", string.Empty);
        emailActivity.PutExtra("mobileRecidKey", mobileRecId);
        emailActivity.PutExtra("HideSystemAddress", true);
        emailActivity.PutExtra(ParentRecIdKey, newStockController.ParentRecId);

        this.StartActivity(emailActivity);
      }
    }
  }
}
