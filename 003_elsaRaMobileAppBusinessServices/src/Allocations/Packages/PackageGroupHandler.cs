/*
 * Handles a scanned package code by matching the package group's items against the contract's
 * outstanding allocation lines, then allocating, adding or breaking the package depending on the
 * match and the user's answers. ProcessScan totals the remaining quantity per group code and marks
 * each package item as an allocation item, an error (more than remains) or an extra item. When
 * every item matches, it hands the items to packageGroupHelper.Process with AddItem and
 * AllocateItem as callbacks. Otherwise questions are raised through the controller: first whether
 * to add the extra items, unless adding is disabled, then whether to break the group. AllocateItem
 * spreads an item's quantity over unprocessed allocation lines through controller.Allocate.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Packages
{
    public class PackageGroupHandler
    {
        private IAppServices session;
        private IPackageGroup controller;
        private ItemHelper itemHelper;
        private IContractHelper contractHelper;
        private IPackageGroupHelper packageGroupHelper;
        /// <summary>
        /// Set to the scanned text on each scan and read later by the question callbacks, so a
        /// newer scan changes the code they pass.
        /// </summary>
        private string packageCode = string.Empty;
        private IHirePackingTextManager textManager;

        public PackageGroupHandler(IAppServices session, IPackageGroup controller, IContractHelper contractHelper, IPackageGroupHelper packageGroupHelper, IHirePackingTextManager textManager)
        {
            this.session = session;
            this.controller = controller;
            this.itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
            this.contractHelper = contractHelper ?? throw new System.ArgumentNullException("contractHelper");
            this.packageGroupHelper = packageGroupHelper ?? throw new System.ArgumentNullException("packageGroupHelper");
            this.textManager = textManager ?? throw new System.ArgumentNullException("textManager");
        }

        public bool ProcessScan(string scanText)
        {
            // Office sessions do not handle package scans. Returning false tells the caller the
            // scan was not taken as a package, the same answer as for an unknown code.
            if (session.IsOffice)
            {
                return false;
            }

            packageCode = scanText;
            PackageGroup group = packageGroupHelper.GetPackageGroup(scanText, false);
            if (group == null)
            {
                return false;
            }

            List<TempPackageGroupItem> items = group.Items.Select(a => new TempPackageGroupItem(a)).ToList<TempPackageGroupItem>();

            // These totals are per-scan copies, so decrementing QuantityRemaining below does not
            // change State.
            List<TempAllocationGroup> grps = GetTempGroups();
            foreach (TempPackageGroupItem item in items)
            {
                TempAllocationGroup grp = grps.FirstOrDefault(x => x.GroupCode == item.GrpCode);
                // Example: group A has 3 remaining and the package has two A items of 2 each. The
                // first becomes AllocationItem (2 <= 3) and leaves 1. The second becomes Error (2
                // > 1) and leaves -1. A third A item would be ExtraItem because nothing remains.
                // Group codes not on the contract are always ExtraItem.
                if (grp == null || grp.QuantityRemaining <= 0)
                {
                    item.Status = TempPackageGroupItem.AllocationStatus.ExtraItem;
                }
                else
                {
                    item.Status = item.Quantity <= grp.QuantityRemaining ? TempPackageGroupItem.AllocationStatus.AllocationItem : TempPackageGroupItem.AllocationStatus.Error;
                    grp.QuantityRemaining -= item.Quantity;
                }
            }

            // This takes the same Process call as the Yes answer to the add question; breaking the
            // group passes the two flags the other way round.
            if (items.All(x => x.Status == TempPackageGroupItem.AllocationStatus.AllocationItem))
            {
                packageGroupHelper.Process(items, true, false, this.packageCode, controller.State.Contract.Acct, controller.State.ContNo, AddItem, AllocateItem, controller.RaiseShowMessage);
            }
            else
            {
                ShowExtraItemsQuestion(items);
            }
            return true;
        }

        private List<TempAllocationGroup> GetTempGroups()
        {
            // Allocation lines are grouped by ItemNo, which is what package items' GrpCode is
            // matched against, here and in GetGroupForItem.
            return controller.State.ListItems.Where(x => x.ListItemType == ContractPrepListItemType.Allocation).GroupBy(a => a.ItemNo).Select(a => new TempAllocationGroup(a.Key, a.Sum(b => b.QuantityRemaining))).ToList();
        }

        private void ShowExtraItemsQuestion(List<TempPackageGroupItem> items)
        {
            string itemList = string.Empty;
            // Lists both error and extra items, one line each as "GrpCode ItemNo - Quantity".
            foreach (TempPackageGroupItem errorItem in items.Where(x => x.Status != TempPackageGroupItem.AllocationStatus.AllocationItem))
            {
                itemList += string.Format("{0} {1} - {2}{3}", errorItem.GrpCode, errorItem.ItemNo, errorItem.Quantity, System.Environment.NewLine);
            }

            // With AllocationCannotAdd set, the add question is skipped and the user goes straight
            // to the break question. Answering No to the add question also leads there.
            if (!session.MobileSystemOptions.AllocationCannotAdd)
            {
                PackageGroupQuestionEventArgs args = new PackageGroupQuestionEventArgs
                {
                    MessageType = PackageGroupQuestionEventArgs.MessageTypeEnum.AddItems,
                    Title = textManager.GetExtraItems(),
                    Message = itemList + textManager.GetAddItemsQuestion(),
                    ActionYes = delegate ()
                    {
                        packageGroupHelper.Process(items, true, false, this.packageCode, controller.State.Contract.Acct, controller.State.ContNo, AddItem, AllocateItem, controller.RaiseShowMessage);
                    },
                    ActionNo = delegate ()
                    {
                        AllowUserToBreak(itemList, items);
                    }
                };
                controller.RaiseShowPackageGroupQuestion(args);
                return;
            }
            AllowUserToBreak(itemList, items);
        }

        private void AllowUserToBreak(string itemList, List<TempPackageGroupItem> items)
        {
            // Answering No here leaves the scan with no further action.
            PackageGroupQuestionEventArgs args = new PackageGroupQuestionEventArgs
            {
                MessageType = PackageGroupQuestionEventArgs.MessageTypeEnum.BreakGroup,
                Title = textManager.GetExtraItems(),
                Message = itemList + textManager.GetBreakGroupQuestion(),
                ActionYes = delegate ()
                {
                    packageGroupHelper.Process(items, false, true, this.packageCode, controller.State.Contract.Acct, controller.State.ContNo, AddItem, AllocateItem, controller.RaiseShowMessage);
                },
                ActionNo = delegate ()
                {
                }
            };
            controller.RaiseShowPackageGroupQuestion(args);
        }

        private void AddItem(TempPackageGroupItem item)
        {
            // Looked up by ItemNo in the session depot; an item not found is skipped silently.
            StockItem stockItem = itemHelper.GetItem(item.ItemNo, session.Depot, StockItemEnums.SearchActive.Both, StockItemEnums.SearchUnique.Both);
            if (stockItem == null)
            {
                return;
            }
            string dummyString = Support.GetDummyRecId(session.AppSettings.ProductType) ;
            // The item is only committed through contractHelper with a shortage override; it is
            // not added to the controller's State here.
            AddedItem addedItem = new AddedItem { ItemNo = item.ItemNo, Quantity = item.Quantity, Description = stockItem.Description, OverrideShortage = true, ItemDepot = stockItem.Depot, InspRecId = dummyString };
            contractHelper.CommitAddItem(controller.State.Contract, addedItem, string.Empty, "0");
        }

        private void AllocateItem(TempPackageGroupItem item)
        {
            bool canAllocate = true;
            // Each pass takes the first unprocessed allocation line for the item's group and
            // allocates the smaller of the item quantity and that line's remaining quantity.
            // Example: an item of 5 against a line with 3 remaining allocates 3 and leaves
            // item.Quantity at 2, so the loop continues. It stops when the quantity reaches 0, or
            // when no line or stock item is found. item.Quantity is changed in place.
            while (canAllocate)
            {
                ContractPrepListItem group = GetGroupForItem(item);

                if (group != null)
                {
                    StockItem stockItem = itemHelper.GetItem(item.ItemNo, session.Depot, StockItemEnums.SearchActive.Both, StockItemEnums.SearchUnique.Both);
                    if (stockItem != null)
                    {
                        double quantity = item.Quantity;
                        if (item.Quantity > group.QuantityRemaining)
                        {
                            quantity = group.QuantityRemaining;
                        }
                        // Allocates with the shortage override on and no service-due override.
                        controller.Allocate(group, stockItem, quantity, true, false, "");
                        item.Quantity -= quantity;
                        if (item.Quantity <= 0)
                        {
                            canAllocate = false;
                        }
                    }
                    else
                    {
                        canAllocate = false;
                    }
                }
                else
                {
                    canAllocate = false;
                }
            }
        }

        public ContractPrepListItem GetGroupForItem(TempPackageGroupItem item)
        {
            // Returns the first allocation line whose ItemNo equals the package item's group code
            // and which is not fully processed, or null if there is none.
            return controller.State.ListItems.Where(x => x.FullyProcessed == false && x.ItemNo == item.GrpCode && x.ListItemType == ContractPrepListItemType.Allocation).FirstOrDefault();
        }
    }
}
