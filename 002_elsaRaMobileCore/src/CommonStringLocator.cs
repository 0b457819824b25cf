/*
 * Turns the status and type enums of contracts, contract items, works orders, works order items
 * and allocations, recent items and order items into display text taken from
 * Common.Resources.Strings, as extension methods called directly on each model. Most methods are a
 * single switch whose default yields the Unknown string, so any value not listed still produces a
 * label. The contract item and order item status methods add rules on top, letting the item type,
 * the quantity on site or the parent contract or order status replace the plain status label.
 * GetDetails builds a multi-part summary line for a job wizard allocation rather than a single
 * label. None of the methods keeps state, so they can be called in any order.
 */
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.Core
{
    public static class CommonStringLocator
    {
        /// <summary>
        /// Maps only the contract's own status; unlike the contract item version below, no other
        /// field changes the result.
        /// </summary>
        public static string StatusName(this Contract contract)
        {
            switch (contract.Status)
            {
                case Contract.StatusEnum.Quote:
                    return Common.Resources.Strings.Quote;
                case Contract.StatusEnum.Entered:
                    return Common.Resources.Strings.Entered;
                case Contract.StatusEnum.OnHire:
                    return Common.Resources.Strings.OnHire;
                case Contract.StatusEnum.OffHired:
                    return Common.Resources.Strings.OffHired;
                case Contract.StatusEnum.Complete:
                    return Common.Resources.Strings.Complete;
                case Contract.StatusEnum.Abandoned:
                    return Common.Resources.Strings.Abandoned;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        /// <summary>
        /// Subgroup uses the Subgrp resource; the first seven cases are repeated in
        /// OrderItem.TypeName further down, so a label change for those types has to be made in
        /// both places.
        /// </summary>
        public static string TypeName(this ContractItem contItem)
        {
            switch (contItem.Type)
            {
                case ContractItem.TypeEnum.Hire:
                    return Common.Resources.Strings.Hire;
                case ContractItem.TypeEnum.XHire:
                    return Common.Resources.Strings.XHire;
                case ContractItem.TypeEnum.Subgroup:
                    return Common.Resources.Strings.Subgrp;
                case ContractItem.TypeEnum.Sale:
                    return Common.Resources.Strings.Sale;
                case ContractItem.TypeEnum.Document:
                    return Common.Resources.Strings.Document;
                case ContractItem.TypeEnum.Text:
                    return Common.Resources.Strings.Text;
                case ContractItem.TypeEnum.Crew:
                    return Common.Resources.Strings.Crew;
                case ContractItem.TypeEnum.SaleSubgroup:
                    return Common.Resources.Strings.SaleSubGroup;
                case ContractItem.TypeEnum.Stage:
                    return Common.Resources.Strings.Stage;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        /// <summary>
        /// Derives the label in three passes, and each pass can overwrite the one before: a switch
        /// on the item status, a Sale-only adjustment based on QtyOnSite, and finally the parent
        /// contract status. Because the last pass wins, the order of the three blocks matters.
        /// </summary>
        public static string StatusName(this ContractItem contItem)
        {
            string status;
            switch (contItem.Status)
            {
                case ContractItem.StatusEnum.Unallocated:
                    // For an unallocated item, the label depends on whether the item is one of the
                    // two subgroup types.
                    if (contItem.Type == ContractItem.TypeEnum.Subgroup || contItem.Type == ContractItem.TypeEnum.SaleSubgroup)
                        status = Common.Resources.Strings.Unallocated;
                    else
                        status = Common.Resources.Strings.Allocated;
                    break;
                case ContractItem.StatusEnum.OnHire:
                    status = Common.Resources.Strings.OnHire;
                    break;
                case ContractItem.StatusEnum.OffHired:
                    status = Common.Resources.Strings.OffHired;
                    break;
                case ContractItem.StatusEnum.Exchanged:
                    status = Common.Resources.Strings.Exchanged;
                    break;
                case ContractItem.StatusEnum.OnHireNotConfirmed:
                    status = Common.Resources.Strings.OHNC;
                    break;
                case ContractItem.StatusEnum.TemporarilyOffSite:
                    status = Common.Resources.Strings.TSWI;
                    break;
                case ContractItem.StatusEnum.GoodsIn:
                    status = Common.Resources.Strings.GoodsIn;
                    break;
                case ContractItem.StatusEnum.Abandoned:
                    status = Common.Resources.Strings.Abandoned;
                    break;
                case ContractItem.StatusEnum.Quote:
                    status = Common.Resources.Strings.Quote;
                    break;
                case ContractItem.StatusEnum.Allocated:
                    status = Common.Resources.Strings.Quote;
                    break;
                default:
                    status = Common.Resources.Strings.Unknown;
                    break;
            }

            // For Sale items, the OnHire and OffHired labels from the first switch are replaced
            // using QtyOnSite; every other status and type keeps the label chosen above.
            switch (contItem.Type)
            {
                case ContractItem.TypeEnum.Sale:
                    if (contItem.Status == ContractItem.StatusEnum.OnHire)
                    {
                        // The int cast drops any fraction before the zero test, so a quantity such
                        // as 0.4 counts as zero and gives Sold, while 3 gives Delivered.
                        if ((int)contItem.QtyOnSite == 0)
                            status = Common.Resources.Strings.Sold;
                        else
                            status = Common.Resources.Strings.Delivered;
                    }
                    else if (contItem.Status == ContractItem.StatusEnum.OffHired)
                    {
                        // Here the raw value is compared without a cast: any positive quantity,
                        // even a fraction, gives Sold, and zero or less gives Returned.
                        if (contItem.QtyOnSite > 0)
                            status = Common.Resources.Strings.Sold;
                        else
                            status = Common.Resources.Strings.Returned;
                    }
                    break;
            }
            // Applied last so an abandoned parent contract overrides both earlier passes; for
            // example, a Sale item OnHire with nothing on site would be Sold, but becomes
            // Cancelled once its contract is Abandoned.
            switch (contItem.ContractStatus)
            {
                case Contract.StatusEnum.Abandoned:
                    status = Common.Resources.Strings.Cancelled;
                    break;
            }
            return status;
        }

        /// <summary>
        /// Closed maps to the Completed resource, whereas the contract and works order methods use
        /// Complete.
        /// </summary>
        public static string StatusName(this WorksOrderAllocation item)
        {
            switch (item.Status)
            {
                case WorksOrderAllocation.StatusEnum.Entered:
                    return Common.Resources.Strings.Entered;
                case WorksOrderAllocation.StatusEnum.Unallocated:
                    return Common.Resources.Strings.Unallocated;
                case WorksOrderAllocation.StatusEnum.Allocated:
                    return Common.Resources.Strings.Allocated;
                case WorksOrderAllocation.StatusEnum.Received:
                    return Common.Resources.Strings.Received;
                case WorksOrderAllocation.StatusEnum.WIP:
                    return Common.Resources.Strings.WIP;
                case WorksOrderAllocation.StatusEnum.Delivered:
                    return Common.Resources.Strings.Delivered;
                case WorksOrderAllocation.StatusEnum.Closed:
                    return Common.Resources.Strings.Completed;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        public static string TypeName(this WorksOrderAllocation item)
        {
            switch (item.Type)
            {
                case WorksOrderAllocation.TypeEnum.Materials:
                    return Common.Resources.Strings.Materials;
                case WorksOrderAllocation.TypeEnum.Labour:
                    return Common.Resources.Strings.Labour;
                case WorksOrderAllocation.TypeEnum.Text:
                    return Common.Resources.Strings.Text;
                case WorksOrderAllocation.TypeEnum.Group:
                    return Common.Resources.Strings.Group;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        /// <summary>
        /// Named Status rather than StatusName; it maps the item's Status field, while ManualStatus
        /// below maps its separate ManualStatus field.
        /// </summary>
        public static string Status(this WorksOrderItem item)
        {
            switch (item.Status)
            {
                case WorksOrderItem.StatusEnum.Entered:
                    return Common.Resources.Strings.Entered;
                case WorksOrderItem.StatusEnum.WIP:
                    return Common.Resources.Strings.WIP;
                case WorksOrderItem.StatusEnum.Returned:
                    return Common.Resources.Strings.Returned;
                case WorksOrderItem.StatusEnum.BOMAdded:
                    return Common.Resources.Strings.BOMAdded;
                case WorksOrderItem.StatusEnum.BOMAllocated:
                    return Common.Resources.Strings.BOMAllocated;
                case WorksOrderItem.StatusEnum.BOMIssued:
                    return Common.Resources.Strings.BOMIssued;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }
        public static string ManualStatus(this WorksOrderItem item)
        {
            switch (item.ManualStatus)
            {
                // None yields an empty string rather than a label, which is distinct from the
                // Unknown text returned for values not listed.
                case WorksOrderItem.ManualStatusEnum.None:
                    return string.Empty;
                case WorksOrderItem.ManualStatusEnum.Entered:
                    return Common.Resources.Strings.Entered;
                case WorksOrderItem.ManualStatusEnum.Authorised:
                    return Common.Resources.Strings.Authorised;
                case WorksOrderItem.ManualStatusEnum.WaitingParts:
                    return Common.Resources.Strings.WaitingParts;
                case WorksOrderItem.ManualStatusEnum.WorkInProgress:
                    return Common.Resources.Strings.WorkInProgress;
                case WorksOrderItem.ManualStatusEnum.WaitingReturn:
                    return Common.Resources.Strings.WaitingReturn;
                case WorksOrderItem.ManualStatusEnum.WaitingPricing:
                    return Common.Resources.Strings.WaitingPricing;
                case WorksOrderItem.ManualStatusEnum.WaitingInvoice:
                    return Common.Resources.Strings.WaitingInvoice;
                case WorksOrderItem.ManualStatusEnum.Complete:
                    return Common.Resources.Strings.Complete;
                case WorksOrderItem.ManualStatusEnum.TransferToSubContractorDepot:
                    return Common.Resources.Strings.TransferToSubContractorDepot;
                case WorksOrderItem.ManualStatusEnum.OnDepotTransfer:
                    return Common.Resources.Strings.OnDepotTransfer;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        public static string TypeName(this WorksOrderItem item)
        {
            switch (item.Type)
            {
                case WorksOrderItem.TypeEnum.Repair:
                    return Common.Resources.Strings.Repair;
                case WorksOrderItem.TypeEnum.Service:
                    return Common.Resources.Strings.Service;
                case WorksOrderItem.TypeEnum.OffHireRepair:
                    return Common.Resources.Strings.OffHireRepair;
                case WorksOrderItem.TypeEnum.OffHireService:
                    return Common.Resources.Strings.OffHireService;
                case WorksOrderItem.TypeEnum.Warranty:
                    return Common.Resources.Strings.Warranty;
                case WorksOrderItem.TypeEnum.BOM:
                    return Common.Resources.Strings.BOM;
                case WorksOrderItem.TypeEnum.SuperSession:
                    return Common.Resources.Strings.SuperSession;
                case WorksOrderItem.TypeEnum.CutDown:
                    return Common.Resources.Strings.CutDown;
                case WorksOrderItem.TypeEnum.Other:
                    return Common.Resources.Strings.Other;
                case WorksOrderItem.TypeEnum.Breakdown:
                    return Common.Resources.Strings.Breakdown;
                case WorksOrderItem.TypeEnum.OHRepair:
                    return Common.Resources.Strings.OHRepair;
                case WorksOrderItem.TypeEnum.OHService:
                    return Common.Resources.Strings.OHService;
                case WorksOrderItem.TypeEnum.PrepareForHire:
                    return Common.Resources.Strings.PrepareForHire;
                case WorksOrderItem.TypeEnum.PrepareForSale:
                    return Common.Resources.Strings.PrepareForSale;
                case WorksOrderItem.TypeEnum.AdditionalWork:
                    return Common.Resources.Strings.AdditionalWork;
                case WorksOrderItem.TypeEnum.StoresIssue:
                    return Common.Resources.Strings.StoresIssue;
                case WorksOrderItem.TypeEnum.SupplierRecall:
                    return Common.Resources.Strings.SupplierRecall;
                case WorksOrderItem.TypeEnum.DirectAllocation:
                    return Common.Resources.Strings.DirectAllocation;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        public static string StatusName(this WorksOrder item)
        {
            switch (item.Status)
            {
                case WorksOrder.StatusEnum.Estimate:
                    return Common.Resources.Strings.Estimate;
                case WorksOrder.StatusEnum.Entered:
                    return Common.Resources.Strings.Entered;
                case WorksOrder.StatusEnum.Authorised:
                    return Common.Resources.Strings.Authorised;
                case WorksOrder.StatusEnum.WaitingParts:
                    return Common.Resources.Strings.WaitingParts;
                case WorksOrder.StatusEnum.WIP:
                    return Common.Resources.Strings.WIP;
                case WorksOrder.StatusEnum.WaitingReturn:
                    return Common.Resources.Strings.WaitingReturn;
                case WorksOrder.StatusEnum.WaitingPricing:
                    return Common.Resources.Strings.WaitingPricing;
                case WorksOrder.StatusEnum.WaitingInvoice:
                    return Common.Resources.Strings.WaitingInvoice;
                case WorksOrder.StatusEnum.Complete:
                    return Common.Resources.Strings.Complete;
                case WorksOrder.StatusEnum.Abandoned:
                    return Common.Resources.Strings.Abandoned;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        /// <summary>
        /// Abandoned appears here as a type value as well as a status value in StatusName above;
        /// both map to the same Abandoned resource.
        /// </summary>
        public static string TypeName(this WorksOrder item)
        {
            switch (item.Type)
            {
                case WorksOrder.TypeEnum.CustomerEquipment:
                    return Common.Resources.Strings.CustomerEquipment;
                case WorksOrder.TypeEnum.OwnEquipment:
                    return Common.Resources.Strings.OwnEquipment;
                case WorksOrder.TypeEnum.TemplateJob:
                    return Common.Resources.Strings.TemplateJob;
                case WorksOrder.TypeEnum.Breakdown:
                    return Common.Resources.Strings.Breakdown;
                case WorksOrder.TypeEnum.Abandoned:
                    return Common.Resources.Strings.Abandoned;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        public static string TypeName(this RecentItem item)
        {
            // Unlike the other methods, an unlisted type returns an empty string, not Unknown,
            // because the default case only breaks out to return desc unchanged.
            string desc = string.Empty;
            switch (item.Type)
            {
                case RecentItem.TypeEnum.Contract:
                    return Common.Resources.Strings.Contract;
                case RecentItem.TypeEnum.SalesOrder:
                    return Common.Resources.Strings.SalesOrder;
                case RecentItem.TypeEnum.StockOfHire:
                    return Common.Resources.Strings.StockItem;
                case RecentItem.TypeEnum.Delivery:
                    return Common.Resources.Strings.Delivery;
                case RecentItem.TypeEnum.Collection:
                    return Common.Resources.Strings.Collection;
                case RecentItem.TypeEnum.Exchange:
                    return Common.Resources.Strings.Exchange;
                case RecentItem.TypeEnum.WorkshopJob:
                    return Common.Resources.Strings.WorkshopJob;
                default:
                    break;
            }
            return desc;
        }

        public static string TypeName(this OrderItem item)
        {
            switch (item.Type)
            {
                case OrderItem.ItemType.Hire:
                    return Common.Resources.Strings.Hire;
                case OrderItem.ItemType.XHire:
                    return Common.Resources.Strings.XHire;
                case OrderItem.ItemType.Subgroup:
                    return Common.Resources.Strings.Subgrp;
                case OrderItem.ItemType.Sale:
                    return Common.Resources.Strings.Sale;
                case OrderItem.ItemType.Document:
                    return Common.Resources.Strings.Document;
                case OrderItem.ItemType.Text:
                    return Common.Resources.Strings.Text;
                case OrderItem.ItemType.Crew:
                    return Common.Resources.Strings.Crew;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        public static string StatusName(this OrderItem item)
        {
            // Checked before the item status, so a cancelled order labels every line Cancelled
            // whatever its own status or type.
            if (item.OrderStatus == Order.OrderStatus.Cancelled)
                return Common.Resources.Strings.Cancelled;

            switch (item.Status)
            {
                // For the Allocated status, the label depends on whether the item is a Subgroup.
                case OrderItem.ItemStatus.Allocated:
                    if (item.Type == OrderItem.ItemType.Subgroup)
                        return Common.Resources.Strings.Unallocated;
                    else
                        return Common.Resources.Strings.Allocated;
                case OrderItem.ItemStatus.Issued:
                    return Common.Resources.Strings.Issued;
                case OrderItem.ItemStatus.Quote:
                    return Common.Resources.Strings.Quote;
                default:
                    return Common.Resources.Strings.Unknown;
            }
        }

        /// <summary>
        /// Builds one summary line by joining parts with " - ": a type-specific prefix, an optional
        /// PO number, an optional Recharge marker, and the status at the end. For example, a
        /// Materials allocation with ItemNo 123, QtyBack 2, PONumber 77 and Recharge set gives Item
        /// 123 - BackOrder - PO 77 - Recharge - and then the status, where Item, BackOrder and
        /// Recharge are the resource texts.
        /// </summary>
        public static string GetDetails(this JobWizardFormStateAllocation item)
        {
            string desc = string.Empty;
            // An allocation type not listed leaves desc empty, so the result then starts with the
            // " - " separator of the first part appended.
            switch (item.AllocationType)
            {
                case WorksOrderAllocation.TypeEnum.Text:
                    desc = Common.Resources.Strings.Text;
                    // A Text allocation flagged MobileRequest is shown as a part request instead
                    // of plain text.
                    if (item.MobileRequest)
                        desc = Common.Resources.Strings.PartRequest;
                    break;
                case WorksOrderAllocation.TypeEnum.Labour:
                    desc = Common.Resources.Strings.Labour;
                    break;
                case WorksOrderAllocation.TypeEnum.Group:
                    desc = Common.Resources.Strings.Group + " " + item.ItemNo;
                    break;
                case WorksOrderAllocation.TypeEnum.Materials:
                    desc = Common.Resources.Strings.Item + " " + item.ItemNo;
                    // Either the BackOrder flag or any positive QtyBack marks the line as
                    // back-ordered.
                    if (item.BackOrder || item.QtyBack > 0)
                        desc = desc + " - " + Common.Resources.Strings.BackOrder;
                    break;
                case WorksOrderAllocation.TypeEnum.Request:
                    // Request allocations show PartNumber rather than ItemNo.
                    desc = Common.Resources.Strings.Item + " " + item.PartNumber;
                    desc = desc + " - " + Common.Resources.Strings.PartRequest;
                    break;
            }
            // Null, empty or whitespace-only PO numbers are skipped; the "PO" prefix is literal
            // text, not a resource string.
            if (!string.IsNullOrWhiteSpace(item.PONumber))
                desc = desc + " - PO " + item.PONumber;
            if (item.Recharge)
                desc = desc + " - " + Common.Resources.Strings.Recharge;
            // The status is appended unconditionally, so it is always the last part of the line.
            desc = desc + " - " + item.Status;

            return desc;
        }
    }
}
