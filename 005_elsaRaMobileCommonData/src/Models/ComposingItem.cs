/*
 * One supplied item and the quantity it adds to a composition line's TotalComposed.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class ComposingItem
    {
        public string ItemNumber { get; set; }

        public decimal Quantity { get; set; }
    }
}
