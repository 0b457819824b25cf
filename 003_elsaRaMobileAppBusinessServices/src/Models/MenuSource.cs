/*
 * Enumerates four menu sources; None is third, so its underlying value is 2.
 */
namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public enum MenuSource
    {
        Hire,
        OffHire,
        None,
        ReceiptAllocation
    }
}
