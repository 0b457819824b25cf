using System;
using System.Collections.ObjectModel;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant
{
	public static class TimespanHelper
	{
		/// <summary>
		///     Adds a timespan to booking, and sends a transaction to update it in the internal DB
		/// </summary>
		/// <param name="endDateTime">The previous timespan's end time</param>
		/// <param name="type">The type of timespan</param>
		/// <param name="newBooking">The booking to attach the timespan to</param>
		/// <param name="activeTimeSpanStartDate">The start time of currently active timespan</param>
		/// <param name="session">The current session, as IAppServices</param>
		/// <returns>The newly created timespan object</returns>
		public static OperatedPlantBookingModel.MobileTimesheetPeriod AddTimeSpan(DateTime endDateTime,
			TimespanType type, OperatedPlantBookingModel newBooking,
			DateTime? activeTimeSpanStartDate, IAppServices session)
		{
			//No need to bug about start and end dates, if SelectedTimespan is "Start" type, start date is really the end date of previous period.
			var timeSpan = new OperatedPlantBookingModel.MobileTimesheetPeriod
			{
				RecId = Support.GetDummyRecId(ElsaRaProductVersionEnum.Mobile),
				StartTime = activeTimeSpanStartDate ?? throw new Exception("Active time span has no value"),
				EndTime = endDateTime,
				OperatedPlantBookingRecId = newBooking.RecId,
				Type = type
			};
			// The period is added to the booking in memory and also queued for the server.
			newBooking.TimePeriods.Add(timeSpan);
			session.SaveTransaction(TransactionType.AddBookingTimespan, timeSpan);
			return timeSpan;
		}

		/// <summary>
		///     Sets the "Overlapping" property of <see cref="OperatedPlantBookingModel.MobileTimesheetPeriod" />.
		///     Iterates through a list of existing periods and determine whether any of their time periods overlaps, and sets the
		///     Overlapping property to true if overlapping.
		/// </summary>
		/// <param name="existingPeriods">Previous list of time periods that have already been added</param>
		public static void HandleOverlapping(ObservableCollection<OperatedPlantBookingModel.MobileTimesheetPeriod> existingPeriods)
		{
			// Each period is reset and then compared with every other period; the pair's flags are
			// set both ways, so a later reset can clear a flag set earlier, and the final state
			// depends on list order.
			foreach (var period in existingPeriods)
			{
				period.Overlapping = false;
				for (var i = 0; i < existingPeriods.Count; i++)
				{
					var secondaryPeriod = existingPeriods[i];
					// Periods with the same RecId are never compared, so a period is not flagged
					// against itself.
					if (period.RecId != secondaryPeriod.RecId &&
					    ArePeriodsOverlapping(period, secondaryPeriod))
					{
						period.Overlapping = true;
						secondaryPeriod.Overlapping = true;
					}
				}
			}
		}

		/// <summary>
		///     Helper method that decides if two periods overlap or not
		/// </summary>
		/// <param name="firstTimeSpan">The first timespan</param>
		/// <param name="secondTimeSpan">The second timespan</param>
		/// <returns>It determines if two periods overlap or not</returns>
		private static bool ArePeriodsOverlapping(OperatedPlantBookingModel.MobileTimesheetPeriod firstTimeSpan,
			OperatedPlantBookingModel.MobileTimesheetPeriod secondTimeSpan)
		{
			// Times are cut down to 10-minute steps before comparing. Example: 9:00–9:07 and
			// 9:05–9:20 become 9:00–9:00 and 9:00–9:20, which do not overlap.
			var firstTimeSpanStartDate = firstTimeSpan.StartTime.Truncate(TimeSpan.TicksPerMinute * 10);
			var firstTimeSpanEndDate = firstTimeSpan.EndTime.Truncate(TimeSpan.TicksPerMinute * 10);
			var secondTimeSpanStartDate = secondTimeSpan.StartTime.Truncate(TimeSpan.TicksPerMinute * 10);
			var secondTimeSpanEndDate = secondTimeSpan.EndTime.Truncate(TimeSpan.TicksPerMinute * 10);

			// Ends are exclusive, so a period ending when another starts is not overlapping.
			return firstTimeSpanStartDate < secondTimeSpanEndDate && secondTimeSpanStartDate < firstTimeSpanEndDate;
		}
	}
}
