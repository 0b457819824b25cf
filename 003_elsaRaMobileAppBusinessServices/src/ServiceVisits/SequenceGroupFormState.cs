/*
 * Holds the editable state of one sequence group's form: whether it is still active or completed,
 * image references, both signatures with notes, and the customer name. The plain properties carry
 * SQLite attributes for storage, while the group model, captured images and added items are marked
 * Ignore and stay in memory only. It implements the state interfaces used by the photo display and
 * signature controllers.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.ServiceVisits
{
	public class SequenceGroupFormState:ModelBase, IPhotoDisplayFragmentControllerState, ISignatureControllerState
	{
		public enum StateEnum
		{
			/// <summary>
			/// Active is value 0, so a newly created state starts as Active.
			/// </summary>
			Active = 0,
			Completed,
			// The same two states under the names the screens use.
			Unfinished = Active,
			AddingInformation = Active,
			Complete = Completed,
		}

		public StateEnum State { get; set; }

		[Ignore]
		public SequenceGroupModel SequenceGroup { get; set; }

		/// <summary>
		/// The nocase collation makes SQLite compare this column without regard to letter case.
		/// </summary>
		[Collation("nocase")]
		public String NewImage { get; set; }
		[Collation("nocase")]
		public String AddedImage { get; set; }

		public byte[] CustomerSignature { get; set; }
		public byte[] EmployeeSignature { get; set; }
		[Collation("nocase")]
		public String SignatureNotes { get; set; }

		[Collation("nocase")]
		public String CustomerName { get; set; }

        [Ignore]
        public List<FormStateImage> Images { get; set; } = new List<FormStateImage>();

        [Ignore]
        public List<RouteItemModel> AddedItems { get; set; } = new List<RouteItemModel>();
	}
}
