/*
 * Hosts an allocation group screen whose controller handles either hire or sales allocation,
 * chosen from the launching intent's extras. SetUpController looks for a controller on the task
 * fragment tagged "AllocationTaskFragment" and reuses it if present, so only the first setup
 * builds and initializes one. Event registration adds supplier recall warnings for corporate
 * sessions. Results from activities this screen started are routed by request code to barcode
 * handling, advanced search, or the country-level service due warning handler, which passes the
 * chosen action to the controller.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Packages;
using elsaRa.Mobile.AppBusinessServices.Allocations.Sales;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Allocation;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.AppBusinessServiceHelpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Allocation.TaskFragments;
using elsaRa.Mobile.UI.Droid.Support;
using static elsaRa.Mobile.UI.Droid.Support.RadioFragment;
using static elsaRa.Mobile.UI.Droid.Support.TaskFragment;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Allocation.AllocationGroupActivities
{
    /// <summary>
    /// StateHidden keeps the soft keyboard hidden when the activity first shows.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.StateHidden)]
    class AllocationGroupActivity : GroupActivityBase<IAllocationGroupController>, IRadioFragmentParent
    {
        /// <summary>
        /// Created only for corporate sessions in RegisterEvents, and UnRegisterEvents unsubscribes
        /// through this same instance, so the two calls must pair up.
        /// </summary>
        SupplierRecallWarningManager supplierRecallWarningManager;

        /// <summary>
        /// The controller lives on the task fragment so the activity can use the one already stored
        /// there instead of building a new one.
        /// </summary>
        protected override void SetUpController()
        {
            var allocationTaskFragment = TaskFragment.GetFragment<AllocationGroupTaskFragment>(FragmentManager, "AllocationTaskFragment");
            taskFragment = allocationTaskFragment;

            // Initialize runs only for a newly built controller; a reused controller keeps
            // whatever state it already holds.
            if (allocationTaskFragment.Controller == null)
            {
                controller = GetController();
                controller.Initialize();
                allocationTaskFragment.Controller = controller;
            }
            else
            {
                controller = allocationTaskFragment.Controller;
            }
        }

        /// <summary>
        /// Builds a controller from the intent extras. Any allocation type other than hire or sales
        /// throws.
        /// </summary>
        protected override IAllocationGroupController GetController()
        {
            IAllocationGroupController groupController;

            // If an extra is missing, the defaults apply: allocation type 0, packing mode false,
            // and a null bay key.
            var allocationType = Intent.GetIntExtra(AllocationTypeKey, 0);
            var packingMode = Intent.GetBooleanExtra(PackingModeKey, false);
            var bayKey = Intent.GetStringExtra(BayKey);
            // Both branches share these two helpers. The contract helper's filter mode is read
            // from the session's system options.
            var contractHelper = new ContractHelperAllocations(Session, Session.MobileSystemOptions.GetFilterByModeAllocation(Session));
            var allocationHelper = new AllocationsHelper(Session);

            switch (allocationType)
            {
                case (int)Enums.AllocationType.HireAllocation:
                    var hireAllocationTextManager = new HireAllocationTextManager(Session, this);
                    var hirePackingTextManager = new HirePackingTextManager();
                    var packageGroupHelper = new PackageGroupHelper(Session);
                    var pagae = new PackageGroupHandlerFactory(Session, contractHelper, packageGroupHelper, hirePackingTextManager);
                    // The hire controller receives the bay key and an empty string list. The
                    // packing mode extra is not used on this path.
                    groupController = new HireAllocationGroupController(Session, allocationHelper, hireAllocationTextManager, new System.Collections.Generic.List<string>(), bayKey, pagae);
                    break;
                case (int)Enums.AllocationType.SalesAllocation:
                    var orderHelper = new OrderHelper(Session);
                    var salesAllocationTextManager = new SalesAllocationTextManager();
                    var stockItemAvailabilityHelper = new StockItemAvailabilityHelper(Session);
                    var serviceDueHelper = new ServiceDueHelper(Session);

                    // The sales controller receives the packing mode. The bay key is not used on
                    // this path.
                    groupController = new SaleAllocationController(
                        Session,
                        packingMode,
                        orderHelper,
                        stockItemAvailabilityHelper,
                        salesAllocationTextManager,
                        allocationHelper,
                        serviceDueHelper);
                    break;
                default:
                    throw new Exception($"Unexpected Allocation Type ({allocationType})");
            }

            return groupController;
        }

        /// <summary>
        /// Base registration runs first, then the recall warning subscription is added on top of
        /// it.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            if (Session.IsCorporate)
            {
                supplierRecallWarningManager = new SupplierRecallWarningManager(this);
                controller.SupplierRecallsFound += supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
            }
        }

        protected override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            // This is the same corporate test used in RegisterEvents, so only the handler added
            // there is removed.
            if (Session.IsCorporate)
            {
                controller.SupplierRecallsFound -= supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
            }
        }

        /// <summary>
        /// Processing happens only when the result is Ok and carries non-blank JSON under
        /// "ReturnedResultsKey". A cancelled result or empty results leave the screen through
        /// OnBackPressed.
        /// </summary>
        void HandleCountryLevelServiceDueWarningResult(Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                var jsonServiceDueResults = data.GetStringExtra("ReturnedResultsKey");

                if (!string.IsNullOrWhiteSpace(jsonServiceDueResults))
                {
                    var serviceDueSearchResults = new System.Collections.Generic.List<ServiceDueSearchResult>();

                    // The JSON is expected to be a list of service due search results. An empty
                    // list allocated just before it is replaced here.
                    serviceDueSearchResults = JsonConvert.DeserializeObject<System.Collections.Generic.List<ServiceDueSearchResult>>(jsonServiceDueResults);

                    // A missing "ReturnedAction" extra reads as 0, which is then cast to a
                    // ServiceDueResult value.
                    var serviceDueAction = (ServiceDueEnums.ServiceDueResult)data.GetIntExtra("ReturnedAction", 0);

                    controller.ProcessServiceDueResults(serviceDueAction, serviceDueSearchResults);
                    // State is saved right after the results change the controller.
                    controller.SaveState();
                }
                else
                {
                    OnBackPressed();
                }
            }
            else
            {
                OnBackPressed();
            }
        }


        /// <summary>
        /// Request codes 1 to 3 each go to one handler. Any other code is ignored here.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == 1)
            {
                serItem.BtnBarcode.HandleBarcode(resultCode, data);
            }
            else if (requestCode == 2)
            {
                HandleAdvancedSearchResult(resultCode, data);
            }
            else if (requestCode == 3)
            {
                HandleCountryLevelServiceDueWarningResult(resultCode, data);
            }
        }
    }
}
