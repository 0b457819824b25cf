/*
 * Holds the status, type, availability and search enums for stock items, with separate numbering
 * for corporate, office and mobile use. Several enums share names but not numbers, so converting
 * between them needs mapping by name rather than a cast.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class StockItemEnums
{
    /// <summary>
    /// Values run 0 to 3 and then jump to 9. InQuarantine follows as 10, then OwnUse is set to 12,
    /// with InComposedItem at 13 and Disassembled at 14.
    /// </summary>
    public enum CorporateItemStatus // StkItem.Status
    {
        Available = 0,
        OnHire,
        InRepair,
        InService,
        InTransit = 9,
        InQuarantine,
        OwnUse = 12,
        InComposedItem,
        Disassembled
    }

    /// <summary>
    /// Numbered 0 to 6 in order, so InTransfer is 4 and SwapTo is 6; OfficeOHStatus repeats the
    /// first four.
    /// </summary>
    public enum CorporateOHStatus // StockLoc.Status
    {
        Available = 0,
        OnHire,
        InRepair,
        InService,
        InTransfer,
        InQuarantine,
        SwapTo
    }

    /// <summary>
    /// These four names use the same numbers as in VirtualStatusEnum.VirtualStatus (0, 1, 7 and 9),
    /// so a cast between the two keeps each name.
    /// </summary>
    public enum CorporateVStatus // Virtual Status
    {
        Available = 0,
        OnHire,
        Inbound = 7,
        AwaitingOffHire = 9
    }

    public enum GroupAvailability
    {
        NotAvailable = 0,
        Available = 1,
        NotAvailableCanOverride = 2
    }

    public enum ItemAvailability
    {
        NotAvailable = 0,
        Available = 1,
        NotAvailableCanOverride = 2,
        AlreadyOnContract = 3,
        AllocatedUniqueItem = 4,
        /// <summary>
        /// Members are implicit from here: NonStockNotInRange is 5 and OverrideRequired at the end
        /// is 34. Names that differ only in case are distinct values: AlreadyAdded is 19 but
        /// ALREADYADDED is 29, and UNAVAILABLE is 30 while Unavailable aliases NotAvailable (0).
        /// </summary>
        NonStockNotInRange,
        DuplicateUnique,
        Unknown,
        DoOverBooked,
        OKToOverride,
        Nothing,
        LinkedItem,
        WithinLimit,
        NoStock,
        ShortageOverridable,
        AlreadyUsed,
        AvailabilityCheckNotCompleted,
        None,
        AdHocShortage,
        AlreadyAdded,
        Shortage,
        Reserved,
        OverBookedWithinPeriod,
        NotEnoughItem,
        AlreadyThere,
        ContextDependent,
        StockUnavailable,
        ServiceMessageApplies,
        UNAVAILABLEQTY,
        ALREADYADDED,
        UNAVAILABLE,
        NotLinked,
        Insufficient,
        NoneAvailable,
        OverrideRequired,
        ItemAlreadyOnContract = AlreadyOnContract,
        Unavailable = NotAvailable
    }

    public enum ItemStatus
    {
        /// <summary>
        /// Numbered 0 to 17 in order. OnHire is 3 here but 1 in CorporateItemStatus.
        /// </summary>
        NotAvailable = 0, //Use this one only if junk
        Allocated, // Similar to RESERVED or BOOKED
        InTransit,
        OnHire,
        OHNC,
        InRepair,
        InService,
        Sold,
        Lost,
        Scrapped,
        Returned,
        Consignment,
        ElsaRaStatus,
        InComposedItem,
        Disassembled,
        OnSiteService,
        OnSiteRepair,
        InRepairSupplierRecall = 17
    }

    public enum ItemType
    {
        Hire = 0,
        Sale = 1,
        FAROnly = 2,
        Sold = 3,
        Lost = 4,
        Crew = 5,
        Template = 6,
        Scrapped = 7,
        Returned = 8,
        CustomerOwned = 9,
        Consumable = 10,
        Parts = 11,
        /// <summary>
        /// Members are implicit from Asset at 12 through Composite at 23. Accessory and CU alias
        /// CustomerOwned (9), Combination is set to 26 and Goods follows as 27, so 24 and 25 are
        /// unnamed.
        /// </summary>
        Asset,
        NewOfficeStock,
        Vehicle,
        Restricted3,
        Restricted5,
        Restricted2,
        Composed,
        Restricted7,
        NonUnique,
        Unique,
        LowCostUnique,
        Composite,
        Accessory = CustomerOwned,
        CU = CustomerOwned,
        Combination = 26,
        Goods
    }

    /// <summary>
    /// Departs from ItemType at 6: Scrapped is 6 and Returned 7, where ItemType has 7 and 8.
    /// </summary>
    public enum ItemTypeOffice
    {
        Hire = 0,
        Sale = 1,
        FAROnly = 2,
        Sold = 3,
        Lost = 4,
        Crew = 5,
        Scrapped = 6,
        Returned = 7,
        Resource = 8,
        CustomerOwned = 9
    }

    /// <summary>
    /// Numbering leaves ItemType's after Returned (8): Resource is 9 and CustomerOwned 10, so a
    /// cast of MobileItemType.CustomerOwned to ItemType gives Consumable.
    /// </summary>
    public enum MobileItemType
    {
        Hire = 0,
        Sale = 1,
        FAROnly = 2,
        Sold = 3,
        Lost = 4,
        Crew = 5,
        Template = 6,
        Scrapped = 7,
        Returned = 8,
        Resource = 9,
        CustomerOwned = 10,
        Consumable = 11,
        Parts = 12,
        HireStockItem,
        SaleStockItem
    }

    /// <summary>
    /// Type of an office contract item, as Support.ConvertOfficeContItemTypeToStockType reads it.
    /// </summary>
    public enum OfficeItemTypestatus
    {
        Unknown = 0,
        Known = 1,
        TestEquip = 2
    }

    public enum OfficeOHStatus
    {
        Available = 0,
        OnHire,
        InRepair,
        InService
    }

    /// <summary>
    /// Only 0 to 2 are base values. The aliases repeat those, Ignore is 5, and NoSearch is set to
    /// 10, which makes AllItems 11 and DateAndStatusActive 13.
    /// </summary>
    public enum SearchActive
    {
        InActive = 0,
        Active = 1,
        Both = 2,
        DontMind = Both,
        ActiveExactOnly = Active,
        Ignore = 5,
        OnlyActive = Active,
        ActiveOnly = Active,
        Yes = Active,
        No = InActive,
        NoSearch = 10,
        AllItems,
        UseConfigurationSetting,
        DateAndStatusActive,
        ACTIVE = Active
    }

    /// <summary>
    /// Members are declared out of numeric order. HireItems, SaleItems, Lost and Template match
    /// ItemType's 0, 1, 4 and 6. Members after DontMind count up from 101 to 134, with None at 120,
    /// so an unset field reads as HireItems rather than None.
    /// </summary>
    public enum SearchType
    {
        AllItems = 99,
        ConsignmentItems = 9,
        HireFarLostSoldScrapped = 15,
        HireItems = 0,
        HireSalePartsCons = 12, // Example case for all the API calls that searched for either Hire, Sales, Parts or Consummable
        NotFixedAssetLostSoldOrScrapped = 13, // Not Fixed Asset, Lost, Sold, Scrapped
        SubGroupTemplates = 88,
        SalesFarLostSoldScrapped = 14,
        Lost = 4,
        SaleItems = 1,
        SaleItemsAndParts = 11,
        Template = 6,
        DontMind = 100,
        SalesAllocation,
        RentalAllocation,
        CollectionAllocation,
        RouteRentalAllocation,
        RouteSalesAllocation,
        RouteCollectionAllocation,
        Basic,
        POD,
        AnyIncludingHire,
        HireSaleDamageSalesCharges,
        Purchase,
        Spares,
        Sale,
        CategoryUoM,
        ActiveFit,
        Gprs,
        Vehicle,
        NotValidated,
        NotOnHire,
        None,
        NotServiceOrRepair,
        AdditionalChargesControllerRequest,
        DependOnMainSearchType,
        AdditionalCharges,
        Container,
        TransferOut,
        COLLECTED,
        IDNETIFIERONLY,
        ACCESSORY,
        StockCollected,
        ParentItem,
        All,
        X,
        AvailableToHire
    }

    /// <summary>
    /// Ignore is 5, as in SearchActive, but the later numbers differ: IncludeRecurring is 6,
    /// NoSearch 11, AllItems 13 and UniqueFirst 15.
    /// </summary>
    public enum SearchUnique
    {
        NonUnique = 0,
        Unique = 1,
        Both = 2,
        DontMind = Both,
        UniqueOnly = Unique,
        Ignore = 5,
        IncludeRecurring,
        ItemUnique = Unique,
        Yes = Unique,
        No = NonUnique,
        NotValidated = 10,
        NoSearch,
        Any,
        AllItems,
        UseConfigurationSetting,
        UniqueFirst,
        UNIQUE = Unique
    }

    public enum Unique
    {
        NonUnique = 0,
        Unique = 1
    }
}
}
