/*
 * Supplies the workshop search labels. Each method returns its matching entry from the Strings
 * resources and has no logic of its own.
 */
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Search.TextManagers
{
	/// <summary>
	/// Keeps no fields, and each call reads its Strings property afresh; adding a label means
	/// adding a method that returns the new Strings entry.
	/// </summary>
	public class WorkshopSearchTextManager : IWorkshopSearchTextManager
	{
		public string Job ()
		{
			return Strings.Job;
		}

		public string Status ()
		{
			return Strings.Status;
		}

		public string Estimate ()
		{
			return Strings.Estimate;
		}

		public string Entered ()
		{
			return Strings.Entered;
		}

		public string Authorised ()
		{
			return Strings.Authorised;
		}

		public string WaitingParts ()
		{
			return Strings.WaitingParts;
		}

		public string WorkInProgress ()
		{
			return Strings.WorkInProgress;
		}

		public string WaitingReturn ()
		{
			return Strings.WaitingReturn;
		}

		public string WaitingPricing ()
		{
			return Strings.WaitingPricing;
		}

		public string WaitingInvoice ()
		{
			return Strings.WaitingInvoice;
		}

		public string Complete ()
		{
			return Strings.Complete;
		}

		public string Abandoned ()
		{
			return Strings.Abandoned;
		}
	}
}
