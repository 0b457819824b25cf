namespace elsaRa.Mobile.CommonData.Enums
{
    /// <summary>
    /// CorporateJobHdrStatus and CorporateJobItemType are declared in WorkshopJobEnums.StatusesAndTypes.cs, with
    /// explicit values (CorporateJobItemType runs 1 to 17 and DirectAllocations is 99).
    /// </summary>
    public partial class WorkshopJobEnums
    {

    }
}
