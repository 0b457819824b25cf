/*
 * Pairs the contract prep list item being replaced with its replacement.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class ReplaceItemsDTO
    {
        public ContractPrepListItem OldItem { get; set; }

        public ContractPrepListItem NewItem { get; set; }

    }
}
