/*
 * Holds two decimal quantities, MobileColQTY and NotCounted, for the row given by ContItemsRecId.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CollectionNotCountedParameters
    {
        public decimal MobileColQTY { get; set; }
        public decimal NotCounted { get; set; }
        public string ContItemsRecId { get; set; }
    }
}
