/*
 * Shortens the contract job flow inherited from ContractJobController. Each override updates the
 * form state and raises FormStateChanged, and some also record a driver action through
 * CreateDriverItemAction. StartProcess moves straight to onsite travel for a travelling driver and
 * otherwise leaves the state step unchanged. The onsite signature check here always passes.
 */
using System;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.Core.QTimesheets.SlimmedDownTimesheets
{
	public class SlimmedDownContractJobController : ContractJobController
	{
		public SlimmedDownContractJobController(Session session, AppBusinessServices.Interfaces.IImageLoader imageLoader) : base(session, imageLoader)
		{
		}


		public override void StartProcess(bool travelDriver)
		{
			State.TravelDriver = travelDriver;

			if (State.TravelDriver)
				State.State = ContractJobFormState.StateEnum.StartTravelOnsite;

			RaiseFormStateChanged();
		}

		/// <summary>
		/// The stop time is set first, because the Startride action spans OnsiteTravelStart to
		/// OnsiteTravelStop.
		/// </summary>
		public override void StopOnsiteTravel()
		{
			State.OnsiteTravelStop = DateTime.Now;
			State.State = ContractJobFormState.StateEnum.Onsite;

			RaiseFormStateChanged();

			CreateDriverItemAction(null, SignatureActionHelper.DriverSignatureDetails.DriverActionType.Startride, string.Empty, string.Empty, State.OnsiteTravelStart, State.OnsiteTravelStop);
		}

		/// <summary>
		/// The driver flag is not read here; either role goes to StartTravelOffsite.
		/// </summary>
		public override void SetOffSiteTravelRole(bool driver)
		{
			State.State = ContractJobFormState.StateEnum.StartTravelOffsite;
			RaiseFormStateChanged();
        }

		public override bool ValidateOnSiteSignature()
		{

			return true;
		}

		/// <summary>
		/// If ValidateTimesheet fails, nothing changes and no event is raised.
		/// </summary>
		public override void CompleteTimesheet()
		{
			if (!ValidateTimesheet())
				return;

			State.State = ContractJobFormState.StateEnum.CompleteJob;
			RaiseFormStateChanged();
		}

		/// <summary>
		/// The driver action takes its own DateTime.Now for start and end, so its times can differ
		/// slightly from OnSiteTime.
		/// </summary>
		public override void SetOnSiteTime()
		{
			if (!ValidateOnSiteSignature())
			{
				return;
			}
			State.OnSiteTime = DateTime.Now;
            State.State = ContractJobFormState.StateEnum.InProgress;

            // Create a driver action item, note the time.
            CreateDriverItemAction(State.OnSiteSignature, SignatureActionHelper.DriverSignatureDetails.DriverActionType.Onsite, string.Empty, string.Empty, DateTime.Now, DateTime.Now);

			RaiseFormStateChanged();
		}
	}
}
