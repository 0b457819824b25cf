/*
 * Allocates stock items to the groups of a hire contract. The constructor builds a set of workers
 * and hands each one delegates that raise this controller's events: a loader fills and refreshes
 * the list items, a container searcher tracks the current container, an item searcher resolves
 * scanned codes, and a builder performs allocations. A scan is tried first as a container barcode,
 * then by the optional package group handler, and then by the item searcher, whose result flags
 * choose the event and the sound. Allocation, loading and removal of added items all change the
 * shared State while holding itemLock. Service-due results either queue workshop job transactions,
 * raise a country-level booking event, or allocate again with overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Packages;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Builder;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Committer;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.ContainerSearcher;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Loader;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs;
using static elsaRa.Mobile.CommonData.Models.WorksOrder;
using static elsaRa.Mobile.CommonData.Models.WorksOrderItem;
using elsaRa.Mobile.CommonData.Utilities;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Hire
{
    public class HireAllocationGroupController : HireAllocationControllerBase,
        IChattyItemSearch, IContractSearch,
        IOverride, IPackageGroup, ISupplierRecall,
        IExecuteAllocations, IValidateAllocation,
        IAllocationItemsController, IItemsList, IHasDetailItems,
        IAddedItemsListController,
        IHasAvailableItems,
        IAllocationServiceableItemController, IAllocationGroupController
    {
        /// <summary>
        /// The item searcher raises this through the delegate built in BuildProcessWorkers, with
        /// this controller as the sender.
        /// </summary>
        public event EventHandler<SupplierRecallsFoundEventArgs>? SupplierRecallsFound;
        /// <summary>
        /// These service events are forwarded from the allocation builder's delegates.
        /// ProcessServiceDueResults also raises BookCountryLevelIntoService directly.
        /// </summary>
        public event EventHandler<AllocationItemServiceNeededEventArgs>? BookIntoService;
        public event EventHandler<AllocationItemServiceWarningEventArgs>? ProcessServiceWarnings;
        public event EventHandler<AllocationItemServiceDueWarningEventArgs>? ServiceDueWarning;
        public event EventHandler<AllocationItemServiceDueWarningEventArgs>? CountryLevelServiceDueWarning;
        public event EventHandler<AllocationItemServiceDueWarningEventArgs>? BookCountryLevelIntoService;

        /// <summary>
        /// This is set to true only in Initialize, when a container format is configured. While it
        /// is true, every scan is first tried as a container barcode.
        /// </summary>
        private bool containerMode;
        private AllocationsContainerSearcher containerSearcher;
        /// <summary>
        /// This stays null when package groups are disabled, so SearchForItem checks it before use.
        /// </summary>
        private readonly PackageGroupHandler packageGroupHandler;

        public HireAllocationGroupController(IAppServices session, IAllocationHelper allocationHelper,
            IHireAllocationTextManager hireAllocationTextManager, List<string> childContracts,
            string bay, PackageGroupHandlerFactory packageGroupHandlerFactory)
            : base(session, allocationHelper, hireAllocationTextManager, childContracts, bay)
        {
            // The factory receives this controller itself, so the handler it returns is tied to
            // this instance.
            if (Session.MobileSystemOptions.UsePackageGroups)
                packageGroupHandler = packageGroupHandlerFactory.GetPackageGroupHandler(this);

            // This runs from the constructor, so the workers exist before Initialize or any scan.
            // An override in a subclass runs before that subclass's own constructor body.
            BuildProcessWorkers();
        }

        public override void Reset()
        {
            base.Reset();

            // This runs after base.Reset and uses the contract number that State holds at that
            // point.
            allocationHelper.RemoveMobilePicker(State.ContNo);
        }

        public override void AutoAllocate(StockItem item)
        {
            // itemLock is shared with Allocate, CancelAddedItem and LoadAllocationItems, so an
            // allocation cannot overlap a reload of the same State.
            lock (itemLock)
            {
                allocationBuilder.AutoAllocate(State, item, ProdGrpSearch, bay);
            }
        }

        public override void Initialize()
        {
            // Any non-empty container format switches on container scanning. The flag is set
            // before base initialization runs.
            if (!string.IsNullOrEmpty(Session.MobileSystemOptions.ContainerFormat))
                containerMode = true;

            base.Initialize();
        }

        public override bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            var result = false;

            // If a container barcode is accepted, the method returns true and the item search is
            // skipped.
            if (containerMode)
                result = containerSearcher.SetContainerFromBarcode(itemNo, State);

            // The package group handler sees the scan only when container handling did not accept
            // it.
            if (!result && packageGroupHandler != null)
                result = packageGroupHandler.ProcessScan(itemNo);

            if (result) return true;

            var searchResult = itemSearcher.SearchForItem(itemNo, State, Group, overrideConfiguredSearch);

            // The rejection checks run in a fixed order: high-value, unallocatable, then wrong
            // hire/sale group. Each one beeps negatively and returns false. If StockItem is null
            // when one of these flags is set, a NullReferenceException is thrown.
            if (searchResult.SearchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.ItemIsHighValueItem))
            {
                RaiseItemUnAllocatableHighValueItem(new ItemSearchEventArgs(searchResult.StockItem ?? throw new NullReferenceException(nameof(searchResult.StockItem))));
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            if (searchResult.SearchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.ItemIsUnAllocatable))
            {
                RaiseItemIsUnallocatable(new ItemSearchEventArgs(searchResult.StockItem ?? throw new NullReferenceException(nameof(searchResult.StockItem))));
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            if (searchResult.SearchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.HireItemFoundForSalesGroup) ||
                searchResult.SearchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.SaleItemFoundForHireGroup))
            {
                RaiseItemCannotBeAllocatedToThisGroup(new ItemSearchEventArgs(searchResult.StockItem ?? throw new NullReferenceException(nameof(searchResult.StockItem))));
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            // A container item updates the current container, and processing continues, so the
            // scan can still count as found.
            if (searchResult.SearchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.ItemIsContainer))
                containerSearcher.SetContainerFromItem(searchResult.StockItem, State);

            // This uses exact equality, so the event fires only when ItemFound is the only flag
            // set. For example, ItemFound combined with ItemIsContainer skips it.
            if (searchResult.SearchResult == AllocationsItemSearcherBase.SearchResult.ItemFound)
                RaiseItemSearchCompleted(new ItemSearchEventArgs(searchResult.StockItem ?? throw new NullReferenceException(nameof(searchResult.StockItem))));

            // The disassembled and non-unique checks come after the completion event. They cannot
            // apply when that event fired, because then ItemFound was the only flag.
            if (searchResult.SearchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.ItemIsDisassembled))
            {
                RaiseItemIsDisassembled(new ItemSearchEventArgs(searchResult.StockItem ?? throw new NullReferenceException(nameof(searchResult.StockItem))));
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            if (searchResult.SearchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.NonUniqueItemForComposedSubgroup))
            {
                RaiseNonUniqueItemCannotBeUsedToIdentifyComposedItem(new ItemSearchEventArgs(searchResult.StockItem ?? throw new NullReferenceException(nameof(searchResult.StockItem))));
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            // The sound is chosen from the full result flags rather than a fixed negative beep.
            RaisePlaySound(searchResult.SearchResult);

            // The method returns true whenever the ItemFound flag is present, even alongside other
            // flags such as ItemIsContainer.
            result = searchResult.SearchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.ItemFound);
            return result;
        }

        public override bool Allocate(ContractPrepListItem group, StockItem item, double quantity, bool overrideShortage, bool overrideServiceDue = false, string servicesOverridden = "")
        {
            bool toReturn;

            lock (itemLock)
            {
                // The builder does the allocation checks and the overrides. The summary list is
                // rebuilt only when the builder reports success.
                toReturn = allocationBuilder.Allocate(State, group, item, quantity, overrideShortage, bay, overrideServiceDue, servicesOverridden);

                if (toReturn)
                    itemsLoader.RefreshSummaryItems(State);
            }

            return toReturn;
        }

        public void CancelAddedItem(AddedItem item)
        {
            lock (itemLock)
            {
                // List.Remove removes the first matching entry. StateChanged is raised even when
                // nothing matched.
                State.AddedItems.Remove(item);
                RaiseStateChanged();
            }
        }

        /// <summary>
        /// This property is get-only and the constructor never sets it, so it reads false.
        /// </summary>
        public bool GetPackingModeFlag { get; }

        /// <summary>
        /// The text joins parent container, current container and bay with " - ", leaving out empty
        /// parts. The current container is left out when it equals the parent, ignoring case. For
        /// example, parent "P1", current "p1" and bay "B2" give "P1 - " plus the bay label and "
        /// B2". With all three empty, the result is an empty string.
        /// </summary>
        public string GetContainerText()
        {
            var containerText = string.Empty;

            if (!string.IsNullOrEmpty(State.ParentContainer))
                containerText += State.ParentContainer;

            if (!string.IsNullOrEmpty(State.CurrentContainer) && !string.Equals(State.ParentContainer, State.CurrentContainer, StringComparison.CurrentCultureIgnoreCase))
            {
                if (!string.IsNullOrEmpty(containerText))
                    containerText += " - ";

                containerText += State.CurrentContainer;
            }

            if (!string.IsNullOrEmpty(bay))
            {
                if (!string.IsNullOrEmpty(containerText))
                    containerText += " - ";

                containerText += $"{textManager.GetBay()} {bay}";
            }

            return containerText;
        }

        /// <summary>
        /// The order matters: the committer must exist before the builder that receives it, and the
        /// container searcher before the item searcher that uses it.
        /// </summary>
        protected virtual void BuildProcessWorkers()
        {
            itemsLoader = new AllocationItemsLoader(allocationHelper, Session, textManager);

            // The committer is given CancelAllocation and the message raiser so it can report back
            // into this controller.
            itemCommitter = new AllocationItemsCommitter(Session, allocationHelper, textManager,
                RaiseShowMessage,
                CancelAllocation);

            // The container searcher's one-argument message callback becomes a warning-type
            // RaiseShowMessage call, with an empty string as its second argument.
            var containerSearcherEventDelegates = new AllocationsContainerSearcher.RaiseEventDelegates
            {
                RaiseShowMessage = (message) => RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message),
                RaiseContainerChanged = RaiseContainerChanged,
                RaiseShowOverrideMessage = RaiseShowOverrideMessage,
                RaiseAutoAddItem = RaiseAutoAddContainer
            };

            // containerLock is passed by ref, so the factory can assign this controller's lock
            // field. SaveState is passed so that container changes can be persisted.
            containerSearcher = AllocationsContainerSearcherFactory.GetInstance
                (Session,
                containerSearcherEventDelegates,
                allocationHelper,
                textManager,
                SaveState,
                ref containerLock);


            var eventDelegates = new RaiseEventDelegates
            {
                RaiseShowAdvancedSearchForItems = RaiseShowAdvancedSearchItem,
                RaiseSupplierRecallsFound = (eventArgs) => SupplierRecallsFound?.Invoke(this, eventArgs),
                RaiseItemSearchCompleted = RaiseItemSearchCompleted,
                RaiseItemCannotBeAllocatedToThisGroup = RaiseItemCannotBeAllocatedToThisGroup,
                RaiseNonUniqueItemCannotBeUsedToIdentifyComposedItem = RaiseNonUniqueItemCannotBeUsedToIdentifyComposedItem
            };

            // The item searcher receives the same container searcher, so item-level container hits
            // update the shared container state.
            itemSearcher = new AllocationsItemSearcher(Session, eventDelegates, itemHelper, containerSearcher);

            // Each service-related builder callback re-raises the matching public event with this
            // controller as the sender.
            var allocationBuilderEventDelegates = new AllocationBuilder.RaiseEventDelegates
            {
                RaiseShowMessage = RaiseShowMessage,
                RaiseOverrideRequested = RaiseOverrideRequested,
                RaiseBookIntoService = (eventArgs) => BookIntoService?.Invoke(this, eventArgs),
                RaiseProcessServiceWarnings = (eventArgs) => ProcessServiceWarnings?.Invoke(this, eventArgs),
                RaiseItemUpdated = RaiseItemUpdated,
                SetSelectedGroup = SetSelectedGroup,
                RaisePlaySound = RaisePlaySound,
                RaiseShowNonUniqueQuantitiesScreen = RaiseShowNonUniqueQuantitiesScreen,
                RaiseMeteredItemScreen = RaiseShowMeteredItemScreen,
                RaiseServiceDueWarning = (eventArgs) => ServiceDueWarning?.Invoke(this, eventArgs),
                RaiseCountryLevelServiceDueWarning = (eventArgs) => CountryLevelServiceDueWarning?.Invoke(this, eventArgs),
                RaiseBookCountryLevelIntoService = (eventArgs) => BookCountryLevelIntoService?.Invoke(this, eventArgs)
            };

            allocationBuilder = new AllocationBuilder(Session, allocationBuilderEventDelegates, allocationHelper, textManager, itemCommitter);
        }

        protected override int GetContractSearchFilter()
        {
            return 1;
        }

        protected override void LoadAllocationItems()
        {
            lock (itemLock)
            {
                // Child contracts are passed along so that their items load into the same State.
                itemsLoader.GetAllocationItems(State, childContracts);
            }
        }

        /// <summary>
        /// servItems must contain at least one entry. The first entry alone supplies the group and
        /// the item used in the later steps. Result values other than CreateWsJob and
        /// OverrideRequired do nothing.
        /// </summary>
        public void ProcessServiceDueResults(ServiceDueEnums.ServiceDueResult result, List<ServiceDueSearchResult> servItems)
        {
            var dummyServ = servItems.FirstOrDefault();
            // The group is matched by the InspRecId of the first result's allocation group. The
            // result is null if no list item matches.
            var group = State.ListItems.Where(a => a.InspRecId == dummyServ.AllocGroup.InspRecId).FirstOrDefault();
            var itm = dummyServ.StkItem;

            // With back-to-back workshop jobs, one job transaction is queued per result.
            if (result == ServiceDueEnums.ServiceDueResult.CreateWsJob && Session.SystemOptions.BackToBackWorkshopJobs)
            {
                foreach (var row in servItems)
                {
                    CreateServiceWorkshopJob(row);
                }
            }

            // Without back-to-back jobs, every result goes in a single event, labelled with the
            // first result's item number and description.
            if (result == ServiceDueEnums.ServiceDueResult.CreateWsJob && !Session.SystemOptions.BackToBackWorkshopJobs)
            {
                BookCountryLevelIntoService?.Invoke
                    (this, new AllocationItemServiceDueWarningEventArgs(string.Empty, null, servItems, itm.ItemNo, itm.Description, ServiceDueEnums.ScreenServiceDueFrom.Allocations, null));
            }

            if (result == ServiceDueEnums.ServiceDueResult.OverrideRequired)
            {
                var notes = string.Empty;

                // The override notes are joined with no separator: "A" and "B" become "AB".
                foreach (var row in servItems)
                {
                    notes += row.ServicesOverriddenForNote;
                }

                // This allocates quantity 1 with both the shortage and the service-due overrides
                // set.
                Allocate(group, itm, 1, true, true, notes);

                // The summary is rebuilt here whether or not Allocate succeeded.
                State.SummaryItems = ContractPrepListItem.CreateSummaryItems(State.ListItems, textManager);

                // The group is looked up again so that ItemUpdated carries the list entry as it
                // stands after allocation.
                group = State.ListItems.Where(a => a.InspRecId == dummyServ.AllocGroup.InspRecId).FirstOrDefault();

                RaiseItemUpdated(group);
            }
        }

        /// <summary>
        /// The sort keys match case-insensitively. "SubGroup" sorts by Description, the same as
        /// "ItemDescription".
        /// </summary>
        public List<ContractPrepListItem> SortItems(List<ContractPrepListItem> items)
        {
            // Prepare sort functions
            var sortFunctions =
                new Dictionary<string, Func<ContractPrepListItem, object>>(StringComparer.OrdinalIgnoreCase)
                {
                    { "ItemDescription", x => x.Description },
                    { "ItemNumber", x => x.ItemNo },
                    { "SubGroup", x => x.Description }
                };

            var property = Session.MobileSystemOptions?.FilterKeyword;

            // The input list is returned unchanged when no keyword is configured or the session is
            // corporate.
            if (string.IsNullOrEmpty(property) || Session.IsCorporate)
                return items;

            // Sort based on setting and return
            return items.SortByProperty(sortFunctions, property, x => x.Parent, x => x.InspRecId);
        }

        private string GetDummyRecId()
        {
            return Support.GetDummyRecId(Session.AppSettings.ProductType);
        }

        private bool CreateServiceWorkshopJob(ServiceDueSearchResult serviceItem)
        {
            // The header describes a planned fault job dated now, with no account or contract, and
            // a description built from the item number.
            var headerParams = new CreateWorkshopJobParameters.CreateJobHdrParameters
            {
                Acct = string.Empty,
                AcctName = string.Empty,
                Depot = Session.Depot,
                JobType = CommonData.Models.WorksOrder.TypeEnum.Fault,
                JobManager = string.Empty,
                MobileUsername = Session.Userlicence.Username,
                RecId = GetDummyRecId(),
                JobDate = DateTime.Now,
                EstimatedCompletionDate = DateTime.Now,
                HeaderStatus = WorksOrder.StatusEnum.Planned,
                CreatePushNotification = false,
                ContNo = string.Empty,
                WSJCostLinking = true,
                ShortDesc = "Service Due Processing " + serviceItem.ItemNo,
                ShowExtraWSJStatuses = true,
                CreateWSJInItemDepot = false,
                RunCode = "WOP"
            };

            var jobItems = new List<CreateWorkshopJobParameters.CreateJobItemParameters>();

            // There is a single service line with quantity 1 that updates the last service. A
            // blank service code is sent as null.
            var itemParams = new CreateWorkshopJobParameters.CreateJobItemParameters
            {
                ItemNo = serviceItem.ItemNo,
                JobItemType = CommonData.Models.WorksOrderItem.TypeEnum.Service,
                Quantity = 1,
                UpdateLastService = true,
                ItemRecId = GetDummyRecId(),
                TestCodes = new Dictionary<string, string>(),
                StCode = string.IsNullOrWhiteSpace(serviceItem.ServiceCode) ? null : serviceItem.ServiceCode,
                Memo = serviceItem.ServiceTypeDescription,
                ManualStatus = ManualStatusEnum.Manual,
                OverrideStockCheck = false,
                OnSite = 0,
                Metered = false,
                MeterReading = 0
            };

            // A test code is added, with its own rec id, only when one is present.
            if (!string.IsNullOrWhiteSpace(serviceItem.TestCode) && !itemParams.TestCodes.ContainsKey(serviceItem.TestCode))
                itemParams.TestCodes.Add(serviceItem.TestCode, GetDummyRecId());

            jobItems.Add(itemParams);

            var data = new CreateWorkshopJobParameters
            {
                JobHdrCreationDetails = headerParams,
                JobItemCreationDetails = jobItems

            };

            // The job is queued as a transaction rather than created here. The caller ignores the
            // return value, which is always true.
            Session.SaveTransaction(TransactionType.WEComCreateWorkshopJobs, data);

            return true;
        }
    }
}
