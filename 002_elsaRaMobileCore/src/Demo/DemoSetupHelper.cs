/*
 * Seeds the local database through session.DBData with one fixed demo data set for a single user,
 * "iHDemo": a licence with menu access, two depots with access rights, hire and sale stock items,
 * contracts, sales orders, workshop jobs and test definitions with their lines. SetupDemoData is
 * the only public entry point. It sets the product type on the app settings before anything else,
 * because every later call to Support.GetDummyRecId reads that setting. Each Add method builds
 * in-memory lists and flushes them one table at a time. The methods link to each other only
 * through shared codes: on-hire and in-repair stock bands are matched by contract and workshop
 * item numbers, and account numbers repeat across contracts, orders and jobs, so a numbering range
 * changed in one method has to change in the others too.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Interfaces;

using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.Core.Demo
{
    //Helper class used to set up demo data.
    public class DemoSetupHelper
    {
        /// <summary>
        /// Supplies both storage (DBData) and settings. Every use of settings casts this to
        /// ISettingsManager, so a session that does not implement it throws InvalidCastException at
        /// the first cast.
        /// </summary>
        private ISession session;

        /// <summary>
        /// The session is stored without a null check, so a null session only fails later, when
        /// SetupDemoData first uses it.
        /// </summary>
        public DemoSetupHelper(ISession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Builds and flushes the user, menu, depot and access tables, then calls the Add methods
        /// in a fixed order. The product type must be set first because the dummy record ids in
        /// every Add method are generated from it. AddTests must stay able to read its own
        /// definitions back before writing lines.
        /// </summary>
        public void SetupDemoData()
        {
            ((ISettingsManager)session).AppSettings.ProductType = (ElsaRaProductVersionEnum)ElsaRaProduct.Standard;
            
            // The same GUID becomes the licence RecID and the menu access MobileUserRecid, which
            // is what ties the two records together. A fresh GUID is made on every call.
            string RecId = Guid.NewGuid().ToString();

            // The list holds just the one menu access record that the licence creates below.
            List<MenuAccessDetails> menuAccessDetails = new List<MenuAccessDetails>();
            // These flags decide which menu entries the demo user gets. MobileUsername must match
            // the licence Username and the DepotAccess usernames, all "iHDemo", for the records to
            // refer to the same user.
            MenuAccessDetails mad = new MenuAccessDetails()
            {
                MobileUserRecid = RecId,
                HireEnquiry = true,
                HireAllocation = true,
                HirePacking = false,
                OffHireItem = true,
                OffHireContracts = true,
                SaleEnquiry = true,
                SaleAllocation = true,
                SalePacking = false,
                Delivery = false,
                Collection = false,
                Exchange = false,
                StockInfo = true,
                StockTake = false,
                MeterReading = true,
                Transactions = true,
                Messages = true,
                DownloadOfflineData = false,
                ServiceAllItems = true,
                BookOut = true,
                Test = true,
                JobWizard = true,
                WSMyJobs = false,
                CreateWSJob = true,
                EditWSJob = true,
                CreateWSJobCustomer = true,
                DepotTransferAllocation = false,
                DepotTransferDelivery = false,
                RecentItems = false,
                About = true,
                NewTimesheet = false,
                QuintoTimesheet = false,
                MyJourneys = false,
                OverTheCounter = false,
                ServiceVisits = false,
                PackageGroups = false,
                MandatoryInspections = false,
                ConvertToWorkshop = false,
                GroupFlag = false,
                BookIn = true,
                CrossHireEnquiry = false,
                CrossHireCollection = false,
                CrossHireReturn = false,
                FitterBookings = false,
                MobileUsername = "iHDemo",
                MySchedule = false,
                DaysUnavailable = false,
                MyCalendar = false,
                SentEmails = false,
                TemporaryComposition = false,
                DamageRegistration = false,
                StockLocation = true,
                IDNumber = false,
                DepotTransferAllocationCorp = false,
                FuelCorp = false,
            };

            // Holds just the single demo licence.
            List<UserLicence> userLicences = new List<UserLicence>();
            // MenuAccess is given the same mad instance that is later added to menuAccessDetails.
            // Any change to mad before the flush therefore shows up in both tables. EnableString
            // is set to a fixed literal.
            UserLicence ul = new UserLicence()
            {
                Username = "iHDemo",
                Password = "\u0011î©0å`xÕ/ÍÝ,\u0090$`Õ¨óá§o\u0091v9¢þbï¼©w\u0095",
                RecID = RecId,
                MenuAccess = mad,
                EnableString = "ENABLEDEMO"
            };
            userLicences.Add(ul);
            // Adds ul.MenuAccess, which is mad itself and not a copy, so the menu row flushed
            // below is the object linked from the licence.
            menuAccessDetails.Add(ul.MenuAccess);

            // Both depots share region "DEF". All stock, contract, order and job records created
            // later are placed in DEP1, so DEP2 stays empty.
            List<Depot> depots = new List<Depot>();
            Depot d1 = new Depot()
            {
                Code = "DEP1",
                Name = "Depot 1",
                Region = "DEF"
            };
            depots.Add(d1);
            Depot d2 = new Depot()
            {
                Code = "DEP2",
                Name = "Depot 2",
                Region = "DEF"
            };
            depots.Add(d2);

            // One access row per depot gives the demo user both DEP1 and DEP2. Each row joins on
            // Username and DepotCode, not on RecId.
            List<DepotAccess> depotAccesses = new List<DepotAccess>();
            DepotAccess da1 = new DepotAccess()
            {
                Username = "iHDemo",
                DepotCode = "DEP1"
            };
            depotAccesses.Add(da1);
            DepotAccess da2 = new DepotAccess()
            {
                Username = "iHDemo",
                DepotCode = "DEP2"
            };
            depotAccesses.Add(da2);

            // Each table is flushed in its own call, licences first. What Flush does with rows
            // that already exist is decided inside DBData.
            session.DBData.Flush<UserLicence>(userLicences);
            session.DBData.Flush<MenuAccessDetails>(menuAccessDetails);
            session.DBData.Flush<Depot>(depots);
            session.DBData.Flush<DepotAccess>(depotAccesses);

            // The Add methods run after the user and depot tables are written. Each one flushes
            // its own tables before returning.
            AddStockItems();
            AddContracts();
            AddSalesOrders();
            AddWorkshopJobs();
            AddTests();
        }

        /// <summary>
        /// Builds 228 stock items and flushes them in one call. They are four standalone items
        /// (10101, 10201, 20101, 20201), 101 unique hire items, 11 non-unique hire items, 101
        /// unique sale items and 11 non-unique sale items. Every item sits in DEP1 and gets its own
        /// dummy RecId.
        /// </summary>
        private void AddStockItems()
        {
            #region Stock Items
            // Collects every stock item so a single flush writes them all at the end.
            List<StockItemCorporate> stockItems = new List<StockItemCorporate>();

            //Add an unique stock item
            StockItemCorporate sic1 = new StockItemCorporate()
            {
                ItemNo = "10101",
                Unique = true,
                StockLevel = 0,
                Type = StockItemEnums.ItemType.Hire,
                CurrentDepot = "DEP1",
                Depot = "DEP1",
                Description = "Unique Hire Item",
                Description2 = string.Empty,
                Description3 = string.Empty,
                SerialNo = "10101",
                GrpCode = "10101",
                PGroup = string.Empty,
                StatusCode = (int)StockItemStatus.Available,
                RecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                CustItemNo = string.Empty,
                Barcode = "10101",
                Metered = true,
                Active = true,
                MobileItemType = StockItemEnums.MobileItemType.HireStockItem
            };
            stockItems.Add(sic1);

            //Add a bunch of unique stock items
            double start = 10101000;
            // The same variable is reused for each generated item. Every iteration assigns a new
            // object, so earlier list entries are not overwritten.
            StockItemCorporate sicTemp;
            // The loop bound is inclusive (i <= 100), giving 101 items numbered 10101000 through
            // 10101100. The double start is written out with ToString as whole-number strings such
            // as "10101000", which serve as ItemNo, SerialNo and Barcode alike.
            for (int i = 0; i <= 100; i++)
            {
                // Items outside the two bands get a raw 0 rather than a named StockItemStatus.
                int status = 0;
                // 10101070–10101074 are the on-hire band. AddContracts puts exactly these five
                // numbers on its five hire contracts through itemNo1.
                if (start >= 10101070 && start <= 10101074)
                {
                    status = (int)StockItemStatus.OnHire;
                }
                else if (start >= 10101075 && start <= 10101079)
                {
                    status = (int)StockItemStatus.ReturnedRepair;
                }
                else
                {
                    status = 0;
                }
                // The quantities follow the same bands. For example, start 10101072 gives
                // StockLevel 0, QtyOnHire 1 and QtyInRepair 0; 10101077 gives StockLevel 0,
                // QtyOnHire 0 and QtyInRepair 1; 10101050 gives StockLevel 1 with both quantities
                // 0. GrpCode is fixed at "10101" for all of them.
                sicTemp = new StockItemCorporate()
                {
                    ItemNo = start.ToString(),
                    Unique = true,
                    StockLevel = (start >= 10101070 && start <= 10101079) ? 0 : 1,
                    QtyOnHire = (start >= 10101070 && start <= 10101074) ? 1 : 0,
                    QtyInRepair = (start >= 10101075 && start <= 10101079) ? 1 : 0,
                    Type = StockItemEnums.ItemType.Hire,
                    CurrentDepot = "DEP1",
                    Depot = "DEP1",
                    Description = "Unique Hire Item",
                    Description2 = string.Empty,
                    Description3 = string.Empty,
                    SerialNo = start.ToString(),
                    GrpCode = "10101",
                    PGroup = string.Empty,
                    StatusCode = status,
                    RecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                    CustItemNo = string.Empty,
                    Barcode = start.ToString(),
                    Metered = true,
                    Active = true,
                    MobileItemType = StockItemEnums.MobileItemType.HireStockItem
                };
                stockItems.Add(sicTemp);
                // Adding 1 to a double of this size is exact, so the numbers stay whole and
                // consecutive.
                start++;
            }

            //Add a non-unique stock item
            StockItemCorporate sic2 = new StockItemCorporate()
            {
                ItemNo = "10201",
                Unique = false,
                StockLevel = 0,
                Type = StockItemEnums.ItemType.Hire,
                CurrentDepot = "DEP1",
                Depot = "DEP1",
                Description = "Non-Unique Hire Item",
                Description2 = string.Empty,
                Description3 = string.Empty,
                SerialNo = "10201",
                GrpCode = "10201",
                PGroup = string.Empty,
                StatusCode = (int)StockItemStatus.Available,
                RecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                CustItemNo = string.Empty,
                Barcode = "10201",
                Metered = false,
                Active = true,
                MobileItemType = StockItemEnums.MobileItemType.HireStockItem
            };
            // The standalone non-unique hire item 10201 is added with StockLevel 0. The generated
            // non-unique items below carry the stock quantities.
            stockItems.Add(sic2);

            //Add a bunch of non-unique stock items
            start = 10201000;
            // Inclusive bound again: 11 items, 10201000 through 10201010. Each has StockLevel 100,
            // is available and is not metered.
            for (int i = 0; i <= 10; i++)
            {
                sicTemp = new StockItemCorporate()
                {
                    ItemNo = start.ToString(),
                    Unique = false,
                    StockLevel = 100,
                    QtyOnHire = 0,
                    QtyInRepair = 0,
                    Type = StockItemEnums.ItemType.Hire,
                    CurrentDepot = "DEP1",
                    Depot = "DEP1",
                    Description = "Non-Unique Hire Item",
                    Description2 = string.Empty,
                    Description3 = string.Empty,
                    SerialNo = start.ToString(),
                    GrpCode = "10201",
                    PGroup = string.Empty,
                    StatusCode = (int)StockItemStatus.Available,
                    RecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                    CustItemNo = string.Empty,
                    Barcode = start.ToString(),
                    Metered = false,
                    Active = true,
                    MobileItemType = StockItemEnums.MobileItemType.HireStockItem
                };
                stockItems.Add(sicTemp);
                start++;
            }


            //Add a salse item
            StockItemCorporate sic3 = new StockItemCorporate()
            {
                ItemNo = "20101",
                Unique = true,
                StockLevel = 0,
                Type = StockItemEnums.ItemType.Sale,
                CurrentDepot = "DEP1",
                Depot = "DEP1",
                Description = "Unique Sale Item",
                Description2 = string.Empty,
                Description3 = string.Empty,
                SerialNo = "20101",
                GrpCode = "20101",
                PGroup = string.Empty,
                StatusCode = (int)StockItemStatus.Available,
                RecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                CustItemNo = string.Empty,
                Barcode = "20101",
                Metered = false,
                Active = true,
                MobileItemType = StockItemEnums.MobileItemType.SaleStockItem
            };
            // Standalone unique sale item 20101, with StockLevel 0.
            stockItems.Add(sic3);

            start = 20101000;
            // 101 unique sale items, 20101000 through 20101100. 20101070–20101074 are marked
            // OnHire with QtyOnHire 1 and StockLevel 0, matching the itemNo2 numbers on the hire
            // contracts. Sale items have no repair band, so QtyInRepair is always 0.
            for (int i = 0; i <= 100; i++)
            {
                sicTemp = new StockItemCorporate()
                {
                    ItemNo = start.ToString(),
                    Unique = true,
                    StockLevel = (start >= 20101070 && start <= 20101074) ? 0 : 1,
                    QtyOnHire = (start >= 20101070 && start <= 20101074) ? 1 : 0,
                    QtyInRepair = 0,
                    Type = StockItemEnums.ItemType.Sale,
                    CurrentDepot = "DEP1",
                    Depot = "DEP1",
                    Description = "Unique Sale Item",
                    Description2 = string.Empty,
                    Description3 = string.Empty,
                    SerialNo = start.ToString(),
                    GrpCode = "20101",
                    PGroup = string.Empty,
                    StatusCode = (start >= 20101070 && start <= 20101074) ? (int)StockItemStatus.OnHire : 0,
                    RecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                    CustItemNo = string.Empty,
                    Barcode = start.ToString(),
                    Metered = false,
                    Active = true,
                    MobileItemType = StockItemEnums.MobileItemType.SaleStockItem
                };
                stockItems.Add(sicTemp);
                start++;
            }

            // Standalone non-unique sale item 20201, with StockLevel 0.
            StockItemCorporate sic4 = new StockItemCorporate()
            {
                ItemNo = "20201",
                Unique = false,
                StockLevel = 0,
                Type = StockItemEnums.ItemType.Sale,
                CurrentDepot = "DEP1",
                Depot = "DEP1",
                Description = "Non-Unique Sale Item",
                Description2 = string.Empty,
                Description3 = string.Empty,
                SerialNo = "20201",
                GrpCode = "20201",
                PGroup = string.Empty,
                StatusCode = (int)StockItemStatus.Available,
                RecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                CustItemNo = string.Empty,
                Barcode = "20201",
                Metered = false,
                Active = true,
                MobileItemType = StockItemEnums.MobileItemType.SaleStockItem
            };
            stockItems.Add(sic4);

            start = 20201000;
            // 11 non-unique sale items, 20201000 through 20201010, with StockLevel 100 each.
            for (int i = 0; i <= 10; i++)
            {
                sicTemp = new StockItemCorporate()
                {
                    ItemNo = start.ToString(),
                    Unique = false,
                    StockLevel = 100,
                    QtyOnHire = 0,
                    QtyInRepair = 0,
                    Type = StockItemEnums.ItemType.Sale,
                    CurrentDepot = "DEP1",
                    Depot = "DEP1",
                    Description = "Non-Unique Sale Item",
                    Description2 = string.Empty,
                    Description3 = string.Empty,
                    SerialNo = start.ToString(),
                    GrpCode = "20201",
                    PGroup = string.Empty,
                    StatusCode = (int)StockItemStatus.Available,
                    RecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                    CustItemNo = string.Empty,
                    Barcode = start.ToString(),
                    Metered = false,
                    Active = true,
                    MobileItemType = StockItemEnums.MobileItemType.SaleStockItem
                };
                stockItems.Add(sicTemp);
                start++;
            }

            // Every stock item built above is written in this one call.
            session.DBData.Flush<StockItemCorporate>(stockItems);
            #endregion
        }

        /// <summary>
        /// Builds 15 contracts, numbered 5000000000–5000000014 with accounts 105000–105014, each
        /// with two contract items, for 30 items in all. The first five are hire contracts whose
        /// items are the on-hire stock numbers. The other ten are sale orders whose items both
        /// point at the standalone stock items 10101 and 20101.
        /// </summary>
        private void AddContracts()
        {
            #region Contracts
            // Contracts and their items are collected separately and linked only through ContNo.
            List<Contract> contracts = new List<Contract>();
            List<ContractItem> contractItems = new List<ContractItem>();

            //Add a bunch of hire contracts 
            double contractNo = 5000000000;
            double accountNo = 105000;
            // Both item counters start at the first on-hire stock number in their range. They
            // advance only on hire contracts, so they stay inside the five-number bands.
            double itemNo1 = 10101070;
            double itemNo2 = 20101070;
            Contract con;
            ContractItem coni1, coni2;
            // Runs 15 times. contractNo, accountNo and j move together, so iteration j uses
            // contract 5000000000 + j and account 105000 + j.
            for (int j=0; j < 15; j++)
            {
                // The test is on contractNo rather than j, but both advance once per pass, so this
                // is true for j 0–4 only.
                if (contractNo < 5000000005)
                {
                    // Hire contract. Start and delivery dates are today's date, and end and
                    // collection dates are ten days later, all taken from the local clock at run
                    // time.
                    con = new Contract()
                    {
                        ContNo = contractNo.ToString(),
                        Acct = accountNo.ToString(),
                        AcctName = "Account Name " + (j + 1).ToString(),
                        DelAddress = "Address Line 1",
                        DelAddress1 = "Address Line 2",
                        DelAddress2 = "Address Line 3",
                        DelAddress3 = "Address Line 4",
                        DelAddress4 = "Address Line 5",
                        DelName = "Address Name",
                        DelPostcode = "Post Code",
                        Status = Contract.StatusEnum.HireContract,
                        Recid = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                        StartDate = System.DateTime.Now.Date,
                        EndDate = System.DateTime.Now.AddDays(10).Date,
                        DelDate = System.DateTime.Now.Date,
                        CollDate = System.DateTime.Now.AddDays(10).Date,
                        TheirRef = "ABC123",
                        Telephone = "01234567890",
                        Contact = "Contact Name",
                        SalesPerson = "Salesperson Name",
                        CRMDeliveryMobile = "01111111111"
                    };
                    contracts.Add(con);
                    // The hire line uses itemNo1 as both ItemNo and SubGroup, is On_Hire, and has
                    // Qty and QtyOnSite both 1. This agrees with QtyOnHire 1 on the matching stock
                    // item.
                    coni1 = new ContractItem()
                    {
                        ContNo = con.ContNo,
                        ItemNo = itemNo1.ToString(),
                        Description = "Unique Hire Item",
                        SubGroup = itemNo1.ToString(),
                        Type = ContractItem.TypeEnum.H,
                        Status = ContractItem.StatusEnum.On_Hire,
                        Depot = "DEP1",
                        HireDate = System.DateTime.Now.Date,
                        EstRetDate = System.DateTime.Now.AddDays(10).Date,
                        InspRECID = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                        InspPARITEM = string.Empty,
                        Barcode = string.Empty,
                        DocNo2 = 0,
                        DocNo4 = 0,
                        DocNo5 = 0,
                        DocDate2 = NullDate.nullDate,
                        DocDate4 = NullDate.nullDate,
                        DocDate5 = NullDate.nullDate,
                        Meter = 0,
                        DaysUnav = 0,
                        Container = string.Empty,
                        ContractStatus = con.Status,
                        LevelNo = 0,
                        Unique = true,
                        MobileImages = 0,
                        DriverFlag = 0,
                        TsNo = 0,
                        Memo = string.Empty,
                        SubGrpDesc = "Hire Sub Group 1",
                        EmployeeFlag = false,
                        KitFlag = false,
                        Metered = true,
                        FuelManagedItem = false,
                        FuelManagedFuelItem = false,
                        Active = true,
                        Qty = 1,
                        QtyOnSite = 1
                    };
                    contractItems.Add(coni1);
                    // The second line takes its item from the sale stock band (itemNo2). It uses
                    // TypeEnum.F and is also On_Hire with quantity 1 on site.
                    coni2 = new ContractItem()
                    {
                        ContNo = con.ContNo,
                        ItemNo = itemNo2.ToString(),
                        Description = "Unique Sale Item",
                        SubGroup = itemNo2.ToString(),
                        Type = ContractItem.TypeEnum.F,
                        Status = ContractItem.StatusEnum.On_Hire,
                        Depot = "DEP1",
                        HireDate = System.DateTime.Now.Date,
                        EstRetDate = System.DateTime.Now.AddDays(10).Date,
                        InspRECID = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                        InspPARITEM = string.Empty,
                        Barcode = string.Empty,
                        DocNo2 = 0,
                        DocNo4 = 0,
                        DocNo5 = 0,
                        DocDate2 = NullDate.nullDate,
                        DocDate4 = NullDate.nullDate,
                        DocDate5 = NullDate.nullDate,
                        Meter = 0,
                        DaysUnav = 0,
                        Container = string.Empty,
                        ContractStatus = con.Status,
                        LevelNo = 0,
                        Unique = true,
                        MobileImages = 0,
                        DriverFlag = 0,
                        TsNo = 0,
                        Memo = string.Empty,
                        SubGrpDesc = "Sale Sub Group 1",
                        EmployeeFlag = false,
                        KitFlag = false,
                        Metered = false,
                        FuelManagedItem = false,
                        FuelManagedFuelItem = false,
                        Active = true,
                        Qty = 1,
                        QtyOnSite = 1
                    };
                    contractItems.Add(coni2);

                    // For example, j = 2 gives contract 5000000002 with items 10101072 and
                    // 20101072. After j = 4 the counters sit at …075 and are not used again.
                    itemNo1++;
                    itemNo2++;
                }
                else
                {
                    // Sale-order branch for j 5–14. Contracts are 5000000005–5000000014 and
                    // AcctName runs from "Account Name 6" to "Account Name 15".
                    con = new Contract()
                    {
                        ContNo = contractNo.ToString(),
                        Acct = accountNo.ToString(),
                        AcctName = "Account Name " + (j + 1).ToString(),
                        DelAddress = "Address Line 1",
                        DelAddress1 = "Address Line 2",
                        DelAddress2 = "Address Line 3",
                        DelAddress3 = "Address Line 4",
                        DelAddress4 = "Address Line 5",
                        DelName = "Address Name",
                        DelPostcode = "Post Code",
                        Status = Contract.StatusEnum.SaleOrder,
                        Recid = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                        StartDate = System.DateTime.Now.Date,
                        EndDate = System.DateTime.Now.AddDays(10).Date,
                        DelDate = System.DateTime.Now.Date,
                        CollDate = System.DateTime.Now.AddDays(10).Date,
                        TheirRef = "ABC123",
                        Telephone = "01234567890",
                        Contact = "Contact Name",
                        SalesPerson = "Salesperson Name",
                        CRMDeliveryMobile = "01111111111"
                    };
                    contracts.Add(con);
                    // Every sale-order contract reuses the standalone hire item 10101 as an Hloss
                    // line awaiting despatch. QtyOnSite is not set, so it keeps the model's
                    // default.
                    coni1 = new ContractItem()
                    {
                        ContNo = con.ContNo,
                        ItemNo = "10101",
                        Description = "Unique Hire Item",
                        SubGroup = "10101",
                        Type = ContractItem.TypeEnum.Hloss,
                        Status = ContractItem.StatusEnum.Awaiting_Despatch,
                        Depot = "DEP1",
                        HireDate = System.DateTime.Now.Date,
                        EstRetDate = System.DateTime.Now.AddDays(10).Date,
                        InspRECID = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                        InspPARITEM = string.Empty,
                        Barcode = string.Empty,
                        DocNo2 = 0,
                        DocNo4 = 0,
                        DocNo5 = 0,
                        DocDate2 = NullDate.nullDate,
                        DocDate4 = NullDate.nullDate,
                        DocDate5 = NullDate.nullDate,
                        Meter = 0,
                        DaysUnav = 0,
                        Container = string.Empty,
                        ContractStatus = con.Status,
                        LevelNo = 0,
                        Unique = true,
                        MobileImages = 0,
                        DriverFlag = 0,
                        TsNo = 0,
                        Memo = string.Empty,
                        SubGrpDesc = "Hire Sub Group 1",
                        EmployeeFlag = false,
                        KitFlag = false,
                        Metered = true,
                        FuelManagedItem = false,
                        FuelManagedFuelItem = false,
                        Active = true,
                        Qty = 1
                    };
                    contractItems.Add(coni1);
                    // Standalone sale item 20101 as a SAL line awaiting despatch, with QtyOnSite
                    // also left at its default.
                    coni2 = new ContractItem()
                    {
                        ContNo = con.ContNo,
                        ItemNo = "20101",
                        Description = "Unique Sale Item",
                        SubGroup = "20101",
                        Type = ContractItem.TypeEnum.SAL,
                        Status = ContractItem.StatusEnum.Awaiting_Despatch,
                        Depot = "DEP1",
                        HireDate = System.DateTime.Now.Date,
                        EstRetDate = System.DateTime.Now.AddDays(10).Date,
                        InspRECID = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                        InspPARITEM = string.Empty,
                        Barcode = string.Empty,
                        DocNo2 = 0,
                        DocNo4 = 0,
                        DocNo5 = 0,
                        DocDate2 = NullDate.nullDate,
                        DocDate4 = NullDate.nullDate,
                        DocDate5 = NullDate.nullDate,
                        Meter = 0,
                        DaysUnav = 0,
                        Container = string.Empty,
                        ContractStatus = con.Status,
                        LevelNo = 0,
                        Unique = true,
                        MobileImages = 0,
                        DriverFlag = 0,
                        TsNo = 0,
                        Memo = string.Empty,
                        SubGrpDesc = "Sale Sub Group 1",
                        EmployeeFlag = false,
                        KitFlag = false,
                        Metered = false,
                        FuelManagedItem = false,
                        FuelManagedFuelItem = false,
                        Active = true,
                        Qty = 1
                    };
                    contractItems.Add(coni2);
                }

                // Both counters advance on every pass, whichever branch ran.
                contractNo++;
                accountNo++;
            }
            // Contracts are flushed before their items. Each item's ContractStatus was copied from
            // its contract when the item was built.
            session.DBData.Flush<Contract>(contracts);
            session.DBData.Flush<ContractItem>(contractItems);
            #endregion
        }

        /// <summary>
        /// Builds ten sales orders, 6000000000–6000000009, with accounts 105000–105009. These are
        /// the same account numbers used by the first ten contracts. Each order has two items, for
        /// 20 order items, flushed after the orders.
        /// </summary>
        private void AddSalesOrders()
        {
            #region Sales Orders
            List<Order> orders = new List<Order>();
            List<OrderItem> orderItems = new List<OrderItem>();

            //Add a bunch of sales orders
            double orderNo = 6000000000;
            double accountNo = 105000;
            for (int j = 0; j < 10; j++)
            {
                // Every order is WaitingDelivery with today's date as the delivery date. Only one
                // delivery address line is filled.
                Order order = new Order()
                {
                    OrderNo = orderNo.ToString(),
                    Acct = accountNo.ToString(),
                    AcctName = "Account Name " + (j + 1).ToString(),
                    DelAddress = "Address Line 1",
                    DelName = "Address Name",
                    DelPCode = "Post Code",
                    Status = Order.OrderStatus.WaitingDelivery,
                    DelDate = System.DateTime.Now.Date,
                    TheirRef = "ABC123",
                    Telephone = "01234567890",
                    Contact = "Contact Name",
                    SalesPerson = "Salesperson Name",
                    CRMDeliveryMobile = "01111111111",
                };
                orders.Add(order);
                // All ten orders carry the same two standalone items, 10101 and 20101, both marked
                // Issued.
                OrderItem oi1 = new OrderItem()
                {
                    OrderNo = order.OrderNo,
                    ItemNo = "10101",
                    Description = "Unique Hire Item",
                    SubGroup = "10101",
                    Type = OrderItem.ItemType.Hire,
                    Status = OrderItem.ItemStatus.Issued,
                    Depot = "DEP1",
                    InspRecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                    InspParItem = string.Empty,
                    DocNo2 = 0,
                    DocDate2 = NullDate.nullDate,
                    OrderStatus = order.Status,
                    Active = true,
                    Unique = true,
                    Memo = string.Empty,
                    Quantity = 1,
                };
                // OrderStatus on each item is copied from order.Status when the item is built, so
                // it does not follow later changes to the order.
                orderItems.Add(oi1);
                OrderItem oi2 = new OrderItem()
                {
                    OrderNo = order.OrderNo,
                    ItemNo = "20101",
                    Description = "Unique Sale Item",
                    SubGroup = "20101",
                    Type = OrderItem.ItemType.Hire,
                    Status = OrderItem.ItemStatus.Issued,
                    Depot = "DEP1",
                    InspRecId = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                    InspParItem = string.Empty,
                    DocNo2 = 0,
                    DocDate2 = NullDate.nullDate,
                    OrderStatus = order.Status,
                    Active = true,
                    Unique = true,
                    Memo = string.Empty,
                    Quantity = 1,
                };
                orderItems.Add(oi2);

                // Order and account numbers step together, so order 6000000000 + j gets account
                // 105000 + j.
                orderNo++;
                accountNo++;
            }
            // Orders are written before their items.
            session.DBData.Flush<Order>(orders);
            session.DBData.Flush<OrderItem>(orderItems);
            #endregion
        }

        /// <summary>
        /// Builds five ad hoc workshop jobs, 7000000000–7000000004, with accounts 105000–105004.
        /// Each job holds one item from the repair stock band 10101075–10101079.
        /// </summary>
        private void AddWorkshopJobs()
        {
            #region Workshop Jobs
            List<WorksOrder> jobs = new List<WorksOrder>();
            List<WorksOrderItem> jobItems = new List<WorksOrderItem>();

            //Add a bunch of workshop jobs
            double jobNo = 7000000000;
            double accountNo = 105000;
            // Starts at the first stock number marked ReturnedRepair with QtyInRepair 1, so the
            // five jobs cover that band exactly.
            double itemNo = 10101075;
            for (int j = 0; j < 5; j++)
            {
                // The job's InspRECID is generated here and then copied into its item's JobRecID,
                // which links the item to this job.
                WorksOrder job = new WorksOrder()
                {
                    JobNo = jobNo.ToString(),
                    Acct = accountNo.ToString(),
                    AcctName = "Account Name " + (j + 1).ToString(),
                    DelAddress = "Address Line 1",
                    DelName = "Address Name",
                    DelAddr1 = "Address Line 1",
                    DelAddr2 = "Address Line 1",
                    DelAddr3 = "Address Line 1",
                    DelAddr4 = "Address Line 1",
                    Postcode = "Post Code",
                    Status = WorksOrder.StatusEnum.Active,
                    JobDate = System.DateTime.Now.Date,
                    TheirRef = "ABC123",
                    ContactTelephone = "01234567890",
                    ContactName = "Contact Name",
                    InspRECID = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                    Type = WorksOrder.TypeEnum.Adhoc,
                };
                jobs.Add(job);
                // The item has its own separate dummy InspRECID. SubGrp is "10101", the GrpCode
                // given to that stock range.
                WorksOrderItem oi = new WorksOrderItem()
                {
                    JobNo = job.JobNo,
                    ItemNo = itemNo.ToString(),
                    Description = "Unique Hire Item",
                    SubGrp = "10101",
                    Type = WorksOrderItem.TypeEnum.I,
                    Status = WorksOrderItem.StatusEnum.StockItemNoPhotosSent,
                    JobRecID = job.InspRECID,
                    InspRECID = Support.GetDummyRecId(((ISettingsManager)session).AppSettings.ProductType),
                    InspPARITEM = string.Empty,
                    Unique = true,
                    Memo = string.Empty,
                    Qty = 1
                };
                jobItems.Add(oi);

                jobNo++;
                accountNo++;
                // For example, j = 3 gives job 7000000003, account 105003 and item 10101078.
                itemNo++;
            }
            // Jobs are flushed before their items.
            session.DBData.Flush<WorksOrder>(jobs);
            session.DBData.Flush<WorksOrderItem>(jobItems);
            #endregion
        }

        /// <summary>
        /// Creates five test definitions, codes 800000–800004, each with five PassFail lines, for
        /// 25 lines in all. It works in two passes because a line's TestId needs the definition's
        /// Id, which is read back from the table after the definitions are flushed.
        /// </summary>
        private void AddTests()
        {
            List<TestDefinition> testDefs = new List<TestDefinition>();
            List<TestDefinitionLine> testDefLines = new List<TestDefinitionLine>();

            // Used as a whole-number double, so ToString gives codes such as "800000".
            double testCode = 800000;

            for (int i = 0; i < 5; i++)
            {
                TestDefinition testDef = new TestDefinition()
                {
                    Code = testCode.ToString(),
                    Title = "Test No. " + (i+1).ToString(),
                    Memo = "Test No. " + (i + 1).ToString(),
                    PeriodType = 0,
                    PeriodName = string.Empty,
                    MandatoryInspection = false,
                    ExtendedPrintTag = false
                };
                testDefs.Add(testDef);
                testCode++;
            }

            // This flush must come before the second loop, because the lookup below reads these
            // rows back from the table to get their Id.
            session.DBData.Flush<TestDefinition>(testDefs);

            // Reset so the second pass walks the same five codes as the first.
            testCode = 800000;

            for (int i = 0; i < 5; i++)
            {
                // The code is turned into a string before the query, so the lambda compares
                // against a fixed value.
                string testCodeString = testCode.ToString();
                // Takes the first row whose Code matches. If none is found, testDef is null and
                // reading testDef.Id below throws NullReferenceException. If several rows share
                // the code, the first one returned gets the lines.
                TestDefinition testDef = session.DBData.GetTable<TestDefinition>().Where(x => x.Code == testCodeString).FirstOrDefault();

                for (int j = 0; j < 5; j++)
                {
                    TestDefinitionLine tdl = new TestDefinitionLine()
                    {
                        TestId = testDef.Id,
                        Name = testDef.Title + " - Test Line " + (j + 1).ToString(),
                        Comments = string.Empty,
                        ResultType = TestDefinitionLine.ResultTypeEnum.PassFail,
                        DefaultResult = string.Empty,
                        ResultNo = 0,
                        RequiredImageCount = 0
                    };
                    testDefLines.Add(tdl);
                }
                testCode++;
            }

            // All 25 lines are written in this one flush, after every definition's Id has been
            // read.
            session.DBData.Flush<TestDefinitionLine>(testDefLines);
        }
    }
}
