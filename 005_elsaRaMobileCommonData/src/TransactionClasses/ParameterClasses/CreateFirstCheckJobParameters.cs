/*
 * Settable inputs for one item's job: item details, the mobile user name, and the current date as
 * a DateTime, with the time kept separately as a string.
 */
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CreateFirstCheckJobParameters
    {
        public string ItemNo { get; set; }
        public string CIRecId { get; set; }
        public string ItemDescription { get; set; }
        public string ItemGrpCode { get; set; }
        public string MobileUserName { get; set; }
        public DateTime CurrentDate { get; set; }
        public string CurrentTime { get; set; }
    }
}
