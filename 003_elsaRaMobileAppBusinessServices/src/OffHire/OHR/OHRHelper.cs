/*
 * Loads off-hire requests and the exchange candidates for their items, keeping a local database
 * copy as the single source callers read from. When the session is online, GetOHR fetches the
 * request from the server, replaces any stored copy of its header and items, and then always reads
 * the result back through LoadOHRFromInternalDb, so offline or failed calls return whatever was
 * stored earlier. GetOHRExchangeCandidatesOffline works only on local tables, joining contract
 * items, contracts, product-specific stock items and subgroups. Each candidate carries its
 * accessory tree, built by GetAccessories and BuildOhrExchangeReplacementItem calling each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.OHR
{
    public class OHRHelper
    {
        /// <summary>
        /// Supplies the online flag, depot, language, system options, transaction execution and the
        /// local database used by every method here.
        /// </summary>
        private readonly IAppServices session;

        /// <summary>
        /// Chosen once per session so that every stock lookup here queries the product-specific
        /// stock table.
        /// </summary>
        private readonly ItemHelper itemHelper;
        public OHRHelper(IAppServices session)
        {
            this.session = session;

            itemHelper = ItemHelper.GetProductSpecificInstance(session);
        }

        /// <summary>
        /// Returns the locally stored request after an optional server refresh, or null if nothing
        /// is stored under ohReqNumber.
        /// </summary>
        public OffhireRequest GetOHR(string ohReqNumber, string journeyNumber)
        {
            if (session.Online)
            {
                var transParams = new GetOffHireRequestParameters()
                {
                    OHRequestNumber = ohReqNumber,
                    LanguageId = session.Userlicence.LanguageId,
                    JrnNo = journeyNumber,
                    Depot = session.Depot
                };

                // Only a successful result with a non-null data string changes the local tables;
                // otherwise the existing stored copy, if any, is returned unchanged.
                var result = session.ExecuteTransaction(TransactionType.GetOffHireRequest, transParams);

                if (result.Success && result.DataString != null)
                {
                    // The stored copy is deleted only after the server answer has been parsed, so
                    // an offline session or a failed call keeps the previously saved request
                    // available.
                    var ohrResult = JsonConvert.DeserializeObject<OHRResult>(result.DataString);

                    //First delete any Offhire Requests that we already have in our internal database.
                    DeleteOHR(ohReqNumber);

                    //Update two tables here - OffhireRequest and OffhireRequestItem.
                    var ohr = new OffhireRequest()
                    {
                        OHRNumber = ohrResult.OHReqNo,
                        AcctNo = ohrResult.Acct,
                        AcctName = ohrResult.AcctName,
                        DelName = ohrResult.DelName,
                        Address = AddressBuilder.BuildCorporateAddress(ohrResult.DelAddr1, ohrResult.DelAddr2, ohrResult.DelAddr3, ohrResult.DelAddr4, ohrResult.DelAddr5, ohrResult.DelPCode, this.session.SystemOptions.GPAddresses),
                        Contact = ohrResult.DelCont,
                        Telephone = ohrResult.DelTel,
                        CRMDelEmail = ohrResult.CRMDelEmail,
                        CRMDelMobNo = ohrResult.CRMDelMobNo
                    };

                    // The header is keyed by the server's request number, while the earlier delete
                    // used ohReqNumber, so both must match for the reload below to find it.
                    session.DBData.Save(ohr);

                    foreach (OHRItemResults ohrResultItem in ohrResult.OHRItemResults)
                    {
                        // The item type comes through an int cast, so the server's numeric codes
                        // must line up with ContractItem.TypeEnum values.
                        OffhireRequestItem ohrItem = new OffhireRequestItem()
                        {
                            OHRNumber = ohrResultItem.OHReqNo,
                            ContItemRecId = ohrResultItem.CIRecId,
                            ContNo = ohrResultItem.ContNo,
                            ItemNo = ohrResultItem.ItemNo,
                            ItemDesc = ohrResultItem.ItemDesc,
                            ItemType = (ContractItem.TypeEnum)(int)ohrResultItem.ItemType,
                            Barcode = ohrResultItem.BarCode,
                            ParentContItemRecId = ohrResultItem.ParItem,
                            DaysUnav = Convert.ToInt32(ohrResultItem.DaysUnAv),
                            Unique = Convert.ToBoolean(ohrResultItem.Unique),
                            Quantity = ohrResultItem.Qty.ConvertToDouble(),
                            JourneyNumber = ohrResultItem.JrnNo,
                            RequiredImageCount = Convert.ToInt16(ohrResultItem.MobileImages),
                            Meter = ohrResultItem.Meter.ConvertToDouble(),
                            Metered = ohrResultItem.Metered,
                            Memo = ohrResultItem.Memo,
                            JourneyItemRecId = ohrResultItem.JrnItemRecid,
                            ContractDelEmail = ohrResultItem.ContractDelEmail,
                            AcctName = ohrResult.AcctName,
                            AcctNo = ohrResult.Acct,
                            TestComplete = ohrResultItem.TestComplete,
                            RequiresTest = ohrResultItem.RequiresTest,
                        };
                        // Damage quantities, fuel flags, subgroup and OIRecID are copied only for
                        // corporate sessions; other sessions keep the defaults of
                        // OffhireRequestItem.
                        if (session.IsCorporate)
                        {
                            ohrItem.SubGroup = ohrResultItem.GrpCode;
                            ohrItem.ItemDesc = ohrResultItem.ItemDesc;
                            ohrItem.FuelItem = ohrResultItem.FuelItem;
                            ohrItem.FuelManagedItem = ohrResultItem.FuelManagedItem;
                            ohrItem.FuelManagedFuelItem = ohrResultItem.FuelManagedFuelItem;
                            ohrItem.QtyOK = ohrResultItem.QtyOK.ConvertToDouble();
                            ohrItem.QtyDam = ohrResultItem.QtyDam.ConvertToDouble();
                            ohrItem.QtyLost = ohrResultItem.QtyLost.ConvertToDouble();
                            ohrItem.OIRecID = ohrResultItem.OIRecID;
                            ohrItem.Damage = ohrResultItem.Damage;
                        }
                        session.DBData.Save(ohrItem);
                    }
                }
            }
            // Reached on every path, including offline, so the caller always gets the database
            // view rather than the parsed server object.
            return this.LoadOHRFromInternalDb(ohReqNumber);

        }

        /// <summary>
        /// Takes the first header whose number matches, or null; items are attached only when a
        /// header exists.
        /// </summary>
        public OffhireRequest LoadOHRFromInternalDb(string number)
        {
            OffhireRequest ohr = session.DBData.GetTable<OffhireRequest>()
                .Where(x => x.OHRNumber == number)
                .FirstOrDefault();

            if (ohr != null)
            {
                ohr.Items = this.GetOHRItems(ohr);
            }
            return ohr;
        }

        /// <summary>
        /// Matches items on the header's request number; returns an empty list when none are
        /// stored.
        /// </summary>
        public List<OffhireRequestItem> GetOHRItems(OffhireRequest ohr)
        {
            return session.DBData.GetTable<OffhireRequestItem>()
                .Where(x => x.OHRNumber == ohr.OHRNumber).ToList();
        }

        //Get relevant mobile data from ContractItems, ContItems and Contracts tables
        public List<OhrExchangeReplacementItem> GetOHRExchangeCandidatesOffline(string contItemRecID)
        {
            // Queried once and reused in both joins below.
            var stockItemTable = itemHelper.GetProductSpecifcTableQuery();

            // Gets the required DeliveryAddress, DeliveryPostCode from mobileData 
            // Also gets the required subgroup, productGroup

            var selectedItem = session.DBData.LoadAll<ContractItem>()
                .Join(session.DBData.LoadAll<Contract>(), a => a.ContNo, b => b.ContNo, (ContItem, Contract) => new { ContItem, Contract })
                .Join(stockItemTable, a => a.ContItem.ItemNo, b => b.ItemNo, (a, Stock) => new { a.ContItem.InspRECID, Stock.Unique, a.Contract.DelAddress, a.Contract.DelPostcode, Stock.PGroup, Stock.GrpCode })
                .ToList().SingleOrDefault(a => a.InspRECID == contItemRecID);

            // The three-way join drops contract items without a matching contract or stock row,
            // and SingleOrDefault throws if more than one joined row has this InspRECID.
            if (selectedItem is null)
                return new List<OhrExchangeReplacementItem>();

            var delAdd1 = selectedItem.DelAddress;
            var delPCode = selectedItem.DelPostcode;
            var subGroup = selectedItem.GrpCode;
            var productGroup = selectedItem.PGroup;

            // Inner joins mean an item whose stock group code has no SubGroup row can never be
            // offered as an exchange.
            var validExchanges = session.DBData.LoadAll<ContractItem>()
                .Join(stockItemTable, a => a.ItemNo, b => b.ItemNo, (ContItem, Stock) => new { ContItem, Stock })
                .Join(session.DBData.LoadAll<Contract>(), a => a.ContItem.ContNo, b => b.ContNo, (a, Contract) => new { a.ContItem, a.Stock, Contract.DelAddress, Contract.DelPostcode })
                .Join(session.DBData.LoadAll<SubGroup>(), a => a.Stock.GrpCode, b => b.Code, (a, Subgrp) => new
                {
                    a.ContItem,
                    a.Stock,
                    a.DelAddress,
                    a.DelPostcode,
                    Subgrp.MobileImages
                })
                .Where(a =>
            {
                // A candidate must be a Main or Sub item, on hire, unique stock, at the same
                // delivery address and postcode as the selected item, and in the same product
                // group or subgroup depending on ExchangeWithinProductGroup. For example, with the
                // option on, a different subgroup in the same product group still qualifies.
                if ((a.ContItem.Type == ContractItem.TypeEnum.Main ||
                    a.ContItem.Type == ContractItem.TypeEnum.Sub) &&
                    (a.ContItem.Status == ContractItem.StatusEnum.OnHire &&
                     a.Stock.Unique &&
                     a.DelAddress == delAdd1 &&
                     a.DelPostcode == delPCode) &&
                    ((session.SystemOptions.ExchangeWithinProductGroup) ? a.Stock.PGroup == productGroup : a.Stock.GrpCode == subGroup))
                {
                    // Excludes the selected item itself from its own candidate list.
                    return a.ContItem.InspRECID != contItemRecID;
                }
                return false;
            })
                .Select(a =>
                BuildOhrExchangeReplacementItem(a.ContItem, a.Stock, a.MobileImages, GetAccessories(a.ContItem)));

            // Materialising here runs the filter and the recursive accessory lookups for every
            // candidate.
            return validExchanges.ToList();
        }

        /// <summary>
        /// Returns the direct children of contItem, matched by their parent id InspPARITEM against
        /// its InspRECID, each with its own children filled in. The recursion stops at items that
        /// have no children.
        /// </summary>
        OhrExchangeReplacementItem[] GetAccessories(ContractItem contItem)
        {
            // Uses the same joins as the candidate query, so children without a contract, stock
            // row or subgroup are left out; unlike candidates, children are not filtered on
            // status, uniqueness or address.
            var accessories = session.DBData.LoadAll<ContractItem>()
                .Join(itemHelper.GetProductSpecifcTableQuery(), a => a.ItemNo, b => b.ItemNo, (ContItem, Stock) => new { ContItem, Stock })
                .Join(session.DBData.LoadAll<Contract>(), a => a.ContItem.ContNo, b => b.ContNo, (a, Contract) => new
                {
                    a.ContItem,
                    a.Stock,
                    Contract.DelAddress,
                    Contract.DelPostcode
                })
                .Join(session.DBData.LoadAll<SubGroup>(), a => a.Stock.GrpCode, b => b.Code, (a, Subgrp) => new
                {
                    a.ContItem,
                    a.Stock,
                    a.DelAddress,
                    a.DelPostcode,
                    Subgrp.MobileImages
                })
                .Where(a =>
                a.ContItem.InspPARITEM == contItem.InspRECID &&
                (a.ContItem.Type == ContractItem.TypeEnum.Main || a.ContItem.Type == ContractItem.TypeEnum.Sub))
                .Select(a => BuildOhrExchangeReplacementItem(a.ContItem, a.Stock, a.MobileImages, GetAccessories(a.ContItem)))
                .ToArray();

            // Empty when no Main or Sub item points at contItem as its parent.
            return accessories;
        }


        /// <summary>
        /// Image count comes from the subgroup's MobileImages, not from the stock item; the
        /// accessory array is turned into a list for the result.
        /// </summary>
        OhrExchangeReplacementItem BuildOhrExchangeReplacementItem(ContractItem contItem, StockItem stock, decimal? mobileImages, OhrExchangeReplacementItem[] accessories)
        {
            return new OhrExchangeReplacementItem
            {
                InspRecId = contItem.InspRECID,
                ContNo = contItem.ContNo,
                ItemNo = contItem.ItemNo,
                ItemDesc = contItem.Description,
                Meter = stock.Meter.ConvertToDouble(),
                ItemType = (int)contItem.Type,
                Barcode = stock.Barcode,
                DaysUnavailable = stock.DaysUnav.ConvertToDouble(),
                InspParItem = contItem.InspPARITEM,
                Quantity = contItem.Qty.ConvertToDouble(),
                RequiredImageCount = mobileImages.ConvertToDouble(),
                Accessories = accessories.ToList(),
                SubGroup = stock.GrpCode
            };
        }
        /// <summary>
        /// Removes both the header and its items so that a refresh cannot leave items from an
        /// earlier download next to the new ones.
        /// </summary>
        private void DeleteOHR(string number)
        {
            // Number is passed as a bound parameter rather than built into the SQL text.
            session.DBData.ExecuteNonQuery("Delete From OffhireRequest Where OHRNumber = ?", number);
            // Items are matched on the same request number as the header, which is the key
            // GetOHRItems later filters on.
            session.DBData.ExecuteNonQuery("Delete From OffhireRequestItem Where OHRNumber = ?", number);
        }
    }
}
