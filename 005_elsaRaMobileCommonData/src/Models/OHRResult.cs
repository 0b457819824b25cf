/*
 * Carries one request header with its number, account, delivery name, five address lines,
 * postcode, contact, telephone, mobile and email, plus its item lines in OHRItemResults.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Interfaces;

namespace elsaRa.Mobile.CommonData.Models
{
    public class OHRResult : ModelBase
    {
        public string OHReqNo { get; set; }
        public string Acct { get; set; }
        public string AcctName { get; set; }
        public string DelName { get; set; }
        public string DelAddr1 { get; set; }
        public string DelAddr2 { get; set; }
        public string DelAddr3 { get; set; }
        public string DelAddr4 { get; set; }
        public string DelAddr5 { get; set; }
        public string DelPCode { get; set; }
        public string DelCont { get; set; }
        public string DelTel { get; set; }
        public string CRMDelMobNo { get; set; }
        public string CRMDelEmail { get; set; }
        /// <summary>
        /// Not initialised here, so it stays null until a list is assigned.
        /// </summary>
        public List<OHRItemResults> OHRItemResults { get; set; }

    }
}
