// Stands in for the part of the back-office server's WSDL contract the request carries as numbers:
// the TransactionType enumeration (DoElsaRaJSONTransaction's "type"), each name at its number.
namespace ElsaRaServer
{
    public static class Contract
    {
        public static readonly string[] TransactionTypes =
        {
            "None", "AllocateHOPItem", "AllocateSOPItem", "AddItem_HOP", "OffHireItem", "SetStockLevel",
            "PlaceItemIntoService", "TakeItemOutOfService", "AllocateWOPAlloc", "GetContractDetails", "GetSalesOrderDetails", "GetWorksOrderDetails",
            "GetLicenseDetails", "GetStockTakeDetails", "GetDepotDetails", "GetSystemOptionFlag", "GetUserOptionFlag", "GetSystemOptionDetails",
            "GetDepotAccessDetails", "GetUserOptionDetails", "SearchForContracts", "SearchForSalesOrders", "SearchForWorksOrders", "SearchForStockItems",
            "GetStockItemDetails", "CheckItemAvailability", "AddItem_SOP", "AddAlloc_WOP", "AddItem_WOP", "GetItemServiceDetails",
            "GetItemServiceRecordDetails", "SearchForStockItemServiceRecords", "GetProofOfDelivery", "SetProofOfDelivery", "PushMessage", "GetPushMessages",
            "GetPushMessageStatus", "SetPushMessageStatus", "GetStockItemOrders", "GetCEOptions", "CompleteWOP", "SearchForTestDefs",
            "GetTestDef", "SaveTestResults", "GetOutstandingTests", "ChangeContainer", "GetSyncItems", "GetFitterBookings",
            "GetProductGroups", "CompleteFitterBookingItem", "CompleteFitterBookingJob", "FitterOnSite", "QuickOffHireCheck", "QuickOffHireContractSearch",
            "GetAnalysisGroups", "CompleteFitterBookingItemFault", "SavePODImage", "SearchForPOD", "SearchForOffhire", "CreateMobileAction",
            "UpdateMeterReading", "GetMeterReadingHistory", "SavePODItem", "GetTranslations", "GetAllocationItems", "CreateMobileActionImage",
            "SaveTimesheetEntry", "GetTimesheetContracts", "GetProject", "SearchForProjects", "GetItemChecks", "SaveChecklistItem",
            "GetTimesheetParms", "SendEmail", "GetContractItemGroups", "GetJourneys", "CompleteJourneyStep", "GetOHR",
            "GetCostGroup", "SearchForCostGroups", "GetPackageGroup", "BreakPackageGroup", "RemoveFromPackageGroup", "AddToPackageGroup",
            "QuickOffHirePackageGroupCheck", "GetBay", "SetBay", "SavePackageGroup", "JourneyStepOnSite", "CheckOutstandingTests",
            "LoadContainerItems", "AbandonJrnNotes", "PartiallyCompleteWOP", "GetAvailableSalesItems", "ReducePickableQuantity", "RemoveItemsHOP",
            "DoesContainerExist", "UpdateAllocQuantity_WOP", "DeleteAlloc_WOP", "GetStockItemServiceDueDetails", "RemoveMobilePicker", "MobileConfirmJrnStep",
            "ConfirmJrnStepQtyInTransit", "ConfirmJrnStepIssueItems", "ConfirmJrnStepDelCharges", "ConfirmJrnStepNLTranForDelCharges", "ConfirmJrnStepCreateRepeatCharges", "ConfirmJrnStepCreateCostTranForIssItems",
            "ConfirmJrnStepCompleteJrnHdr", "GetRouteDetails", "DeAllocateItem", "WriteLocation", "DownloadLookUps", "CreateCustomerStock",
            "PartialDeliveryAccessoryRemoval", "SearchForCustomer", "SearchForDepotTransfer", "SearchForAllocationDepotTransferByTransNo", "DownloadDepotTransferSearchResult", "DownloadDepotTransfers",
            "GetItemForDepotTransferAllocation", "GetItemWithinGroupForDepotTransferAllocation", "AllocateItemToDepotTransfer", "CheckStock", "AddDepotTransferItem", "SearchForDepotTransferByTransNo",
            "DeliverDepotTransferItem", "AddDefect", "GetDefects", "GetDefectEmailAddresses", "GetWorkshopJobTypes", "GetStockItemContractDetails",
            "ProcessWorkShopJobCompletions", "SearchForTestCodes", "UpdateStockTake", "UpdateLastInspection", "GetServicePeriodsForStockItem", "SearchForHumanResources",
            "CreateFirstCheckJob", "XHireItemJourneyCreateStockItem", "DownLoadSubGroup", "AutoEmailError", "CompleteSupplierRecalls", "GetElsaRaUserOptions",
            "GetOperatedPlantJobs", "CreateUnavailabilityRequest", "UpdateTimeSheetPeriod", "AddNewTimeSheetPeriod", "UpdateOperatedPlantBooking", "DeleteTimeSheetPeriod",
            "GetTestCodes", "GetMyCalendar", "GetMyCalendarOffline", "GetServicesLinkedToTestAndItemNo", "FetchColourPalette", "GetAllServiceInformation",
            "SaveTestWithService", "SearchForAvailableItemsWithinSubGroup", "ReplaceItems", "GetNextAvailableItemWithinSubGroup", "UpdatePendingFlagOnOhInfoMobile", "GetCrossHireEnquiryDetails",
            "GetCrossHirePickUpDetails", "GetCrossHireDropOffDetails", "PickUpCrossHireItems", "DownloadCrossHires", "CreateMobileActionJson", "OHRSearchForReplacementCandidates",
            "DisassembleItem", "AssembleItem", "GetComposedItemSubGroups", "GetComposedItemSubGroupsByGrpCode", "SearchForStockItemsForWorkshopCreation", "DownloadStockCompositions",
            "SearchForAllStockItemServiceRecords", "GetListOfComposedItemNumbers", "CheckStockForTemporaryItemAssembly", "IssueStock", "CheckGroupBooking", "CheckComposedItemTemplateAvailability",
            "GetNewItemNumber", "ComposedItemBulkAvailCheck", "DropOffCrossHireItems", "GetSentEmails", "CompleteSequenceGroup", "ReturnStock",
            "AllocateStock", "CreateWorkshopJob", "GetServiceTypes", "GetAllWorkshopTemplates", "GetSubGroups", "DownloadJobManagers",
            "EditWorkshopJob", "GetContractNumber", "GetDefaultAllocations", "OHRWhenDelivering", "UpdateRouteItemStatus", "GetDamageContracts",
            "GetDamageCodes", "GetAccount", "InsertDamageAdminRecord", "SearchForStockItemsForDamageAdmin", "GetManualTile", "UpdateManualTileQty",
            "DownloadCustomers", "DownloadDamageCodes", "GetWorkshopTemplate", "StockItemSearchForLocations", "UpdateUniqueStockLocation", "UpdateNonUniqueStockLocation",
            "UpdateNewNonUniqueStockLocation", "TransferUniqueStockLocation", "ConfirmItemsOnHire", "GetOffHireItemsContractsByCustomer", "ConvertToWorkshopJob", "BlockHighValueItems",
            "HideAllocationItems", "GetExtendedTestDefs", "CheckStockWithThisBarcode", "NFCBarcodeItemSearch", "UpdateBarcode", "GetTestTags",
            "SaveExtendedTestResult", "SendExtendedTestResult", "AutoSaveIncompleteTestResult", "StartSavingIncompleteTest", "CheckForIncompleteTest", "SaveIncompleteTestResult",
            "GetIncompleteTestResults", "ExecuteTestResults", "RemoveIncompleteTests", "GetSupplierAndBuyPrice", "GetJobNoFromRecid", "GetWOPHistory",
            "GetTestHistory", "GetWOPImages", "GetContractImages", "GetTestImages", "GetChargeCodes", "ConvertServiceToRepair",
            "GetApprovedParts", "FetchCXAPIInfo", "CheckPartApproved", "SaveCollectionNotCounted", "SaveLinkedURLs", "RetrieveLinkedURLs",
            "GetExtendedTestCodes", "GetZebraPrinterLocation", "SaveScanError", "GetScanErrorContNo", "GetCompletedChecklists", "GetItemsDefaultFuelComponents",
            "GetAllFuelItems", "SaveFuelManagementCharges", "GetAllUnconfirmedFuelItems", "OffHireOHRItems", "GetServicesDueInfo", "CheckStockMobile",
            "BookOutOfService", "GetBinLocations", "GetAllBinLocations", "GetBinLocationSearchResults", "SaveBinLocation", "GetAllStkDepots",
            "SearchForStkDepots", "ArchiveDocuments", "SerachForCustomerCollectionAddress", "GetTestResults", "SerachForCustomerAddressLines", "SearchForOurOrdNo",
            "SearchForExtXh"
        };
    }
}
