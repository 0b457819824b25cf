/*
 * Pairs an optional database id with an int display string id.
 */
namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class SpinnerItem
  {
    public decimal? DatabaseId { get; set; }

    public int DisplayStringId { get; set; }
    
  }
}
