namespace elsaRa.Mobile.Core.Demo
{
    /// <summary>
    /// The product the demo data is set up as; its number is the product type it stands for, so
    /// Standard (0) is the corporate product whose stock tables the demo fills.
    /// </summary>
    public enum ElsaRaProduct
    {
        Standard = 0
    }
}
