/*
 * Carries a stock item search result to event handlers; ItemFound is true exactly when Item is not
 * null, so handlers can test for a miss.
 */
using System;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs
{
	public class ItemSearchResultSearchEventArgs : EventArgs
	{
		public ItemSearchResultSearchEventArgs(StockItemSearchResult item)
		{
			Item = item;
		}

		public StockItemSearchResult Item { get; set; }
		public bool ItemFound { get { return (Item != null ? true : false); } }
	}
}
