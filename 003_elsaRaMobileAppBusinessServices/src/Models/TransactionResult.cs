/*
 * Immutable outcome: a success flag and detail text, both fixed at construction.
 */
namespace elsaRa.Mobile.AppBusinessServices.Models
{
  public class TransactionResult
  {
    public bool Suceeded { get; }
    public string Details { get; }

    public TransactionResult(bool suceeded, string details)
    {
      Suceeded = suceeded;
      Details = details;
    }
  }
}
