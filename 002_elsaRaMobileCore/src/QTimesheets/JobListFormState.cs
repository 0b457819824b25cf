/*
 * Builds and stores the day's job list for the timesheet screen. JobListController reads a saved
 * JobListFormState and its items from the app database and starts a fresh state when the saved day
 * is not today. LoadItems then rebuilds the list in display order: the user's hire contracts, an
 * optional new-internal-job entry, and the stored internal jobs for the selected date. Each
 * JobListFormStateItem is a display row whose TargetIdentifier points back at its source record.
 * Initialize must run before any other member, since State is null until then; SaveState writes
 * the state and items back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.Core.QTimesheets
{
	public class JobListFormStateItem : ModelBase
	{
		public enum ItemTypeEnum
		{
			NewInternalJob, HireContract, InternalJob
		}

		public enum StatusEnum
		{
			Initial, InProgress, Complete
		}

		public JobListFormStateItem()
		{
		}

		/// <summary>
		/// Internal jobs only ever get InProgress or Complete, never Initial. If JobType matches
		/// none of the four cases, Title and Details stay null.
		/// </summary>
		public JobListFormStateItem(Models.QTimesheetsInternalJob job)
		{
			TargetIdentifier = job.Key;
			TargetIdentifier2 = string.Empty;
			ItemType = ItemTypeEnum.InternalJob;

			if (job.Complete)
				Status = StatusEnum.Complete;
			else
				Status = StatusEnum.InProgress;

			switch (job.JobType)
			{
				case Models.QTimesheetsInternalJob.JobTypeEnum.Contract:
					Title = job.CostGroup + " - " + job.Cost;
					Details = Common.Resources.Strings.Contract + " - " + job.ContNo;
					break;
				case Models.QTimesheetsInternalJob.JobTypeEnum.Item:
					Title = job.CostGroup + " - " + job.Hours.ToString("0.00");
					Details = Common.Resources.Strings.Item + " - " + job.ItemNo;
					break;
				case Models.QTimesheetsInternalJob.JobTypeEnum.Employee:
					Title = job.CostGroup + " - " + job.Hours.ToString("0.00");
					Details = Common.Resources.Strings.Employee + " - " + job.Employee;
					break;
				case Models.QTimesheetsInternalJob.JobTypeEnum.SalesOrder:
					Title = job.CostGroup + " - " + job.Cost;
					Details = Common.Resources.Strings.SalesOrder + " - " + job.SalesOrderNo;
					break;
			}

			// Details2 always reads as the internal-job label followed by the completion state in
			// brackets.
			Details2 = Common.Resources.Strings.InternalJob;
			if (Status == StatusEnum.Complete)
				Details2 += $" ({Common.Resources.Strings.Complete})";
			else
				Details2 += $" ({Common.Resources.Strings.InProgress})";
		}

		/// <summary>
		/// Status stays Initial unless the contract is complete, or the saved contract-job form was
		/// entered today for this same contract item, which makes it InProgress. TargetIdentifier2
		/// keeps ContNo alongside the item id.
		/// </summary>
		internal JobListFormStateItem(Helpers.TimesheetHelper.TimesheetContractItem contract, Session session)
		{
			TargetIdentifier = contract.ContItemRecId;
			TargetIdentifier2 = contract.ContNo;
			ItemType = ItemTypeEnum.HireContract;
			Title = $"{contract.AccountName}\r\n{contract.DelName} {contract.Postcode}";
			Details = $"{contract.TheirRef} {contract.Contact} {contract.Telephone}";
			Details2 = $"{contract.Account} {contract.ContNo}\r\n{Common.Resources.Strings.Delivery} {contract.DelDate.ToShortDateString()} {contract.DelTime}\r\n{Common.Resources.Strings.Start} {contract.HireDate.ToShortDateString()} {contract.HireTime}";
			
			if (contract.Complete)
				Status = StatusEnum.Complete;
			else
			{
				var formState = session.DBApp.LoadSingle<ContractJobFormState>();
				if (formState.EntryDate.Date == DateTime.Today && formState.UserItemRecId == contract.ContItemRecId)
					Status = StatusEnum.InProgress;
			}
		}

		[Collation("nocase")]
		public string Title { get; set; }

		public ItemTypeEnum ItemType { get; set; }

		[Collation("nocase")]
		public string TargetIdentifier { get; set; }

		[Collation("nocase")]
		public string TargetIdentifier2 { get; set; }

		[Collation("nocase")]
		public string Details { get; set; }

		[Collation("nocase")]
		public string Details2 { get; set; }

		public StatusEnum Status { get; set; }
	}

	public class JobListController
	{
		private readonly Helpers.TimesheetHelper timesheetHelper;
		private readonly Helpers.ContractHelper contractHelper;

		/// <summary>
		/// The helpers are built from the session passed here, so assigning Session later does not
		/// change the session they use.
		/// </summary>
		public JobListController(Session session)
		{
			Session = session;

			this.timesheetHelper = new Helpers.TimesheetHelper(Session);
			this.contractHelper = new Helpers.ContractHelper(Session);
		}
		
		public Session Session { get; set; }

		public event EventHandler<AppBusinessServices.EventArgClasses.ShowMessageEventArgs> ShowMessage;

		private void RaiseShowMessage(AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase.MessageType type, string title, string message)
		{
			ShowMessage?.Invoke(this, new AppBusinessServices.EventArgClasses.ShowMessageEventArgs(type, title, message));
		}

		public JobListFormState State { get; private set; }

		/// <summary>
		/// Items are loaded separately because the Items property is ignored by the database
		/// mapping. A state saved on an earlier day is replaced by an empty one dated today. That
		/// empty state is not reloaded and no change event is raised.
		/// </summary>
		public void Initialize()
		{
			State = Session.DBApp.LoadSingle<JobListFormState>();
			State.Items = Session.DBApp.LoadAll<JobListFormStateItem>();
			if (State.CurrentDate != DateTime.Today)
				Reset();
		}

		/// <summary>
		/// Items are flushed separately for the same mapping reason as in Initialize.
		/// </summary>
		public void SaveState()
		{
			Session.DBApp.FlushSingle(State);
			Session.DBApp.Flush(State.Items);
		}

		public event EventHandler FormStateChanged;

		public void RaiseFormStateChanged()
		{
			FormStateChanged?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// The new state has CurrentDate and SelectedDate set to today, no items, and State at its
		/// default, Initial.
		/// </summary>
		public void Reset()
		{
			State = new JobListFormState();
		}

		public void UpdateDate(DateTime date)
		{
			State.SelectedDate = date;
			LoadItems();
		}

		/// <summary>
		/// LoadItems already raises FormStateChanged, so listeners are notified once there and
		/// again here.
		/// </summary>
		public void RefreshItems()
		{
			LoadItems();
			RaiseFormStateChanged();
		}

		/// <summary>
		/// With the cases above, only internal jobs that are still InProgress can be cancelled.
		/// </summary>
		public bool CheckItemCancellable(JobListFormStateItem jobListItem)
		{
			// cannot delete unless is an internal job and in progress
			if (jobListItem.ItemType != JobListFormStateItem.ItemTypeEnum.InternalJob)
				return false;

			if (jobListItem.Status == JobListFormStateItem.StatusEnum.Complete)
				return false;

			return true;
		}

		/// <summary>
		/// Only hire contracts are checked; every other item type is always startable. Key is
		/// compared so the item does not block itself. When another contract is in progress, the
		/// error message names that contract's title.
		/// </summary>
		public bool CheckItemStartable(JobListFormStateItem item)
		{
			// if contract, check not completed and no other contract in progress
			if (item.ItemType == JobListFormStateItem.ItemTypeEnum.HireContract)
			{
				if (item.Status == JobListFormStateItem.StatusEnum.Complete)
					return false;

				var start = State.Items.FirstOrDefault(x => x.ItemType == JobListFormStateItem.ItemTypeEnum.HireContract && x.Status == JobListFormStateItem.StatusEnum.InProgress && x.Key != item.Key);
				if (start != null)
				{
					RaiseShowMessage(AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase.MessageType.Error, string.Empty, string.Format(Common.Resources.Strings.CompleteOtherContract, start.Title));
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Deletes every internal job whose Key equals the row's TargetIdentifier, then rebuilds
		/// the list. It does not call CheckItemCancellable itself.
		/// </summary>
		public void CancelItem(JobListFormStateItem jobListItem)
		{
			var internalJob = Session.DBData.GetTable<Models.QTimesheetsInternalJob>().Where(x => x.Key == jobListItem.TargetIdentifier);
			Session.DBData.DeleteCollection(internalJob);
			LoadItems();
		}

		private void LoadItems()
		{
			// empty the items, then load
			State.Items.Clear();
			// State moves to JobsLoading here and to JobsLoaded after the last item is added.
			State.State = JobListFormState.StateEnum.JobsLoading;

			// get the contract jobs
			var contracts = timesheetHelper.GetTimesheetContracts(Session.Userlicence.Username);
			foreach (var contract in contracts)
			{
				// add this onto our list
				var item = new JobListFormStateItem(contract, Session);
				State.Items.Add(item);

				// if not already complete
				if (item.Status != JobListFormStateItem.StatusEnum.Complete)
				{
					// see if there's a completed transaction
					var parameters = new Dictionary<CommonData.Enums.ParameterType, string>
					{
						{CommonData.Enums.ParameterType.Key, item.TargetIdentifier },
						{CommonData.Enums.ParameterType.Date, State.SelectedDate.ToUniversalTime().ToString("u") }
					};

					// A finish transaction for this contract on the selected date marks the row
					// Complete even when the contract record is not flagged complete.
					var exists = Session.CheckTransactionExists(CommonData.Enums.TransactionType.QTimesheetEmpFinish, parameters);
					if (exists)
					{
						item.Status = JobListFormStateItem.StatusEnum.Complete;
					}
				}

				contractHelper.GetContract(contract.ContNo);
			}

			// only want to create new ad-hoc internal jobs if current day
			if (State.SelectedDate == State.CurrentDate)
			{
				// new internal job option
				var newInternalJob = new JobListFormStateItem();
				newInternalJob.ItemType = JobListFormStateItem.ItemTypeEnum.NewInternalJob;
				newInternalJob.Title = Common.Resources.Strings.NewInternalJob;
				State.Items.Add(newInternalJob);
			}

			// get our internal jobs
			var internalItems = Session.DBData.GetTable<Models.QTimesheetsInternalJob>().Where(x => x.Date == State.SelectedDate && x.Username == Session.Userlicence.Username);
			foreach (var internalItem in internalItems)
			{
				var item = new JobListFormStateItem(internalItem);
				State.Items.Add(item);
			}
			State.State = JobListFormState.StateEnum.JobsLoaded;
			RaiseFormStateChanged();
		}
	}

	public class JobListFormState : ModelBase
	{
		public enum StateEnum
		{
			Initial, JobsLoading, JobsLoaded
		}

		/// <summary>
		/// A new state is dated today, so Initialize keeps it until the day changes.
		/// </summary>
		public JobListFormState()
		{
			CurrentDate = DateTime.Today;
			SelectedDate = DateTime.Today;
			Items = new List<JobListFormStateItem>();
		}

		public StateEnum State { get; set; }

		public DateTime CurrentDate { get; set; }

		public DateTime SelectedDate { get; set; }

		/// <summary>
		/// The items are not stored in the state's row; SaveState writes them as their own records.
		/// </summary>
		[Ignore]
		public List<JobListFormStateItem> Items { get; set; }
	}

}
