#pragma warning disable 1591

namespace elsaRa.Mobile.Core.MobileWorkingService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public enum ElsaRaWebServiceAvailEnum {
        
        /// <remarks/>
        Available,
        
        /// <remarks/>
        NotAvailable,
        
        /// <remarks/>
        InvalidSession,
        
        /// <remarks/>
        SessionReset,
        
        /// <remarks/>
        AvailableWithMessagesWaiting,
        
        /// <remarks/>
        InsufficientLicenses,
        
        /// <remarks/>
        ErrorOccured,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public enum TransactionType {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        AllocateHOPItem,
        
        /// <remarks/>
        AllocateSOPItem,
        
        /// <remarks/>
        AddItem_HOP,
        
        /// <remarks/>
        OffHireItem,
        
        /// <remarks/>
        SetStockLevel,
        
        /// <remarks/>
        PlaceItemIntoService,
        
        /// <remarks/>
        TakeItemOutOfService,
        
        /// <remarks/>
        AllocateWOPAlloc,
        
        /// <remarks/>
        GetContractDetails,
        
        /// <remarks/>
        GetSalesOrderDetails,
        
        /// <remarks/>
        GetWorksOrderDetails,
        
        /// <remarks/>
        GetLicenseDetails,
        
        /// <remarks/>
        GetStockTakeDetails,
        
        /// <remarks/>
        GetDepotDetails,
        
        /// <remarks/>
        GetSystemOptionFlag,
        
        /// <remarks/>
        GetUserOptionFlag,
        
        /// <remarks/>
        GetSystemOptionDetails,
        
        /// <remarks/>
        GetDepotAccessDetails,
        
        /// <remarks/>
        GetUserOptionDetails,
        
        /// <remarks/>
        SearchForContracts,
        
        /// <remarks/>
        SearchForSalesOrders,
        
        /// <remarks/>
        SearchForWorksOrders,
        
        /// <remarks/>
        SearchForStockItems,
        
        /// <remarks/>
        GetStockItemDetails,
        
        /// <remarks/>
        CheckItemAvailability,
        
        /// <remarks/>
        AddItem_SOP,
        
        /// <remarks/>
        AddAlloc_WOP,
        
        /// <remarks/>
        AddItem_WOP,
        
        /// <remarks/>
        GetItemServiceDetails,
        
        /// <remarks/>
        GetItemServiceRecordDetails,
        
        /// <remarks/>
        SearchForStockItemServiceRecords,
        
        /// <remarks/>
        GetProofOfDelivery,
        
        /// <remarks/>
        SetProofOfDelivery,
        
        /// <remarks/>
        PushMessage,
        
        /// <remarks/>
        GetPushMessages,
        
        /// <remarks/>
        GetPushMessageStatus,
        
        /// <remarks/>
        SetPushMessageStatus,
        
        /// <remarks/>
        GetStockItemOrders,
        
        /// <remarks/>
        GetCEOptions,
        
        /// <remarks/>
        CompleteWOP,
        
        /// <remarks/>
        SearchForTestDefs,
        
        /// <remarks/>
        GetTestDef,
        
        /// <remarks/>
        SaveTestResults,
        
        /// <remarks/>
        GetOutstandingTests,
        
        /// <remarks/>
        ChangeContainer,
        
        /// <remarks/>
        GetSyncItems,
        
        /// <remarks/>
        GetFitterBookings,
        
        /// <remarks/>
        GetProductGroups,
        
        /// <remarks/>
        CompleteFitterBookingItem,
        
        /// <remarks/>
        CompleteFitterBookingJob,
        
        /// <remarks/>
        FitterOnSite,
        
        /// <remarks/>
        QuickOffHireCheck,
        
        /// <remarks/>
        QuickOffHireContractSearch,
        
        /// <remarks/>
        GetAnalysisGroups,
        
        /// <remarks/>
        CompleteFitterBookingItemFault,
        
        /// <remarks/>
        SavePODImage,
        
        /// <remarks/>
        SearchForPOD,
        
        /// <remarks/>
        SearchForOffhire,
        
        /// <remarks/>
        CreateMobileAction,
        
        /// <remarks/>
        UpdateMeterReading,
        
        /// <remarks/>
        GetMeterReadingHistory,
        
        /// <remarks/>
        SavePODItem,
        
        /// <remarks/>
        GetTranslations,
        
        /// <remarks/>
        GetAllocationItems,
        
        /// <remarks/>
        CreateMobileActionImage,
        
        /// <remarks/>
        SaveTimesheetEntry,
        
        /// <remarks/>
        GetTimesheetContracts,
        
        /// <remarks/>
        GetProject,
        
        /// <remarks/>
        SearchForProjects,
        
        /// <remarks/>
        GetItemChecks,
        
        /// <remarks/>
        SaveChecklistItem,
        
        /// <remarks/>
        GetTimesheetParms,
        
        /// <remarks/>
        SendEmail,
        
        /// <remarks/>
        GetContractItemGroups,
        
        /// <remarks/>
        GetJourneys,
        
        /// <remarks/>
        CompleteJourneyStep,
        
        /// <remarks/>
        GetOHR,
        
        /// <remarks/>
        GetCostGroup,
        
        /// <remarks/>
        SearchForCostGroups,
        
        /// <remarks/>
        GetPackageGroup,
        
        /// <remarks/>
        BreakPackageGroup,
        
        /// <remarks/>
        RemoveFromPackageGroup,
        
        /// <remarks/>
        AddToPackageGroup,
        
        /// <remarks/>
        QuickOffHirePackageGroupCheck,
        
        /// <remarks/>
        GetBay,
        
        /// <remarks/>
        SetBay,
        
        /// <remarks/>
        SavePackageGroup,
        
        /// <remarks/>
        JourneyStepOnSite,
        
        /// <remarks/>
        CheckOutstandingTests,
        
        /// <remarks/>
        LoadContainerItems,
        
        /// <remarks/>
        AbandonJrnNotes,
        
        /// <remarks/>
        PartiallyCompleteWOP,
        
        /// <remarks/>
        GetAvailableSalesItems,
        
        /// <remarks/>
        ReducePickableQuantity,
        
        /// <remarks/>
        RemoveItemsHOP,
        
        /// <remarks/>
        DoesContainerExist,
        
        /// <remarks/>
        UpdateAllocQuantity_WOP,
        
        /// <remarks/>
        DeleteAlloc_WOP,
        
        /// <remarks/>
        GetStockItemServiceDueDetails,
        
        /// <remarks/>
        RemoveMobilePicker,
        
        /// <remarks/>
        MobileConfirmJrnStep,
        
        /// <remarks/>
        ConfirmJrnStepQtyInTransit,
        
        /// <remarks/>
        ConfirmJrnStepIssueItems,
        
        /// <remarks/>
        ConfirmJrnStepDelCharges,
        
        /// <remarks/>
        ConfirmJrnStepNLTranForDelCharges,
        
        /// <remarks/>
        ConfirmJrnStepCreateRepeatCharges,
        
        /// <remarks/>
        ConfirmJrnStepCreateCostTranForIssItems,
        
        /// <remarks/>
        ConfirmJrnStepCompleteJrnHdr,
        
        /// <remarks/>
        GetRouteDetails,
        
        /// <remarks/>
        DeAllocateItem,
        
        /// <remarks/>
        WriteLocation,
        
        /// <remarks/>
        DownloadLookUps,
        
        /// <remarks/>
        CreateCustomerStock,
        
        /// <remarks/>
        PartialDeliveryAccessoryRemoval,
        
        /// <remarks/>
        SearchForCustomer,
        
        /// <remarks/>
        SearchForDepotTransfer,
        
        /// <remarks/>
        SearchForAllocationDepotTransferByTransNo,
        
        /// <remarks/>
        DownloadDepotTransferSearchResult,
        
        /// <remarks/>
        DownloadDepotTransfers,
        
        /// <remarks/>
        GetItemForDepotTransferAllocation,
        
        /// <remarks/>
        GetItemWithinGroupForDepotTransferAllocation,
        
        /// <remarks/>
        AllocateItemToDepotTransfer,
        
        /// <remarks/>
        CheckStock,
        
        /// <remarks/>
        AddDepotTransferItem,
        
        /// <remarks/>
        SearchForDepotTransferByTransNo,
        
        /// <remarks/>
        DeliverDepotTransferItem,
        
        /// <remarks/>
        AddDefect,
        
        /// <remarks/>
        GetDefects,
        
        /// <remarks/>
        GetDefectEmailAddresses,
        
        /// <remarks/>
        GetWorkshopJobTypes,
        
        /// <remarks/>
        GetStockItemContractDetails,
        
        /// <remarks/>
        ProcessWorkShopJobCompletions,
        
        /// <remarks/>
        SearchForTestCodes,
        
        /// <remarks/>
        UpdateStockTake,
        
        /// <remarks/>
        UpdateLastInspection,
        
        /// <remarks/>
        GetServicePeriodsForStockItem,
        
        /// <remarks/>
        SearchForHumanResources,
        
        /// <remarks/>
        CreateFirstCheckJob,
        
        /// <remarks/>
        XHireItemJourneyCreateStockItem,
        
        /// <remarks/>
        DownLoadSubGroup,
        
        /// <remarks/>
        AutoEmailError,
        
        /// <remarks/>
        CompleteSupplierRecalls,
        
        /// <remarks/>
        GetElsaRaUserOptions,
        
        /// <remarks/>
        GetOperatedPlantJobs,
        
        /// <remarks/>
        CreateUnavailabilityRequest,
        
        /// <remarks/>
        UpdateTimeSheetPeriod,
        
        /// <remarks/>
        AddNewTimeSheetPeriod,
        
        /// <remarks/>
        UpdateOperatedPlantBooking,
        
        /// <remarks/>
        DeleteTimeSheetPeriod,
        
        /// <remarks/>
        GetTestCodes,
        
        /// <remarks/>
        GetMyCalendar,
        
        /// <remarks/>
        GetMyCalendarOffline,
        
        /// <remarks/>
        GetServicesLinkedToTestAndItemNo,
        
        /// <remarks/>
        FetchColourPalette,
        
        /// <remarks/>
        GetAllServiceInformation,
        
        /// <remarks/>
        SaveTestWithService,
        
        /// <remarks/>
        SearchForAvailableItemsWithinSubGroup,
        
        /// <remarks/>
        ReplaceItems,
        
        /// <remarks/>
        GetNextAvailableItemWithinSubGroup,
        
        /// <remarks/>
        UpdatePendingFlagOnOhInfoMobile,
        
        /// <remarks/>
        GetCrossHireEnquiryDetails,
        
        /// <remarks/>
        GetCrossHirePickUpDetails,
        
        /// <remarks/>
        GetCrossHireDropOffDetails,
        
        /// <remarks/>
        PickUpCrossHireItems,
        
        /// <remarks/>
        DownloadCrossHires,
        
        /// <remarks/>
        CreateMobileActionJson,
        
        /// <remarks/>
        OHRSearchForReplacementCandidates,
        
        /// <remarks/>
        DisassembleItem,
        
        /// <remarks/>
        AssembleItem,
        
        /// <remarks/>
        GetComposedItemSubGroups,
        
        /// <remarks/>
        GetComposedItemSubGroupsByGrpCode,
        
        /// <remarks/>
        SearchForStockItemsForWorkshopCreation,
        
        /// <remarks/>
        DownloadStockCompositions,
        
        /// <remarks/>
        SearchForAllStockItemServiceRecords,
        
        /// <remarks/>
        GetListOfComposedItemNumbers,
        
        /// <remarks/>
        CheckStockForTemporaryItemAssembly,
        
        /// <remarks/>
        IssueStock,
        
        /// <remarks/>
        CheckGroupBooking,
        
        /// <remarks/>
        CheckComposedItemTemplateAvailability,
        
        /// <remarks/>
        GetNewItemNumber,
        
        /// <remarks/>
        ComposedItemBulkAvailCheck,
        
        /// <remarks/>
        DropOffCrossHireItems,
        
        /// <remarks/>
        GetSentEmails,
        
        /// <remarks/>
        CompleteSequenceGroup,
        
        /// <remarks/>
        ReturnStock,
        
        /// <remarks/>
        AllocateStock,
        
        /// <remarks/>
        CreateWorkshopJob,
        
        /// <remarks/>
        GetServiceTypes,
        
        /// <remarks/>
        GetAllWorkshopTemplates,
        
        /// <remarks/>
        GetSubGroups,
        
        /// <remarks/>
        DownloadJobManagers,
        
        /// <remarks/>
        EditWorkshopJob,
        
        /// <remarks/>
        GetContractNumber,
        
        /// <remarks/>
        GetDefaultAllocations,
        
        /// <remarks/>
        OHRWhenDelivering,
        
        /// <remarks/>
        UpdateRouteItemStatus,
        
        /// <remarks/>
        GetDamageContracts,
        
        /// <remarks/>
        GetDamageCodes,
        
        /// <remarks/>
        GetAccount,
        
        /// <remarks/>
        InsertDamageAdminRecord,
        
        /// <remarks/>
        SearchForStockItemsForDamageAdmin,
        
        /// <remarks/>
        GetManualTile,
        
        /// <remarks/>
        UpdateManualTileQty,
        
        /// <remarks/>
        DownloadCustomers,
        
        /// <remarks/>
        DownloadDamageCodes,
        
        /// <remarks/>
        GetWorkshopTemplate,
        
        /// <remarks/>
        StockItemSearchForLocations,
        
        /// <remarks/>
        UpdateUniqueStockLocation,
        
        /// <remarks/>
        UpdateNonUniqueStockLocation,
        
        /// <remarks/>
        UpdateNewNonUniqueStockLocation,
        
        /// <remarks/>
        TransferUniqueStockLocation,
        
        /// <remarks/>
        ConfirmItemsOnHire,
        
        /// <remarks/>
        GetOffHireItemsContractsByCustomer,
        
        /// <remarks/>
        ConvertToWorkshopJob,
        
        /// <remarks/>
        BlockHighValueItems,
        
        /// <remarks/>
        HideAllocationItems,
        
        /// <remarks/>
        GetExtendedTestDefs,
        
        /// <remarks/>
        CheckStockWithThisBarcode,
        
        /// <remarks/>
        NFCBarcodeItemSearch,
        
        /// <remarks/>
        UpdateBarcode,
        
        /// <remarks/>
        GetTestTags,
        
        /// <remarks/>
        SaveExtendedTestResult,
        
        /// <remarks/>
        SendExtendedTestResult,
        
        /// <remarks/>
        AutoSaveIncompleteTestResult,
        
        /// <remarks/>
        StartSavingIncompleteTest,
        
        /// <remarks/>
        CheckForIncompleteTest,
        
        /// <remarks/>
        SaveIncompleteTestResult,
        
        /// <remarks/>
        GetIncompleteTestResults,
        
        /// <remarks/>
        ExecuteTestResults,
        
        /// <remarks/>
        RemoveIncompleteTests,
        
        /// <remarks/>
        GetSupplierAndBuyPrice,
        
        /// <remarks/>
        GetJobNoFromRecid,
        
        /// <remarks/>
        GetWOPHistory,
        
        /// <remarks/>
        GetTestHistory,
        
        /// <remarks/>
        GetWOPImages,
        
        /// <remarks/>
        GetContractImages,
        
        /// <remarks/>
        GetTestImages,
        
        /// <remarks/>
        GetChargeCodes,
        
        /// <remarks/>
        ConvertServiceToRepair,
        
        /// <remarks/>
        GetApprovedParts,
        
        /// <remarks/>
        FetchCXAPIInfo,
        
        /// <remarks/>
        CheckPartApproved,
        
        /// <remarks/>
        SaveCollectionNotCounted,
        
        /// <remarks/>
        SaveLinkedURLs,
        
        /// <remarks/>
        RetrieveLinkedURLs,
        
        /// <remarks/>
        GetExtendedTestCodes,
        
        /// <remarks/>
        GetZebraPrinterLocation,
        
        /// <remarks/>
        SaveScanError,
        
        /// <remarks/>
        GetScanErrorContNo,
        
        /// <remarks/>
        GetCompletedChecklists,
        
        /// <remarks/>
        GetItemsDefaultFuelComponents,
        
        /// <remarks/>
        GetAllFuelItems,
        
        /// <remarks/>
        SaveFuelManagementCharges,
        
        /// <remarks/>
        GetAllUnconfirmedFuelItems,
        
        /// <remarks/>
        OffHireOHRItems,
        
        /// <remarks/>
        GetServicesDueInfo,
        
        /// <remarks/>
        CheckStockMobile,
        
        /// <remarks/>
        BookOutOfService,
        
        /// <remarks/>
        GetBinLocations,
        
        /// <remarks/>
        GetAllBinLocations,
        
        /// <remarks/>
        GetBinLocationSearchResults,
        
        /// <remarks/>
        SaveBinLocation,
        
        /// <remarks/>
        GetAllStkDepots,
        
        /// <remarks/>
        SearchForStkDepots,
        
        /// <remarks/>
        ArchiveDocuments,
        
        /// <remarks/>
        SerachForCustomerCollectionAddress,

        /// <remarks/>
        GetTestResults,

        /// <remarks/>
        SerachForCustomerAddressLines,

        /// <remarks/>
        SearchForOurOrdNo,

        /// <remarks/>
        SearchForExtXh,
        TransferStockLocation,
        StockLocationUpdate,
        EngGetRouteDetails,
        NonUniqueStockLocationUpdate,
        NewNonUniqueStockLocationUpdate,
        StockLocationSearch,
        ManualCompleteEngTask,
        UploadSignatureAndPhotos,
        UpdateBooking,
        RouteItemStatusUpdatePhotoChange,
        SequenceGroupComplete,
        GetItemCheck,
        SaveDefectItem,
        StockTake,
        GetStockFuelUnconfirmedItems,
        ChangeBookingStatesOfOperator,
        GetExtendedTestDef,
        GetOfflineMyCalendar,
        GetMyScheduleForTimePeriod,
        GetTestDefinition,
        CreateUnavailabilityTimeRequestByStockNoNew,
        MobileDeliverDepotTransferItems,
        MY_DAYS_UPDATE_TIMESHEET_PERIOD,
        MY_DAYS_ADD_TIMESHEET_PERIOD,
        MY_DAYS_DELETE_TIMESHEET_PERIOD,
        MY_DAYS_UPDATE_BOOKING,
        DepotTransferAllocateItem,
        InsertDamageCharges,
        AddBookingTimespan,
        SaveScanErrorLog,
        AllocateItem,
        GetScanErrorLogLogic,
        InitialTemporaryComposedStockCheck,
        Allocations,
        ConvertToServiceRepair,
        GetCompositionItemsList,
        Warehouse_UploadContractImage,
        GetComposedItemNumbersList,
        GetLicences,
        SaveExtendedTestDef,
        GetDepots,
        DisassembleItems,
        SendExtendedTestDefEmail,
        CheckComposingItemsForTemplate,
        GetSystemOptions,
        SaveIncompleteExtendedTestDef,
        GetJobManagers,
        RemoveExtendedTestDef,
        ContainerSearch,
        TemporaryComposedItemStockCheck,
        CheckStockLevel,
        GetCXInfo,
        SearchTemporaryComposedSubGroup,
        StartSavingIncompleteTests,
        GetUserOptionsForInspUser,
        GetIncompleteTests,
        SaveAutoIncompleteExtendedTestDefs,
        BookOut,
        GetNextCustomerCreatedItemNum,
        AssembleItems,
        GetStockItemService,
        SearchForStockItemServiceRecord,
        GetItemNumberFromGroupCode,
        CBE_SELECT_CONTRACT,
        GET_OFF_HIRE_ITEMS_CONTRACTS_CUSTOMERS_LIST_BY_ITEM_NUMBER,
        SearchItemsForSwapContainers,
        StockSearch,
        ReleaseContainer,
        PODtest,
        GenericImage,
        GetMobileJourneysExperimental,
        GetManualTileDetails,
        SearchForOffHire,
        UpdateQtyInTransit,
        IssueItem,
        GCW_CREATE_WORKSHOP_JOB,
        CreateCostTranForIssItem,
        CreateDelCharges,
        CreateNLTranForDelCharges,
        CreateRepeatCharges,
        CompleteJrnHdr,
        UpdateLicence,
        CompleteJrnStepMO,
        GetDefectEmailAddress,
        Completion,
        WorkOrderAOD,
        CreateOHRWhenDelivering,
        XHireJourneyCreateStockItem,
        SaveDefect,
        GetDefectsList,
        JourneyRead,
        SaveCheckinPic,
        CBE_QUICK_OFF_HIRE_CHECK,
        OrderPickResultSet,
        OrderReturnResultSet,
        SearchForProject,
        BookIn,
        NonSerialisedBookInTransactionNeworkSupplierRecal,
        BookOutCorp,
        ChargeCodes,
        SaveTest,
        GetMobileSystemOptions,
        ContractSearch,
        STKU_AD_HOC_ACTION_STOCK_REGISTER,
        GetServiceTypeDetails,
        GET_OH_OFFICE_DESP_STOCK_CONTRACT_NUMBERS,
        GetDepotAccess,
        GET_OH_OFFICE_DESP_CHECK_UNIQUE_EXT_XH,
        WriteUserLocation,
        OffHire,
        GetStockItem,
        OffhireContract,
        DamageAdminSubmitCharges,
        TestItem,
        Print221Label,
        SearchForAdvancedStock,
        EditFMItem,
        CorpCreateWSJ,
        CreateNonSignatureMobileAction,
        CorpTextSearch,
        CorpExtXhSearch,
        GETDEPOTTRANSFERDETAILS,
        Book_In,
        FitterBooking,
        CustTrans,
        GET_EXTENDED_TEST_DEF,
        GetTestDefinitions,
        SavePhoto,
        BinLocationSearch,
        MOBGetTimesheetParms,
        SaveSignature,
        SearchSalesOrder,
        MOBGetChecklist,
        MOBGetTimesheetContracts,
        CostGroupSearch,
        CreateWorkshopJobDefaultAllocations,
        DriverSearch,
        SAVE_TEST_V5,
        SetBayForContract,
        MobileGetAllServiceInfo,
        CmdSaveSignatureProofOfDel,
        WorkshopSearch,
        GetLinkedServiceInfo,
        CmdSaveImagePOD,
        GetColourPalette,
        CmdSaveImageSignatureAction,
        DownloadPushMessages,
        BookinService,
        WorksOrderSearch,
        SAVE_DOC_IMAGE,
        TRANS_GET_BIN,
        DepotTransferGetHeader,
        CmdAddItemToContract,
        UpdateMessageStatus,
        CrossHirePickSearch,
        InspectionCompleted,
        CrossHireDown,
        CrossHireEnquiry,
        SalesOrderEnquiry,
        CrossHireDropSearch,
        MachineTransfer,
        MachineExchange,
        ReserviceOrder,
        TransferOffHireOrder,
        StockOrder,
        CallOffHireCollectionOnly,
        AllocationHasChanged,
        ScanSerialNumber,
        ShowerBadge,
        InspectionRequest,
        SwapOrder,
        ReceiveProblem,
        AddEnclosures,
        ViewStatus,
        SetAsReady,
        StockEnquiry,
        ReturnToMFG,
        TransferStaff,
        TransferLocation,
        OrderCollection,
        CheckMaintenance,
        OffHireLocation,
        Inspection,
        InspectionAndMaintenance,
        BeOutOfUseForRestOfDay,
        OutOfUseMaintenanceOil,
        OutOfUseMaintenanceScheduled,
        OutOfUseMaintenanceUnscheduled,
        AddAssets,
        LocationSwapper,
        HydraulicTester,
        TransportWaybills,
        WorkshopWizard,
        HireToSaleConversion,
        HireSaleContract,
        MultipleSaleAllocation,
        OFFICE_RETURN_ITEM,
        OFFICE_ISSUE_ITEM,
        OFFICE_ISSUE_WIZARD_ITEM,
        OFFICE_ASSET_COMMENT,
        SecureAssets,
        EnclosureAllocation,
        StockEntryByPostCode,
        OFFLINE_AMEND_EQUIPMENT,
        OFFLINE_SERVICEABLE_AMEND_EQUIPMENT,
        CHECK_ALERT,
        StockCountSheet,
        POInventoryAudit,
        POMultipleIssue,
        POMultipleIssueWithInventoryAudit,
        Issue,
        CheckIn,
        CustomerAddressLinesSearch,
        SupplierRecall,
        DepotTransferPartialSearchForItem,
        XIssue,
        GetOffHireRequest,
        StartWorksOrderCounterAppAndSendAttachedDocs,
        DepotTransferSearchForItem,
        Notes,
        LoadBay,
        TRANS_GET_DAMAGE_CODES,
        TRANS_GET_DAMAGE_CODES_ASYNC,
        TRANS_GET_CONTRACTS_FOR_DAMAGE_CREDIT,
        GetCostGroups,
        TestCodeSearch,
        CrossHireItemCollect,
        GetWorkshopJourney,
        TRANS_GET_CONTRACT_DAMAGE,
        SaveTestResultsForRental,
        TRANS_CUSTOMER_SEARCH,
        CompleteSupplierRecall,
        DownloadItems,
        TRANS_DOWNLOAD_CUSTOMERS,
        TRANS_CHECK_STOCK,
        GetLookups,
        LookupTestCodes,
        GetContractPhotos,
        ErrorEmail,
        SearchAssetForJobs,
        SearchAssetTemplate,
        WorkshopJobTypeSearch,
        WorkshopJobTemplates,
        GetSubGroup,
        GetServicePeriods,
        SaveSignatureActionImage,
        GetStockTakeItemsMultiple,
        GetClosedContractByPOD,
        UpdateOffHirePendingFlag,
        GetStockItemContracts,
        SetStepOnsite,
        CreatePackageGroup,
        WorkshopComplete,
        Get_SupplierAndBuyPrice,
        GetDepotFuelItems,
        Allocate,
        UpdateManualTileQuantity,
        GetFuelManagementRecord,
        QTimesheetEmpFinish,
        AddBinLocation,
        _HumanResourcesByUsername,
        WorkshopSearchForStockItem,
        GetStkDepots,
        BookInService,
        WorkshopGetActiveJobTemplates,
        FetchNonUniqueItemsForProcessingEx,
        CheckPackageGroup,
        GetNextAvailableItem,
        GetItemForReplacement,
        HireAllocationReplaceItems,
        HireAllocationPickedDecreased,
        HireAllocationClusterRemoval,
        taskstockreqreplace,
        CrystalExtendedTestDef,
        ContractBookIn,
        ContractBookOut,
        containerpacking,
        SendExtendedTestDef,
        Find_ApprovedPartsByNumber,
        ArchiveExtendedTestDef,
        DeallocateItem,
        AllocateSales,
        WEComCreateWorkshopJobs,
        BookTenancyInService,
        PHAHideCompletedItems,
        SaveJobForProgression,
        CompleteJobHeader,
        AddBookingAllocation,
        Timesheet,
        DeallocateCLI,
        UpdateBookingFaultStatus,
        LookUpApprovedPartsForStockItemInspectingWorkshop,
        SetBookingItemComplete,
        PrepCompleteRemoveLine,
        Image,
        WriteMail,
        AllocateItemToJob,
        AmendAllocationToJob,
        FitterBookingComplete,
        GET_JOB_NUMBER_V2,
        DeleteAllocationFromJob,
        JobSaveCorporate,
        FitterBookingItemComplete,
        UploadImage,
        ZWOUCOMP,
        ZPARTIALISSUED,
        FitterBookingOnSite,
        ZWORKSHOPJOBREMA,
        SearchForCollectionAddressForWSJ,
        SearchForCustomerAddressLinesForWSJ,
        AddTimeSheetInformation,
        ServiceBookIn,
        ActionImage,
        ActionSend,
        Add_Item,
        CheckStockPrepareToMobileJson,
        CollectionNotCounted,
        CompleteChecklist,
        CompleteChecklistSearch,
        CreateJobHdrCorporate,
        CreateJobHdrSpecialist,
        GetAllDefects,
        GetContract,
        GetItemAvailabilityPrepareToMobileJson,
        GetJobPhotos,
        GetPeople,
        GetServiceDues,
        GetServiceRecord,
        GetServicesDesPrepareToReportJson,
        GetTestDefinitionsByCode,
        GetTestPhotos,
        Get_Contract,
        Get_ItemService,
        Get_ServiceItem,
        ItemOrders,
        ItemTestHistory,
        PODItem,
        ProofOfDeliveryImage,
        ProofOfDeliverySend,
        ReceiveServicedItems,
        Save_BookedInItemforWorkshopCorporate,
        SearchCustomerAddressLines,
        SetOutOfService,
        StockCheckCustomerStockCreation,
        TestDefinition,
        Vouchers,
        WorksOrderReception,
        WorkshopCompleteTest,
        WorkshopCompleteWOP,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://elsara.com/webservices/elsaramobile/")]
    public enum ProductVersionEnum {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Corporate,
        
        /// <remarks/>
        Office,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void AllowLandscapeLoginCompletedEventHandler(object sender, AllowLandscapeLoginCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void DoElsaRaJSONTransactionCompletedEventHandler(object sender, DoElsaRaJSONTransactionCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void DoElsaRaTransactionCompletedEventHandler(object sender, DoElsaRaTransactionCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void DoElsaRaWriteTransactionCompletedEventHandler(object sender, DoElsaRaWriteTransactionCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GPSLogCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetAllDefectsCompletedEventHandler(object sender, GetAllDefectsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetLinkedURLsCompletedEventHandler(object sender, GetLinkedURLsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetServerDateTimeCompletedEventHandler(object sender, GetServerDateTimeCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void IsAvailableCompletedEventHandler(object sender, IsAvailableCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void LogoffCompletedEventHandler(object sender, LogoffCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void LogonCompletedEventHandler(object sender, LogonCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void PushMessageCompletedEventHandler(object sender, PushMessageCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void PushMessageItemsCompletedEventHandler(object sender, PushMessageItemsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void PushMessageReassignmentCompletedEventHandler(object sender, PushMessageReassignmentCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void RunWebServiceDiagnosticsCompletedEventHandler(object sender, RunWebServiceDiagnosticsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void WSBreakCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AllowLandscapeLoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal AllowLandscapeLoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DoElsaRaJSONTransactionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DoElsaRaJSONTransactionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DoElsaRaTransactionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DoElsaRaTransactionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaTranResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaTranResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DoElsaRaWriteTransactionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DoElsaRaWriteTransactionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaTranResultWrite Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaTranResultWrite)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetAllDefectsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetAllDefectsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaTranResultDefects Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaTranResultDefects)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetLinkedURLsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetLinkedURLsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaTranResultLinkedURLs Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaTranResultLinkedURLs)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetServerDateTimeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetServerDateTimeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public System.DateTime Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.DateTime)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IsAvailableCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal IsAvailableCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaWebServiceAvailEnum Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaWebServiceAvailEnum)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LogoffCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LogoffCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaLogonResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaLogonResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LogonCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LogonCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaLogonResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaLogonResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal PingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PushMessageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal PushMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaTranResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaTranResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PushMessageItemsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal PushMessageItemsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaTranResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaTranResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PushMessageReassignmentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal PushMessageReassignmentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public ElsaRaTranResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ElsaRaTranResult)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RunWebServiceDiagnosticsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal RunWebServiceDiagnosticsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
