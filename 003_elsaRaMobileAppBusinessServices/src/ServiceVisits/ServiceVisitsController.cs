/*
 * Drives the service visits screen by holding a ServiceVisitsFormState, loading its date's route
 * through ServiceVisitHelper and raising events for the view. Initialize must run before the other
 * members that use State, because State is null until then. LoadItems fetches only on its first
 * call, while SetDate and RefreshItems fetch every time. Every fetch raises FormStateChanged,
 * preceded by DriverNotConfigured when the server reports the driver unconfigured.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.ServiceVisits
{
	public class ServiceVisitsController
	{
		public enum CanItemBeMovedEnum
		{
			Success = 0,
			CurrentRouteComplete = 1,
			RouteItemsNotPending = 2,
			CannotFindCurrentRoute = 3,
		}

		readonly IAppServices session;
		bool initialLoadComplete;

		public ServiceVisitsController(IAppServices session) 
		{
			this.session = session ?? throw new ArgumentNullException(nameof(session));
		}

		public ServiceVisitsFormState State { get; private set; }

		public event EventHandler FormStateChanged;

		public event EventHandler DriverNotConfigured;

		public void Initialize() 
		{
			State = new ServiceVisitsFormState();
		}

		public void MarkSequenceGroupCompletionPending(string key)
		{
			// Needs a loaded RouteHeader; an unknown key does nothing, and two groups sharing a
			// key make SingleOrDefault throw.
			var seqGroup = State.RouteHeader.SequenceGroups.SingleOrDefault(a=>a.Key==key);
			if (seqGroup != null)
			{
				seqGroup.CompletionPending = true;
			}
		}

        public CanItemBeMovedEnum ValidateTheItemCanBeMoved(SequenceGroupModel sequenceGroup)
        {
            // Reads the group's header from the database rather than from State, so it reflects
            // the stored route status.
            var routeHeader = session.DBData.GetTable<RouteHeaderModel>().Where(a => a.RouteHeaderRecId == sequenceGroup.RouteHeaderRecId).FirstOrDefault();
            if (routeHeader == null)
            {
                return CanItemBeMovedEnum.CannotFindCurrentRoute;
            }
            else if (routeHeader.Status == RouteHeaderEnums.RouteHeaderStatus.Complete)
            {
                return CanItemBeMovedEnum.CurrentRouteComplete;
            }

            return CanItemBeMovedEnum.Success;
        }

		public void SetDate(DateTime newDate)
		{
			State.Date = newDate;
			RefreshItems();
		}

		public void LoadItems()
		{
			if (initialLoadComplete == true)
			{
				return;
			}

			GetRouteDetails();
			// The flag is set only after the fetch returns, so a fetch that throws is retried on
			// the next call.
			initialLoadComplete = true;
		}
		public void RefreshItems()
		{
			GetRouteDetails();
		}

		void GetRouteDetails()
		{
			// A new helper per fetch means its DriverNotConfigured flag describes this fetch
			// alone.
			var serviceVisitHelper = new ServiceVisitHelper(session);
			var routeHeader = serviceVisitHelper.LoadRouteDetails(State.Date);
			if (serviceVisitHelper.DriverNotConfigured == true)
			{
				// The route is cleared so the screen does not keep showing a previously loaded
				// route.
				State.RouteHeader = null;
				DriverNotConfigured?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				State.RouteHeader = routeHeader;
			}
			FormStateChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
