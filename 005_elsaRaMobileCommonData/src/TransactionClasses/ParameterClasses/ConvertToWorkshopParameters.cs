/*
 * Carries the ServiceRecid being converted, a nested JobCreationParameters, user and device ids,
 * the current job type and a double quantity.
 */
using elsaRa.Mobile.CommonData.Enums;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class ConvertToWorkshopParameters
    {
        public string ServiceRecid { get; set; }
        public JobCreationParameters JobCreationParameters { get; set; }
        public string Username { get; set; }
        public string DeviceId { get; set; }
        public WorkshopJobEnums.OfficeJobType CurrentJobType { get; set; }
        public double CurrentQuantity { get; set; }
        /// <summary>
        /// Images starts as an empty list, so it is never null unless a caller assigns null.
        /// </summary>
        public List<CreateMobileActionImageParameters> Images { get; set; } = new List<CreateMobileActionImageParameters>();
    }
}
