/*
 * Declares parameterless string providers for off-hire texts. These cover item outcomes, document
 * and item type names, contract status words, validation and confirmation messages, and field
 * labels. Every member is a method that returns a string.
 */
namespace elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;

public interface IOffHireTextManager
{
    /// <summary>
    /// Returned, Damaged, Lost and Sold are separate members, so a new item outcome needs a new
    /// member here and in every implementation.
    /// </summary>
    string Returned();
    string Damaged();
    string Lost();
    string QuantityMustBeLessThanOnsiteQuantity();
    string Item();
    string EntityRequired();
    string MeterReading();
    string MeterReadingMustBeGreaterThanCurrentValue();
    string Hire();
    string XHire();
    string Subgrp();
    string Sale();
    string Document();
    string Text();
    string Crew();
    string SaleSubGroup();
    string Stage();
    string Unknown();
    string ItemNotFound();
    string ThisContractIsStatus();
    string Abandoned();
    string Complete();
    string ContractHasNoItemsOnHire();
    string OfflineLiveOffHire();
    string PhotosRequired();
    string NoItemsSelected();
    string PrintedName();
    string CompleteTests();
    string CustomerSignature();
    string EmployeeSignature();
    string RefreshWorkerException();
    string OffHire();
    /// <summary>
    /// QuantityFullScanned and the later QuantityFullyScanned are different members, and both must
    /// be implemented.
    /// </summary>
    string QuantityFullScanned();
    string WaitForProcess();
    string ContractNotFound();
    string BarcodeAlreadyScanned();
    string QuantityFullyScanned();
    string OffHireDamageMustSpecifyContract();
    string OffHireOfflineNoContract();
    /// <summary>
    /// QuantityNotFound and OffHireQuantityNotFound are also separate members.
    /// </summary>
    string QuantityNotFound();
    string OffHireQuantityNotFound();
    string ItemNumber();
    string SubGroup();
    string OHRExchangeErrorTitle();
    string OHRExchangeInvalidItemMessageOtherOHR();
    string Damage();
    string DamageImageActionDesc();
    string OffHirePackageGroupBroken();
    string OffHirePackageGroupItem();
    string IdentifyContract();
    string MustEnterDamages();
    string QuantityHigherThanDamagedQuantity();
    string DaysUnavailableExceedsMaximumCharacters();
    string AreYouSure();
    /// <summary>
    /// The cases of an unchanged meter reading, unconfirmed fuel, and both together each have their
    /// own overall-confirmation member.
    /// </summary>
    string MeterReadingNotChangedOverallConfirmation();
    string ClickToIdentifyContract();
    string Barcode();
    string SerialNo();
    string AllChecklistsmustbecompleted();
    string FuelNotConfirmedOverallConfirmation();
    string MeterReadingNotChangedFuelNotConfOverallConfirmation();
    string Sold();
    string OffHireDateBeforeStartDate();
}
