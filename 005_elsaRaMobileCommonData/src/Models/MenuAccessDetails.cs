/*
 * Per-user set of menu access flags, with one boolean for each feature: hire and sale work,
 * deliveries, collections, stock takes, workshop jobs, timesheets, cross hire, scheduling and
 * more. It also holds the user's record id and user name. Every flag is false on a new instance,
 * so any flag the loader never sets stays off. As a ModelBase, it also carries an auto-increment
 * Id and a lazily created GUID Key.
 */
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;

namespace elsaRa.Mobile.CommonData.Models
{
    public class MenuAccessDetails : ModelBase
    {
        /// <summary>
        /// Record id of the mobile user the flags apply to.
        /// </summary>
        public string MobileUserRecid { get; set; }
        public bool HireEnquiry { get; set; }
        public bool HireAllocation { get; set; }
        public bool HirePacking { get; set; }
        public bool OffHireItem { get; set; }
        public bool OffHireContracts { get; set; }
        public bool SaleEnquiry { get; set; }
        public bool SaleAllocation { get; set; }
        public bool SalePacking { get; set; }
        public bool Delivery { get; set; }
        public bool Collection { get; set; }
        public bool Exchange { get; set; }
        public bool StockInfo { get; set; }
        public bool StockTake { get; set; }
        public bool MeterReading { get; set; }
        public bool Transactions { get; set; }
        public bool Messages { get; set; }
        public bool DownloadOfflineData { get; set; }
        public bool ServiceAllItems { get; set; }
        public bool BookOut { get; set; }
        public bool Test { get; set; }
        public bool JobWizard { get; set; }
        public bool WSMyJobs { get; set; }
        public bool CreateWSJob { get; set; }
        public bool EditWSJob { get; set; }
        public bool CreateWSJobCustomer { get; set; }
        public bool DepotTransferAllocation { get; set; }
        public bool DepotTransferDelivery { get; set; }
        public bool RecentItems { get; set; }
        public bool About { get; set; }
        public bool NewTimesheet { get; set; }
        public bool QuintoTimesheet { get; set; }
        public bool MyJourneys { get; set; }
        public bool OverTheCounter { get; set; }
        public bool ServiceVisits { get; set; }
        public bool PackageGroups { get; set; }
        public bool MandatoryInspections { get; set; }
        public bool ConvertToWorkshop { get; set; }

        public bool GroupFlag { get; set; }

        public bool BookIn { get; set; }

        public bool CrossHireEnquiry { get; set; }
        
        public bool CrossHireCollection { get; set; }
        
        public bool CrossHireReturn { get; set; }

        public bool FitterBookings { get; set; }
        public string MobileUsername { get; set; }

        public bool MySchedule { get; set; }
        public bool DaysUnavailable { get; set; }
        public bool MyCalendar { get; set; }
        public bool SentEmails { get; set; }
        public bool TemporaryComposition { get; set; }
        public bool DamageRegistration { get; set; }
        public bool StockLocation { get; set; }
        public bool IDNumber { get; set; }
        /// <summary>
        /// These Corp flags are separate properties from DepotTransferAllocation and the other
        /// flags, and are set independently of them.
        /// </summary>
        public bool DepotTransferAllocationCorp { get; set; }
        public bool FuelCorp { get; set; }

    }
}
