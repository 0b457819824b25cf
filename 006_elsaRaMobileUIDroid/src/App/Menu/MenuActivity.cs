/*
 * Shows the main menu as a grid of tiles and opens the screen behind each tile. MenuActivity
 * builds a MenuController from the Screens keys plus Logout, adds a single MenuFragment under a
 * fixed tag, and starts MainService. The fragment receives the controller through
 * IFragmentActivity and shows the first menu of its form state with MenuAdapter. A tap handles
 * Logout, Collection, OHNC and non-corporate workshop job creation on its own terms, and any other
 * type starts the activity that Screens maps it to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Core.Controllers;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Menu;
using elsaRa.Mobile.UI.Droid.ServiceModule.MandatoryInspection;
using elsaRa.Mobile.UI.Droid.ServiceModule.ServiceTests;
using static elsaRa.Mobile.AppBusinessServices.Models.MenuFormState;

namespace elsaRa.Mobile.UI.Droid.App.Menu
{
    /// <summary>
    /// The main menu, started by the login screen: one tile for each screen the user may open.
    /// </summary>
    [Activity]
    class MenuActivity : MenuActivityBase<MenuController>, IFragmentActivity
    {
        /// <summary>
        /// The screen each tile opens. A tile is shown only once its screen has a line here.
        /// </summary>
        internal static readonly Dictionary<MenuItemType, Type> Screens = new Dictionary<MenuItemType, Type>
        {
            { MenuItemType.ServiceTest, typeof(ServiceTestsActivity) },
            { MenuItemType.Transactions, typeof(Transactions.TransactionsActivity) },
            { MenuItemType.FitterBookings, typeof(Workshop.FitterBookings.FitterBookingListActivity) },
            { MenuItemType.ConvertToWorkshopJob, typeof(ServiceModule.ConvertToWorkshop.ConvertToWorkshopSearchActivity) },
            { MenuItemType.ContractOffhire, typeof(OffHire.OffHireContract) },
            { MenuItemType.DamageRegistration, typeof(Stock.DamageRegistration.DamageRegistrationDetailsActivity) },
            { MenuItemType.MandatoryInspection, typeof(MandatoryInspectionActivity) },
            { MenuItemType.OverTheCounter, typeof(POD.OverTheCounterActivity) },
            { MenuItemType.Delivery, typeof(POD.Delivery) },
            { MenuItemType.Exchange, typeof(POD.Exchange) },
            { MenuItemType.Journeys, typeof(POD.JourneyListActivity) },
            { MenuItemType.ItemOffhire, typeof(OffHire.OffhireItems) },
            { MenuItemType.ServiceBookIn, typeof(ServiceModule.BookInActivity) },
            { MenuItemType.ServiceAllItems, typeof(ServiceModule.AllItemsActivity) },
            { MenuItemType.ServiceBookOut, typeof(ServiceModule.BookOutActivity) },
            { MenuItemType.JobWizard, typeof(Workshop.JobWizard.JobWizardActivity) },
            { MenuItemType.MyJobs, typeof(Workshop.MyJobs.MyJobsActivity) },
            { MenuItemType.CreateWorkshopJobCustomer, typeof(Workshop.JobCreation.Office.ItemSearch.JobCreationCustomerItemSearchActivity) },
            { MenuItemType.CreateWorkshopJob, typeof(Workshop.JobCreation.Corporate.CorporateJobCreationActivity) },
            { MenuItemType.EditWorkshopJob, typeof(Workshop.EditJob.Corporate.JobSearchActivity) },
            { MenuItemType.ServiceVisits, typeof(ServiceVisits.ServiceVisitsActivity) },
            { MenuItemType.StockLocation, typeof(Stock.Locations.SubMenu.LocationMenuActivity) },
            { MenuItemType.IDNumber, typeof(Stock.IDNumber.NFCBarcodeActivity) },
            { MenuItemType.BinLocation, typeof(Enquiry.BinLocationActivity) },
            { MenuItemType.MeterReading, typeof(Stock.Meter.MeterReadingActivity) },
            { MenuItemType.StockInfo, typeof(Enquiry.StockInfoActivity) },
            { MenuItemType.RecentItems, typeof(Enquiry.RecentItemsActivity) },
            { MenuItemType.HireEnquiry, typeof(Enquiry.HireEnquiryActivity) },
            { MenuItemType.SaleEnquiry, typeof(Enquiry.SaleEnquiryActivity) },
            { MenuItemType.StockTake, typeof(Stock.StockTake.StockTakeActivity) },
            { MenuItemType.PackageGroups, typeof(Stock.PackageGroups.PackageGroupsActivity) },
            { MenuItemType.TemporaryComposition, typeof(Stock.TemporaryComposition.SubGroupSearch.ComposedSubGroupSearchActivity) },
            { MenuItemType.Fuel, typeof(Stock.FuelManagement.UnconfirmedFuelActivity) },
            { MenuItemType.CrossHireEnquiry, typeof(CrossHire.Search.CrossHireEnquirySearchActivity) },
            { MenuItemType.CrossHireCollection, typeof(CrossHire.Search.CrossHirePickUpSearchActivity) },
            { MenuItemType.CrossHireReturn, typeof(CrossHire.Search.CrossHireDropOffSearchActivity) },
            { MenuItemType.OperatedPlantDaysUnavailable, typeof(OperatedPlant.UnavailabilityRequest.DaysUnavailableActivity) },
            { MenuItemType.OperatedPlantMySchedule, typeof(OperatedPlant.ScheduleList.MyScheduleActivity) },
            { MenuItemType.OperatedPlantMyCalendar, typeof(OperatedPlant.MyCalendar.MyCalendarActivity) },
            { MenuItemType.NewTimesheet, typeof(Timesheets.NewTimesheetActivity) },
            { MenuItemType.QMyJobs, typeof(QTimesheets.JobListActivity) },
            { MenuItemType.About, typeof(AboutActivity) },
            { MenuItemType.Messages, typeof(Messages.MessagesActivity) },
            { MenuItemType.DownloadOfflineData, typeof(DownloadDataActivity) },
            { MenuItemType.ErrorLog, typeof(ErrorManagement.ErrorActivity) },
            { MenuItemType.SentEmails, typeof(Email.SentEmails.SentEmailsActivity) },
            { MenuItemType.HOPAllocation, typeof(Allocation.AllocationActivities.HireAllocation) },
            { MenuItemType.SOPAllocation, typeof(Allocation.AllocationActivities.SaleAllocation) },
            { MenuItemType.HOPPacking, typeof(Allocation.AllocationActivities.HirePacking) },
            { MenuItemType.SOPPacking, typeof(Allocation.AllocationActivities.SalePacking) },
            { MenuItemType.DepotTransferAllocation, typeof(DepotTransfers.Allocation.DepotTransferAllocationActivity) },
            { MenuItemType.DepotTransfer, typeof(DepotTransfers.Transfer.DepotTransferActivity) },
            { MenuItemType.Collection, ActivityStarter.GetCollectionType() },
            { MenuItemType.CollectionOffhire, typeof(OffHire.OffHireContract) },
            { MenuItemType.OHNC, typeof(OffHire.OffHireContract) },
        };

        /// <summary>
        /// Used to find a fragment kept across activity re-creation, so BuildFragment does not add
        /// a second menu.
        /// </summary>
        protected string FragmentTag => nameof(MenuFragment);

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // From the main menu on, the transaction sender runs, so queued work reaches the server.
            StartService(new Intent(this, typeof(Services.MainService)));
        }

        public void InitializeFragment(Fragment fragment)
        {
            ((MenuFragment)fragment).Init(controller);
        }

        /// <summary>
        /// Passes every type that has a screen, then Logout. The controller decides how these
        /// become tiles.
        /// </summary>
        protected override MenuController BuildController()
        {
            // Logout is an action, not a screen, and is always offered.
            return new MenuController(Session, Screens.Keys.Concat(new[] { MenuItemType.Logout }).ToList());
        }

        protected override void BuildFragment()
        {
            var fragment = FragmentManager.FindFragmentByTag(FragmentTag);
            // After re-creation the FragmentManager already holds the fragment, so only the first
            // creation adds one into the content view.
            if (fragment == null)
            {
                fragment = new MenuFragment();
                var ft = FragmentManager.BeginTransaction();
                ft.Add(Android.Resource.Id.Content, fragment, FragmentTag);
                ft.Commit();
            }
        }
    }

    class MenuFragment : MenuFragmentBase
    {
        private MenuController controller;
        private MenuAdapter adapter;

        public virtual void Init(MenuController controller)
        {
            // A null controller is ignored and the current one is kept.
            if (controller != null)
                this.controller = controller;
        }

        public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Only the first menu is shown. The controller must already be set through Init, or
            // this line fails.
            adapter = new MenuAdapter(Activity, controller.FormState.Menus[0]);
            gridview.Adapter = adapter;
        }

        /// <summary>
        /// The special cases are checked before the Screens lookup. CollectionOffhire and OHNC both
        /// map to OffHireContract in Screens, but they start through ActivityStarter and never from
        /// that map.
        /// </summary>
        protected override void Gridview_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var type = adapter[e.Position].Type;
            if (type == MenuItemType.Logout)
            {
                // Stops the service OnCreate started, logs out, opens the login screen and
                // finishes the menu, so Back does not return to it.
                Activity.StopService(new Intent(Activity, typeof(Services.MainService)));
                controller.Logout();
                Activity.StartActivity(new Intent(Activity, typeof(Login.Login)));
                Activity.Finish();
                return;
            }
            if (type == MenuItemType.Collection || type == MenuItemType.CollectionOffhire)
            {
                new ActivityStarter(((MenuActivity)Activity).Session, this).StartCollection();
                return;
            }
            if (type == MenuItemType.OHNC)
            {
                new ActivityStarter(((MenuActivity)Activity).Session, this).StartOffhire(CommonData.Enums.OffhireTypeEnum.OHNC);
                return;
            }
            // A corporate session falls through to Screens and gets CorporateJobCreationActivity,
            // while other sessions get the office item search.
            if (type == MenuItemType.CreateWorkshopJob && !((MenuActivity)Activity).Session.IsCorporate)
            {
                Activity.StartActivity(typeof(Workshop.JobCreation.Office.ItemSearch.JobCreationItemSearchActivity));
                return;
            }
            // Any type not handled above must have a Screens entry, or the lookup throws
            // KeyNotFoundException.
            Activity.StartActivity(MenuActivity.Screens[type]);
        }
    }

    /// <summary>
    /// Adapts one menu's items to grid tiles, reading Menu.Items each time, so setting Menu changes
    /// what the next redraw shows.
    /// </summary>
    class MenuAdapter : BaseAdapter<MenuFormState.MenuItem>
    {
        public MenuAdapter(Activity context, MenuFormState.Menu menu)
        {
            Context = context;
            Menu = menu;
        }

        public override int Count => Menu.Items.Count;
        public MenuFormState.Menu Menu { get; set; }
        protected Activity Context { get; set; }

        public override MenuFormState.MenuItem this[int position] => Menu.Items[position];

        public override long GetItemId(int position) => position;

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            // Inflates a new tile only when no recycled view is passed in.
            var view = convertView ?? Context.LayoutInflater.Inflate(Resource.Layout.ListItem_MenuItem, null);
            var item = Menu.Items[position];
            view.FindViewById<TextView>(Resource.Id.Menu_Text).Text = item.Title;
            // Every tile gets the same default icon, whatever its type.
            view.FindViewById<ImageView>(Resource.Id.Menu_Image).SetImageResource(Resource.Drawable.defaulticon);
            view.SetBackgroundResource(Resource.Drawable.row_selector);
            return view;
        }
    }
}
