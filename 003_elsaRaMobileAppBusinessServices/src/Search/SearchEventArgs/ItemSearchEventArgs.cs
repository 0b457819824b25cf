/*
 * Carries the stock item found by an item search to event handlers; ItemFound is true exactly when
 * Item is not null.
 */
using System;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs
{
	public class ItemSearchEventArgs : EventArgs
	{
		public ItemSearchEventArgs(StockItem item)
		{
			Item = item;
		}

		public StockItem Item { get; set; }
		public Boolean ItemFound { get { return (Item != null ? true : false); } }
	}
}
