/*
 * Opens the item-creation screen in a resolution mode for one item number that a job transaction
 * reported as failing. The launching Intent supplies the item number, the transaction identifier,
 * a parameters string and an error code. These are handed to an ItemCreationResolutionController,
 * and the account and sub-group inputs are locked. Save closes the screen only when the edited
 * item number still matches the one being resolved and the controller reports a successful save.
 */
using System;
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation
{
	[Activity(Label = "@string/CreateItem")]
	class ItemCreationResolutionActivity : ItemCreationActivity
	{
		/// <summary>
		/// Intent extra keys that the launching screen must use when it fills in the resolution
		/// details.
		/// </summary>
		public const string ParametersKey = "ParametersKey";
		public const string TransactionErrorKey = "TransactionErrorKey";
		public const string TransactionIdentifierKey = "TransactionIdentifierKey";
		public const string TransactionErrorItemKey = "TransactionErrorItemKey";

		private string ItemNumberToResolve;
		private string transactionKey;
		private string parameter;
		private CreateJobHdrResult result;
		
		protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			// The extras are copied into fields before base.OnCreate runs, so they are already set
			// if the base calls BuildNewController during it.
			ItemNumberToResolve = this.Intent.GetStringExtra(TransactionErrorItemKey);
			transactionKey = this.Intent.GetStringExtra(TransactionIdentifierKey);
			this.parameter = this.Intent.GetStringExtra(ParametersKey);
			// A missing extra yields 0, which is cast straight to CreateJobHdrResult.
			this.result = (CreateJobHdrResult)this.Intent.GetIntExtra(TransactionErrorKey, 0);
			base.OnCreate(savedInstanceState);
			// Account and sub-group inputs are disabled so the resolution keeps the account and
			// sub-group it was opened with.
			this.AccountSearch.Enabled = false;
			this.CustomerCode.Enabled = false;
			this.SubGroupSearch.Enabled = false;
			this.SubGroupCode.Enabled = false;
		}

		protected override ItemCreationController BuildNewController()
		{
			// The controller receives the transaction details plus this activity's methods as
			// callbacks for returning an item and starting account or sub-group searches.
			return new ItemCreationResolutionController(
				Session, transactionKey, parameter, ItemNumberToResolve, new Action<string>(ReturnCreatedItem),
				new Action<string>(AccountSearchTrigger), new Action<string>(SubGroupSearchTrigger), new ItemCreationTextManager());
		}

		protected override void OnSaveOnClick(object sender, EventArgs e)
		{
			// The && short-circuits, so Save is not attempted once the item number has been edited
			// away from the one to resolve, and the screen stays open when Save returns false.
			if (controller.EditableItemNumber == ItemNumberToResolve && controller.Save())
			{
				this.Finish();
			}
		}

		private void ReturnCreatedItem(string serializedItem)
		{
		}
	}
}
