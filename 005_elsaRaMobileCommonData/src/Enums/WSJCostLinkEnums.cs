/*
 * What a cost is linked to, with None as 0 and the two link targets as 1 and 2.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class WSJCostLinkEnums
    {
        public enum CostLinkCorp
        {
            None = 0,
            HireContract = 1,
            SalesOrder = 2
        }
    }
}
