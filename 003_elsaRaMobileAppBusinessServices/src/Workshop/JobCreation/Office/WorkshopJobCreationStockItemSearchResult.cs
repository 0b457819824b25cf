using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office
{
    /// <summary>
    /// One stock item found for a new workshop job, with its sub group and, for customer owned
    /// items, the customer. It is handed to the job creation screen as JSON.
    /// </summary>
    public class WorkshopJobCreationStockItemSearchResult : IWorkshopJobCreationStock
    {
        public string ItemNo { get; set; }

        public string RecId { get; set; }

        public StockItemEnums.ItemType Type { get; set; }

        public string SerialNo { get; set; }

        public string Description { get; set; }

        public string Description2 { get; set; }

        public string Description3 { get; set; }

        public string ExternalMemo { get; set; }

        public decimal Meter { get; set; }

        public int MobileImages { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerName { get; set; }

        public double Unique { get; set; }

        public string CustomerDefaultEmail { get; set; }

        public string ServiceDefaultEmail { get; set; }

        public string SubGroup { get; set; }

        /// <summary>
        /// The result as JSON, the form in which job creation receives the chosen item.
        /// </summary>
        public string GetJSON() => JsonConvert.SerializeObject(this);
    }
}
