/*
 * Replacement candidate for an exchange, used as the item type of
 * ElsaRaTranResultOHRExchangeReplacementItems.Data. The mapping constructor merges a contract item
 * with its stock record and attaches accessory entries of the same type. Strings default to empty
 * rather than null, while Accessories stays null on the parameterless constructor.
 */
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class OhrExchangeReplacementItem
    {
        public string InspRecId { get; set; } = string.Empty;
        
        public string ContNo { get; set; } = string.Empty;
        
        public string ItemNo { get; set; } = string.Empty;
        
        public string ItemDesc { get; set; } = string.Empty;
        public double Meter { get; set; }
        public int ItemType { get; set; }
        public string Barcode { get; set; } = string.Empty;
        public double DaysUnavailable { get; set; }
        public string InspParItem { get; set; } = string.Empty;
        public double Quantity { get; set; }
        public double RequiredImageCount { get; set; }
        public string SubGroup { get; set; } = string.Empty;
        /// <summary>
        /// Null unless the mapping constructor finds the contract item in OHNC status.
        /// </summary>
        public InvalidItemReason? InvalidItemFlag { get; set; }
        /// <summary>
        /// Nested entries of the same type. The mapping constructor stores the caller's list
        /// itself, which may be null.
        /// </summary>
        public List<OhrExchangeReplacementItem> Accessories { get; set; } 

        public enum InvalidItemReason
        {
            ActiveOhr
        }

        public OhrExchangeReplacementItem()
        {
        }

        /// <summary>
        /// Takes identifiers, description, type, quantity and parent item from contItem. Meter,
        /// barcode, days unavailable and group code come from stock, and mobileImages becomes
        /// RequiredImageCount. Both contItem and stock are dereferenced, so null for either throws
        /// NullReferenceException.
        /// </summary>
        public OhrExchangeReplacementItem(ContractItem contItem, StockItem stock, decimal? mobileImages, List<OhrExchangeReplacementItem> accessories)
        {
            this.InspRecId = contItem.InspRECID;
            this.ContNo = contItem.ContNo;
            this.ItemNo = contItem.ItemNo;
            this.ItemDesc = contItem.Description;
            this.Meter = stock.Meter.CastToDouble();
            this.ItemType = (int)contItem.Type;
            this.Barcode = stock.Barcode;
            this.DaysUnavailable = stock.DaysUnav;
            this.InspParItem = contItem.InspPARITEM;
            this.Quantity = contItem.Qty;
            this.RequiredImageCount = mobileImages.CastToDouble();
            this.SubGroup = stock.GrpCode;
            // Only OHNC sets the flag; any other status leaves InvalidItemFlag null.
            if (contItem.Status == ContractItem.StatusEnum.OHNC)
            {
                this.InvalidItemFlag = InvalidItemReason.ActiveOhr;
            }
            this.Accessories = accessories;
        }
    }
}
