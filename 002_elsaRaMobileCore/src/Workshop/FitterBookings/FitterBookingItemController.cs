/*
 * Drives the screen that completes one fitter booking item. It loads the item's faults and the
 * related job into a form state kept in the app database, and lets the caller change fault
 * statuses and notes. On save it queues transactions through the session. Initialize restores what
 * SaveState last flushed, and LoadItem fills the state from a booking. SaveItem refuses while any
 * fault is Outstanding. Otherwise it sends one transaction per stored allocation for the job item,
 * one per fault and one completing the item, then resets the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Extensions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Workshop.FitterBookings
{
	public class FitterBookingItemController
	{
		private readonly Session session;
		private readonly FitterBookingHelper fitterBookingHelper;
		private readonly IWorkshopHelper workshopHelper;

		public FitterBookingItemController(Session session)
		{
			this.session = session;
			fitterBookingHelper = new FitterBookingHelper(this.session);
			// Initialize and LoadItem use this helper to fetch State.Job from the job number.
			workshopHelper = WorkshopLoadHelper.GetProductSpecificInstance(this.session);
		}

		public event EventHandler FormStateChanged;
		public event EventHandler<ShowMessageEventArgs> ShowMessage;

		public FitterBookingItemFormState State { get; private set; }

		public void Initialize()
		{
			// Faults and Job are marked Ignore on the state row, so the faults come from their own
			// table and the job is rebuilt from JobNo.
			State = session.DBApp.LoadSingle<FitterBookingItemFormState>();
            State.Faults = session.DBApp.LoadAll<FitterBookingItemFormStateFault>();

			if (!String.IsNullOrEmpty(State.JobNo))
			{
				State.Job = workshopHelper.GetJob(State.JobNo, true, false);
			}
		}

		public void SaveState()
		{
			// The fault rows are flushed separately because Faults is not a column of the state
			// table.
			session.DBApp.FlushSingle<FitterBookingItemFormState>(State);
			session.DBApp.Flush<FitterBookingItemFormStateFault>(State.Faults);
		}

		public void RaiseFormStateChanged()
		{
			if (FormStateChanged != null)
				FormStateChanged.Invoke(this, new EventArgs());
		}

		public void CancelAllocation(FitterBookingItemFormStateAllocation allocation)
		{
			// Allocations are rows in the app database rather than part of State, so deleting the
			// row is the whole cancel, and listeners are told to refresh.
			session.DBApp.Delete(allocation);
			RaiseFormStateChanged();
		}

        public void Reset()
		{
			// Only the in-memory state is replaced; the stored copy stays as it was until
			// SaveState runs.
			State = new FitterBookingItemFormState();
			RaiseFormStateChanged();
		}

		public bool SaveItem()
		{
			// If validation fails, nothing is queued and State is kept. Otherwise allocations go
			// first, then faults, then item completion, and Reset runs only after all of them are
			// queued.
			if (!ValidateSave())
                return false;

			SaveAllocations();

			CompleteFaults();
			CompleteItem();

			Reset();

			return true;
		}

		public void LoadItem(string bookingRecId, string bookingItemRecId)
		{
			var booking = fitterBookingHelper.LoadBooking(bookingRecId);

			if (booking != null)
			{
				// When no item matches, the item ids keep their earlier values, while the faults
				// are cleared and the depot and job still come from the booking.
				var item = booking.Items.FirstOrDefault(x => x.BookingItemRecId == bookingItemRecId);

				if (item != null)
				{
					State.BookingItemRecId = item.BookingItemRecId;
					State.JobItemRecId = item.JobItemRecId;
					State.ItemNo = item.ItemNo;
				}
				State.BookingDepot = booking.Depot;
                
				// Faults are copies of the item's faults, so UpdateFault edits stay in the form
				// until CompleteFault writes them back.
				State.Faults = new List<FitterBookingItemFormStateFault>();

				if (item != null)
				{
					foreach (var fault in item.Faults)
						State.Faults.Add(new FitterBookingItemFormStateFault(fault));
				}

				State.JobNo = booking.JobNo;
				State.Job = workshopHelper.GetJob(State.JobNo, true, false);
			}
		}

		/// <summary>
		/// Returns five display strings in a fixed order, built afresh on each call.
		/// </summary>
		public String[] GetItemStatuses()
		{
			string[] possibleStatuses = { Strings.Outstanding, Strings.Complete, Strings.PartComplete, Strings.NoFaultFound, Strings.Cancelled };
			return possibleStatuses;
		}

		public void UpdateFault(String key, FitterBookingItemFault.StatusCode status)
		{
			// An unknown key is ignored; if keys repeat, only the first match is changed.
			var fault = State.Faults.FirstOrDefault(x => x.Key == key);
			if (fault != null)
				fault.Status = status;
		}

		public void UpdateFault(String key, String notes)
		{
			var fault = State.Faults.FirstOrDefault(x => x.Key == key);
			if (fault != null)
				fault.Notes = notes;
		}

		public List<FitterBookingItemFormStateAllocation> GetAllocations(bool labour)
		{
			if (State.Job == null)
				return new List<FitterBookingItemFormStateAllocation>();

            // Rows are returned only when the loaded job contains the booked item; otherwise the
            // list is empty even if matching rows exist.
            var item = this.State.Job.Items.FirstOrDefault(x => x.InspRECID == this.State.JobItemRecId);

            if (item == null)
                return new List<FitterBookingItemFormStateAllocation>();

			// Pass true for labour lines and false for parts; the result is ordered by ItemNo.
			return session.DBApp.GetTable<FitterBookingItemFormStateAllocation>()
                               .Where(x => x.ParentItemRecId == State.JobItemRecId)
                               .Where(x => x.Labour == labour)
							   .OrderBy(x => x.ItemNo).ToList();
		}

		private bool ValidateSave()
		{
			// Only Outstanding blocks saving; any other status, including Cancelled, is accepted,
			// and the user sees an error message instead.
			if (State.Faults.Any(x => x.Status == FitterBookingItemFault.StatusCode.Outstanding))
			{
				RaiseShowMessage(Strings.CompleteAllFaults);
				return false;
			}

			return true;
		}

		private void RaiseShowMessage(string message)
		{
			if (ShowMessage != null)
				ShowMessage.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Error, String.Empty, message));
		}

		private void SaveAllocations()
		{
			// Unlike GetAllocations, this does not check State.Job, so every stored row under the
			// job item is sent.
			var allocations = session.DBApp.GetTable<FitterBookingItemFormStateAllocation>()
									  .Where(x => x.ParentItemRecId == State.JobItemRecId);

			foreach (FitterBookingItemFormStateAllocation allocation in allocations)
			{
				SaveAllocation(allocation);
			}
		}

		private void SaveAllocation(FitterBookingItemFormStateAllocation allocation)
		{
			var transaction = new Transaction(TransactionType.AddBookingAllocation);

			transaction.Parameters.Add(ParameterType.JobNumber, State.JobNo);

			// Stock lines carry their own depot and shortage flag. Text lines use the booking
			// depot and their description, and always override the shortage.
			if (!allocation.Text)
			{
				transaction.Parameters.Add(ParameterType.ItemNumber, allocation.ItemNo);
				transaction.Parameters.Add(ParameterType.SourceDepot, allocation.ItemDepot);
                transaction.Parameters.Add(ParameterType.AllocationType, (Int16)WorksOrderAllocation.TypeEnum.Stock);
				transaction.Parameters.Add(ParameterType.AllocationDescription, string.Empty);
				transaction.Parameters.Add(ParameterType.OverrideShortage, allocation.OverrideShortage);
			}
			else
			{
				transaction.Parameters.Add(ParameterType.ItemNumber, allocation.ItemNo);
				transaction.Parameters.Add(ParameterType.SourceDepot, State.BookingDepot);
				transaction.Parameters.Add(ParameterType.AllocationType, (Int16)WorksOrderAllocation.TypeEnum.Text);
				transaction.Parameters.Add(ParameterType.AllocationDescription, allocation.Description);
				transaction.Parameters.Add(ParameterType.OverrideShortage, true);
			}

			transaction.Parameters.Add(ParameterType.RecordID, string.Empty);
			transaction.Parameters.Add(ParameterType.Quantity, allocation.Quantity);
			transaction.Parameters.Add(ParameterType.Username, session.Userlicence.Username);
			transaction.Parameters.Add(ParameterType.ParentRECID, State.JobItemRecId);
			transaction.Parameters.Add(ParameterType.BookingItemRECID, Support.GetDummyRecId(session.AppSettings.ProductType));
			transaction.Parameters.Add(ParameterType.IsRetrospective, true);

            // Recharge is sent as Chargeable 1 when true and 0 when false.
            if (allocation.Recharge)
                transaction.Parameters.Add(ParameterType.Chargeable, 1);
            else
                transaction.Parameters.Add(ParameterType.Chargeable, 0);
            
			session.SaveTransaction(transaction);
		}

		private void CompleteFaults()
		{
			// Save the job item faults
			foreach (FitterBookingItemFormStateFault fault in State.Faults)
			{
				CompleteFault(fault);
			}
		}

        private void CompleteFault(FitterBookingItemFormStateFault stateFault)
		{
			// Update the local copy of the fault on the booking item
			var fault = session.DBData.LoadSingle<FitterBookingItemFault>(stateFault.FaultKey);

			fault.Status = stateFault.Status;
			fault.Notes = stateFault.Notes;

			session.DBData.Save(fault);

			// Save the job item fault
			var transaction = new Transaction(TransactionType.UpdateBookingFaultStatus);

			transaction.Parameters.Add(ParameterType.Key, fault.BookingItemFaultRecId);
			// The status goes as the enum's integer value, stamped with the device's local time.
			transaction.Parameters.Add(ParameterType.Status, (int)fault.Status);
			transaction.Parameters.Add(ParameterType.Notes, fault.Notes);
			transaction.Parameters.Add(ParameterType.JobNumber, State.JobNo);
			transaction.Parameters.Add(ParameterType.ItemNumber, State.ItemNo);
            transaction.Parameters.Add(ParameterType.DateTime, DateTime.Now);

			session.SaveTransaction(transaction);
		}

		private void CompleteItem()
		{
			var transaction = new Transaction(TransactionType.SetBookingItemComplete);

			// Completion uses the session's depot, not State.BookingDepot.
			transaction.Parameters.Add(ParameterType.Key, State.BookingItemRecId);
			transaction.Parameters.Add(ParameterType.Depot, session.Depot);
			transaction.Parameters.Add(ParameterType.Username, session.Userlicence.Username);
			transaction.Parameters.Add(ParameterType.JobNumber, State.JobNo);
			transaction.Parameters.Add(ParameterType.ItemNumber, State.ItemNo);

			session.SaveTransaction(transaction);
		}
	}
}
