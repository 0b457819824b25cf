/*
 * Builds the list of job-item types offered in a spinner for a job item, given the job header type
 * and the item's current type. Each type becomes a SpinnerItem that stores the enum value as its
 * database id and a string resource as its label. A NoJobRequired item gets only that one type.
 * Other items get a fixed core set, plus types that depend on the header type and on two system
 * options, and a CustomerSupplied item also keeps CustomerSupplied at the top of the list.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.JobItem
{
	public class JobItemTypesFactory : ISpinnerItemsFactory<JobTypeSystemOptionValues>
	{
		private readonly WorksOrder.TypeEnum headerType;
		private readonly WorksOrderItem.TypeEnum jobItemType;
		
		/// <summary>
		/// Items accumulate in this list across calls to GetSpinnerItems; it is created only in the
		/// constructor.
		/// </summary>
		private List<SpinnerItem> types;
		private Dictionary<WorksOrderItem.TypeEnum, int> displayIdDictionary;

		public JobItemTypesFactory(WorksOrder.TypeEnum headerType, WorksOrderItem.TypeEnum jobItemType)
		{
			types = new List<SpinnerItem>();
			// Maps each item type to the string resource used as its spinner label;
			// ItemReplacement is shown with the Refurb string. Any type that AddType is asked for
			// must have an entry here.
			displayIdDictionary = new Dictionary<WorksOrderItem.TypeEnum, int>
			{
				{WorksOrderItem.TypeEnum.CustomerSupplied, Resource.String.CustomerSupplied},
				{WorksOrderItem.TypeEnum.Repair, Resource.String.Repair},
				{WorksOrderItem.TypeEnum.Refund, Resource.String.Refund},
				{WorksOrderItem.TypeEnum.ItemDamaged, Resource.String.ItemDamaged},
				{WorksOrderItem.TypeEnum.ItemMissing, Resource.String.ItemMissing},
				{WorksOrderItem.TypeEnum.CleanClean, Resource.String.CleanClean},
				{WorksOrderItem.TypeEnum.RepairNA, Resource.String.RepairNA},
				{WorksOrderItem.TypeEnum.BER, Resource.String.BER},
				{WorksOrderItem.TypeEnum.Service, Resource.String.Service},
				{WorksOrderItem.TypeEnum.Other, Resource.String.Other},
				{WorksOrderItem.TypeEnum.SupplierRecall, Resource.String.SupplierRecall},
				{WorksOrderItem.TypeEnum.PAT, Resource.String.PAT},
				{WorksOrderItem.TypeEnum.ItemReplacement, Resource.String.Refurb},
				{WorksOrderItem.TypeEnum.Calibration, Resource.String.Calibration},
				{WorksOrderItem.TypeEnum.Firmware, Resource.String.Firmware},
				{WorksOrderItem.TypeEnum.Certification, Resource.String.Certification},
				{WorksOrderItem.TypeEnum.NoJobRequired, Resource.String.CreateJobHdrNoJob},
				{WorksOrderItem.TypeEnum.LiabilityWaiver, Resource.String.CreateJobHdrLiabilityWaiver},
				{WorksOrderItem.TypeEnum.BookingOutRepairs, Resource.String.CreateJobHdrBookingOutRepair}
			};

			this.headerType = headerType;
			this.jobItemType = jobItemType;
		}

		public List<SpinnerItem> GetSpinnerItems(JobTypeSystemOptionValues jobTypeSystemOptionValues)
		{
			// CustomerSupplied is added first and then the default branch also runs, so it sits
			// above the normal set.
			if (jobItemType == WorksOrderItem.TypeEnum.CustomerSupplied)
			{
				AddType(WorksOrderItem.TypeEnum.CustomerSupplied);
			}

			switch (jobItemType)
			{
				// NoJobRequired returns immediately with one entry, and jobTypeSystemOptionValues
				// is never read on this path.
				case WorksOrderItem.TypeEnum.NoJobRequired:
					AddType(WorksOrderItem.TypeEnum.NoJobRequired);
					return types;
				// Example: header Repair, item Repair, BlockOther false, AllowSupplierRecall false
				// gives 16 entries: Repair, Refund, ItemDamaged, ItemMissing, CleanClean,
				// RepairNA, BER, Service, Other, PAT, ItemReplacement, Calibration, Firmware,
				// Certification, LiabilityWaiver, BookingOutRepairs.
				default:
					AddType(WorksOrderItem.TypeEnum.Repair);
					AddType(WorksOrderItem.TypeEnum.Refund);

					//Rules addtiional bit of the spec
					if (headerType == WorksOrder.TypeEnum.Repair || headerType == WorksOrder.TypeEnum.Refund)
					{
						AddType(WorksOrderItem.TypeEnum.ItemDamaged);
						AddType(WorksOrderItem.TypeEnum.ItemMissing);
					}
					
					AddType(WorksOrderItem.TypeEnum.CleanClean);
					AddType(WorksOrderItem.TypeEnum.RepairNA);
					AddType(WorksOrderItem.TypeEnum.BER);
					AddType(WorksOrderItem.TypeEnum.Service);

					if (!jobTypeSystemOptionValues.BlockOther)
					{
						AddType(WorksOrderItem.TypeEnum.Other);
					}

					// PAT is offered for Repair and Certification headers, so a Refund header
					// never gets it.
					if (headerType == WorksOrder.TypeEnum.Repair || headerType == WorksOrder.TypeEnum.Certification)
					{
						AddType(WorksOrderItem.TypeEnum.PAT);
					}

					// Refurb, Calibration, Firmware and Certification items are offered only under
					// Repair or Refund headers.
					if (headerType == WorksOrder.TypeEnum.Repair || headerType == WorksOrder.TypeEnum.Refund)
					{
						AddType(WorksOrderItem.TypeEnum.ItemReplacement);
						AddType(WorksOrderItem.TypeEnum.Calibration);
						AddType(WorksOrderItem.TypeEnum.Firmware);
						AddType(WorksOrderItem.TypeEnum.Certification);
					}

					AddType(WorksOrderItem.TypeEnum.LiabilityWaiver);
					AddType(WorksOrderItem.TypeEnum.BookingOutRepairs);

					// SupplierRecall is added last and only when the system option allows it.
					if (jobTypeSystemOptionValues.AllowSupplierRecall)
					{
						AddType(WorksOrderItem.TypeEnum.SupplierRecall);
					}

					break;
			}

			return types;
		}

        private void AddType(WorksOrderItem.TypeEnum newType)
		{
			// Adding a type that has no label mapping throws KeyNotFoundException, which stops the
			// whole list from being built.
			if (!displayIdDictionary.ContainsKey(newType))
			{
				throw new KeyNotFoundException();
			}

			var stringId = displayIdDictionary[newType];
			types.Add(new SpinnerItem
			{
				DatabaseId = (int)newType,
				DisplayStringId = stringId
			});
		}
	}
}
