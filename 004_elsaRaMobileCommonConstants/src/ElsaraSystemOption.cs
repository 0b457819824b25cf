/*
 * Lists system option flags with implicit values counted from 0 in declaration order. SingleDepot
 * is 0 and UseDeliveryTo is 26.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public enum ElsaraSystemOption
    {
        SingleDepot = default,
        DepotDocNos,
        OffHireToOHNC,
        NoQuoteStockCheck,
        //Alternate Service Types
        AlternateServiceTypes,
        OffhireAccessoriesAutomatically,
        DoNotDefaultLastServiceDate,
        UseMultiLanguageItemDescriptions,
        AllowAnyItemAtAllocation,
        StockTakeMultipleCount,
        RepeatBillSalesInJourney,
        UseAlternateServiceTypes,
        SetLastSerOnHire,
        UseDepotAsCosCC,
        UseDepotAsSTKCCSaleOnly,
        UseHireDepotAsCC,
        UseDepotAsStkCC,
        ShowCosting,
        OnlineHireDepots,
        XhireChecking,
        MultiDepot,
        AllowPOFromDiffParmset,
        Line50Dept,
        NorthAmericanTax,
        DoGRNINL,
        VirtualStatus,
        UseDeliveryTo
    }
}
