/*
 * Types of job allocation line, numbered 1 to 4 like WorkshopJobEnums.CorporateJobAllocType; no
 * member is 0.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class JobAllocationsEnum
    {
        public enum Type
        {
            Materials = 1, // 'M'
            Labour = 2, // 'L'
            Text = 3, // 'T'
            Group = 4 // 'G'
        }
    }
}
