/*
 * Abstract base for a screen that shares a composing item's quantity among allocation items. Every
 * bound property reads or writes through Details, so Details must be set before any getter runs.
 * Each setter also raises change notices for the enable flags that depend on it, so the controls
 * update together.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition.Allocation
{
    public abstract class ComposedItemAssemblyAllocationControllerBindingBase : AssemblyControllerBase
    {
        public ComposingItemDetails Details { get; protected set; }

        private decimal quantityLeftToAllocate;

        #region Enable Controls

        public bool EnableQuantityControls
        {
            get
            {
                return ActiveItem != null;
            }
        }

        public bool EnableSearchControl
        {
            get
            {
                // For example, a Choice group with Quantity 10 and allocations of 4 and 6 leaves
                // 0, which turns search off.
                return Details.Type == CommonData.Enums.SubGroupCompositionType.Choice && QuantityLeftToAllocate != 0;
            }
        }

        public bool EnableSaveControl
        {
            get
            {
                // Saving needs a selected item with a quantity above zero.
                return ActiveItem != null && ActiveItemQuantity > 0;
            }
        }

        #endregion Enable Controls

        #region Properties

        public string Code
        {
            get
            {
                return Details.ItemNo;
            }
            set
            {
                Details.ItemNo = value;
                RaisePropertyChanged(() => Code);
            }
        }

        public decimal ActiveItemQuantity
        {
            get
            {
                // Gives 0 when no item is selected, but the setter needs ActiveItem to be
                // non-null.
                return ActiveItem?.Quantity ?? 0;
            }
            set
            {
                ActiveItem.Quantity = value;
                RaisePropertyChanged(() => ActiveItemQuantity);
                RaisePropertyChanged(() => EnableSaveControl);
            }
        }

        public decimal QuantityLeftToAllocate
        {
            get
            {
                // Computed fresh on every read: Quantity 10 with allocations 3 and 2 gives 5.
                return Details.Quantity - AllocationItems.Sum(a => a.Quantity);
            }
        }

        public AllocationItem ActiveItem
        {
            get
            {
                return Details.ActiveItem;
            }
            set
            {
                Details.ActiveItem = value;
                RaisePropertyChanged(() => ActiveItem);
                RaisePropertyChanged(() => ActiveItemQuantity);
                // The quantity and save flag depend on the selected item, so they are raised here
                // as well.
                RaisePropertyChanged(() => EnableSaveControl);
            }
        }

        public List<AllocationItem> AllocationItems
        {
            get
            {
                return Details.AllocationItems;
            }
            set
            {
                Details.AllocationItems = value;
                RaisePropertyChanged(() => AllocationItems);
                // The search flag depends on the remaining quantity, which the new list changes.
                RaisePropertyChanged(() => EnableSearchControl);
            }
        }

        #endregion Properties

        #region Helper Classes

        public class ComposingItemDetails
        {
            public string ComposingItemRecId { get; set; }
            public string ItemNo { get; set; }
            public decimal Quantity { get; set; }
            public AllocationItem ActiveItem { get; set; }
            public List<AllocationItem> AllocationItems { get; set; }
            public CommonData.Enums.SubGroupCompositionType Type { get; set; }
        }

        public class AllocationItem
        {
            public string ItemNumber { get; set; }
            public decimal Quantity { get; set; }
            public string Description { get; set; }
        }

        #endregion Helper Classes
    }
}
