/*
 * Journey entered by hand: title, delivery name, four address lines and postcode, internal and
 * external notes, journey number and a record id. It inherits Id and Key from ModelBase.
 */
using elsaRa.Mobile.CommonData.TransactionClasses;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ManualJourney : ModelBase
    {
        public string Title { get; set; }
        public string DelName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string DelPCode { get; set; }
        public string InternalNotes { get; set; }
        public string ExternalNotes { get; set; }
        public string JourneyNumber { get; set; }
        public string Recid { get; set; }
    }
}
