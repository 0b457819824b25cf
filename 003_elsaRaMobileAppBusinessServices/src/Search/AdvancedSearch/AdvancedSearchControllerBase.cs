using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
	/// <summary>
	/// The base for all advanced search methods
	/// </summary>
	public abstract class AdvancedSearchControllerBase : SearchControllerBase<SearchResult>
	{
		/// <summary>
		/// Construction Injection
		/// </summary>
		/// <param name="session">The current session</param>
		protected AdvancedSearchControllerBase(IAppServices session) : base()
		{
			// A null session fails immediately, because every search reads Online and DBData from
			// it.
			this.session = session ?? throw new ArgumentNullException(nameof(session));
			// Starts with an empty list so that Results is never null before the first search.
			Results = new List<SearchResult>();
		}

		/// <summary>
		/// The search filter specified
		/// </summary>
		public int SearchFilter { get; set; }

		/// <summary>
		/// The current session
		/// </summary>
		protected readonly IAppServices session = null;
	}
}
