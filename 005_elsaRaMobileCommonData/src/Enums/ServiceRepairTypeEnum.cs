/*
 * No member has the value 0, so the default value has no name. The InHouse names alias 3 and 2.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum ServiceRepairTypeEnum
    {
        Repair = 2,
        Service = 3,
        SupplierRecall = 8,
        OnSiteRepair = 12,
        OnSiteService = 13,
        WarrantyReturn = 16,
        InHouseService = Service,
        InHouseRepair = Repair
    }
}
