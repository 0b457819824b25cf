/*
 * Describes a menu screen as data: a list of titled menus, each holding items that pair an action
 * type with a title and a colour. Menu builds its own empty item list, so a new menu can take
 * items at once. The outer Menus list has no initializer and stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class MenuFormState
    {
        /// <summary>
        /// Null on a new instance; callers assign the list before adding menus.
        /// </summary>
        public List<Menu> Menus { get; set; }

        public class Menu
        {
            public Menu()
            {
                Items = new List<MenuItem>();
            }
            public string Title { get; set; }
            public List<MenuItem> Items { get; set; }
        }
        public class MenuItem
        {
            public MenuItemType Type { get; set; }
            public string Title { get; set; }
            public MenuColor Color { get; set; }
        }

        /// <summary>
        /// Values are fixed explicitly, so reordering the members keeps each colour's number.
        /// </summary>
        public enum MenuColor
        {
            Red = 0,
            Blue = 1,
            Orange = 2,
            Green = 3,
            Yellow = 4,
            Purple = 5,
            DarkGrey = 6
        }
        /// <summary>
        /// Only About has an explicit value; each later member is the one before plus one, so
        /// Logout is 1 and ManBayCheckOut is 58. Adding or removing a member before the end shifts
        /// every number after it.
        /// </summary>
        public enum MenuItemType
        {
            About = 0,
            Logout,
            Delivery,
            Collection,
            Exchange,
            Transactions,
            Messages,
            HOPAllocation,
            SOPAllocation,
            ItemOffhire,
            ContractOffhire,
            DownloadOfflineData,
            HireEnquiry,
            StockInfo,
            SaleEnquiry,
            DebugLashup,
            CollectionOffhire,
            OHNC,
            ServiceBookIn,
            ServiceBookOut,
            ServiceAllItems,
            ServiceTest,
            RecentItems,
            MeterReading,
            StockTake,
            JobWizard,
            MyJobs,
            NewTimesheet,
            Journeys,
            QMyJobs,
            HOPPacking,
            SOPPacking,
            PackageGroups,
            FitterBookings,
            OverTheCounter,
            ServiceVisits,
            CreateWorkshopJob,
            DepotTransferAllocation,
            DepotTransfer,
            MandatoryInspection,
            CreateWorkshopJobCustomer,
            ErrorLog,
            CrossHireEnquiry,
            CrossHireCollection,
            CrossHireReturn,
            OperatedPlantMySchedule,
            OperatedPlantDaysUnavailable,
            OperatedPlantMyCalendar,
            SentEmails,
            TemporaryComposition,
            DamageRegistration,
            StockLocation,
            EditWorkshopJob,
            ConvertToWorkshopJob,
            IDNumber,
            Fuel,
            BinLocation,
            QuickOutFromBay,
            ManBayCheckOut
        }

    }
}
