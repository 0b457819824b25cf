/*
 * Plain holder pairing an item number and job item id with one meter reading.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class WorksOrderItemMeterReadings
    {
        public string ItemNo { get; set; }
        public string JobItemRecId { get; set; }
        public double MeterReading { get; set; }
    }
}
