/*
 * Answers each text request from the off-hire interface with a localized resource string from
 * Strings. Off-hire business code can then get labels, prompts and validation messages without
 * referring to the resource class itself. Each method reads the matching Strings property when it
 * is called and caches nothing. Most members are explicit interface implementations, which can be
 * reached only through an IOffHireTextManager reference. A few, such as AreYouSure, Barcode and
 * SerialNo, are public and can be called on the class directly. Some members return a resource
 * whose name differs from the member name, and a few share one resource.
 */
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.Common.Resources;


namespace elsaRa.Mobile.Core.OffHire.TextManagers
{
	public class OffHireTextManager : IOffHireTextManager
	{
		#region IOffHireTextManager implementation

		/// <summary>
		/// Explicit implementation: code holding an OffHireTextManager variable cannot call this
		/// without casting to the interface.
		/// </summary>
		string IOffHireTextManager.Damaged ()
		{
			return Strings.Damaged;
		}

		string IOffHireTextManager.EntityRequired ()
		{
			return Strings.EntityRequired;
		}

		string IOffHireTextManager.Item ()
		{
			return Strings.Item;
		}

		string IOffHireTextManager.Lost ()
		{
			return Strings.Lost;
		}

		string IOffHireTextManager.MeterReading ()
		{
			return Strings.MeterReading;
		}

        string IOffHireTextManager.ClickToIdentifyContract()
        {
            return Strings.ClickToIdentifyContract;
        }
		/// <summary>
		/// Validation text shown when a new meter reading does not exceed the stored value.
		/// </summary>
		string IOffHireTextManager.MeterReadingMustBeGreaterThanCurrentValue ()
		{
			return Strings.MeterReadingMustBeGreaterThanCurrentValue;
		}

		/// <summary>
		/// Validation text shown when a quantity breaks the onsite-quantity limit.
		/// </summary>
		string IOffHireTextManager.QuantityMustBeLessThanOnsiteQuantity ()
		{
			return Strings.QuantityMustBeLessThanOnsiteQuantity;
		}
		#endregion
		string IOffHireTextManager.Returned ()
		{
			return Strings.Returned;
		}

		string IOffHireTextManager.Crew ()
		{
			return Strings.Crew;
		}

		string IOffHireTextManager.Document ()
		{
			return Strings.Document;
		}

		string IOffHireTextManager.Hire ()
		{
			return Strings.Hire;
		}

		string IOffHireTextManager.Sale ()
		{
			return Strings.Sale;
		}

		string IOffHireTextManager.SaleSubGroup ()
		{
			return Strings.SaleSubGroup;
		}

		string IOffHireTextManager.Stage ()
		{
			return Strings.Stage;
		}

		string IOffHireTextManager.Subgrp ()
		{
			return Strings.Subgrp;
		}

		string IOffHireTextManager.Text ()
		{
			return Strings.Text;
		}

		string IOffHireTextManager.Unknown ()
		{
			return Strings.Unknown;
		}

		string IOffHireTextManager.XHire ()
		{
			return Strings.XHire;
		}

		string IOffHireTextManager.ItemNotFound ()
		{
			return Strings.ItemNotFound;
		}

		string IOffHireTextManager.ThisContractIsStatus ()
		{
			return Strings.ThisContractIsStatus;
		}

		string IOffHireTextManager.Abandoned ()
		{
			return Strings.Abandoned;
		}

		string IOffHireTextManager.Complete ()
		{
			return Strings.Complete;
		}

		string IOffHireTextManager.ContractHasNoItemsOnHire ()
		{
			return Strings.ContractHasNoItemsOnHire;
		}

		/// <summary>
		/// Text for the case of an offline live off-hire.
		/// </summary>
		string IOffHireTextManager.OfflineLiveOffHire ()
		{
			return Strings.OfflineLiveOffHire;
		}

		/// <summary>
		/// Returned when required photos have not been taken.
		/// </summary>
		string IOffHireTextManager.PhotosRequired ()
		{
			return Strings.PhotosRequired;
		}


		string IOffHireTextManager.NoItemsSelected ()
		{
			return Strings.NoItemsSelected;
		}


		
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.EmployeeSignature ()
		{
			return Strings.EmployeeSignature;
		}		

		string IOffHireTextManager.PrintedName ()
		{
			return Strings.PrintedName;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.CompleteTests ()
		{
			return Strings.CompleteTests;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.CustomerSignature ()
		{
			return Strings.CustomerSignature;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		/// <summary>
		/// Text for an exception raised by the refresh worker.
		/// </summary>
		string IOffHireTextManager.RefreshWorkerException ()
		{
			return Strings.RefreshWorkerException;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.OffHire ()
		{
			return Strings.OffHire;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		/// <summary>
		/// Returns Strings.QuantityFullyScanned, the same resource used by QuantityFullyScanned
		/// further down, so both members always show identical text.
		/// </summary>
		string IOffHireTextManager.QuantityFullScanned ()
		{
			return Strings.QuantityFullyScanned;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.WaitForProcess ()
		{
			return Strings.WaitForProcess;
		}

		/// <summary>
		/// Text for a contract that could not be found.
		/// </summary>
		string IOffHireTextManager.ContractNotFound()
		{
			return Strings.ContractNotFound;	
		}

		string IOffHireTextManager.BarcodeAlreadyScanned ()
		{
			return Strings.BarcodeAlreadyScanned;
		}

		string IOffHireTextManager.QuantityFullyScanned ()
		{
			return Strings.QuantityFullyScanned;
		}

		/// <summary>
		/// Text shown when an off-hire damage is entered without a contract.
		/// </summary>
		string IOffHireTextManager.OffHireDamageMustSpecifyContract  ()
		{
			return Strings.OffHireDamageMustSpecifyContract;
		}
		
		string IOffHireTextManager.OffHireOfflineNoContract ()
		{
			return Strings.OffHireOfflineNoContract;
		}
		
		/// <summary>
		/// Reads Strings.OffHireQuantityNotFound, the same resource returned by
		/// OffHireQuantityNotFound, so both members give the same text.
		/// </summary>
		string IOffHireTextManager.QuantityNotFound ()
		{
			return Strings.OffHireQuantityNotFound;
		}

		string IOffHireTextManager.ItemNumber ()
		{
			return Strings.ItemNumber;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.SubGroup ()
		{
			return Strings.SubGroup;
		}
		#endregion
		
		#region IOffHireTextManager implementation

		string IOffHireTextManager.OHRExchangeErrorTitle ()
		{
			return Strings.OHRExchangeErrorTitle;
		}

		/// <summary>
		/// Message for an item that belongs to another OHR during an exchange.
		/// </summary>
		string IOffHireTextManager.OHRExchangeInvalidItemMessageOtherOHR ()
		{
			return Strings.OHRExchangeInvalidItemMessageOtherOHR;
		}
		
		
		#endregion
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.Damage ()
		{
			return Strings.Damage;
		}
		#endregion
		#region IOffHireTextManager implementation
		
		/// <summary>
		/// Description text for the image action on a damage.
		/// </summary>
		string IOffHireTextManager.DamageImageActionDesc ()
		{
			return Strings.DamageImageActionDesc;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.OffHireQuantityNotFound ()
		{
			return Strings.OffHireQuantityNotFound;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		/// <summary>
		/// Public, and returns the resource named DaysUnavailableExceedsMaximumLimit, not one
		/// matching the method name.
		/// </summary>
		public string DaysUnavailableExceedsMaximumCharacters ()
		{
			return Strings.DaysUnavailableExceedsMaximumLimit;
		}
		#endregion
		#region IOffHireTextManager implementation

		string IOffHireTextManager.OffHirePackageGroupBroken ()
		{
			return Strings.OffHirePackageGroupBroken;
		}

		#endregion
		#region IOffHireTextManager implementation
		
		/// <summary>
		/// Reads Strings.OffhirePackageGroupItem; the resource name is spelled with a lower-case h.
		/// </summary>
		string IOffHireTextManager.OffHirePackageGroupItem ()
		{
			return Strings.OffhirePackageGroupItem;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.IdentifyContract ()
		{
			return Strings.IdentifyContract;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		string IOffHireTextManager.MustEnterDamages ()
		{
			return Strings.MustEnterDamages;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		/// <summary>
		/// Returns Strings.QuantityHigherThanDamaged; the resource name drops the word Quantity at
		/// the end.
		/// </summary>
		string IOffHireTextManager.QuantityHigherThanDamagedQuantity ()
		{
			return Strings.QuantityHigherThanDamaged;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		/// <summary>
		/// Public: callable on the class without casting to the interface.
		/// </summary>
		public string AreYouSure ()
		{
			return Strings.AreYouSure;
		}
		#endregion
		
		#region IOffHireTextManager implementation
		
		/// <summary>
		/// Confirmation text asked when the meter reading is unchanged.
		/// </summary>
		public string MeterReadingNotChangedOverallConfirmation ()
		{
			return Strings.MeterReadingNotChangedOverallConfirmation;

		}
		#endregion

		/// <summary>
		/// Barcode and the methods after it are public and sit outside any region; each one still
		/// just returns its Strings resource.
		/// </summary>
		public string Barcode ()
		{
			return Strings.Barcode;
		}

		public string SerialNo ()
		{
			return Strings.SerialNo;
		}

		public string AllChecklistsmustbecompleted ()
		{
			return Strings.AllChecklistsmustbecompleted;
		}

		/// <summary>
		/// Confirmation text for when fuel has not been confirmed; the next method covers the case
		/// where the meter reading is also unchanged.
		/// </summary>
		public string FuelNotConfirmedOverallConfirmation ()
		{
			return Strings.FuelNotConfirmedOverallConfirmation;
		}

		public string MeterReadingNotChangedFuelNotConfOverallConfirmation ()
		{
			return Strings.MeterReadingNotChangedFuelNotConfOverallConfirmation;
		}

		public string Sold ()
		{
			return Strings.Sold;
		}

		#region IOffHireTextManager implementation
		
		/// <summary>
		/// Validation text for an off-hire date that falls before the start date.
		/// </summary>
		public string OffHireDateBeforeStartDate ()
		{
			return Strings.OffHireDateBeforeStartDate;
		}
		#endregion
	}
}
