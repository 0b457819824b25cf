/*
 * Persisted state of the fitter booking list: the step, the selected date and the day the state
 * was created; Bookings is [Ignore] and is fetched rather than stored.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Workshop.FitterBookings
{
	public class FitterBookingListFormState : ModelBase
	{
		#region Constructors

		public FitterBookingListFormState()
		{
			// CurrentDate records the day of creation, so Initialize can discard state left from
			// an earlier day.
			CurrentDate = DateTime.Today;
			SelectedDate = DateTime.Today;
			Bookings = new List<FitterBooking>();
		}

		#endregion

		#region Enums

		public enum StateEnum
		{
			Inital,
			BookingsLoaded
		}

		#endregion

		#region Properties

		public StateEnum State { get; set; }

		public DateTime SelectedDate { get; set; }

		public DateTime CurrentDate { get; set; }

		[Ignore]
		public List<FitterBooking> Bookings { get; set; }

		#endregion
	}
}
