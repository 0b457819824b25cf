/*
 * Runs the controller's action resolution for one transaction off the screen's main flow, and
 * shows a progress dialog while it works. It then picks a follow-up from the kind of result
 * returned. An offline result shows a warning. A result asking to complete a test, or to create a
 * customer stock item, opens the activity that handles it, with the details passed as intent
 * extras. Any other result does nothing.
 */
using Android.Content;

using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.ServiceModule;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.ItemSearch.StockCreation;


namespace elsaRa.Mobile.UI.Droid.App.Transactions
{
   class TransactionsTaskFragment : TaskFragment
   {
      public const string FragmentTag = "TransactionsTaskFragment";

      public void ResolveActions(TransactionController controller, Transaction transaction)
      {
         // Assigning Task replaces any task the fragment held before, then starts the new one at
         // once.
         Task = new ResolveActionsTask(this, controller, transaction);
         Task.Execute();
      }

      class ResolveActionsTask : AsyncTaskBase
      {
         TransactionsTaskFragment parent;
         TransactionController controller;
         Transaction transaction;
 		 /// <summary>
 		 /// This is set during the background work and read later in OnPostExecute. The field
 		 /// carries the result between the two steps instead of the Java object that is returned.
 		 /// </summary>
 		 TransactionController.ResolveActionResult resolveActionResult;

         public ResolveActionsTask(TransactionsTaskFragment parent, TransactionController controller, Transaction transaction)
         {
            this.parent = parent;
            this.controller = controller;
            this.transaction = transaction;
         }

         protected override void OnPreExecute()
         {
            base.OnPreExecute();

            parent.ShowProgress(Resource.String.txt_referencing, Resource.String.txt_pleasewait, false);
         }
          
         protected override Java.Lang.Object DoBackgroundWork(params Java.Lang.Object[] param)
         {
            resolveActionResult = controller.ResolveActions(transaction);

            // The returned value is not used later; OnPostExecute switches on resolveActionResult
            // instead.
            return true;
         }

         protected override void OnPostExecute(Java.Lang.Object result)
         {
            base.OnPostExecute(result);

            // The dialog is dismissed before the result is checked, so it closes for every
            // outcome, including ones that match no case.
            parent.DismissProgress();

            // The type pattern both selects the case and casts the result, giving each case access
            // to its own fields.
            switch(resolveActionResult)
            {
               case TransactionController.ResolveActionResultOffline offline:
               {
                  DialogHelper.ShowWarning(parent.Activity, Resource.String.txt_referencing, Resource.String.txt_somethingwrongwithlegacy);
               }
               break;

               case TransactionController.ResolveActionResultCompleteTest completeTest:
               {
                  var intent = new Intent(parent.Activity, typeof(TestActivity));

                  intent.PutExtra("ServiceRecord", completeTest.HireHistoryRecId);
                  intent.PutExtra("JobNo", completeTest.JobNo);
                  intent.PutExtra("TestCode", completeTest.TestCode);
                  intent.PutExtra("ItemNo", completeTest.ItemNo);
                  // The transaction id is passed on so the test screen can refer back to the
                  // transaction that started it.
                  intent.PutExtra("ParentTransaction", transaction.Id);

                  // All three launches use request code 1, so whatever handles the result cannot
                  // tell them apart by code.
                  parent.Activity.StartActivityForResult(intent, 1);
               }
               break;

               case TransactionController.ResolveActionResultCustomerStockCreation customerStockCreation:
               {
                  var intent = new Intent(parent.Activity, typeof(CustomerStockItemCreationResolutionActivity));

                  intent.PutExtra("TransactionErrorKey", (int)customerStockCreation.TransactionError);
                  intent.PutExtra("TransactionIdentifierKey", customerStockCreation.TransactionKey);
                  intent.PutExtra("ParametersKey", customerStockCreation.Parameters);

                  parent.Activity.StartActivityForResult(intent, 1);
               }
               break;

               // This case applies only when the error is CustomerStockItemCreationNeeded. A
               // workshop job result with any other error falls through and does nothing.
               case TransactionController.ResolveActionResultCreateWorkshopJob createWorkshopJob when createWorkshopJob.TransactionError == CommonData.Enums.CreateJobHdrResult.CustomerStockItemCreationNeeded:
               {
                  var intent = new Intent(parent.Activity, typeof(ItemCreationResolutionActivity));

                  intent.PutExtra("TransactionErrorKey", (int)createWorkshopJob.TransactionError);
                  // Details2 of the transaction is passed as the item that caused the error.
                  intent.PutExtra("TransactionErrorItemKey", transaction.Details2);
                  intent.PutExtra("TransactionIdentifierKey", createWorkshopJob.TransactionKey);
                  intent.PutExtra("ParametersKey", createWorkshopJob.Parameters);

                  parent.Activity.StartActivityForResult(intent, 1);
               }
               break;
            }
         }
      }

   }
}
