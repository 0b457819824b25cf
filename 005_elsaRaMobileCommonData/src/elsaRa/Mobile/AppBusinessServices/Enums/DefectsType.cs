/*
 * Defect kinds are numbered 0 to 3 implicitly; Undefined is 0, the default of an unset field.
 */
namespace elsaRa.Mobile.AppBusinessServices.Enums
{
    public enum DefectsType
    {
        Undefined,
        MandatoryInspection,
        OperatedPlant,
        OperatedPlantInspection
    }
}
