/*
 * Variant of the stock item creation screen, used when a job creation transaction returned a
 * result other than Unknown, Success or Error. It keeps the parent's layout and bindings. In place
 * of a StockCreationController, it builds a ResolutionController from the transaction id and
 * parameter passed in the intent.
 */
using System;
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.CustomerStockCreation;
using elsaRa.Mobile.CommonData.Enums;
using Android.OS;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.ItemSearch.StockCreation
{
    [Activity(Label = "@string/CreateItem")]
    internal class CustomerStockItemCreationResolutionActivity : CustomerStockItemCreationActivity
    {
        public const string ParametersKey = "ParametersKey";
        public const string TransactionErrorKey = "TransactionErrorKey";
        public const string TransactionIdentifierKey = "TransactionIdentifierKey";

        private string transactionKey;
        private string parameter;
        private WorkshopJobCreationResult result;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These extras are read before base.OnCreate, so the fields are already set whenever
            // BuildNewController runs.
            transactionKey = Intent.GetStringExtra(TransactionIdentifierKey);
            parameter = Intent.GetStringExtra(ParametersKey);
            // A missing extra gives 0, which is cast to the enum as is. Any of the three rejected
            // results throws before base creation runs.
            result = (WorkshopJobCreationResult) Intent.GetIntExtra(TransactionErrorKey, 0);

            if (result == WorkshopJobCreationResult.Unknown || result == WorkshopJobCreationResult.Success ||
                result == WorkshopJobCreationResult.Error)
            {
                throw new ArgumentException("Invalid result type");
            }

            base.OnCreate(savedInstanceState);
        }

        protected override CreationControllerBase BuildNewController()
        {
            return new ResolutionController(Session, transactionKey, parameter);
        }
    }
}
