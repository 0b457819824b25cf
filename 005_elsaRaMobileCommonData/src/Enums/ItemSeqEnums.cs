/*
 * Lists the item numbering modes, 0 to 7, each with an explicit value; NoAutoNumbering (0) is also
 * the value of an unset field.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class ItemSeqEnums
{
    public enum NumberingMode
    {
        NoAutoNumbering = 0,
        GlobalItem = 1,
        ItemPrefixGlobalSuffice = 2,
        SubGroupPrefixGlobalSuffix = 3,
        SubGroupPrefixSubGroupSuffix = 4,
        CustomSubGroupPrefixSubGroupSuffix = 5,
        ProductGroupPrefixProductGroupSuffix = 6,
        CustomProductGroupPrefixProductGroupSuffix = 7
    }
    }
}
