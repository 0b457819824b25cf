/*
 * Immutable list entry holding a key, an item number and a description. The constructor checks its
 * inputs, and the type argument is used only for that check and is never stored.
 */
using System;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class AccessoryListItem : KeyedModelBase
    {
        public AccessoryListItem(string key, string itemNo, string description, string type = "")
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentException("Value was: " + key, "key");
            // A blank item number is accepted only when type equals Strings.Text; the key is
            // always required.
            if (string.IsNullOrWhiteSpace(itemNo) && type != Strings.Text) throw new ArgumentException("Value was: " + itemNo, "itemNo");

            this.Key = key;
            ItemNo = itemNo;
            Description = description;
        }

        public string ItemNo { get; }
        public string Description { get; }
    }
}
