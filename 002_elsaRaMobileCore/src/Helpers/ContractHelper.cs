/*
 * Fetches hire contracts from the back office when online, caches them in the local data store,
 * and reads them back from that store for callers. It also queues "add item" transactions against
 * a contract. The public GetContract overloads all funnel into one protected GetContract. When the
 * session is online, that method runs a Get_Contract transaction and, for each returned contract
 * row, deletes the local copy and then saves the contract and its items, barcodes, notes and
 * supplier recalls. Whether the fetch succeeds, fails or is skipped for offline use, the result
 * always comes from LoadContract reading the local tables. The list of child contracts and the
 * cached filter text are read only from the local store.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.Core.MobileWorkingService;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using ElsaRaTranResult = elsaRa.Mobile.Core.MobileWorkingService.ElsaRaTranResult;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Common.Constants;

namespace elsaRa.Mobile.Core.Helpers
{
    /// <summary>
    /// Holds the session, which supplies every store, option and transaction channel used here, and
    /// an item filter type that goes with every online contract fetch.
    /// </summary>
    public class ContractHelper : IContractHelper
    {

        private ISession session;
        /// <summary>
        /// Left at 0 by the single-argument constructor; GetContract sends it as the ItemFilterType
        /// parameter.
        /// </summary>
        private int itemFilterType;

        public ContractHelper(ISession session)
        {
            this.session = session;
        }

        public ContractHelper(ISession session, int itemFilterType)
        {
            this.session = session;
            this.itemFilterType = itemFilterType;
        }

        public Contract GetContract(string contNo)
        {
            return GetContract(contNo, false);
        }

        /// <summary>
        /// When useOfflineData is true the server is never asked, even if online, and the contract
        /// comes only from the local cache.
        /// </summary>
        public Contract GetContract(string contNo, bool useOfflineData)
        {
            return GetContract(contNo, elsaRa.Mobile.CommonData.Enums.ContractItemDataFilter.None, null, null,
                useOfflineData, elsaRa.Mobile.CommonData.Enums.SearchForOrderBy.ContractNumber, string.Empty, string.Empty,
                false, string.Empty, false, "");
        }

        /// <summary>
        /// Uses the proof of delivery's contract number, document number and type, and asks the
        /// server to include child contracts.
        /// </summary>
        public Contract GetContract(ProofOfDel pod, bool useOfflineData)
        {
            return GetContract(pod.ContNo, ContractItemDataFilter.None, pod.DocNo, (int)pod.Type, useOfflineData,
                SearchForOrderBy.ContractNumber, string.Empty, string.Empty, true, string.Empty);
        }

        public Contract GetContract(string contNo, ContractItemDataFilter filter)
        {
            return GetContract(contNo, filter, null, null,
                false, elsaRa.Mobile.CommonData.Enums.SearchForOrderBy.ContractNumber, string.Empty, string.Empty,
                false, string.Empty);
        }

        /// <summary>
        /// Builds an Add_Item transaction and hands it to session.SaveTransaction instead of
        /// ExecuteTransaction, so nothing here waits for a server result. The contract's start and
        /// end dates become the item's hire period.
        /// </summary>
        public void CommitAddItem(Contract contract, AddedItem item, string bay, string podNo = "0")
        {
            Transaction transaction = new Transaction(TransactionType.Add_Item);
            transaction.Parameters.Add(ParameterType.Contract, contract.ContNo);
            transaction.Parameters.Add(ParameterType.ItemNo, item.ItemNo);
            transaction.Parameters.Add(ParameterType.Quantity, item.Quantity);
            transaction.Parameters.Add(ParameterType.Depot, item.ItemDepot);
            transaction.Parameters.Add(ParameterType.StartDate, contract.StartDate);
            transaction.Parameters.Add(ParameterType.EndDate, contract.EndDate);
            transaction.Parameters.Add(ParameterType.Transporter, string.Empty);
            transaction.Parameters.Add(ParameterType.User, session.Userlicence.Username);

            // Items with no inspection record id get a dummy id chosen by product type, so the
            // parameter is never null.
            transaction.Parameters.Add(ParameterType.InspRecid, item.InspRecId ?? Support.GetDummyRecId(this.session.AppSettings.ProductType));

            transaction.Parameters.Add(ParameterType.Container, item.Container);
            transaction.Parameters.Add(ParameterType.ItemGroup, item.ItemGroup);
            transaction.Parameters.Add(ParameterType.IsSubGroup, item.IsSubGroup);

            //Changes made for Hire From Stock
            transaction.Parameters.Add(ParameterType.OriginalDepot, session.Depot);
            //Changed made for 20170706084
            if (session.IsCorporate && session.MobileSystemOptions.MandatoryMeterReadingAllocation && item.Metered)
            {
                // Meter details are sent only when all three hold: corporate session, mandatory
                // meter reading on allocation, and a metered item.
                transaction.Parameters.Add(ParameterType.Metered, item.Metered);
                transaction.Parameters.Add(ParameterType.NewMeter, item.NewMeter);
            }
            if (this.session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Hire)
            {
                // Only the Hire product sends the parent record id and the bay; other products
                // ignore the bay argument.
                transaction.Parameters.Add(ParameterType.ParentRecId, item.ParentRecId);
                transaction.Parameters.Add(ParameterType.Bay, bay);
            }

            if (item.OverrideShortage)
            {
                // Override is added only when a shortage override was requested; otherwise the
                // parameter is absent, not zero.
                transaction.Parameters.Add(ParameterType.Override, 1);
            }

            if (podNo != "0")
            {
                // The default "0" means no proof of delivery, so PodNo is left out. Any other
                // value, including an empty string, is sent.
                transaction.Parameters.Add(ParameterType.PodNo, podNo);
            }

            if (session.IsCorporate && session.MobileSystemOptions.ValidateServiceDueAllocationsCorp && session.SystemOptions.AlternateServiceTypes && session.Online)
            {
                // Overridden services are sent only for corporate, online sessions with both
                // service-due validation and alternate service types switched on.
                transaction.Parameters.Add(ParameterType.ServicesOverridden, item.ServicesOverridden);
            }
            session.SaveTransaction(transaction);
        }


        /// <summary>
        /// Gets the Child Contracts for a contract - gets all the contracts linked to the given contract by project number
        /// </summary>
        /// <param name="contract">The original contract that will be used to find the child contracts</param>
        /// <returns>List - containing all the child contracts</returns>
        public List<Contract> LoadChildContracts(Contract contract)
        {
            // The given contract is always element 0. If it is null, the list holds just that
            // single null and no lookup is done.
            List<Contract> contracts = new List<Contract>();
            contracts.Add(contract);
            if (contracts[0] != null)
            {

                // Siblings share the project number but exclude the contract itself. They come
                // from the local Contract table only, so nothing is fetched from the server here.
                var parentContracts = session.DBData.GetTable<Contract>()
                                         .Where(x => x.ProjectNumber == contract.ProjectNumber && x.ContNo != contract.ContNo);

                // ToList runs the store query before sorting, so the ContNo ordering is done in
                // memory. Each sibling is then fully loaded with items and notes through
                // LoadContract.
                var contNumbers = parentContracts.ToList().OrderBy(x => x.ContNo).Select(x => x.ContNo);
                foreach (var contNo in contNumbers)
                {
                    contracts.Add(LoadContract(contNo, SearchForOrderBy.ContractNumber));
                }
            }
            return contracts;
        }


        /// <summary>
        /// Central fetch. An empty or null contract number returns null at once. When online and
        /// not forced offline, the server result replaces the local copies of each returned
        /// contract. The return value is always read from the local store afterwards, so a failed
        /// transaction still returns the last cached contract, or null.
        /// </summary>
        protected Contract GetContract(string contNo, ContractItemDataFilter filter, long? podDocNo = null, int? podType = null,
            bool useOfflineData = false, elsaRa.Mobile.CommonData.Enums.SearchForOrderBy searchBy = SearchForOrderBy.ContractNumber, string groupFilter = "", string itemNo = "",
            bool includeChildContracts = false, string childContractFilter = "", bool useparentasfilter = false, string searchText = "",
            bool fromAllocation = false, bool fromItemOffHire = false)
        {
            if (string.IsNullOrEmpty(contNo))
            {
                return null;
            }
            // Offline sessions, or callers asking for offline data, skip straight to the local
            // load at the end.
            if (session.Online && !useOfflineData)
            {
                var transaction = new Transaction(TransactionType.Get_Contract);

                transaction.Parameters.Add(ParameterType.Contract, contNo);
                transaction.Parameters.Add(ParameterType.DownloadNotes,
                                           session.MobileSystemOptions.DownloadNotes);
                transaction.Parameters.Add(ParameterType.SearchBy, (int)searchBy);
                transaction.Parameters.Add(ParameterType.ContractFilter, (int)filter);
                transaction.Parameters.Add(ParameterType.ContractGroupFilter, groupFilter);
                // Filled from the field set in the constructor, not from a parameter.
                transaction.Parameters.Add(ParameterType.ItemFilterType, itemFilterType);
                transaction.Parameters.Add(ParameterType.IncludeChildContracts,
                                           includeChildContracts);
                transaction.Parameters.Add(ParameterType.ChildContractFilter, childContractFilter);
                transaction.Parameters.Add(ParameterType.UseParentAsFilter, useparentasfilter);
                transaction.Parameters.Add(ParameterType.Language, session.Userlicence.LanguageId);
                transaction.Parameters.Add(ParameterType.UseMultiLanguageItemDescriptions, session.SystemOptions.UseMultiLanguageItemDescriptions);
                transaction.Parameters.Add(ParameterType.FilterSearchText, searchText);
                transaction.Parameters.Add(ParameterType.FromAllocation, fromAllocation);
                transaction.Parameters.Add(ParameterType.Depot, session.Depot);

                if (podDocNo.HasValue)
                {
                    // A proof-of-delivery document number travels under the ItemNo parameter type,
                    // as a string.
                    transaction.Parameters.Add(ParameterType.ItemNo,
                                               podDocNo.ToString());
                }

                if (podType.HasValue)
                {
                    transaction.Parameters.Add(ParameterType.PodType, podType.ToString());
                }

                // A caller-supplied item number is added under the same ItemNo parameter type when
                // it is not the empty string.
                if (itemNo != string.Empty)
                {
                    transaction.Parameters.Add(ParameterType.ItemNo, itemNo);
                }

                var result = session.ExecuteTransaction(transaction);

                // On failure nothing local is touched, and the method falls through to the cached
                // load.
                if (result.Success)
                {

                    // A result can hold several contract rows, for example when child contracts
                    // are included. Each is handled in turn: delete the old local copy, build and
                    // save the new one, then items, barcodes, notes and recalls.
                    foreach (DataRow tableContract in result.Data.Tables[TableNames.Contract].Rows)
                    {
                        // Deleting first clears the contract's stored notes, items, contract row
                        // and pending added items. The save that follows then replaces the cached
                        // data instead of adding to it.
                        DeleteContract(tableContract["ContNo"].ToString());

                        // These direct DateTime casts need non-null date columns; a DBNull value
                        // would throw InvalidCastException and end the whole fetch.
                        Contract contract = new Contract
                        {
                            ContNo = tableContract["ContNo"].ToString(),
                            Acct = tableContract["Acct"].ToString(),
                            AcctName = tableContract["AcctName"].ToString(),
                            ContDate = (DateTime)tableContract["ContDate"],
                            DelDate = (DateTime)tableContract["DelDate"],
                            DelTime = tableContract["DelTime"].ToString(),
                            StartDate = (DateTime)tableContract["HireDate"],
                            StartTime = tableContract["HireTime"].ToString(),
                            EndDate = (DateTime)tableContract["EstRetd"],
                            EndTime = tableContract["EstRetT"].ToString(),
                            CollDate = (DateTime)tableContract["CollDate"],
                            CollTime = tableContract["CollTime"].ToString(),
                            SalesPerson = tableContract["Spname"].ToString(),
                            SPCode = tableContract["SPCode"].ToString(),
                            Status = (Contract.StatusEnum)Convert.ToInt16(tableContract["Status"]),
                            TheirRef = tableContract["TheirRef"].ToString(),
                            Contact = tableContract["Contact"].ToString(),
                            Telephone = tableContract["Telno"].ToString(),
                            CollContact = tableContract["CollCont"].ToString(),
                            CollTelephone = tableContract["CollTel"].ToString(),
                            HireDepot = tableContract["HireDepot"].ToString(),
                            ProjectNumber = tableContract["ProjNo"].ToString(),
                            ProjectDescription = tableContract["ProjDesc"].ToString(),
                            ProjectGroupName = tableContract["ProjGrpName"].ToString(),
                            ProjectGroupNotes = tableContract["ProjGrpNotes"].ToString(),
                            DelEmail = tableContract["DelEmail"].ToString(),
                            ContractLift = Convert.ToInt16(tableContract["LiftFlag"]),
                            ContractLiftStdHours = tableContract["LiftStdHours"].ConvertToDouble(),
                            DelName = tableContract["DelName"].ToString(),
                            DelAddress1 = tableContract["DelAddr#1"].ToString(),
                            DelAddress2 = tableContract["DelAddr#2"].ToString(),
                            DelAddress3 = tableContract["DelAddr#3"].ToString(),
                            DelAddress4 = tableContract["DelAddr#4"].ToString(),
                            DelPostcode = tableContract["DelPCode"].ToString(),
                            CollName = tableContract["CollName"].ToString(),
                            CollPostcode = tableContract["CollPCode"].ToString(),
                            QStatus = (Contract.QStatusEnum)Convert.ToInt32(tableContract["QStatus"])
                        };
                        // Office sessions build four-line addresses and read the office-only
                        // fields. Everything else builds five-line corporate addresses, formatted
                        // under the GPAddresses system option.
                        if (session.IsOffice)
                        {

                            contract.ContName = tableContract["ContName"].ToString();
                            contract.DelAddress = AddressBuilder.BuildOfficeAddress(
                                                                    tableContract["DelAddr#1"].ToString(),
                                                                    tableContract["DelAddr#2"].ToString(),
                                                                    tableContract["DelAddr#3"].ToString(),
                                                                    tableContract["DelAddr#4"].ToString(),
                                                                    tableContract["DelPCode"].ToString());
                            contract.CollAddress = AddressBuilder.BuildOfficeAddress(
                                                                    tableContract["CollAddr#1"].ToString(),
                                                                    tableContract["CollAddr#2"].ToString(),
                                                                    tableContract["CollAddr#3"].ToString(),
                                                                    tableContract["CollAddr#4"].ToString(),
                                                                    tableContract["CollPCode"].ToString());
                            contract.AccountAddress = AddressBuilder.BuildOfficeAddress(
                                                                    tableContract["ADDRESS1"].ToString(),
                                                                    tableContract["ADDRESS2"].ToString(),
                                                                    tableContract["ADDRESS3"].ToString(),
                                                                    tableContract["ADDRESS4"].ToString(),
                                                                    tableContract["POSTCODE"].ToString());
                            contract.Memo = tableContract["Memo"].ToString();
                            contract.OrdByEmail = tableContract["ORDBYEMAIL"].ToString();
                            contract.DeliveryInstructions = tableContract["delinstruction"].ToString();
                            contract.CollectionInstructions = tableContract["colinstruction"].ToString();
                            contract.Source = (Contract.SourceEnum)Convert.ToInt32(tableContract["Source"]);
                            contract.ContractDefaultEmail = tableContract["ContractDefaultMobileEmail"].ToString();
                            contract.CustomerDefaultEmail = tableContract["CustomerDefaultMobileEmail"].ToString();
                            contract.SalesDefaultEmail = tableContract["SalesDefaultMobileEmail"].ToString();

                        }
                        else
                        {
                            contract.DelAddress = AddressBuilder.BuildCorporateAddress(
                                                                   tableContract["DelAddr#1"].ToString(),
                                                                   tableContract["DelAddr#2"].ToString(),
                                                                   tableContract["DelAddr#3"].ToString(),
                                                                   tableContract["DelAddr#4"].ToString(),
                                                                   tableContract["DelAddr#5"].ToString(),
                                                                   tableContract["DelPCode"].ToString(),
                                                                   session.SystemOptions.GPAddresses);
                            contract.CollAddress = AddressBuilder.BuildCorporateAddress(tableContract["CollAddr#1"].ToString(),
                                                                     tableContract["CollAddr#2"].ToString(),
                                                                     tableContract["CollAddr#3"].ToString(),
                                                                     tableContract["CollAddr#4"].ToString(),
                                                                     tableContract["CollAddr#5"].ToString(),
                                                                     tableContract["CollPCode"].ToString(),
                                                                     session.SystemOptions.GPAddresses);
                            contract.ExtMemo = tableContract["ExtMemo"].ToString();
                            // Read from the same EstRetd value that already set EndDate, under a
                            // separate property for corporate use.
                            contract.EstimatedReturnDate = (DateTime)tableContract["ESTRETD"];
                            contract.PaymentTerms = tableContract["PaymentTerms"].ToString();
                            contract.CRMDeliveryMobile = tableContract["CrmDelMobNo"].ToString();
                            contract.OrdBy = tableContract["OrdBy"].ToString();
                            contract.OrdByContactNo = tableContract["OrdByContactNo"].ToString();
                            contract.CRMDeliveryEmail = tableContract["CRMDelEmail"].ToString();
                            // DataSetToInt and DataSetToBool are the helpers used here for columns
                            // that may hold database nulls.
                            contract.Confirmed = (Contract.ConfirmedEnum)tableContract["Confirmed"].DataSetToInt();
                            contract.WrongParameterSet = tableContract["WrongParmSet"].DataSetToBool();
                        }

                        // The contract is saved before its items so that the local Contract row
                        // exists when LoadContract later reads both.
                        session.DBData.Save(contract);

                        if (result.Data.Tables[TableNames.ContractItems].Rows.Count > 0)
                        {
                            // Called only when the ContractItems table has rows. GetContractItems
                            // itself filters the result rows by this contract's number, so each
                            // contract gets only its own items.
                            GetContractItems(result, contract, fromItemOffHire);
                        }
                        //Contract Item Barcodes
                        if (session.IsCorporate)
                        {
                            // The null-conditional makes a missing Barcodes table compare as
                            // false, so GetContractItemsBarcodes is called only when rows exist.
                            if (result.Data.Tables[TableNames.Barcodes]?.Rows.Count > 0)
                            {
                                GetContractItemsBarcodes(result);
                            }
                        }
                        if (session.MobileSystemOptions.DownloadNotes)
                        {
                            // The OrderNote table may be absent, so it is checked for before
                            // reading.
                            if (result.Data.Tables.Contains(TableNames.OrderNote))
                            {
                                foreach (DataRow tableNote in result.Data.Tables[TableNames.OrderNote].Rows)
                                {
                                    // Record ids and parent ids are trimmed, matching the trimmed
                                    // inspection ids stored on contract items.
                                    var note = new Note
                                                   {
                                                       TimeStamp = (DateTime)tableNote["Date"],
                                                       UserName = tableNote["UserName"].ToString(),
                                                       Subject = tableNote["Subject"].ToString(),
                                                       Details = tableNote["Memo"].ToString(),
                                                       OrderNo = tableNote["contno"].ToString(),
                                                       InspRECID = tableNote["recid"].ToString().Trim(),
                                                       InspPARITEM = tableNote["parid"].ToString().Trim()
                                                   };
                                    // Only the Corporate product reads the record type from the
                                    // row; other products file every note as an Order.
                                    if (session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate)
                                    {
                                        note.Type = (Note.OrderTypeEnum)Convert.ToInt16(tableNote["rectype"]);
                                    }
                                    else
                                    {
                                        note.Type = Note.OrderTypeEnum.Order;
                                    }
                                    session.DBData.Save(note);
                                }
                            }
                        }

                        if (session.IsCorporate)
                        {
                            // Recalls are saved after GetContractItems, which has already deleted
                            // the recalls for each item number. The fresh server recalls therefore
                            // are not wiped by that step.
                            if (result.Data?.Tables[TableNames.SupplierRecall]?.Rows?.Count > 0)
                            {
                                GetSupplierRecalls(result);
                            }
                        }
                    }


                }
            }

            // Only a contract-number search can find a contract in LoadContract; any other
            // searchBy makes this null. The result is recorded with RecentItemHelper whether or
            // not it was found.
            var returnContract = LoadContract(contNo, searchBy);
            RecentItemHelper.AddContract(this.session, returnContract);
            return returnContract;
        }

        /// <summary>
        /// Replaces cached supplier recalls row by row, keyed on record id. Level and Status are
        /// unboxed straight to decimal, so those columns must hold decimal values, or an
        /// InvalidCastException is thrown.
        /// </summary>
        private void GetSupplierRecalls(ElsaRaTranResult tranResult)
        {
            List<string> itemList = new List<string>();
            foreach (DataRow suppilerRecallRow in tranResult.Data.Tables[TableNames.SupplierRecall].Rows)
            {
                // Deleting by record id before saving keeps one stored recall per record id across
                // repeated fetches.
                DeleteSupplierRecallByRecId(suppilerRecallRow["Recid"].ToString());
                SupplierRecallDTO supplierRecall = new SupplierRecallDTO()
                { Description = suppilerRecallRow["Description"].ToString(), HyperLink = suppilerRecallRow["hyperlink"].ToString(), ItemNo = suppilerRecallRow["Itemno"].ToString(), Level = (decimal)suppilerRecallRow["Level"], Status = (decimal)suppilerRecallRow["Status"], RecId = suppilerRecallRow["Recid"].ToString() };
                session.DBData.Save(supplierRecall);
                itemList.Add(supplierRecall.ItemNo);
            }
        }

        /// <summary>
        /// Turns the result rows that belong to one contract into ContractItem objects and saves
        /// them all in one BulkSave. The product type decides which extra columns are read.
        /// </summary>
        private void GetContractItems(ElsaRaTranResult tranResult, Contract contract, bool fromItemOffHire)
        {
            var isCorp = session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Corporate;
            // The Hire product is the one handled by the second branch below.
            var isEuro = session.AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.Hire;
            var items = new List<ContractItem>();
            // Single quotes are doubled for the DataTable filter expression; for example a
            // contract number AB'1 becomes the filter ContNo = 'AB''1'. Without this step the
            // expression would not parse.
            var contNoFilter = (contract.ContNo ?? string.Empty).Replace("'", "''");
            // Reads the first table of the result, filtered by contract number, so rows for other
            // contracts in the same result are skipped.
            foreach (DataRow tableContractItem in tranResult.Data.Tables[0].Select(string.Format("ContNo = '{0}'", contNoFilter)))
            {
                // Clears every cached recall for the item number. The recalls in the same result
                // are saved later by GetSupplierRecalls.
                DeleteSupplierRecall(tableContractItem["ITEMNO"].ToString());
                var item = new ContractItem
                                        {
                                            ContNo = contract.ContNo,
                                            ItemNo = tableContractItem["ItemNo"].ToString(),
                                            SubGroup = tableContractItem["SubGrp"].ToString(),
                                            Type = (ContractItem.TypeEnum)Convert.ToInt16(tableContractItem["Type"]),
                                            AnlCode = tableContractItem["ANLCODE"].ToString(),
                                            ItemGroupCode =
                                                tableContractItem["CIGROUP"].ToString(),
                                            ItemGroupName =
                                                tableContractItem[
                                                    "CIGROUPNAME"].ToString(),
                                            Status = (ContractItem.StatusEnum)Convert.ToInt16(tableContractItem["Status"]),
                                            Depot = tableContractItem["Depot"].ToString(),
                                            InspRECID = tableContractItem["Recid"].ToString().Trim(),
                                            InspPARITEM = tableContractItem["Paritem"].ToString().Trim(),
                                            Barcode = tableContractItem["Barcode"].ToString(),
                                            DocNo2 = Convert.ToInt64(tableContractItem["DocNo#2"]),
                                            DocNo4 = Convert.ToInt64(tableContractItem["DocNo#4"]),
                                            DocNo5 = Convert.ToInt64(tableContractItem["DocNo#5"]),
                                            DocDate2 = Convert.ToDateTime(tableContractItem["DocDate#2"]),
                                            DocDate4 = Convert.ToDateTime(tableContractItem["DocDate#4"]),
                                            DocDate5 = Convert.ToDateTime(tableContractItem["DocDate#5"]),
                                            Meter = Convert.ToInt32(tableContractItem["Meter"]),
                                            DaysUnav = Convert.ToInt32(tableContractItem["DaysUnav"]),
                                            Container = tableContractItem["Container"].ToString(),
                                            ContractStatus = contract.Status,
                                            LevelNo = Convert.ToInt16(tableContractItem["LevelNo"]),
                                            KitFlag = Convert.ToBoolean(tableContractItem["KitFlag"]),
                                            Active = Convert.ToBoolean(tableContractItem["Active"]),
                                            HireDate = Convert.ToDateTime(tableContractItem["HireDate"]),
                                            EstRetDate = Convert.ToDateTime(tableContractItem["EstRetD"]),
                                            Unique = Convert.ToBoolean(tableContractItem["Unique"]),
                                            MobileImages = Convert.ToInt16(tableContractItem["MobileImages"]),
                                            DriverFlag = Convert.ToInt16(tableContractItem["DriverFlag"]),
                                            TsNo = Convert.ToInt16(tableContractItem["TSNo"]),
                                            Memo = tableContractItem["MEMO"].ToString()
                                        };
                item.Description = tableContractItem["ItemDesc"].ToString();
                if (isCorp)
                {
                    item.SubGrpDesc = tableContractItem["SubGrpDesc"].ToString();
                    item.EmployeeFlag = Convert.ToBoolean(tableContractItem["EmployeeFlag"]);
                    item.Metered = Convert.ToBoolean(tableContractItem["Metered"]);
                    item.FuelManagedItem = tableContractItem["FUELMANAGEMENT"].DataSetToBool();
                    item.FuelManagedFuelItem = tableContractItem["FUELMANAGEDFUELITEM"].DataSetToBool();
                    item.TestCode = tableContractItem["TestCode"].ToString();
                    item.TestCertNo = tableContractItem["TestCertNo"].ToString();
                    item.TestStatus = tableContractItem["TestStatus"].ToString();
                    item.Location = tableContractItem["location"].ToString();
                    // OHStatus may be DBNull and then falls back to 0; the other corporate columns
                    // here are expected to hold values.
                    item.OHStatus = tableContractItem["OHStatus"] != System.DBNull.Value ? Convert.ToInt16(tableContractItem["OHStatus"]) : 0;
                }
                else if (isEuro)
                {
                    item.DefectChecked = Convert.ToBoolean(tableContractItem["DEFECTCHECK"]);
                    item.HasDefectChecks = Convert.ToBoolean(tableContractItem["HASDEFECTCHECKS"]);
                    item.IsResource = Convert.ToBoolean(tableContractItem["RESOURCE"]);
                    item.RowOrder = Convert.ToInt32(tableContractItem["ROWORDER"]);
                    item.XHSupp = tableContractItem["NAME"].ToString();
                    // For Hire, an item counts as metered when its meter reading is greater than
                    // zero, not from a separate flag.
                    item.Metered = Convert.ToInt32(tableContractItem["Meter"]) > 0;
                    item.BinCode = tableContractItem["BinCode"].ToString();
                    // A sale group of 1 overrides the type read from the row and makes the item a
                    // sale.
                    if (Convert.ToInt16(tableContractItem["SALEGROUP"]) == 1)
                    {
                        item.Type = ContractItem.TypeEnum.Sale;
                    }
                }
                // Needs Status to be set already, because the on-site and off-hire quantities
                // depend on it.
                SetQuantities(tableContractItem, item, fromItemOffHire);
                //OffHire barcode scan
                if (Convert.ToInt16(tableContractItem["BCOffHire"]) == 1)
                {
                    item.BCOffHire = true;
                }
                else
                {
                    item.BCOffHire = false;
                }
                items.Add(item);
            }
            // All of the contract's items are written in one bulk save after the loop; if any row
            // fails to convert, none are saved.
            session.DBData.BulkSave(items);
        }

        /// <summary>
        /// Caches item barcodes. The caller checks that the Barcodes table exists and has rows;
        /// with a missing table the foreach would throw on the null Rows.
        /// </summary>
        protected void GetContractItemsBarcodes(ElsaRaTranResult tranResult)
        {
            List<Barcode> itemBarcodes = new List<Barcode>();
            foreach (DataRow barcodeRow in tranResult.Data.Tables[TableNames.Barcodes]?.Rows)
            {
                // The delete only touches rows already stored, and the new barcodes are saved
                // together after the loop. An item with two barcode rows therefore keeps both: the
                // second delete does not remove the first, which is not yet saved.
                DeleteBarcodes(barcodeRow["ITEMNO"].ToString());
                Barcode barcode = new Barcode()
                { ItemNo = barcodeRow["ItemNo"].ToString(), BarcodeNo = barcodeRow["Barcode"].ToString() };
                itemBarcodes.Add(barcode);
            }
            session.DBData.BulkSave(itemBarcodes);
        }
        /// <summary>
        /// Set the item quantity on site, 
        /// On site = ordered qty - qty returned - qty off hired
        /// </summary>
        /// <param name="rowItem"></param>
        /// <param name="item"></param>
        /// <param name="fromItemOffHire"></param>
        private void SetQuantities(DataRow rowItem, ContractItem item, bool fromItemOffHire)
        {
            item.Qty = rowItem["Qty"].ConvertToDouble();
            item.QtyPicked = rowItem["QtyPicked"].ConvertToDouble();

            item.ColQty = rowItem["ColQty"].ConvertToDouble();
            item.MobileDelQty = rowItem["MobileDelQty"].ConvertToDouble();
            item.QtyOnSite = item.Qty;
            // QtyOnSite is a double; the counts subtracted here and below are read as whole
            // numbers with Convert.ToInt32.
            item.QtyOnSite -= Convert.ToInt32(rowItem["QtyRetd"]);

            if (session.IsCorporate)
            {
                int goodsInJourney = (Convert.ToInt32(rowItem["QtyOHInfoMobile"]) - Convert.ToInt32(rowItem["QtyOHInfoMobileFromJourney"]));
                // Only when goods-in happens after the journey, and off-hires do not go to OHNC,
                // are mobile off-hires that came from a journey left on site.
                if (session.MobileSystemOptions.GoodsInStageAfterJourney && !session.SystemOptions.OffHireToOHNC)
                {
                    item.QtyOnSite -= goodsInJourney;
                }
                else
                {
                    item.QtyOnSite -= Convert.ToInt32(rowItem["QtyOHInfoMobile"]);
                }
            }
            else
            {
                item.QtyOnSite -= Convert.ToInt32(rowItem["QtyOHInfoMobile"]);
            }

            //Separate OHNC if LiveOffHire is true, then we need to pick the Neutral Quantity, which just reflects positive and negative offhires
            //If OHToOHNC is true then we need to use the QtyOH variable, as we want them in OHNC
            if (!session.SystemOptions.OffHireToOHNC)
            {
                // Without OffHireToOHNC, an item still off-hire-not-complete keeps its QtyOHInfo
                // on site. The exception is when live off-hire is on, the call is not from item
                // off-hire, and goods-in OHR support is off; then that quantity is subtracted too.
                if (item.Status != ContractItem.StatusEnum.OffhireNotComplete
                    || (session.MobileSystemOptions.LiveOffHire && !fromItemOffHire && !session.MobileSystemOptions.GoodsInOHRSupport))
                {
                    item.QtyOnSite -= Convert.ToInt32(rowItem["QtyOHInfo"]);
                }
            }
            else
            {
                // With OffHireToOHNC the off-hire quantity is always subtracted, whatever the
                // status.
                item.QtyOnSite -= Convert.ToInt32(rowItem["QtyOHInfo"]);
            }

            if (item.Status == ContractItem.StatusEnum.OffhireNotComplete)
            {
                // The same QtyOHInfo count is recorded as the OHNC quantity for
                // off-hire-not-complete items, whichever branch ran above.
                item.QtyOHNC = Convert.ToInt32(rowItem["QtyOHInfo"]);
            }
        }

        /// <summary>
        /// Reads one contract from the local store and attaches its notes. Only a contract-number
        /// search is handled; any other searchBy returns null.
        /// </summary>
        private Contract LoadContract(string contNo, SearchForOrderBy searchBy)
        {
            Contract contract = null;
            if (searchBy == SearchForOrderBy.ContractNumber)
            {
                contract = LoadContractByContNo(contNo);
            }

            if (contract != null)
            {
                // Type 0 notes for this order number, newest first, which is the same Type 0 that
                // DeleteContract clears.
                contract.Notes = this.session.DBData.GetTable<Note>()
                                             .Where(x => x.Type == 0 && x.OrderNo == contNo)
                                             .OrderByDescending(x => x.TimeStamp).ToList();
            }
            return contract;
        }

        /// <summary>
        /// Returns the first stored contract with this number, with its items attached. Corporate
        /// sessions also get each item's supplier recalls, matched by item number, so items sharing
        /// an item number share the same recalls.
        /// </summary>
        private Contract LoadContractByContNo(string contNo)
        {
            Contract contract = this.session.DBData.GetTable<Contract>()
                                        .Where(x => x.ContNo == contNo).FirstOrDefault();

            if (contract != null)
            {
                contract.Items = this.session.DBData.GetTable<ContractItem>().Where(x => x.ContNo == contNo).ToList();
                if (this.session.IsCorporate && contract.Items != null)
                {
                    foreach (var contItem in contract.Items)
                    {
                        contItem.SupplierRecalls = this.session.DBData.GetTable<SupplierRecallDTO>().Where(x => x.ItemNo == contItem.ItemNo).ToList();
                    }
                }
            }

            return contract;
        }

        /// <summary>
        /// Clears a contract's local footprint before a refresh: Type 0 notes, items and the
        /// contract row in the data store, then the pending AddedItem records for it in the app
        /// store.
        /// </summary>
        private void DeleteContract(string contNo)
        {

            const string deleteNotesCommand = "Delete From Note Where Type = ? and OrderNo = ?";
            // Positional parameters bind in order: 0 for Type, then the contract number.
            this.session.DBData.ExecuteNonQuery(deleteNotesCommand, 0, contNo);

            const string deleteContractItemCommand = "Delete From ContractItem Where ContNo = ?";
            this.session.DBData.ExecuteNonQuery(deleteContractItemCommand, contNo);

            const string deleteContractCommand = "Delete From Contract Where ContNo = ?";
            this.session.DBData.ExecuteNonQuery(deleteContractCommand, contNo);

            // Added items live in the separate app store and are cleared there, so any unsent
            // items for this contract are dropped on refresh.
            var addeditems = session.DBApp.GetTable<AddedItem>().Where(a => a.Contno == contNo);
            session.DBApp.DeleteCollection(addeditems);
        }
        private void DeleteSupplierRecall(string itemNo)
        {

            var supplierRecallItems = session.DBData.GetTable<SupplierRecallDTO>().Where(a => a.ItemNo == itemNo);
            // Removes every recall for the item number, whatever its record id.
            session.DBData.DeleteCollection(supplierRecallItems);
        }
        private void DeleteBarcodes(string itemNo)
        {
            var barCodeItems = session.DBData.GetTable<Barcode>().Where(a => a.ItemNo == itemNo);
            // Removes all stored barcodes for the item number.
            session.DBData.DeleteCollection(barCodeItems);
        }
        private void DeleteSupplierRecallByRecId(string recId)
        {
            var supplierRecallRecIdItems = session.DBData.GetTable<SupplierRecallDTO>().Where(a => a.RecId == recId);
            // Removes only the recall with this record id.
            session.DBData.DeleteCollection(supplierRecallRecIdItems);
        }
        /// <summary>
        /// Returns the stored filter text for a menu source, or an empty string when none is
        /// stored. SingleOrDefault throws if more than one filter exists for the same source.
        /// </summary>
        public string GetFilterSearchText(MenuSource source)
        {
            // LoadAll reads every stored filter, and the source is matched in memory.
            var chaceFilter = this.session.DBData.LoadAll<ContractFilter>().SingleOrDefault(a => a.MenuSource == source);
            if (chaceFilter == null)
            {
                return string.Empty;
            }
            else
            {
                return chaceFilter.FilterSearchText;
            }
        }
    }
}
