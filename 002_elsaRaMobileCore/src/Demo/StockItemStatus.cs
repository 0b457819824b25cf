namespace elsaRa.Mobile.Core.Demo
{
    /// <summary>
    /// Status codes the demo stock items carry, the same numbers as the corporate item status:
    /// available 0, on hire 1, and back in for repair 2.
    /// </summary>
    public enum StockItemStatus
    {
        Available = 0,
        OnHire = 1,
        ReturnedRepair = 2
    }
}
