namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Stock item table of the office edition.
    /// </summary>
    public class StockItemOffice : StockItem
    {
    }
}
