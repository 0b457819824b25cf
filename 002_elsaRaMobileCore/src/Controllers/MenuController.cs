/*
 * Builds the main menu when the controller is constructed and offers logout. The constructor
 * stores the session and then calls BuildMenus. BuildMenus goes through each MenuItemType value,
 * adds a titled item only when the type is in the given screens and IsGranted allows it, and puts
 * the items into a single menu in a new FormState. IsGranted maps each tile to flags in the
 * session's menu access details, and for some tiles also to a licence or option check. Logout ends
 * the session and clears the cached one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using elsaRa.Mobile.AppBusinessServices.Helpers.OptionHelpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using static elsaRa.Mobile.AppBusinessServices.Models.MenuFormState;

namespace elsaRa.Mobile.Core.Controllers
{
    /// <summary>
    /// Builds the main menu: one item for each tile the user's menu access grants and the app has
    /// a screen for, in the order of MenuItemType.
    /// </summary>
    public class MenuController
    {
        /// <summary>
        /// Read by BuildMenus, IsGranted and Logout, so it must be assigned before any of them
        /// runs.
        /// </summary>
        private readonly Session session;

        public MenuFormState FormState { get; set; }

        /// <summary>
        /// A tile needs both an entry in screens and a grant, so an empty collection gives a menu
        /// with no items.
        /// </summary>
        public MenuController(Session session, ICollection<MenuItemType> screens)
        {
            this.session = session;
            // Runs after the session is assigned, because IsGranted and the menu title read it.
            BuildMenus(screens);
        }

        public void Logout()
        {
            session.Logout();
            // Dropping the cached session keeps the login screen from moving straight back on.
            SessionLocator.Session = null;
        }

        private void BuildMenus(ICollection<MenuItemType> screens)
        {
            // The title is null when the session has no user licence.
            var menu = new MenuFormState.Menu { Title = session.Userlicence?.Username };

            // Enum.GetValues returns the values sorted by their numeric value, so the tiles appear
            // in that order.
            foreach (MenuItemType type in Enum.GetValues(typeof(MenuItemType)))
            {
                // Screens is checked first, so access is never read for a tile the app cannot
                // show.
                if (screens.Contains(type) && IsGranted(type))
                {
                    menu.Items.Add(new MenuFormState.MenuItem { Type = type, Title = GetTitle(type) });
                }
            }

            // Each build replaces FormState outright, and the new state always holds exactly one
            // menu.
            FormState = new MenuFormState { Menus = new List<MenuFormState.Menu> { menu } };
        }

        /// <summary>
        /// "ServiceTest" reads "Service Test".
        /// </summary>
        private static string GetTitle(MenuItemType type)
        {
            // A space goes in wherever a lower-case letter is followed by an upper-case one, so
            // "OperatedPlantMySchedule" becomes "Operated Plant My Schedule". An upper-case run is
            // left joined: "HOPAllocation" and "OHNC" stay as they are.
            return Regex.Replace(type.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
        }

        /// <summary>
        /// The menu access flag (and licence option) behind each tile. Logout and the error log
        /// need none; DebugLashup has none and is never shown.
        /// </summary>
        private bool IsGranted(MenuItemType type)
        {
            MenuAccessDetails access = session.MenuAccessDetails;
            // Without access details, Logout is the only tile granted, so the user can still
            // leave.
            if (access == null)
            {
                return type == MenuItemType.Logout;
            }

            switch (type)
            {
                case MenuItemType.Logout:
                case MenuItemType.ErrorLog:
                    return true;
                case MenuItemType.About: return access.About;
                case MenuItemType.Delivery: return access.Delivery;
                case MenuItemType.Collection: return access.Collection;
                case MenuItemType.Exchange: return access.Exchange;
                case MenuItemType.Transactions: return access.Transactions;
                case MenuItemType.Messages: return access.Messages;
                case MenuItemType.HOPAllocation: return access.HireAllocation;
                case MenuItemType.SOPAllocation: return access.SaleAllocation;
                case MenuItemType.ItemOffhire: return access.OffHireItem;
                case MenuItemType.ContractOffhire: return access.OffHireContracts;
                case MenuItemType.DownloadOfflineData: return access.DownloadOfflineData;
                case MenuItemType.HireEnquiry: return access.HireEnquiry;
                case MenuItemType.StockInfo: return access.StockInfo;
                case MenuItemType.SaleEnquiry: return access.SaleEnquiry;
                // Both conditions must hold: a user with Collection access whose offhire options
                // turn collection offhire off sees Collection but not CollectionOffhire.
                case MenuItemType.CollectionOffhire: return access.Collection && OffHireOptionsHelper.UseCollectionOffhire(session);
                case MenuItemType.OHNC: return access.OffHireContracts && OffHireOptionsHelper.UseOHNCOffhire(session);
                case MenuItemType.ServiceBookIn: return access.BookIn;
                case MenuItemType.ServiceBookOut: return access.BookOut;
                case MenuItemType.ServiceAllItems: return access.ServiceAllItems;
                case MenuItemType.ServiceTest: return access.Test;
                case MenuItemType.RecentItems: return access.RecentItems;
                case MenuItemType.MeterReading: return access.MeterReading;
                case MenuItemType.StockTake: return access.StockTake;
                case MenuItemType.JobWizard: return access.JobWizard;
                case MenuItemType.MyJobs: return access.WSMyJobs;
                case MenuItemType.NewTimesheet: return access.NewTimesheet;
                case MenuItemType.Journeys: return access.MyJourneys;
                case MenuItemType.QMyJobs: return access.QuintoTimesheet;
                case MenuItemType.HOPPacking: return access.HirePacking;
                case MenuItemType.SOPPacking: return access.SalePacking;
                case MenuItemType.PackageGroups: return access.PackageGroups;
                case MenuItemType.FitterBookings: return access.FitterBookings;
                case MenuItemType.OverTheCounter: return access.OverTheCounter;
                case MenuItemType.ServiceVisits: return access.ServiceVisits;
                case MenuItemType.CreateWorkshopJob: return access.CreateWSJob;
                // Either the standard or the corporate allocation flag is enough.
                case MenuItemType.DepotTransferAllocation: return access.DepotTransferAllocation || access.DepotTransferAllocationCorp;
                case MenuItemType.DepotTransfer: return access.DepotTransferDelivery;
                // Requires both the menu access flag and the licence's MandatoryInspection flag.
                case MenuItemType.MandatoryInspection: return access.MandatoryInspections && session.Userlicence.MandatoryInspection;
                case MenuItemType.CreateWorkshopJobCustomer: return access.CreateWSJobCustomer;
                case MenuItemType.CrossHireEnquiry: return access.CrossHireEnquiry;
                case MenuItemType.CrossHireCollection: return access.CrossHireCollection;
                case MenuItemType.CrossHireReturn: return access.CrossHireReturn;
                case MenuItemType.OperatedPlantMySchedule: return access.MySchedule;
                case MenuItemType.OperatedPlantDaysUnavailable: return access.DaysUnavailable;
                case MenuItemType.OperatedPlantMyCalendar: return access.MyCalendar;
                case MenuItemType.SentEmails: return access.SentEmails;
                case MenuItemType.TemporaryComposition: return access.TemporaryComposition;
                case MenuItemType.DamageRegistration: return access.DamageRegistration;
                case MenuItemType.StockLocation: return access.StockLocation;
                case MenuItemType.EditWorkshopJob: return access.EditWSJob;
                case MenuItemType.ConvertToWorkshopJob: return access.ConvertToWorkshop;
                case MenuItemType.IDNumber: return access.IDNumber;
                case MenuItemType.Fuel: return access.FuelCorp;
                // Uses the same flag as StockLocation, so those two tiles appear together or not
                // at all.
                case MenuItemType.BinLocation: return access.StockLocation;
                default:
                    // Any type without a case here stays hidden, even when screens contains it.
                    return false;
            }
        }
    }
}
