/*
 * Lists fitter bookings for a selected date and marks their progress. Initialize restores the
 * saved list state, replaces it when it was made on an earlier day, reloads the bookings and flags
 * the one the job form has in progress. CheckRefreshBookings reloads on first use or when the data
 * layer sets a refresh flag, and UpdateJobResults marks bookings complete from queued completion
 * transactions.
 */
using System;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.Core.Models;

namespace elsaRa.Mobile.Core.Workshop.FitterBookings
{
	public class FitterBookingListController
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FitterBookingListController"/> class.
		/// </summary>
		/// <param name="session"></param>
		public FitterBookingListController(Session session)
		{
			this.session = session;
			fitterBookingHelper = new FitterBookingHelper(this.session);
		}

		#endregion

		#region Events

		public event EventHandler FormStateChanged;

		#endregion

		#region Properties

		public FitterBookingListFormState State { get; private set; }

		#endregion

		#region Public methods

		public void Initialize()
		{
			State = session.DBApp.LoadSingle<FitterBookingListFormState>();

			// A state from an earlier day is replaced, which also moves SelectedDate back to
			// today.
			if(State.CurrentDate != DateTime.Today)
				Reset();

			// Bookings are not stored with the state, so they are fetched again on every
			// Initialize.
			State.Bookings = fitterBookingHelper.GetFitterBookings(State.SelectedDate, true);
			CheckInProgressBooking();
		}

		public void SaveState()
		{
			session.DBApp.FlushSingle(State);
		}

		public void RaiseFormStateChanged()
		{
			FormStateChanged?.Invoke(this, new EventArgs());
		}

		public void Reset()
		{
			State = new FitterBookingListFormState();

			RaiseFormStateChanged();
		}

		public void UpdateJobResults()
		{
			// Pull out local flag values from the table
			foreach(var item in State.Bookings)
			{
				// A booking counts as complete once its FitterBookingComplete transaction is
				// queued, even before the data is refreshed.
				if(!item.Complete)
					item.Complete = session.CheckTransactionExists(TransactionType.FitterBookingComplete, ParameterType.BookingRecId, item.BookingRecId);
			}

			SaveState();

			RaiseFormStateChanged();
		}

		public void CheckRefreshBookings()
		{
			var refreshRec = session.DBData.LoadSingle<RefreshRecord>();
			// Reloads once while the state is still Inital, or whenever RefreshFitterBookings is
			// set; clearing the flag afterwards makes the next call a no-op.
			if(State.State == FitterBookingListFormState.StateEnum.Inital || refreshRec.RefreshFitterBookings)
			{
				RefreshBookings();

				// reset
				refreshRec.RefreshFitterBookings = false;
				session.DBData.Save(refreshRec);
			}
		}

		public bool CheckOtherBookingInProgress(FitterBooking booking)
		{
			// True when any booking other than the given one is flagged InProgress.
			return State.Bookings.Any(x => x.InProgress && x.BookingRecId != booking.BookingRecId);
		}

		public void UpdateDate(DateTime date)
		{
			State.SelectedDate = date;
			RefreshBookings();
		}

		public void RefreshBookings()
		{
			State.Bookings = fitterBookingHelper.GetFitterBookings(State.SelectedDate);
			State.State = FitterBookingListFormState.StateEnum.BookingsLoaded;

			CheckInProgressBooking();
			RaiseFormStateChanged();
		}

		#endregion

		#region Private methods

		private void CheckInProgressBooking()
		{
			// Reads the job form's saved state: any step past Initial means its booking is in
			// progress, and that booking is flagged if it is in the current list.
			var jobState = session.DBApp.LoadSingle<FitterBookingJobFormState>();

			if(jobState.State > FitterBookingJobFormState.StateEnum.Initial)
			{
				var booking = State.Bookings.FirstOrDefault(x => x.BookingRecId == jobState.BookingRecId);
				if(booking != null)
					booking.InProgress = true;
			}
		}

		#endregion

		Session session;
		FitterBookingHelper fitterBookingHelper;
	}
}
