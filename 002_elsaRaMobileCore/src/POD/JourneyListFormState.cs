using System;
using System.Collections.Generic;

using SQLite;

using Newtonsoft.Json;

using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.Core.POD
{
	/// <summary>
	/// The state of the journey list screen.
	/// </summary>
	public class JourneyListFormState : ModelBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="JourneyListFormState"/> class.
		/// </summary>
		public JourneyListFormState()
		{
			// Defaults to today and requires a refresh, so a new state loads the current day's
			// journeys.
			Date = DateTime.Today;;
			RefreshRequired = true;
			Journeys = new List<Journey>();
		}

		public DateTime Date { get; set; }

		public bool RefreshRequired { get; set; }

		/// <summary>
		/// Gets or sets the journeys.
		/// </summary>
		[Ignore]
		public List<Journey> Journeys { get; set; }

		/// <summary>
		/// Gets or sets the state.
		/// </summary>
		public StateEnum State { get; set; }

		/// <summary>
		/// The possible states.
		/// </summary>
		public enum StateEnum
		{
			/// <summary>
			/// Initial state.
			/// </summary>
			Initial,

			/// <summary>
			/// Data has been loaded.
			/// </summary>
			DataLoaded
		}
	}
}
