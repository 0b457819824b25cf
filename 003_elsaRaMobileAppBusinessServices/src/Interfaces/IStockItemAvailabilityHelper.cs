/*
 * Declares stock availability checks as three CheckAvailability overloads and two
 * CheckStockAvailability overloads. CheckAvailability returns an ItemAvailability value and
 * CheckStockAvailability returns a CheckStockMobileResult. The overloads grow by adding dates,
 * then hire and allocation flags, then an allocation contract. The larger forms add switches for
 * depot, service, loading and workshop.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using System;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IStockItemAvailabilityHelper
{
    StockItemEnums.ItemAvailability CheckAvailability(
        string itemNo,
        double quantity,
        string orderRecId);

    StockItemEnums.ItemAvailability CheckAvailability(
        string itemNo,
        double quantity,
        DateTime startDate,
        DateTime endDate,
        string orderRecId,
        bool itemIsHire,
        bool itemIsAllocated);

    /// <summary>
    /// returnAvailOffline is the only optional flag in this interface that defaults to true; every
    /// other optional bool defaults to false.
    /// </summary>
    StockItemEnums.ItemAvailability CheckAvailability(
        string itemNo,
        double quantity,
        DateTime startDate,
        DateTime endDate,
        string orderRecId,
        bool itemIsHire,
        bool itemIsAllocated,
        string allocationContract,
        bool returnAvailOffline = true);

    /// <summary>
    /// Here depotOverride, fromServiceRepair and loading are required, while the later overload
    /// makes them optional; worksOrderType defaults to Unknown.
    /// </summary>
    CheckStockMobileResult CheckStockAvailability(
        string itemNo,
        double quantity,
        DateTime startDate,
        DateTime endDate,
        string orderRecId,
        bool itemIsHire,
        bool itemIsAllocated,
        bool depotOverride,
        bool fromServiceRepair,
        bool loading,
        bool fromWorkshopJob = false,
        bool wsjAdvancedItemAvailabilityChecking = false,
        WorksOrder.TypeEnum worksOrderType = WorksOrder.TypeEnum.Unknown);

    /// <summary>
    /// This overload has seventeen parameters, with eight optional bools after allocationContract.
    /// Pass them by name, because a positional call can bind a flag to the wrong slot without any
    /// error.
    /// </summary>
    CheckStockMobileResult CheckStockAvailability(
        string itemNo,
        double quantity,
        DateTime startDate,
        DateTime endDate,
        string orderRecId,
        bool itemIsHire,
        bool itemIsAllocated,
        string allocationContract,
        bool returnAvailOffline = true,
        bool fromDepotTransfer = false,
        bool depotTransferAllowSerRep = false,
        bool depotOverride = false,
        bool fromServiceRepair = false,
        bool loading = false,
        bool fromWorkshopJob = false,
        bool wsjAdvancedItemAvailabilityChecking = false,
        WorksOrder.TypeEnum worksOrderType = WorksOrder.TypeEnum.Unknown);
}
