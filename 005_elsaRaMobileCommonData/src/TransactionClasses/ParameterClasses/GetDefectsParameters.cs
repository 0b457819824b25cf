/*
 * Holds the item number, search text and a DefectsType value that selects which defects to fetch.
 */
using elsaRa.Mobile.AppBusinessServices.Enums;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetDefectsParameters
{
    public string ItemNo { get; set; }
    public string TestSearchText { get; set; }
    public DefectsType Type { get; set; }
}
