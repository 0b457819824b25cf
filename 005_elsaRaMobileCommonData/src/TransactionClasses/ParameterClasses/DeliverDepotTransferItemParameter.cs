namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

/// <summary>
/// A single item being delivered on a depot transfer.
/// </summary>
public class DeliverDepotTransferItemParameter
{
    /// <summary>
    ///     If this is 0, then we know that the item is non-unique.
    /// </summary>
    public decimal Quantity { get; set; }

    /// <summary>
    /// Nullable, so a request may be sent without a record id.
    /// </summary>
    public string? RecId { get; set; }
}
