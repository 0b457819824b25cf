/*
 * Holds table-name strings as static readonly fields, set once when the class is initialised.
 * Because they are not const, they cannot be used as switch case labels or attribute arguments.
 * Most values come from nameof, so each string equals its field name. Three fields instead use
 * literals that differ from their names. All the strings in the class are different.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public class TableNames
    {
        /// <summary>
        /// nameof returns the field's own name, so renaming a field here also changes the
        /// table-name string it yields, e.g. renaming MobileLicense would change the value
        /// "MobileLicense" too.
        /// </summary>
        public static readonly string MobileLicense = nameof(MobileLicense);
        public static readonly string RateTable = nameof(RateTable);
        public static readonly string TranBook = nameof(TranBook);
        public static readonly string VATRates = nameof(VATRates);
        public static readonly string DelAddress = nameof(DelAddress);
        public static readonly string JrnStep = nameof(JrnStep);
        /// <summary>
        /// Depots, Depot and StockDepots yield three distinct strings: "Depots", "Depot" and
        /// "StkDepots".
        /// </summary>
        public static readonly string Depots = nameof(Depots);
        public static readonly string DelCharges = nameof(DelCharges);
        public static readonly string JrnHdr = nameof(JrnHdr);
        public static readonly string Intercompany = nameof(Intercompany);
        public static readonly string RegionalBuyPrice = nameof(RegionalBuyPrice);
        public static readonly string SalesArea = nameof(SalesArea);
        /// <summary>
        /// StockTakeT and StockTake are separate names, "StockTakeT" and "StockTake".
        /// </summary>
        public static readonly string StockTakeT = nameof(StockTakeT);
        public static readonly string StockTake = nameof(StockTake);
        public static readonly string JrnItm = nameof(JrnItm);
        public static readonly string TestRes = nameof(TestRes);
        public static readonly string Static = nameof(Static);
        public static readonly string User = nameof(User);
        public static readonly string UserGroup = nameof(UserGroup);
        public static readonly string CountryDefs = nameof(CountryDefs);
        public static readonly string Defects = nameof(Defects);
        public static readonly string Depot = nameof(Depot);
        public static readonly string DepotAccess = nameof(DepotAccess);
        public static readonly string Contract = nameof(Contract);
        public static readonly string ContractItems = nameof(ContractItems);
        public static readonly string SalesOrder = nameof(SalesOrder);
        public static readonly string SalesOrderItems = nameof(SalesOrderItems);
        public static readonly string ContractSearch = nameof(ContractSearch);
        public static readonly string SalesOrderSearch = nameof(SalesOrderSearch);
        public static readonly string WorksOrderSearch = nameof(WorksOrderSearch);
        public static readonly string WorksOrder = nameof(WorksOrder);
        /// <summary>
        /// The field name is singular, but the value is the literal "WorksOrderItems"; renaming
        /// this field leaves the string unchanged.
        /// </summary>
        public static readonly string WorksOrderItem = "WorksOrderItems";
        public static readonly string WorksOrderTests = nameof(WorksOrderTests);
        public static readonly string FinalInspections = nameof(FinalInspections);
        /// <summary>
        /// The literal "WorksOrderAllocations" likewise differs from the singular field name.
        /// </summary>
        public static readonly string WorksOrderAllocation = "WorksOrderAllocations";
        public static readonly string StockItemSearch = nameof(StockItemSearch);
        public static readonly string StockItem = nameof(StockItem);
        public static readonly string OrderNote = nameof(OrderNote);
        public static readonly string ItemService = nameof(ItemService);
        public static readonly string ItemServiceRecord = nameof(ItemServiceRecord);
        public static readonly string StockItemServiceRecordSearch = nameof(StockItemServiceRecordSearch);
        public static readonly string ProofOfDelivery = nameof(ProofOfDelivery);
        public static readonly string MiscOptions = nameof(MiscOptions);
        public static readonly string StockItemOrder = nameof(StockItemOrder);
        public static readonly string OptionSystem = nameof(OptionSystem);
        public static readonly string OHInfo = nameof(OHInfo);
        public static readonly string CommittedTran = nameof(CommittedTran);
        public static readonly string EnableString = nameof(EnableString);
        public static readonly string UserLicense = nameof(UserLicense);
        public static readonly string PushMessage = nameof(PushMessage);
        public static readonly string TestDef = nameof(TestDef);
        public static readonly string ServicePeriod = nameof(ServicePeriod);
        public static readonly string MeterReadingHistory = nameof(MeterReadingHistory);
        public static readonly string Project = nameof(Project);
        public static readonly string ProjectContracts = nameof(ProjectContracts);
        public static readonly string ProjectOrders = nameof(ProjectOrders);
        public static readonly string CostGroup = nameof(CostGroup);
        public static readonly string ServicesDue = nameof(ServicesDue);
        public static readonly string RouteHeader = nameof(RouteHeader);
        public static readonly string RouteItems = nameof(RouteItems);
        public static readonly string ParentContract = nameof(ParentContract);
        public static readonly string PermanentGroup = nameof(PermanentGroup);
        public static readonly string PermanentAccount = nameof(PermanentAccount);
        public static readonly string TestDefImages = nameof(TestDefImages);
        public static readonly string TestDefCustomOverall = nameof(TestDefCustomOverall);
        public static readonly string TestDefCustomLine = nameof(TestDefCustomLine);
        public static readonly string SupplierRecall = nameof(SupplierRecall);
        public static readonly string MobileAction = nameof(MobileAction);
        public static readonly string ManualTilePOD = nameof(ManualTilePOD);
        public static readonly string Barcodes = nameof(Barcodes);
        public static readonly string TestDefCustomLink = nameof(TestDefCustomLink);
        public static readonly string CashTran = nameof(CashTran);
        public static readonly string POPAllocations = nameof(POPAllocations);
        public static readonly string ContDoc = nameof(ContDoc);
        /// <summary>
        /// The field reads StockDepots, but its value is the literal "StkDepots", which is not the
        /// field name.
        /// </summary>
        public static readonly string StockDepots = "StkDepots";
        /// <summary>
        /// From here on, values again follow nameof, so BinCodes yields "BinCodes".
        /// </summary>
        public static readonly string BinCodes = nameof(BinCodes);
    }
}
