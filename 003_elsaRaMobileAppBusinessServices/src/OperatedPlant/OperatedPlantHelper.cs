using System;
using System.Collections.ObjectModel;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant
{
	public class OperatedPlantHelper
	{
		private readonly IAppServices session;

		public OperatedPlantHelper(IAppServices session)
		{
			this.session = session ?? throw new ArgumentNullException(nameof(session));
		}

		/// <summary>
		///     Gets a full list of operated plant jobs, retrieving from API if online, or internal DB if offline.
		/// </summary>
		/// <returns>A collection of <see cref="OperatedPlantJob" /> objects</returns>
		public ObservableCollection<OperatedPlantJob> GetList(DateTime start, DateTime end)
		{
			//If offline mode is set, we don't want to call out to the API
			if (!session.Online) return GetOffline(start, end);

			//User is online, get from API
			return GetOnline(start, end);
		}

		/// <summary>
		///     Gets an entire month's worth of data and saves it to the internal DB, for use in offline mode.
		///     Downloads from now until one month forward
		/// </summary>
		public void DownloadOfflineData()
		{
			// The range runs from now to one month ahead, both taken from the device clock.
			var parameters = new GetMyScheduleParameters
			{
				Username = session.Userlicence.Username,
				StartDate = DateTime.Now,
				EndDate = DateTime.Now.AddMonths(1)
			};
			var result = ExecuteTransaction(parameters);
			SaveResults(result);
		}

		/// <summary>
		///     Saves a new operated plant item into internal database.
		///     NOTE: This is only to be used in cases such as pass back from bookings when an item might not exist yet.
		/// </summary>
		/// <param name="newItem">The job to save.</param>
		/// <returns></returns>
		public void SaveListItem(OperatedPlantJob newItem)
		{
			// Bookings are stored as JSON text in SerializedBookings; an empty list leaves that
			// field untouched.
			if (newItem.OperatedPlantBookings.Any())
				newItem.SerializedBookings = JsonConvert.SerializeObject(newItem.OperatedPlantBookings);

			session.DBData.Save(newItem);
		}

		/// <summary>
		///     Attempts to get operated plant job from the internal DB.
		/// </summary>
		/// <param name="recId">Key of item to get</param>
		/// <returns>An <see cref="OperatedPlantJob" /> object, if found. Otherwise returns null.</returns>
		public OperatedPlantJob GetFromInternalDbByRecId(string recId)
		{
			// The bookings list is filled only when stored JSON exists; otherwise it keeps
			// whatever the loaded object holds.
			var job = session.DBData.GetTable<OperatedPlantJob>().FirstOrDefault(a => a.Recid == recId);
			if (job == null) return null;

			if (!string.IsNullOrWhiteSpace(job.SerializedBookings))
				job.OperatedPlantBookings =
					JsonConvert.DeserializeObject<ObservableCollection<OperatedPlantBookingModel>>(
						job.SerializedBookings);
			if (!string.IsNullOrWhiteSpace(job.SerializedBookings))
				job.OperatedPlantBookings =
					JsonConvert.DeserializeObject<ObservableCollection<OperatedPlantBookingModel>>(
						job.SerializedBookings);

			return job;
		}

		#region Helper Methods

		private ObservableCollection<OperatedPlantJob> GetOnline(DateTime start, DateTime end)
		{
			var parameters = new GetMyScheduleParameters
			{
				Username = session.Userlicence.Username,
				StartDate = start,
				EndDate = end
			};
			var result = ExecuteTransaction(parameters);
			// Each online fetch also refreshes the local copy used for offline mode.
			SaveResults(result);
			return result;
		}

		private ObservableCollection<OperatedPlantJob> GetOffline(DateTime start, DateTime end)
		{
			// A job is included when its dates overlap the requested range at all, both ends
			// inclusive, and only for the signed-in user.
			var jobs = new ObservableCollection<OperatedPlantJob>(session.DBData.GetTable<OperatedPlantJob>()
				.Where(a => a.UserName == session.Userlicence.Username
				            && a.StartDate <= end && a.EndDate >= start));
			foreach (var job in jobs) DeserializeJobProperties(job);
			return jobs;
		}

		private static void DeserializeJobProperties(OperatedPlantJob job)
		{
			if (!string.IsNullOrWhiteSpace(job.SerializedBookings))
				job.OperatedPlantBookings =
					JsonConvert.DeserializeObject<ObservableCollection<OperatedPlantBookingModel>>(
						job.SerializedBookings);
			if (!string.IsNullOrWhiteSpace(job.SerializedBookings))
				job.OperatedPlantBookings =
					JsonConvert.DeserializeObject<ObservableCollection<OperatedPlantBookingModel>>(
						job.SerializedBookings);
		}

		/// <summary>
		///     Calls to the API using the <see cref="IAppServices.ExecuteTransaction{T}" />
		/// </summary>
		/// <param name="parameters">The parameters as defined for the transaction</param>
		/// <returns>A collection of <see cref="OperatedPlantJob" />, if successful. Otherwise returns an empty collection.</returns>
		private ObservableCollection<OperatedPlantJob> ExecuteTransaction(GetMyScheduleParameters parameters)
		{
			//Get all operated plants for jobs from start to end dates
			var response = session.ExecuteTransaction(TransactionType.GetMyScheduleForTimePeriod, parameters);

			//Get default response if reponse is not completed
			if (!response.Success || string.IsNullOrWhiteSpace(response.DataString))
				return new ObservableCollection<OperatedPlantJob>();

			//Get a collection of job models from response
			var results = JsonConvert.DeserializeObject<ObservableCollection<OperatedPlantJob>>(response.DataString);
			return results;
		}

		/// <summary>
		///     Saves an collection of operated plant jobs to the internal DB
		/// </summary>
		/// <param name="result">The collection to save</param>
		private void SaveResults(ObservableCollection<OperatedPlantJob> result)
		{
			foreach (var operatedPlantJob in result)
			{
				// SingleOrDefault throws if more than one stored job has this RecId; saving
				// removes the old copy first so there is normally one.
				var currentModel = session.DBData.GetTable<OperatedPlantJob>()
					.Where(a => a.Recid == operatedPlantJob.Recid)
					.SingleOrDefault();

				if (currentModel != null)
				{
					//Have to deserialize to make sure nothing is lost, before deletion.
					DeserializeJobProperties(currentModel);
					// The stored job is replaced, not merged, by the version from the server.
					session.DBData.Delete(currentModel);
				}

				// Bookings are always serialized here, even when empty, so a stored job carries
				// its bookings list.
				operatedPlantJob.SerializedBookings = JsonConvert.SerializeObject(operatedPlantJob.OperatedPlantBookings);

				operatedPlantJob.SerializedBookings = JsonConvert.SerializeObject(operatedPlantJob.OperatedPlantBookings);
				session.DBData.Save(operatedPlantJob);
			}
		}

		#endregion
	}
}
