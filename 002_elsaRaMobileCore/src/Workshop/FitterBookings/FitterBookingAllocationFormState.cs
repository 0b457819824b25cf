/*
 * Plain sqlite-net row models that hold, between screens, what a user has entered while allocating
 * items to a fitter booking, along with copies of booking items and faults.
 * FitterBookingAllocationFormState walks through StateEnum steps and keeps the chosen group, item,
 * quantity and depot. Its product-group and item lists are marked Ignore, so only the scalar
 * choices are stored. The smaller classes copy fields from search results, product groups, booking
 * items and faults through their constructors.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Models;

using SQLite;

namespace elsaRa.Mobile.Core.Workshop.FitterBookings
{
	public class FitterBookingAllocationFormState : ModelBase
	{
		/// <summary>
		/// sqlite-net stores enum values as their integer by default, so reordering these members
		/// changes what saved rows mean.
		/// </summary>
		public enum StateEnum
		{
			Initial
			,SelectGroup
			,SelectItem
			,ItemDetails
		}

		public FitterBookingAllocationFormState()
		{
			// Quantity is text here, unlike the double in FitterBookingItemFormStateAllocation,
			// and starts as "0" rather than null.
			Quantity = "0";
			
			// These columns are never stored, so a state read back from the table still gets empty
			// lists rather than null.
			ProductGroups = new List<FitterBookingAllocationFormStateProductGroup>();
			Items = new List<FitterBookingAllocationFormStateItem>();
		}



		public bool TextItem {get;set;}

		/// <summary>
		/// COLLATE NOCASE makes SQL comparisons and ordering on this column ignore ASCII letter
		/// case.
		/// </summary>
		[Collation("nocase")]
		public string ItemNo {get;set;}
		[Collation("nocase")]
		public string ItemDesc {get;set;}
		[Collation("nocase")]
		public string ItemRecId {get;set;}
		[Collation("nocase")]
		public string Quantity {get;set;}

		public bool Recharge {get;set;}
		public bool UniqueItem {get;set;}
		public StateEnum State {get;set;}

		[Collation("nocase")]
		public string Depot {get;set;}

		/// <summary>
		/// Only code in this assembly can set the chosen group code.
		/// </summary>
		[Collation("nocase")]
		public string ProductGroupCode {get; internal set;}

		[Ignore]
		public List<FitterBookingAllocationFormStateProductGroup> ProductGroups {get; internal set;}
		[Ignore]
		public List<FitterBookingAllocationFormStateItem> Items {get; internal set;}

	}

	public class FitterBookingAllocationFormStateItem : ModelBase
	{
		public FitterBookingAllocationFormStateItem()
		{
		}

		/// <summary>
		/// Maps the result's Value to ItemNo and its Title to Description, and leaves TextItem
		/// false.
		/// </summary>
		public FitterBookingAllocationFormStateItem(SearchResult result)
		{
			ItemNo = result.Value;
			Description = result.Title;
		}

		[Collation("nocase")]
		public string ItemNo {get;set;}
		[Collation("nocase")]
		public string Description {get;set;}
		public bool TextItem {get;set;}
	}

	public class FitterBookingAllocationFormStateProductGroup : ModelBase
	{
		public FitterBookingAllocationFormStateProductGroup()
		{
		}

		public FitterBookingAllocationFormStateProductGroup(ProductGroup productgroup)
		{
			Code = productgroup.Code;
			Name = productgroup.Name;
		}

		[Collation("nocase")]
		public string Code {get;set;}
		[Collation("nocase")]
		public string Name {get;set;}
	}

	public class FitterBookingItemFormStateAllocation : ModelBase
	{
		[Collation("nocase")]
		public string ItemNo {get;set;}
		public double Quantity {get;set;}
		public bool Recharge {get;set;}
		public bool Text {get;set;}
		[Collation("nocase")]
		public string Description {get;set;}
		[Collation("nocase")]
		public string ItemDepot {get;set;}
		public bool OverrideShortage {get;set;}
		public bool Labour {get;set;}
		[Collation("nocase")]
		public string ParentItemRecId {get;set;}
	}

	public class FitterBookingJobFormStateItem : ModelBase
	{
		public FitterBookingJobFormStateItem()
		{
		}

		/// <summary>
		/// Copies the listed fields from a booking item, including both record ids.
		/// </summary>
		public FitterBookingJobFormStateItem(FitterBookingItem item)
		{
			ItemNo = item.ItemNo;
			ItemDesc = item.ItemDesc;
			Complete = item.Complete;
			BookingRecId = item.BookingRecId;
			BookingItemRecId = item.BookingItemRecId;
		}

		[Collation("nocase")]
		public string ItemNo {get; set;}
		[Collation("nocase")]
		public string ItemDesc {get; set;}
		public bool Complete {get; set;}
		[Collation("nocase")]
		public string BookingRecId {get; set;}
		/// <summary>
		/// Unlike BookingRecId, this column has no nocase collation, so SQL matches on it are
		/// case-sensitive.
		/// </summary>
		public string BookingItemRecId {get; set;}
	}

	public class FitterBookingItemFormStateFault : ModelBase
	{
		public FitterBookingItemFormStateFault()
		{
		}

		public FitterBookingItemFormStateFault(FitterBookingItemFault fault)
		{
			FaultText = fault.FaultText;
			Status = fault.Status;
			Notes = fault.Notes;
			// The fault's Key is kept as FaultKey.
			FaultKey = fault.Key;
		}

		[Collation("nocase")]
		public string FaultText {get; set;}
		public FitterBookingItemFault.StatusCode Status {get; set;}
		[Collation("nocase")]
		public string Notes {get; set;}
		[Collation("nocase")]
		public string FaultKey {get; set;}
	}
}
