/*
 * Reopens a stored workshop transaction so the stock-item details saved in its parameters can be
 * corrected. The constructor loads the transaction by key and deserialises the supplied parameter
 * JSON to prefill the bound fields. Save then reloads the transaction's own stored parameter,
 * replaces the stock record's item number with the rebuilt one, and serialises it back. It also
 * resets the transaction to a new, executable state and saves it through the session.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.CustomerStockCreation
{
	public class ResolutionController : CreationControllerBase
	{
		private readonly Transaction transaction;
		private string recId;

		public ResolutionController(IAppServices activitySession, string transactionKey, string parametersJSON) : base(activitySession)
		{
			if (string.IsNullOrWhiteSpace(transactionKey)) { throw new ArgumentException("message", nameof(transactionKey)); }
			if (string.IsNullOrWhiteSpace(parametersJSON)) { throw new ArgumentException("message", nameof(parametersJSON)); }
			// Single throws unless exactly one stored transaction has this key.
			transaction = session.DBData.GetTable<Transaction>().Single(a => a.Key == transactionKey);
			if (transaction == null) { throw new Exception("Missing transaction"); }
			CompleteWorkshopJobParameters parameters = JsonConvert.DeserializeObject<CompleteWorkshopJobParameters>(parametersJSON);
			if (parameters == null) { throw new ArgumentException("Failed to deserialize parameters"); }
			// Code is set first so that ItemNoMaxLength is correct when the item number is later
			// rebuilt.
			Code = parameters.StockItemCreationDetails.CustomerCode;
			EditableItemNumber = parameters.StockItemCreationDetails.EditableItemNumber;
			// Runs after EditableItemNumber is restored, so a serial that starts with the item
			// number replaces it. Example: item number "AB12" with serial "AB1234" leaves the item
			// number as "AB1234".
			SerialNumber = parameters.StockItemCreationDetails.SerialNumber;
			Description = parameters.StockItemCreationDetails.Description;
			recId = parameters.StockItemCreationDetails.RecId;
		}

		override public void Save()
		{
			// Parameters must be loaded before they are searched. The edit is applied to the
			// stored parameter value rather than to the JSON given to the constructor.
			transaction.LoadParameters(session);
			Parameter parameter = transaction.Parameters.Find(a => a.Type == CompleteWorkshopJobParameters.PARAMETER_TYPE);
			CompleteWorkshopJobParameters transactionData = JsonConvert.DeserializeObject<CompleteWorkshopJobParameters>(parameter.Value);
			transactionData.UpdateStockRecordDetails(BuildItemNumber());
			parameter.Value = JsonConvert.SerializeObject(transactionData);
			// Marks the transaction executable, sets it back to NEW and clears its details, so it
			// is picked up again as a fresh transaction.
			transaction.Executable = true;
			transaction.Status = Transaction.StatusEnum.NEW;
			transaction.Details = string.Empty;
			session.SaveTransaction(transaction);
		}
	}
}
