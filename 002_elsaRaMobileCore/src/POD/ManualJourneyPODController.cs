/*
 * Handles proof of delivery for a manual journey step. There, the document holds one synthetic
 * "Misc" item built from manual tile details instead of contract lines. Search and Initialize load
 * the proof, and load the tile by the proof's number string and stepID. Saving an item sends only
 * a quantity update for that tile.
 */
using System;
using System.Collections.Generic;

using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;

using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.AppBusinessServices.Journeys.Helpers;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;

namespace elsaRa.Mobile.Core.POD
{
	public class ManualJourneyPODController : JourneyPODController
	{
		#region Constructors
		public ManualJourneyPODController(Session session, ProofOfDel.ProofOfDelType podType, IImageLoader imageLoader, string stepID)
			: base(session, podType, imageLoader, stepID)
		{
		}
		#endregion

		#region Methods
		public override bool Search (string searchText)
		{
			// Each search starts from an empty state, so a failed search still stores and
			// announces an empty form. The method returns true in every case.
			State = new PODFormState ();

			ProofOfDel proofOfDel = null;

			long docNo;
			// Text that is not a whole number leaves proofOfDel null, and the empty state is kept.
			if (long.TryParse (searchText, out docNo)) {
				proofOfDel = podHelper.GetProofOfDel (docNo, this.PodType, this.SearchContNo, false, true);
			}
			if (proofOfDel != null) {
				State.ProofOfDel = proofOfDel;
				State.Contract = null;
				State.Order = null;
				var helper = new ManualTileHelper(this.Session);
				State.ManualJourney = helper.GetManualTileDetails(State.PodNoString, stepID);
				// A proof that already carries a printed name is treated as signed and opens
				// read-only.
				if (string.IsNullOrEmpty(proofOfDel.PrintedName))
				{
					State.State = PODFormState.StateEnum.PODLoaded;
				}
				else
				{
					State.State = PODFormState.StateEnum.PODLoadedReadOnly;
				}
				State.Items = new List<PODFormStateItem> ();
				CreateDummyItem ();
			}
			SaveState ();
			this.RaiseStateChanged ();
			return true;
		}

		protected override void SaveProofOfDelItem(PODFormStateItem item)
		{
			// Items without an item number are ignored, and items of any type other than "Misc"
			// send nothing.
			if (item == null || string.IsNullOrEmpty (item.ItemNo))
			{
				return;
			}
			if (item.Type == "Misc")
			{
				// DeliveredQuantity is converted to decimal for the update, so 3 becomes 3m.
				var param = new UpdateManualTileQuantityParameters 
				{
					Recid = item.ManualTileRecid,
					Quantity = Convert.ToDecimal(item.DeliveredQuantity)
				};
				this.Session.SaveTransaction (TransactionType.UpdateManualTileQuantity , param);
			}
		}

		private void CreateDummyItem()
		{

			var helper = new ManualTileHelper(this.Session);
			// The tile is fetched again here rather than taken from State.ManualJourney, which was
			// set just before.
			var manualTile = helper.GetManualTileDetails(State.PodNoString, stepID);

			// If no tile is found, the search ends with this exception before the state is saved.
			if (manualTile == null)
			{
				throw new NullReferenceException("manualTile");
			}

			// Quantities start at 1 and may be edited. ManualTileRecid links the item to the tile
			// record that SaveProofOfDelItem updates.
			var item = new PODFormStateItem()
			{
				ContNo = string.Empty,
				ProjectGroupName = string.Empty,
				ItemNo = manualTile.Title,
				ParentContItemRecId = string.Empty,
				Description = manualTile.ExternalNotes,
				OriginalQuantity = 1,
				DeliveredQuantity = 1,
				Type = "Misc",
				IsXHire = false,
				ContItemRecId = string.Empty,
				Unique = true,
				RequiredImageCount = 0,
				SubGrp = string.Empty,
				Checked = false,
				HasDefectChecks = false,
				Memo = string.Empty,
				RowOrder = 0,
				AllowQuantityEdit = true,
				ManualTileRecid = manualTile.Recid
			};

			State.Items.Add (item);
		}

		public override void Initialize ()
		{
			State = Session.DBApp.LoadSingle<PODFormState> ();

			// Check if we have stored a PODNo of a completed ticket which we want to redisplay.
			if (State.PODType != this.PodType )
			{
				State = new PODFormState();		
			}
			else
			{
				// NB, we must get the items and images before we get the proof of delivery.
				State.Images = Session.DBApp.LoadAll<FormStateImage>();
				State.Items = Session.DBApp.LoadAll<PODFormStateItem>();
			
				// Items and images are reloaded whenever the stored type matches. Proof and tile
				// are reloaded only when a document number above zero was stored.
				if (State.PODNo > 0)
				{
					State.ProofOfDel = podHelper.GetProofOfDel(State.PODNo, PodType, true, true);
					var helper = new ManualTileHelper(this.Session);
					State.ManualJourney = helper.GetManualTileDetails(State.PodNoString, stepID);
				
				}
			}

			this.RaiseStateChanged();
		}
		#endregion
	}
}
