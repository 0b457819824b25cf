/*
 * Names four ways a list can be filtered by group, numbered 0 to 3 in declaration order.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class FilterTypeEnum
    {
        public enum FilterType
        {
            AnalysisGroup,
            ItemGroup,
            ItemGroupName,
            Groups
        }
    }
}
