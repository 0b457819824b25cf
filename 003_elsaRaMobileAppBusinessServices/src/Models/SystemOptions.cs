/*
 * One record of option switches, all bool except the int Weekends. Every property has a public
 * setter and no initializer, so a new instance has every flag false and Weekends zero until it is
 * filled.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class SystemOptions : ModelBase
  {
    public bool SingleDepot { get; set; }
    public bool OffHireToOHNC { get; set; }
    public bool DepotDocNos { get; set; }
    public bool GPAddresses { get; set; }
    public bool NoQuoteStockCheck { get; set; }
    public bool AlternateServiceTypes { get; set; }
    public bool MultipleMobileDevices { get; set; }
    public bool AutomaticallyOffhireAccessories { get; set; }
    public bool DoNotDefaultLastServiceDate { get; set; }
    public bool UseMultiLanguageItemDescriptions { get; set; }
    public bool StockTakeMultipleCount { get; set; }
    /// <summary>
    /// The only non-bool option; no range is checked here, and zero is what a new instance holds.
    /// </summary>
    public int Weekends { get; set; }
    public bool TransportGroups { get; set; }
    public bool ExchangeWithinProductGroup { get; set; }
    public bool FirstCheckJob { get; set; }
    public bool AllocateFromProductGroup { get; set; }
    /// <summary>
    /// Sits beside the separate DisableDamagedAtOffHire and DisableLostAtOffHire flags; nothing in
    /// this class keeps the three consistent, so each is set and read on its own.
    /// </summary>
    public bool DisableLostAndDamagedAtOffHire { get; set; }
    public bool SupplierRecallFunctionality { get; set; }
    public bool TreatPendingQuotesAsActualBookings { get; set; }
    public bool UseColourPaletteBasedServicing { get; set; }
    public bool AutomateBookInAndOutOfService { get; set; }
    public bool DamageAdmin { get; set; }
    public bool DisableDamagedAtOffHire { get; set; }
    public bool DisableLostAtOffHire { get; set; }
    public bool HighValueItems { get; set; }
    public bool TestReporter { get; set; }
    public bool ExtendedTests { get; set; }
    public bool CustomerEquipmentSubGroups { get; set; }
    public bool MultipleBarcodes { get; set; }
    public bool AllowDepotTransferServiceRepairItems { get; set; }
    public bool UseFuelManagement { get; set; }
    public bool CompleteOHROnJourneyDropOff { get; set; }
    public bool HighlightStockShortages { get; set; }
    public bool VirtualStatus { get; set; }
    public bool PartialDels { get; set; }
    public bool ShortageChkExempt { get; set; }
    public bool UseMaintainableBinLocations { get; set; }
    public bool OHSaleItemsAsSoldNotReturned { get; set; }
    public bool CannotOffHireBeforeDelDate { get; set; }
    public bool TestCertsMustBeApproved { get; set; }
    /// <summary>
    /// AllowWorkshopServiceAndRepairs, AlwaysCreateInWorkshopJob and BackToBackWorkshopJobs are
    /// independent switches; this class makes none depend on another.
    /// </summary>
    public bool AllowWorkshopServiceAndRepairs { get; set; }
    public bool AlwaysCreateInWorkshopJob { get; set; }
    public bool UseCrystalForExtendedTestDefs { get; set; }
    public bool DefaultToCollectionAddress { get; set; }
    public bool BackToBackWorkshopJobs { get; set; }
    public bool OnlyUpdateServiceOnSuccessfulTest { get; set; }
  }
}
