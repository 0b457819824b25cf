/*
 * Applies a booking passed back as JSON to the matching booking in an in-memory list, re-sorts
 * that list by date and records the change as a status-update transaction through the session. The
 * return value tells the caller whether the operator may keep editing the job.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant
{
	public class DataPassBackHelper
	{
		private readonly IAppServices session;

		public DataPassBackHelper(IAppServices session)
		{
			this.session = session ?? throw new ArgumentNullException(nameof(session));
		}

		/// <summary>
		///     Handles the pass back message containing an updated booking
		/// </summary>
		/// <param name="returnedBooking"></param>
		/// <param name="bookings"></param>
		/// <returns>Returns false if the operator cannot edit anymore</returns>
		internal bool HandleReturnedBooking(string returnedBooking,
			ObservableCollection<OperatedPlantBookingModel> bookings)
		{
			// An empty payload, JSON that deserializes to null or a RecId not found in the list
			// all leave the list unchanged and return true.
			if (string.IsNullOrWhiteSpace(returnedBooking)) return true;
			var resultBooking = JsonConvert.DeserializeObject<OperatedPlantBookingModel>(returnedBooking);
			if (resultBooking == null) return true;
			var booking = bookings.FirstOrDefault(a => a.RecId == resultBooking.RecId);
			if (booking == null) return true;
			booking.TimePeriods = resultBooking.TimePeriods;
			// A returned status of None is stored as Completed, both on the booking and in the
			// transaction, while the return value below still checks the original None.
			booking.BookingStatus = resultBooking.BookingStatus != OperatedPlantBookingModel.Status.None
				? resultBooking.BookingStatus
				: OperatedPlantBookingModel.Status.Completed;
			booking.FullDay = resultBooking.FullDay;
			booking.PTS = resultBooking.PTS;
			bookings.Sort(x => x.Date);

			// The transaction carries only status, PTS and FullDay, so the copied TimePeriods are
			// not part of it.
			session.SaveTransaction(TransactionType.ChangeBookingStatesOfOperator,
				new UpdateBookingParameters
				{
					OperatedPlantBookingRecId = booking.RecId,
					Status = booking.BookingStatus,
					PTS = booking.PTS,
					FullDay = booking.FullDay
				});

			if (resultBooking.BookingStatus == OperatedPlantBookingModel.Status.None)
			{
				//The operator has indicated that they cannot re/edit this job
				return false;
			}

			return true;
		}
	}
}
