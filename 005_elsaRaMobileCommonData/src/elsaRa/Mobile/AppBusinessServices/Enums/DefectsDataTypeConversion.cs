/*
 * Maps a defect type to a number: MandatoryInspection gives 1 and every other type gives 2.
 */
namespace elsaRa.Mobile.AppBusinessServices.Enums
{
    public static class DefectsDataTypeConversion
    {
        public static decimal ConvertDefectTypeToDecimal(this DefectsType type)
        {
            return type == DefectsType.MandatoryInspection ? 1 : 2;
        }
    }
}
