using SQLite;

using Newtonsoft.Json;

using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.Core.POD
{
	/// <summary>
	/// The state of the journey detail screen.
	/// </summary>
	public class JourneyDetailFormState : ModelBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="JourneyDetailFormState"/> class.
		/// </summary>
		public JourneyDetailFormState()
		{
			// Starts empty rather than null so a newly created state always holds a journey number
			// string before it is saved.
			JourneyNumber = string.Empty;
		}

		/// <summary>
		/// Gets or sets the journey number.
		/// </summary>
		/// <value>The journey number.</value>
		[Collation("nocase")]
		public string JourneyNumber { get; set; }

		/// <summary>
		/// Gets or sets the active step reference.
		/// </summary>
		/// <value>The active step reference.</value>
		[Collation("nocase")]
		public string ActiveStepReference { get; set; }

		/// <summary>
		/// Gets or sets the step reference.
		/// </summary>
		/// <value>The step reference.</value>
		[Collation("nocase")]
		public string Reference { get; set; }

		/// <summary>
		/// Gets or sets the journey.
		/// </summary>
		[Ignore]
		public Journey Journey { get; set; }

		/// <summary>
		/// Gets or sets the title (task).
		/// </summary>
		[Ignore]
		public string Title { get; set; }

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
			/// A single state.
			/// </summary>
			SingleState
		}
	}
}
