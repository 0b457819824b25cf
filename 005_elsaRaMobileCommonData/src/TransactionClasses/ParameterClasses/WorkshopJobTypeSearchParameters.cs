/*
 * Carries one ExcludeBOM flag, false by default, for a workshop job type search.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class WorkshopJobTypeSearchParameters
    {
        public bool ExcludeBOM { get; set; }
    }
}
