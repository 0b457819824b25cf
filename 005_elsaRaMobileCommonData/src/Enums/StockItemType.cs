/*
 * Members have explicit codes up to AllItems 99, then take implicit values from Rental 100 to Both
 * 121.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum StockItemType
    {
        HireItems = 0,
        SaleItems = 1,
        Lost = 4,
        Template = 6,
        ConsignmentItems = 9,
        SaleItemsAndParts = 11,
        HireSalePartsCons = 12,
        NotFixedAssetLostSoldOrScrapped = 13,
        SalesFarLostSoldScrapped = 14,
        HireFarLostSoldScrapped = 15,
        SubGroupTemplates = 88,
        AllOwnStockItems = 97,
        AllCustomerOwnedItems = 98,
        AllItems = 99,
        /// <summary>
        /// Rental and each member after it count on from AllItems, so inserting one here renumbers
        /// the rest.
        /// </summary>
        Rental,
        All,
        ItemComponent,
        Other,
        ServiceJob,
        EngineerSub,
        Item,
        NonUnique,
        Unique,
        Equipment,
        NonUniqueWithConStock,
        CompositeAndUnique,
        ComponentGroups,
        Inspection,
        NotServiceOrRepair,
        Collected,
        ParentItem,
        Accessory,
        /// <summary>
        /// None is 118, not 0; the default value of this type is HireItems.
        /// </summary>
        None,
        ForSale,
        Hire,
        Both
    }
}
