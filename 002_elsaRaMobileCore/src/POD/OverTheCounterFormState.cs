/*
 * Holds a pushed signature request and the signature captured for it as one stored record, so its
 * controller can restore the screen.
 */
using SQLite;
using Newtonsoft.Json;


using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Models;


namespace elsaRa.Mobile.Core.POD
{
	/// <summary>
	/// The state of the over the counter signature screen.
	/// </summary>
	public class OverTheCounterFormState : ModelBase
	{
		public OverTheCounterFormState()
		{

		}

		public PushMessage.MessageTypeEnum MessageType { get; set; }

		/// <summary>
		/// These text columns compare case-insensitively in SQLite.
		/// </summary>
		[Collation("nocase")]
		public string MessageTarget { get; set; }

		/// <summary>
		/// Stays null until a signature is captured, and the controller refuses to save while it is
		/// null.
		/// </summary>
		public byte[] Signature { get; set; }

		[Collation("nocase")]
		public string PrintedName { get; set; }

		[Collation("nocase")]
		public string MessageParameters { get; set; }
	}
}
