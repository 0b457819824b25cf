/*
 * Loads the journeys for a chosen date for the current user and keeps them in a stored
 * JourneyListFormState. While online, it also pre-fetches the data behind each step of unfinished
 * journeys. Initialize must run first, since every other method reads or replaces State. SetDate
 * and RefreshItems reload the list, download the step data, write the state back through DBApp and
 * raise FormStateChanged. Step data is fetched by kind: delivery and collection records with their
 * contract, OHR records, or manual tile details.
 */
using System;
using System.Collections.Generic;

using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.JourneyHelpers;
using elsaRa.Mobile.AppBusinessServices.Journeys.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.OHR;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.POD
{
	public class JourneyListController
	{
		#region Variables
		private Session session;
		private JourneyHelper journeyHelper;
		#endregion

		#region Properties
		public JourneyListFormState State { get; private set; }
		#endregion

		#region Constructors
		public JourneyListController(Session session)
		{
			this.session = session;
			this.journeyHelper = JourneyHelper.GetProductSpecificInstance(this.session);
		}
		#endregion

		#region Methods
		public void Initialize()
		{
			// State comes from DBApp, so Date and RefreshRequired carry over between visits to the
			// screen. Journeys is marked Ignore in the state class, so it is rebuilt here.
			State = session.DBApp.LoadSingle<JourneyListFormState>();

			State.Journeys = journeyHelper.GetJourneys(State.Date, session.Userlicence.Username, true);
		}

		public void SaveState()
		{
			// This reads the stored copy rather than State, so a refresh flag already set in
			// storage is kept when the in-memory state overwrites it. This method only raises the
			// flag and never clears it.
			if (session.DBApp.LoadSingle<JourneyListFormState>().RefreshRequired)
			{
				State.RefreshRequired = true;
			}
			session.DBApp.FlushSingle<JourneyListFormState>(State);
		}

		public void RaiseFormStateChanged()
		{
			if (this.FormStateChanged != null)
			{
				this.FormStateChanged(this, new EventArgs());
			}
		}

		public event System.EventHandler FormStateChanged;

		/// <summary>
		/// The fresh state has today's date, RefreshRequired set to true and an empty list, and it
		/// is not stored here.
		/// </summary>
		public void Reset()
		{
			State = new JourneyListFormState();
			RaiseFormStateChanged();
		}

		public void SetDate(DateTime date)
		{
			State.Date = date;
			RefreshItems();
		}

		public void RefreshItems()
		{
			State.Journeys.Clear();
			State.Journeys = journeyHelper.GetJourneys(State.Date, session.Userlicence.Username, false);
			DownloadData(State.Journeys);
			State.State = JourneyListFormState.StateEnum.DataLoaded;
			// The flag is cleared only after the download, and the state is stored before
			// listeners are told.
			State.RefreshRequired = false;
			session.DBApp.FlushSingle<JourneyListFormState>(State);
			RaiseFormStateChanged();
		}

		public void DownloadData(List<Journey> journeys)
		{
			foreach (var journey in journeys)
			{
				foreach (var step in journey.Steps)
				{
					// Steps of a complete journey are skipped. The check sits inside the step
					// loop, so it is tested once for each step.
					if (!journey.Complete)
					{
						DownloadStepData(step);
					}
				}
			}
		}

		private void DownloadStepData(JourneyStep step)
		{
			// Offline, nothing is downloaded and no error is raised. Step types outside the switch
			// also get no download.
			if (session.Online)
			{
				switch (step.OrdType)
				{
					case JourneyEnums.StepTypeEnum.Delivery:
					case JourneyEnums.StepTypeEnum.Collection:
						// Each step is fetched as its own kind, so a collection step stores its
						// collection record.
						DownloadDelivery(step.Reference, step.OrdType == JourneyEnums.StepTypeEnum.Collection ? ProofOfDel.ProofOfDelType.Collection : ProofOfDel.ProofOfDelType.Delivery);
						break;
					case JourneyEnums.StepTypeEnum.OHR:
						DownloadOHR(step);
						break;
					case JourneyEnums.StepTypeEnum.ManOHR:
					case JourneyEnums.StepTypeEnum.ManOTH:
						DownloadManualTile(step);
						break;
				}
			}
		}

		private void DownloadOHR(JourneyStep step)
		{
			OHRHelper ohrHelper = new OHRHelper(session);
			ohrHelper.GetOHR(step.Reference, step.JourneyNumber);
		}

		private void DownloadManualTile(JourneyStep step)
		{
			ManualTileHelper manualHelper = new ManualTileHelper(this.session);
			manualHelper.GetManualTileDetails(step.JourneyNumber, step.StepId);
		}

		private void DownloadDelivery(string reference, ProofOfDel.ProofOfDelType podtype)
		{
			long podNo;
			// A reference that is not a whole number, such as "A12", is skipped silently. For
			// "123", proof 123 is fetched and, if found, its contract.
			if (long.TryParse(reference, out podNo))
			{
				var podHelper = new PODHelper(this.session);
				var contHelper = new ContractHelper(this.session);

				var pod = podHelper.GetProofOfDel(podNo, podtype, false, true);

				if (pod != null)
				{
					contHelper.GetContract(pod, false);
				}
			}
		}
		#endregion
	}
}
