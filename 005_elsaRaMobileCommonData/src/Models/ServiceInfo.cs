/*
 * The current service state for an item and test code: a colour value, a due date, a period type
 * from ServiceTypeEnums and a service code.
 */
using elsaRa.Mobile.CommonData.Enums;
using System;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ServiceInfo : ModelBase
    {
        #region Properties

        public string ItemNo { get; set; }

        public string TestCode { get; set; }

        public decimal CurrentColour { get; set; }

        public DateTime CurrentDueDate { get; set; }

        public ServiceTypeEnums.PerType PerType { get; set; }

        public string ServiceCode { get; set; }
        #endregion
    }
}
