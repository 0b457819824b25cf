/*
 * Supplies the contract version of the off-hire quantities controller, reading items and
 * accessories from ContractOffHireItem rows. Accessories are rows whose ParentRecId equals the
 * parent's InspRecId. When the system option allows, saving a parent off-hires each accessory and
 * then, depth first, that accessory's own accessories.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.Quantities
{
    public class OffHireQuantitiesFromContractController : OffHireQuantitiesControllerBase
    {
        public OffHireQuantitiesFromContractController(IAppServices session, OffHireItemHelper offHireItemHelper, IOffHireTextManager textManager, IImageLoader imageLoader, string parentStateKey)
            : base(session, offHireItemHelper, textManager, imageLoader, parentStateKey)
        {
        }

        protected override OffHireItem LoadItemModel(string itemKey)
        {
            // First throws when no row has the key, so a missing item ends in an exception rather
            // than a null result.
            return this.session.DBApp.GetTable<ContractOffHireItem>().First(x => x.Key == itemKey);
        }

        protected override List<AccessoryListItem> LoadItemAccessories()
        {
            string recId = ((ContractOffHireItem)this.State.Item).InspRecId;

            // ToList runs the database query first, so the projection into AccessoryListItem
            // happens in memory.
            return this.session.DBApp.GetTable<ContractOffHireItem>().Where(x => x.ParentRecId == recId)
                .ToList()
                .Select(a => new AccessoryListItem(a.Key, a.ItemNo, a.ItemDesc, ""))
                .ToList();
        }

        protected override void OffhireAccessories(OffHireItem parent)
        {
            ContractOffHireItem parentAsContractOffHireItem = (ContractOffHireItem)parent;
            if (!this.session.SystemOptions.AutomaticallyOffhireAccessories)
            {
                return;
            }

            foreach (ContractOffHireItem offHireItem in
                    session.DBApp.GetTable<ContractOffHireItem>().Where(x => x.ParentRecId == parentAsContractOffHireItem.InspRecId).ToList())
            {
                // Example with 10 on site: Quantity 4 gives QuantityOK 4, since the expression
                // reduces to Quantity. Quantity 0 on a non-sale item gives QuantityOK 10. A sale
                // item with Quantity 0 that is not yet marked sold is recorded as 10 sold when the
                // option is on.
                if (offHireItem.Quantity > 0 || (offHireItem.Quantity == 0 && session.SystemOptions.OHSaleItemsAsSoldNotReturned && offHireItem.SalesItemsSold && (offHireItem.Type == ContractItem.TypeEnum.Sales || offHireItem.IsSale)))
                {
                    offHireItem.QuantityOK = offHireItem.QuantityOnSite - (offHireItem.QuantityOnSite - offHireItem.Quantity);
                }
                else if (offHireItem.Type != ContractItem.TypeEnum.Sales && !offHireItem.IsSale)
                {
                    offHireItem.QuantityOK = offHireItem.QuantityOnSite - offHireItem.Quantity;
                }
                else if (session.SystemOptions.OHSaleItemsAsSoldNotReturned)
                {
                    offHireItem.QuantitySold = offHireItem.QuantityOnSite;
                    offHireItem.SalesItemsSold = true;
                }

                // The transaction figure always follows QuantityOK, including when only the sold
                // values changed.
                offHireItem.TransactionQuantityOK = offHireItem.QuantityOK;
                session.DBApp.Save(offHireItem);
                // Recursion off-hires accessories of accessories, using the same option check at
                // each level.
                OffhireAccessories(offHireItem);
            }
        }
    }
}
