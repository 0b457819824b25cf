/*
 * Lets the user correct a stock item number inside a queued workshop-job transaction. The
 * constructor finds the transaction by key, reads the item matching itemNumberToResolve from the
 * parameters JSON, fills the editable fields, and then runs the account lookup and, when a
 * sub-group code is present, the sub-group lookup. Save rewrites the job parameters stored on that
 * transaction to use the new number and saves the transaction. It then renames the same number in
 * unfinished SaveTestResults transactions that carry it as a serial-number parameter.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs;
using elsaRa.Mobile.Common.Resources;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation
{
    public class ItemCreationResolutionController : ItemCreationController
    {
        readonly Transaction transaction;

        List<CreateWorkshopJobParameters.CreateStockItemParameters> createItemsParameters;

        readonly string itemNumberToResolve;

        bool allowSave;
        
        /// <summary>
        /// The setter ignores the assigned value and recomputes the flag as whether the edited
        /// number differs from the original. For example, when resolving A1, AllowSave stays false
        /// while EditableItemNumber is A1 and becomes true once it is B2, but only after some
        /// assignment refreshes it.
        /// </summary>
        public override bool AllowSave
        {
            get
            {
                return this.allowSave;
            }

            set
            {
                allowSave = itemNumberToResolve != EditableItemNumber;
                RaisePropertyChanged(() => AllowSave);
            }
        }

        public ItemCreationResolutionController(IAppServices activitySession, string transactionKey, string parametersJSON, string itemNumberToResolve, Action<string> returnCreatedItem, Action<string> accountSearchTrigger, Action<string> subGroupSearchTrigger, IItemCreationTextManager textManager) : base(activitySession, returnCreatedItem, accountSearchTrigger, subGroupSearchTrigger, textManager)
        {
            // A blank or whitespace-only key, JSON or item number is rejected with an
            // ArgumentException that names the parameter.
            if (string.IsNullOrWhiteSpace(transactionKey))
            {
                throw new ArgumentException("message", nameof(transactionKey));
            }

            if (string.IsNullOrWhiteSpace(parametersJSON))
            {
                throw new ArgumentException("message", nameof(parametersJSON));
            }

            if (string.IsNullOrWhiteSpace(itemNumberToResolve))
            {
                throw new ArgumentException("message", nameof(itemNumberToResolve));
            }

            this.itemNumberToResolve = itemNumberToResolve;

            //SessionSetup
            transaction = session.DBData.GetTable<Transaction>().Single(a => a.Key == transactionKey);

            if (transaction == null)
            {
                throw new Exception("Missing transaction");
            }

            var parameters = JsonConvert.DeserializeObject<CreateWorkshopJobParameters>(parametersJSON);

            if (parameters == null)
            {
                throw new ArgumentException("Failed to deserialize parameters");
            }

            createItemsParameters = parameters.CustomerItemCreationDetails;

            StockItemCorporate unresolvedItem = null;

            // Every entry is deserialized and compared; if several share the item number, the last
            // one wins.
            foreach (var item in createItemsParameters) 
            {
                var stockItem = JsonConvert.DeserializeObject<StockItemCorporate>(item.SerializedStockItem);

				if (stockItem.ItemNo == itemNumberToResolve)
				{
					unresolvedItem = stockItem;
				}
			}

            if (unresolvedItem == null)
			{
				throw new ArgumentException("Unable to find item to resolve");
			}

            //all items in parameters are for the same account so first to set account code, bypassing base property
            AccountNumber = unresolvedItem.CustomerCode;

            EditableItemNumber = unresolvedItem.ItemNo;
            SerialNumber = unresolvedItem.SerialNo;
            Description = unresolvedItem.Description;
			SubGroupCode = unresolvedItem.GrpCode;

            AccountSearch();

            if (!string.IsNullOrWhiteSpace(SubGroupCode))
            {
                SubGroupSearch();
            }
        }

        /// <summary>
        /// Returns true whenever it completes; problems surface as exceptions instead. For example,
        /// if the transaction has no CorporateCreateWorkshopJobs parameter, Find gives null and
        /// reading its Value throws.
        /// </summary>
        public override bool Save()
        {
            //save transaction
            transaction.LoadParameters(session);

            var jobDataParameter = transaction.Parameters.Find(a => a.Type == ParameterType.CorporateCreateWorkshopJobs);
            var jobData = JsonConvert.DeserializeObject<CreateWorkshopJobParameters>(jobDataParameter.Value);

            //update data
            jobData.UpdateStockRecordDetails(itemNumberToResolve, EditableItemNumber);

            // The parameter is reserialized and saved on its own before the transaction, so the
            // stored JSON carries the new item number.
            jobDataParameter.Value = JsonConvert.SerializeObject(jobData);
            session.DBData.Save(jobDataParameter);

            // Marks the transaction executable with status Error and empty details before saving
            // it.
            transaction.Executable = true;
            transaction.Status = Transaction.StatusEnum.Error;   
            transaction.Details = string.Empty;
            session.SaveTransaction(transaction);

            UpdateSaveTestResTransaction();

            return true;
        }

        /// <summary>
        /// Works in two passes. The first loads parameters for each unfinished SaveTestResults
        /// transaction and keeps those with a SerialNumber parameter equal to the original number.
        /// The second replaces that value with the edited number and saves each transaction. The
        /// loop variable named transaction shadows the field, so the job transaction is not touched
        /// here.
        /// </summary>
        void UpdateSaveTestResTransaction()
        {
            var correctTransactionTypes = session.DBData.GetTable<Transaction>().Where(t => t.Status != Transaction.StatusEnum.Complete && t.Type == TransactionType.SaveTestResults);

            var transactions = new List<Transaction>();

            foreach (var transaction in correctTransactionTypes)
            {
                transaction.LoadParameters(session);

                if(transaction.Parameters.Any(a => a.Value == itemNumberToResolve && a.Type == ParameterType.SerialNumber))
                {
                    transactions.Add(transaction);
                }
            }

            foreach (var transaction in transactions)
            {
                // Matches on value alone, not type, so Single throws if a kept transaction has
                // more than one parameter with that value.
                var param = transaction.Parameters.Single(a => a.Value == itemNumberToResolve);

                param.Value = EditableItemNumber;

                session.SaveTransaction(transaction);
            }
        }
    }
}
