/*
 * Advanced search request tied to one contract. ContNo and SearchType are set in the constructor
 * and have private setters, so outside code cannot change them later.
 */
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ShowContItemAdvancedSearchEventArgs : ShowAdvancedSearchEventArgs
    {
        public ShowContItemAdvancedSearchEventArgs(string contNo, ContractItemSearchType searchType)
        {
            ContNo = contNo;
            SearchType = searchType;
        }

        public string ContNo { get; private set; }
        public ContractItemSearchType SearchType { get; private set; }
    }
}
