namespace elsaRa.Mobile.Core.Enquiry
{
    /// <summary>
    /// The filter the sale enquiry's advanced order search starts with; OrderSearch looks at all
    /// orders (the sales order search's no-filter value).
    /// </summary>
    public enum OrderSearchFilterEnum
    {
        OrderSearch = 0
    }
}
