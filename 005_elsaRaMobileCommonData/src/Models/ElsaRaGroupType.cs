namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Implicit values Item 0, SalesItemSubGroup 1, HireItemSubGroup 2.
    /// </summary>
    public enum ElsaRaGroupType
    {
        Item,
        SalesItemSubGroup,
        HireItemSubGroup,
        NotAGroup,
        ProdGrpHire,
        General,
        Hire,
        IsAElsaRaGroup,
        Sales,
        Combined,
        ProdGrpSale,
        subGroup
    }
}
