/*
 * Declares book-out texts as parameterless methods: field labels, numeric validation, warnings
 * about tests and supplier recalls, due services and a depot confirmation.
 */
namespace elsaRa.Mobile.AppBusinessServices.ServiceModule;

public interface IBookOutTextManager
{
    string InsufficientAuthorityContinue();
    string Quantity();
    string Level();
    string QuantityMustBeNumeric();
    string ValueMustBeNumeric();
    string MeterReadingMustBeGreaterThanCurrentValue();
    string HaventPassedNecessaryTest();
    string ServicePeriod();
    string MustCompleteAllSupplierRecalls();
    string DoNotHavePermissionToCompleteUrgentSupplierRecall();
    string ItemHasTheFollowingServicesDue();
    string ItemHasFailedTestsContinue();
    string HaventAttemptedNecessaryTest();
    string BookOutTitle();
    /// <summary>
    /// IBookInTextManager declares ItemInOtherDepotProceed as a property, so a class that
    /// implements both interfaces must implement at least one of them explicitly.
    /// </summary>
    string ItemInOtherDepotProceed();
}
