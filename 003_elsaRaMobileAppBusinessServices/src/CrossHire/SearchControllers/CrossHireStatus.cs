namespace elsaRa.Mobile.AppBusinessServices.CrossHire.SearchControllers
{
    /// <summary>
    /// The stages of a cross hire issue order as stored in CrossHireSearchResult.Status: packed by
    /// the supplier and waiting to be picked up, out on hire, and on its way back in.
    /// </summary>
    public static class CrossHireStatus
    {
        public const int Packed = 1;

        public const int OutOnHire = 2;

        public const int Inwards = 3;
    }
}
