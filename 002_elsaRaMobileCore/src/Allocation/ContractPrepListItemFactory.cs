/*
 * Builds ContractPrepListItem group records for allocation, either from a live ContractItem with
 * its optional StockItem, or from a prep-list DataRow. Both builders fill the identity fields
 * first and then read session options, such as the filter mode and whether the product is Office
 * or Corporate, to decide which extra fields apply. Both finish with the same SetGroupType and
 * SetQuantities calls, so groups built either way are classified and given quantities by the same
 * rules.
 */
using System;
using System.Data;

using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Core.Interfaces;

namespace elsaRa.Mobile.Core.Allocation
{
    public class ContractPrepListItemFactory
    {
        /// <summary>
        /// Builds a new item list group record based on an actual contract item record.  Used when creating a new group when a group quantity doesn't exist.
        /// </summary>
        /// <param name="contItem">Contract item record</param>
        /// <param name="session">The current session</param>
        /// <param name="packingMode">Packing mode</param>
        /// <returns>A new prep list item</returns>
        public static ContractPrepListItem BuildNewGroup(ISession session, ContractItem contItem, StockItem stockItem, bool readOnly, bool packingMode)
        {
            // A null stockItem is allowed: IsContainer and Metered default to false, and Meter and
            // NewMeter default to 0. NewMeter starts equal to Meter.
            ContractPrepListItem newGroup = new ContractPrepListItem
            {
                ContNo = contItem.ContNo,
                ItemNo = contItem.ItemNo,
                Description = contItem.Description,
                InspRecId = contItem.InspRECID,
                Parent = contItem.InspPARITEM,

                // Stock item fields
                IsContainer = stockItem?.IsContainer ?? false,
                Unique = contItem.Unique,
                Meter = (int)(stockItem?.Meter ?? 0),
                Metered = stockItem?.Metered ?? false,
                NewMeter = (int)(stockItem?.Meter ?? 0)
            };

            // In filter-by-analysis-item mode the group filters on the item's analysis code; in
            // every other mode it filters on the item group code.
            if (session.MobileSystemOptions.GetFilterByModeAllocation(session) == (int)CommonData.Enums.MobileOptions.FilterByModeAllocationEnum.FilterByAnalysisItem)
            {
                newGroup.FilterCode = contItem.AnlCode;               
            }
            else
            {
                newGroup.FilterCode = contItem.ItemGroupCode;               
            }

            if (!readOnly) // Readonly doesn't care about the group type or quantity so miss this if it's checking for a container
            {
                // Only corporate sessions mark ElsaRa sale-group lines as ElsaRa groups; otherwise
                // ElsaRaGroupType keeps its default from the initializer.
                if (session.IsCorporate && contItem.Type == ContractItem.TypeEnum.ElsaRaSaleGroup)
                {
                    newGroup.ElsaRaGroupType = ElsaRaGroupType.IsAElsaRaGroup;
                }

                double qty = contItem.Qty;
                double qtyPicked = contItem.QtyPicked;
                bool kitFlag = contItem.KitFlag;
                bool active = contItem.Active;
                // A line is pickable only while picked is below ordered. For example, Qty 5 with
                // QtyPicked 3 gives true, and QtyPicked 5 gives false. Qty 0 is never pickable.
                bool isPickable = qtyPicked < qty;

                newGroup.SetGroupType(session.IsOffice, contItem.Type, packingMode, isPickable, kitFlag, active, session.MobileSystemOptions.AllocateToActiveSGTemplates, qtyPicked);
                // The dummy RecId passed in depends only on whether the session is Corporate; any
                // other session gets the Office value.
                newGroup.SetQuantities(contItem.Qty, contItem.QtyPicked, session.IsCorporate ? CommonData.Utilities.Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.AlliedCorperate) : CommonData.Utilities.Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.AlliedOffice), true);
            }

            return newGroup;
        }

        /// <summary>
        /// Builds a new item list group record based on a prep list record.  Used to populate the prep list.
        /// </summary>
        /// <param name="dr">Prep list record</param>
        /// <param name="session">The current session</param>
        /// <returns>A new prep list item</returns>
        public static ContractPrepListItem BuildNewGroup(DataRow dr, ISession session, bool packingMode)
        {
            // The DataRow indexer throws if a named column is missing. ToString turns DBNull into
            // an empty string, while the Convert.ToInt32 and Convert.ToBoolean calls below throw
            // on DBNull.
            ContractPrepListItem newGroup = new ContractPrepListItem
            {
                ContNo = dr["ContNo"].ToString(),
                ItemNo = dr["ItemNo"].ToString(),
                Description = dr["ItemDesc"].ToString(),
                InspRecId = dr["RecId"].ToString().Trim(),
                Parent = dr["ParItem"].ToString().Trim(),
                FilterCode = dr["FilterCode"].ToString(),
                Container = dr["Container"].ToString(),
                ElsaRaGroupType = (ElsaRaGroupType)(Convert.ToInt32(dr["SaleGroup"])),
                ProdGrp = dr["PGROUP"].ToString(),                           
            };

            // Office-only and Corporate-only columns are read only under their product flag, so a
            // row needs those columns only for that product.
            if (session.IsOffice)
            {
                newGroup.Depot = dr["Depot"].ToString();
                newGroup.XHSupplierName = dr["NAME"].ToString();
                newGroup.IsContainer = dr["IsContainer"].DataSetToBool(); ;
                newGroup.Unique = dr["Unique"].DataSetToBool();
                newGroup.LiveAllocHide = (CommonData.Enums.ContItemEnums.LiveAllocHideEnum)Convert.ToInt32(dr["LIVEALLOCHIDE"]);
                // With maintainable bin locations the value comes from the BinCode column;
                // otherwise it comes from the plain Bin column.
                newGroup.BinCode = session.SystemOptions.UseMaintainableBinLocations ? dr["BinCode"].ToString() : dr["Bin"].ToString();
                newGroup.Type = Convert.ToInt32(dr["ContItemType"]);
            }

            if (session.IsCorporate)
            {
                newGroup.Location = dr["Location"].ToString();
                newGroup.IsComposedGroup = dr["Composed"].DataSetToBool();
                newGroup.Metered = dr["Metered"].DataSetToBool();
                newGroup.Meter = dr["Meter"].ConvertToInt();
                newGroup.NewMeter = dr["Meter"].ConvertToInt();
            }

            // The Memo column is read only when item memos are shown, so a row without it works
            // when the option is off.
            if (session.MobileSystemOptions.ShowItemMemo)
            {
                newGroup.Memo = dr["Memo"].ToString();
            }

            ContractItem.TypeEnum typeOfContractItem = (ContractItem.TypeEnum)(Convert.ToInt32(dr["ContItemType"]));
            // The same rule as the ContractItem overload: only corporate sessions promote ElsaRa
            // sale-group lines, replacing the SaleGroup column value.
            bool isCorporateDelivery = session.IsCorporate && typeOfContractItem == ContractItem.TypeEnum.ElsaRaSaleGroup;

            if (isCorporateDelivery)
            {
                newGroup.ElsaRaGroupType = ElsaRaGroupType.IsAElsaRaGroup;
            }

            double qty = dr["Qty"].ConvertToDouble();
            double qtyPicked = dr["QTYPICKED"].ConvertToDouble();
            bool kitFlag = Convert.ToBoolean(dr["KitFlag"]);
            bool active = Convert.ToBoolean(dr["Active"]);
            bool isPickable = qtyPicked < qty;

            // The same classification call as the other overload, so rows from either source end
            // up with matching group types.
            newGroup.SetGroupType(session.IsOffice, typeOfContractItem, packingMode, isPickable, kitFlag, active, session.MobileSystemOptions.AllocateToActiveSGTemplates, qtyPicked);
            newGroup.SetQuantities(qty, qtyPicked, session.IsCorporate ? CommonData.Utilities.Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.AlliedCorperate) : CommonData.Utilities.Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.AlliedOffice), true);
            return newGroup;
        }
    }
}
