/*
 * Composition kinds: Item 0, Group 1, SubGroup 2 and Choice 3.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SubGroupCompositionType
    {
        Item = 0,
        Group = 1,
        SubGroup,
        Choice
    }
}
