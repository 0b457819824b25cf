/*
 * Hire and Sales alias 2 and 1. Values 6 and 8 are unused, and subGroup ends the list at 11.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public enum ElsaRaGroupType
    {
        Item,
        SalesItemSubGroup,
        HireItemSubGroup,
        NotAGroup,
        ProdGrpHire,
        General,
        Hire = HireItemSubGroup,
        IsAElsaRaGroup = 7,
        Sales = SalesItemSubGroup,
        Combined = 9,
        ProdGrpSale,
        subGroup
    }
}
