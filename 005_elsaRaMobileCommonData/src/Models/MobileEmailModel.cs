/*
 * Record of a mobile email: date, type, related contract, job, item and document numbers, the
 * user, and an address list. DocNo is optional, and Addresses starts null.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.Common.Constants;

namespace elsaRa.Mobile.CommonData.Models
{
    public class MobileEmailModel : ModelBase
    {
        public DateTime Date { get; set; }
        public EmailType EmailType { get; set; }
        public string ContNo { get; set; }
        public string JobNo { get; set; }
        public string ItemNo { get; set; }
        public decimal? DocNo { get; set; }
        public string MobileUser { get; set; }
        public List<string> Addresses { get; set; }
    }
}
