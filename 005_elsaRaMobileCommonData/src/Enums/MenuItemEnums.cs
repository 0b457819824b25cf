/*
 * Identifies each menu entry by a number, from None at 0 up to BinLocation at 57.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class MenuItemEnums
    {
        /// <summary>
        ///     Strings
        ///     About, Logout
        ///     Messages, HOPAllocation, SOPAllocation
        ///     HireEnquiry, StockInfo
        ///     DebugLashup
        ///     ServiceBookIn, ServiceBookOut, ServiceAllItems, ServiceTest
        ///     Journey Screen
        /// </summary>
        public enum MenuItemType
        {
            /// <summary>
            /// None is 0, the value any unset MenuItemType field holds. Every member has an
            /// explicit value and 0 to 57 has no gaps, so reordering members changes no numbers,
            /// and a new entry takes 58. Reusing a taken number would make the new name an alias,
            /// and ToString could then return either name.
            /// </summary>
            None = 0,
            About = 1,
            Logout = 2,
            Delivery = 3,
            Collection = 4,
            Exchange = 5,
            Transactions = 6,
            Messages = 7,
            HOPAllocation = 8,
            SOPAllocation = 9,
            ItemOffhire = 10,
            ContractOffhire = 11,
            DownloadOfflineData = 12,
            HireEnquiry = 13,
            StockInfo = 14,
            SaleEnquiry = 15,
            DebugLashup = 16,
            CollectionOffhire = 17,
            OHNC = 18,
            ServiceBookIn = 19,
            ServiceBookOut = 20,
            ServiceAllItems = 21,
            ServiceTest = 22,
            /// <summary>
            /// RecentItems begins the entries from 23 up, each still numbered one past the last.
            /// </summary>
            RecentItems = 23,
            MeterReading = 24,
            StockTake = 25,
            JobWizard = 26,
            MyJobs = 27,
            NewTimesheet = 28,
            Journeys = 29,
            QMyJobs = 30,
            HOPPacking = 31,
            SOPPacking = 32,
            PackageGroups = 33,
            FitterBookings = 34,
            OverTheCounter = 35,
            ServiceVisits = 36,
            CreateWorkshopJob = 37,
            DepotTransferAllocation = 38,
            DepotTransfer = 39,
            MandatoryInspection = 40,
            CreateWorkshopJobCustomer = 41,
            ErrorLog = 42,
            CrossHireEnquiry = 43,
            CrossHireCollection = 44,
            CrossHireReturn = 45,
            OperatedPlantMySchedule = 46,
            OperatedPlantDaysUnavailable = 47,
            OperatedPlantMyCalendar = 48,
            SentEmails = 49,
            TemporaryComposition = 50,
            DamageRegistration = 51,
            StockLocation = 52,
            EditWorkshopJob = 53,
            ConvertToWorkshopJob = 54,
            IDNumber = 55,
            Fuel = 56,
            BinLocation = 57
        }
    }
}
