/*
 * Keeps a local queue of transactions in the session database, runs the oldest pending one against
 * the web service and records the outcome. For transactions that need user input, it builds the
 * data the user needs to resolve them. Deletes, status updates and execution all take
 * transactionLock, so they never interleave. ExecuteNextTransaction picks a transaction and
 * TryTransaction retries it while ProcessorRunning holds. Each attempt goes down the JSON or
 * legacy path, as the product-specific selector decides. Listeners hear about list-wide changes
 * through TransactionsUpdated and single-transaction changes through TransactionUpdated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Core.MobileWorkingService;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;

namespace elsaRa.Mobile.Core.Controllers
{
	public class TransactionController : CoreControllerBase
	{
		/// <summary>
		/// ExecuteNextTransaction holds this lock through every retry and sleep, so a delete called
		/// meanwhile blocks until the whole execution finishes.
		/// </summary>
		private readonly object transactionLock = new object();

		/// <summary>
		/// Extra attempts after the first; it stays 0 unless the option is positive. For example, 2
		/// gives three tries (i = 0, 1, 2).
		/// </summary>
		private int failedTransactionAttempts;
		/// <summary>
		/// Milliseconds slept before each retry but not before the first try; 0 retries at once.
		/// </summary>
		private int failedTransactionDelay;

		public TransactionTypeSelectorBase transactionTypeSelectorBase;

		public TransactionController(Session session) : base(session)
		{
			SetRetryOptions();
			// When offline the flag stays false until StartProcessor is called. If it is still
			// false once the session is online, TryTransaction marks transactions Failed without
			// running them.
			if (Session.Online) StartProcessor();
			// TryTransaction uses this selector to choose between the JSON and the legacy
			// execution path for each transaction type.
			transactionTypeSelectorBase = TransactionTypeSelectorBase.GetProductSpecificInstance(Session);
		}

		public event TransactionsUpdatedHandler TransactionsUpdated;
		public event TransactionUpdatedHandler TransactionUpdated;

		public bool ProcessorRunning { get; private set; }

		public List<Transaction> GetTransactions()
		{
			// Loads every row, oldest first, then loads the parameters of each one separately.
			var transactions = Session.DBData.LoadAll<Transaction>().OrderBy(x => x.Date).ToList();
			foreach (var t in transactions)
				t.LoadParameters(Session);
			return transactions;
		}

		public List<Transaction> GetTransactions(out int firstDisplayItem)
		{
			var transactions = GetTransactions();
			var firstInView = transactions.FirstOrDefault(x => x.Status != Transaction.StatusEnum.Completed);
			// Index of the first transaction that is not Completed, or the last index if all are
			// completed. For example, [Completed, Failed, Completed] gives 1, three completed give
			// 2, and an empty list gives -1.
			firstDisplayItem = firstInView != null ? transactions.IndexOf(firstInView) : transactions.Count - 1;

			return transactions;
		}

		public void DeleteAllTransactions()
		{
			lock (transactionLock)
			{
				// Removes every row whatever its status, then notifies list listeners.
				const string delete = "Delete From [Transaction]";
				Session.DBData.ExecuteNonQuery(delete);
				RaiseTransactionsUpdated();
			}
		}

        public void DropAllData()  
        {
            lock (transactionLock)
            {
                // Runs the same statement as DeleteAllTransactions.
                const string delete = "Delete From [Transaction]";
                Session.DBData.ExecuteNonQuery(delete);
                RaiseTransactionsUpdated();
            }
        }

        public void DeleteCompletedTransactions()
		{
			lock (transactionLock)
			{
				// Status is stored as an int, so the enum value is formatted straight into the SQL
				// text.
				var delete = String.Format("Delete From [Transaction] Where Status = {0}", (int)Transaction.StatusEnum.Completed);
				Session.DBData.ExecuteNonQuery(delete);
				RaiseTransactionsUpdated();
			}
		}

		public void DeleteTransaction(Transaction transaction)
		{
			lock (transactionLock)
			{
				Session.DBData.Delete(transaction);
				RaiseTransactionsUpdated();
			}
		}

		public void UpdateTransactionStatus(Transaction transaction, Transaction.StatusEnum status)
		{
			lock (transactionLock)
			{
				// The in-memory object is changed and saved before listeners are told.
				transaction.Status = status;
				Session.DBData.Save(transaction);
				RaiseTransactionsUpdated();
			}
		}

		public Transaction ExecuteNextTransaction()
		{
			lock (transactionLock)
			{
				// Offline and an empty queue both return null, so the caller cannot tell them
				// apart.
				if (!Session.Online) return null;

				var transaction = GetNextTransaction();
				if (transaction == null) return null;

				TryTransaction(transaction);

                // The legacy path's missing-result failure sets exactly this text, so that failure
                // keeps the processor running and is retried on later calls. Other failures stop
                // it. NeedsUserInput always stops it, because its Details have ClickToResolve
                // appended.
                if ((transaction.Status == Transaction.StatusEnum.Failed ||  transaction.Status == Transaction.StatusEnum.NeedsUserInput) &&
                    transaction.Details != "Failed to obtain result from the Web Service")
                {
                    StopProcessor();
                }

				// Raised whatever the outcome; TryTransaction has already raised one for
				// InProgress.
				RaiseTransactionUpdated(transaction);

				return transaction;
			}
		}

		public void StartProcessor()
		{
			ProcessorRunning = true;
		}

		public void StopProcessor()
		{
			ProcessorRunning = false;
		}

		public ResolveActionResult ResolveActions(Transaction transaction)
		{
			// Transactions that don't need input, and types not listed below, get a plain base
			// result; the offline variant applies only to input-needing ones.
			if (transaction.Status == Transaction.StatusEnum.NeedsUserInput)
			{
				if (!Session.Online) return new ResolveActionResultOffline();
                switch (transaction.Type)
                {
                    case TransactionType.SetOutOfService:
                        return GetOutOfServiceActions(transaction);
                    case TransactionType.WorkshopCompleteWOP:
                        return GetCompleteWOPActions(transaction);
                    case TransactionType.StockCheckCustomerStockCreation:
                        return GetCustomerStockCreationResolveActions(transaction);
                    // Both job-header creation types share one resolver.
                    case TransactionType.CreateJobHdrSpecialist:
                        return GetCreateWorkshopJobResolveActions(transaction);
                    case TransactionType.CreateJobHdrCorporate:
                        return GetCreateWorkshopJobResolveActions(transaction);
                }
			}

			return new ResolveActionResult();
		}

		private void RaiseTransactionUpdated(Transaction transaction)
		{
			// Copying to a local keeps an unsubscribe between the check and the call from nulling
			// the handler.
			var handler = TransactionUpdated;
			if (handler != null) handler(this, new EventArgs(), transaction);
		}

		private void RaiseTransactionsUpdated()
		{
			var handler = TransactionsUpdated;
			if (handler != null) handler(this, new EventArgs());
		}

		private Transaction GetNextTransaction()
		{
			// Failed and InProgress transactions stay eligible, so the oldest failed one is picked
			// again on the next call, ahead of newer ones.
			var transaction =
				Session.DBData.GetTable<Transaction>()
					.Where(
						t =>
							t.Status != Transaction.StatusEnum.Completed &&
							t.Status != Transaction.StatusEnum.NeedsUserInput && 
                            t.Status != Transaction.StatusEnum.NeedsWarningMessage && 
                            t.Executable)
					.OrderBy(t => t.Date)
					.FirstOrDefault();

			// Parameters are loaded only for the chosen transaction.
			if (transaction != null)
				transaction.LoadParameters(Session);

			return transaction;
		}

		private void TryTransaction(Transaction transaction)
		{
			// InProgress is set in memory only and shown through the event; the execute methods
			// save the final status.
			transaction.Status = Transaction.StatusEnum.InProgress;
			RaiseTransactionUpdated(transaction);

			for (var i = 0; i <= failedTransactionAttempts; i++)
			{
				// Checked before every try, so a StopProcessor call ends the retries. The Failed
				// status set here is not saved.
				if (!ProcessorRunning)
				{
                    transaction.Status = Transaction.StatusEnum.Failed;
					break;
				}

				//Wait for the configured time between each attempt
				if (i > 0) System.Threading.Thread.Sleep(failedTransactionDelay);

				if (transactionTypeSelectorBase.IsJsonTransaction(transaction.Type))
					ExecuteJSONTransaction(transaction);
				else
					ExecuteTransaction(transaction);

				// Completed, NeedsUserInput and NeedsWarningMessage all end the loop; only Failed
				// retries.
				if (transaction.Status != Transaction.StatusEnum.Failed)
					break;
			}
		}

		private void ExecuteTransaction(Transaction transaction)
		{
			try
			{
				var result = Session.ExecuteTransaction<ElsaRaTranResultWrite>(transaction, false,
					(tran, sessionId) => Session.WebService.DoElsaRaWriteTransaction(tran, sessionId));

              
                // The transaction is saved as Failed, so the retry loop tries it again, and the
                // caller tells it apart from a server refusal by its Details text.
                if (result == null) 
				{
					transaction.Details = "Failed to obtain result from the Web Service";
					transaction.Status = Transaction.StatusEnum.Failed;
				}
				else
				{
					transaction.Details = result.Details;
					// Success is checked first, then actions, then warning, so a value that
					// satisfies both RequiresActions and RequiresWarning becomes NeedsUserInput.
					if (result.Success)
						transaction.Status = Transaction.StatusEnum.Completed;
					else if (transaction.RequiresActions(result.DataValue))
					{
						transaction.Status = Transaction.StatusEnum.NeedsUserInput;
						transaction.Details += " " + Strings.ClickToResolve;
					}
                    else if (transaction.RequiresWarning(result.DataValue))
                    {
                        transaction.Status = Transaction.StatusEnum.NeedsWarningMessage;
                    }
					else
						transaction.Status = Transaction.StatusEnum.Failed;
				}

				// The status is saved in every branch; an exception below saves its message as
				// Details instead.
				Session.DBData.Save(transaction);
			}
			catch (Exception ex)
			{
				transaction.Details = ex.Message;
				transaction.Status = Transaction.StatusEnum.Failed;
				Session.DBData.Save(transaction);
			}
		}

		private void ExecuteJSONTransaction(Transaction transaction)
		{
			try
			{
				// The JSON path sends the stored ParamsData parameter as the request body.
				var json = transaction.Parameters.GetValue(ParameterType.ParamsData);
				var result = Session.ExecuteTransaction<string>(transaction.Type, json);
				transaction.Details = result.Details;

				if (result.Success)
					transaction.Status = Transaction.StatusEnum.Completed;
				else if (transaction.RequiresActions(result.Result))
				{
					transaction.Status = Transaction.StatusEnum.NeedsUserInput;
					transaction.Details += "\n" + Strings.ClickToResolve;
                    // Details2 is copied only when the user must resolve the transaction.
                    transaction.Details2 = result.Details2;
				}
                else if (transaction.RequiresWarning(result.Result))
                {
                    transaction.Status = Transaction.StatusEnum.NeedsWarningMessage;
                }
				else
					transaction.Status = Transaction.StatusEnum.Failed;

				Session.DBData.Save(transaction);
			}
			catch (Exception ex)
			{
				transaction.Details = ex.Message;
				transaction.Status = Transaction.StatusEnum.Failed;
				Session.DBData.Save(transaction);
			}
		}



		/// <summary>
		/// Callers tell resolve outcomes apart by the runtime subclass.
		/// </summary>
		public class ResolveActionResult
		{
			public ResolveActionResult() { }
		}

		public class ResolveActionResultOffline : ResolveActionResult
		{
			public ResolveActionResultOffline() { }
		}

		/// <summary>
		/// Filled from the first row of a WorkshopCompleteTest result; the fields stay null if the
		/// call fails or returns no rows.
		/// </summary>
		public class ResolveActionResultCompleteTest : ResolveActionResult
		{
			public ResolveActionResultCompleteTest() { }

			public string ItemNo { get; set; }
			public string TestCode { get; set; }
			public string HireHistoryRecId { get; set; }
			public string JobNo { get; set; }
		}

        /// <summary>
        /// Carries the source key, its stored result data and its raw ParamsData so the user can
        /// fix and resend it.
        /// </summary>
        public class ResolveActionResultCustomerStockCreation : ResolveActionResult
        {
            public ResolveActionResultCustomerStockCreation() { }

            public string TransactionKey { get; set; }
            public WorkshopJobCreationResult TransactionError { get; set; }
            public string Parameters { get; set; }
        }

        public class ResolveActionResultCreateWorkshopJob : ResolveActionResult
        {
            public ResolveActionResultCreateWorkshopJob() { }

            public string TransactionKey { get; set; }
            public CreateJobHdrResult TransactionError { get; set; }
            public string Parameters { get; set; }
        }


		private ResolveActionResultCompleteTest GetOutOfServiceActions(Transaction sourceTran)
		{
			var resolveAction = new ResolveActionResultCompleteTest();

			var hireHistoryId = sourceTran.Parameters.GetValue(ParameterType.HireHistoryID);
			// The follow-up transaction runs directly through Session and is not added to the
			// local queue.
			var t = new Transaction(TransactionType.WorkshopCompleteTest);
			t.Parameters.Add(ParameterType.HireHistoryID, hireHistoryId);

			var result = Session.ExecuteTransaction(t);
			if (result.Success)
			{
				// Only the first row of the first table is read.
				var table = result.Data.Tables[0];
				if (table.Rows.Count > 0)
				{
					var row = table.Rows[0];
					resolveAction.TestCode = row["TestCode"].ToString();
					resolveAction.ItemNo = row["ItemNo"].ToString();
					resolveAction.HireHistoryRecId = hireHistoryId;
				}
			}

			return resolveAction;
		}

		private ResolveActionResultCompleteTest GetCompleteWOPActions(Transaction sourceTran)
		{
			var resolveAction = new ResolveActionResultCompleteTest();

			var jobNo = sourceTran.Parameters.GetValue(ParameterType.JobNo);
			var t = new Transaction(TransactionType.WorkshopCompleteTest);
			t.Parameters.Add(ParameterType.JobNo, jobNo);

			var result = Session.ExecuteTransaction(t);
			if (result.Success)
			{
				var table = result.Data.Tables[0];
				if (table.Rows.Count > 0)
				{
					var row = table.Rows[0];
					resolveAction.TestCode = row["TestCode"].ToString();
					resolveAction.ItemNo = row["ItemNo"].ToString();
					resolveAction.JobNo = jobNo;

					// RECID is read only for corporate sessions; otherwise HireHistoryRecId stays
					// null.
					if (Session.IsCorporate) resolveAction.HireHistoryRecId = row["RECID"].ToString();
				}
			}

			return resolveAction;
		}

        private ResolveActionResultCustomerStockCreation GetCustomerStockCreationResolveActions(Transaction sourceTran)
        {
            var resolveAction = new ResolveActionResultCustomerStockCreation
            {
                TransactionKey = sourceTran.Key,
                TransactionError =
                    (WorkshopJobCreationResult)sourceTran.ResultDataValue,
                Parameters = sourceTran.Parameters.GetValue(ParameterType.ParamsData),
            };

            return resolveAction;
        }

        private ResolveActionResultCreateWorkshopJob GetCreateWorkshopJobResolveActions(Transaction sourceTran)
        {
            var resolveAction = new ResolveActionResultCreateWorkshopJob
            {
                TransactionKey = sourceTran.Key,
                TransactionError =
                    (CreateJobHdrResult)sourceTran.ResultDataValue,
                Parameters = sourceTran.Parameters.GetValue(ParameterType.ParamsData),
            };

            return resolveAction;
        }

		private void SetRetryOptions()
		{
			// A zero or negative option leaves the field at 0.
			if (Session.MobileSystemOptions.FailedTransactionAttempts > 0)
				failedTransactionAttempts = Session.MobileSystemOptions.FailedTransactionAttempts;

			if (Session.MobileSystemOptions.FailedTransactionDelay > 0)
				failedTransactionDelay = Session.MobileSystemOptions.FailedTransactionDelay;
		}

		public delegate void TransactionsUpdatedHandler(object sender, EventArgs e);
		public delegate void TransactionUpdatedHandler(object sender, EventArgs e, Transaction t);
	}
}
