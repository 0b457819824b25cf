/*
 * Supplies the single-item version of the off-hire quantities controller, reading items from
 * ItemOffHireItem rows. Items here have no accessories, so nothing beyond the item itself is
 * loaded or off-hired.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.AppBusinessServices.OffHire.TextManagers;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.Quantities
{
    public class OffHireQuantitiesFromItemController : OffHireQuantitiesControllerBase
    {
        public OffHireQuantitiesFromItemController(IAppServices session, OffHireItemHelper offHireItemHelper, IOffHireTextManager textManager, IImageLoader imageLoader, string parentStateKey)
            : base(session, offHireItemHelper, textManager, imageLoader, parentStateKey)
        {
        }

        protected override OffHireItem LoadItemModel(string itemKey)
        {
            // First throws when no row has the key, so a missing item ends in an exception rather
            // than a null result.
            return this.session.DBApp.GetTable<ItemOffHireItem>().First(x => x.Key == itemKey);
        }

        protected override List<AccessoryListItem> LoadItemAccessories()
        {
            // Returns an empty list rather than null, so State.Accessories can be enumerated
            // safely.
            return new List<AccessoryListItem>();
        }

        protected override void OffhireAccessories(OffHireItem parent)
        {
            // Item Offhire has no accessories!
        }
    }
}
