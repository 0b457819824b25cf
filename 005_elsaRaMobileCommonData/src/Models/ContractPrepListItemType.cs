/*
 * Pickable aliases ItemToPick 2 and Hire aliases SubGroup 1. Value 7 is unused, and PickableItem
 * is a distinct 11.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public enum ContractPrepListItemType
    {
        NotShown = 0,
        SubGroup = 1,
        ItemToPick = 2,
        Text = 3,
        Item = 4,
        Stock,
        ItemGroup,
        Pickable = ItemToPick,
        Composed = 8,
        Allocation,
        GroupItem,
        PickableItem,
        Header,
        Collection,
        AdHocCharge,
        Hire = SubGroup
    }
}
