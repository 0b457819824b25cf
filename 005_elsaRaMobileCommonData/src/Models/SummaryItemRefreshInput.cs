using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// What ContractPrepListItem.CreateSummaryItems reads from one item to fold it into the
    /// summary. The transaction inputs are the item's own list, not a copy.
    /// </summary>
    public class SummaryItemRefreshInput
    {
        public SummaryItemRefreshInput(ContractPrepListItem item)
        {
            ItemNo = item.ItemNo;
            Description = item.Description;
            ListItemType = item.ListItemType;
            TotalQuantityToProcess = item.TotalQuantityToProcess;
            ServerQuantityPicked = item.ServerQuantityPicked;
            TransactionInputs = item.TransactionInputs;
        }

        public string ItemNo { get; }
        public string Description { get; }
        public ContractPrepListItemType ListItemType { get; }
        public double TotalQuantityToProcess { get; }
        public double ServerQuantityPicked { get; }
        public List<ContractPrepTranInput> TransactionInputs { get; }
    }
}
