/*
 * Job-creation controller for a customer stock item that has just been defined. The constructor
 * rebuilds the item from the JSON produced by stock creation and keeps the creation parameter
 * embedded in it. BuildInputDetails pairs that parameter with the job, so the record is carried
 * into the created-job step. GetVisibilityManager returns the customer-stock layout for the
 * screen.
 */
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.CustomerStockCreation;
using Newtonsoft.Json;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.JobCreationControllers
{
	public class StockCreationJobController : JobCreationControllerBase
	{
		private readonly CompleteWorkshopJobParameters.StockItemCreation stockCreationParameter;

		public StockCreationJobController(
			IAppServices session,
			string itemJSON,
			ILocationAddressService addressService,
			Action<string> accountSearchTrigger,
			Action<string> contractSelectionTrigger,
			Action<string> jobCompletionTrigger,
			Action<string> testSelectionTrigger,
			Action<string> templateSelectionTrigger) :
			base(session, addressService, accountSearchTrigger, contractSelectionTrigger, jobCompletionTrigger, testSelectionTrigger, templateSelectionTrigger)
		{
			if (string.IsNullOrWhiteSpace(itemJSON)) { throw new ArgumentException("Value cannot be null or whitespace.", nameof(itemJSON)); }

			// The null-conditional lets a null deserialisation result reach the explicit checks
			// below instead of failing here.
			StockItemJobCreation stockItemDetails = JsonConvert.DeserializeObject<StockItemJobCreation>(itemJSON);
			stockItem = stockItemDetails;
			stockCreationParameter = stockItemDetails?.StockCreationParameter;

			// Both checks run after the assignments, so the constructor never finishes with either
			// value null.
			if (stockItem == null) { throw new Exception("Failed to initialise stock item from JSON"); }
			if (stockCreationParameter == null) { throw new Exception("Failed to initialise parameter from JSON"); }
		}

		/// <summary>
		/// The parameter from the stock-creation JSON travels unchanged alongside the job.
		/// </summary>
		protected override CreatedJobWizardController.InputDetails BuildInputDetails(JobCreationWorksOrder job)
		{
			return new CreatedJobWizardController.InputDetails
			{
				StockItemCreationDetails = stockCreationParameter,
				Job = job
			};
		}

		protected override VisibilityManagerBase GetVisibilityManager()
		{
			return new CustomerStockVisibilityManager(this);
		}
	}
}
