/*
 * Exercises the job wizard controller directly, with no device screens. The constructor wires a
 * fresh controller to the shared fake session and to small in-file helpers, then initializes it.
 * Only the job lookup returns data, which it takes from a dictionary that each test fills. xUnit
 * builds a new class instance per test, so controller state, session settings and jobs never carry
 * across tests. Tests call controller methods and record the ShowMessage, ShowAdvancedSearchJob
 * and FormStateChanged events to check outcomes. The last test runs the sub-group search
 * controller against a canned server answer set on the session.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.Tests.Business;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid.Workshop
{
    /// <summary>
    /// The rules the job wizard rests on: finding the job by its number (blank, unknown, a status
    /// that cannot be worked), the PO request checks and the sign-off text.
    /// </summary>
    public class JobWizardRulesTests
    {
        /// <summary>
        /// Passed to the controller as its session. Tests change IsCorporate, MobileSystemOptions,
        /// Online and canned answers on this object before acting, and the controller sees those
        /// changes.
        /// </summary>
        private readonly FakeAppServices session = new FakeAppServices();
        /// <summary>
        /// This same dictionary instance goes into the Jobs helper, so entries a test adds after
        /// construction are still found by the controller's lookup.
        /// </summary>
        private readonly Dictionary<string, WorksOrder> jobs = new Dictionary<string, WorksOrder>();
        private readonly JobWizardController controller;

        public JobWizardRulesTests()
        {
            // Only Jobs is backed by data. NoStock throws NotSupportedException from every member,
            // so any path that reaches a stock availability check fails loudly rather than passing
            // quietly.
            controller = new JobWizardController(session, new NoImages(), new Jobs(jobs), new NoTexts(), new NoStock(), new NoStatuses());
            // Without the device databases the saved state cannot load, so the wizard starts empty.
            controller.Initialize();
        }

        [Fact]
        public void FindJob_BlankNumberFindsNothingAndAsksNothing()
        {
            // The flag stays false unless the controller raises ShowAdvancedSearchJob.
            var advancedSearch = false;
            controller.ShowAdvancedSearchJob += (s, e) => advancedSearch = true;

            // A blank number returns false before any lookup. The state must stay on Search, with
            // no advanced search offered.
            Assert.False(controller.SearchForJob(string.Empty));
            Assert.False(advancedSearch);
            Assert.Equal(JobWizardFormState.StateEnum.Search, controller.State.State);
        }

        [Fact]
        public void FindJob_UnknownNumberOpensTheAdvancedSearchWithTheTypedText()
        {
            // This stays null if the event never fires, so reading SearchText on the next lines
            // also proves that the event was raised.
            ShowAdvancedSearchEventArgs search = null;
            controller.ShowAdvancedSearchJob += (s, e) => search = e;

            // The dictionary has no WJ9999 entry, so the lookup returns null. The controller
            // reports this as not found and passes the typed text on to the advanced search.
            Assert.False(controller.SearchForJob("WJ9999"));

            Assert.Equal("WJ9999", search.SearchText);
            Assert.Equal(1, search.SearchFilter);
            Assert.Null(controller.State.Job);
        }

        [Fact]
        public void FindJob_DespatchedOrReturnedJobIsRefusedWithTheStatusMessage()
        {
            var messages = new List<JobWizardController.WorkshopJobMessage>();
            controller.ShowMessage += (s, e) => messages.Add(e.Message);
            // Both jobs exist in the lookup, so the refusal comes from their Despatched and
            // Returned statuses, not from a missing job.
            jobs["WJ1"] = new WorksOrder { JobNo = "WJ1", Status = WorksOrder.StatusEnum.Despatched, Items = new List<WorksOrderItem>() };
            jobs["WJ2"] = new WorksOrder { JobNo = "WJ2", Status = WorksOrder.StatusEnum.Returned, Items = new List<WorksOrderItem>() };

            Assert.False(controller.SearchForJob("WJ1"));
            Assert.False(controller.SearchForJob("WJ2"));

            // Exactly one InvalidJobStatus message per refused search, two in all, and neither job
            // is taken into the wizard.
            Assert.Equal(new[] { JobWizardController.WorkshopJobMessage.InvalidJobStatus, JobWizardController.WorkshopJobMessage.InvalidJobStatus }, messages.ToArray());
            Assert.Equal(JobWizardFormState.StateEnum.Search, controller.State.State);
        }

        [Fact]
        public void CompleteItem_ReturnsToTheItemsUntilAllAreDoneThenGoesToNotes()
        {
            var tabs = new List<JobWizardController.FormStateChangeEventArgs.SelectTabEnum>();
            controller.FormStateChanged += (s, e) => tabs.Add(e.SelectTab);
            // Items are placed straight into State, skipping the job search, so only the
            // completion logic is tested.
            var first = new JobWizardFormStateItem { InspRecId = "I1", ItemNo = "MX100" };
            var second = new JobWizardFormStateItem { InspRecId = "I2", ItemNo = "BR200" };
            controller.State.Items = new List<JobWizardFormStateItem> { first, second };

            controller.State.SelectedItem = first;
            // One item is still open, so completing the first item raises a single
            // FormStateChanged event that asks for the SelectItem tab.
            controller.CompleteCurrentItem();
            controller.State.SelectedItem = second;
            // This is the last open item, so the event asks for the Notes tab instead. The
            // recorded sequence is therefore SelectItem, then Notes.
            controller.CompleteCurrentItem();

            Assert.True(first.Complete && second.Complete && controller.AllItemsComplete());
            Assert.Equal(new[] { JobWizardController.FormStateChangeEventArgs.SelectTabEnum.SelectItem, JobWizardController.FormStateChangeEventArgs.SelectTabEnum.Notes }, tabs.ToArray());
        }

        [Fact]
        public void CompleteItem_MeteredItemWithAnUnchangedReadingIsRefused()
        {
            var messages = new List<JobWizardController.WorkshopJobMessage>();
            controller.ShowMessage += (s, e) => messages.Add(e.Message);
            var tabs = 0;
            controller.FormStateChanged += (s, e) => tabs++;
            // The meter check is tested with both settings switched on: a corporate session and
            // the CompleteWorkshopJob option.
            session.IsCorporate = true;
            session.MobileSystemOptions.CompleteWorkshopJob = true;
            var item = new JobWizardFormStateItem { InspRecId = "I1", ItemNo = "GEN300", Metered = true, MeterInitial = 120 };
            controller.State.Items = new List<JobWizardFormStateItem> { item };
            controller.State.SelectedItem = item;
            // The new reading equals MeterInitial (120 = 120), so the reading counts as unchanged.
            controller.State.NewMeterReading = 120;

            controller.CompleteCurrentItem();

            Assert.Equal(new[] { JobWizardController.WorkshopJobMessage.MeterReadingRequired }, messages.ToArray());
            // No FormStateChanged event fired, which shows that the refused item did not move the
            // wizard on.
            Assert.Equal(0, tabs);
        }

        [Fact]
        public void PORequest_NotAprioriPartNeedsDescriptionEstimateAndAWholeQuantity()
        {
            // With reason 2 selected, the checks run in a fixed order: description, then estimate
            // cost, then quantity. Each step fills one more field so that the next failure shows.
            controller.State.CurrentPOReasonSelected = 2;
            Assert.Equal(JobWizardController.InvalidPOMessage.NoDescription, controller.ValidatePORequest());

            controller.State.CurrentPODescription = "Seal kit";
            Assert.Equal(JobWizardController.InvalidPOMessage.NoEstimateCost, controller.ValidatePORequest());

            controller.State.CurrentPOEstimateCost = "12.50";
            // A quantity of 0.5 fails with QuantityMustBeGreaterThan0, while 2 passes on the next
            // step. A fractional value is refused here even though it is above zero.
            controller.State.CurrentPOQuantity = "0.5";
            Assert.Equal(JobWizardController.InvalidPOMessage.QuantityMustBeGreaterThan0, controller.ValidatePORequest());

            controller.State.CurrentPOQuantity = "2";
            Assert.Equal(JobWizardController.InvalidPOMessage.Success, controller.ValidatePORequest());
        }

        [Fact]
        public void SignOffText_FillsJobAndAccountAndLeavesAccountBlankWithoutAJob()
        {
            session.MobileSystemOptions.FitterSignatureText = "Job %JOBNO% for %ACCTNO% %ACCTNAME%";
            controller.State.JobNo = "WJ1001";

            // With no State.Job, %JOBNO% takes State.JobNo and both account tokens become empty.
            // That leaves "for" followed by two spaces: the template's own space plus the one
            // between the two empty tokens.
            Assert.Equal("Job WJ1001 for  ", controller.GetSignatureText());

            controller.State.Job = new WorksOrder { JobNo = "WJ1001", Acct = "C100", AcctName = "Acme Builders", Items = new List<WorksOrderItem>() };
            // Once a job is set, %ACCTNO% and %ACCTNAME% take its Acct and AcctName.
            Assert.Equal("Job WJ1001 for C100 Acme Builders", controller.GetSignatureText());
        }

        [Fact]
        public void SubGroupSearch_OnlineGivesTheServersSubGroups()
        {
            session.Online = true;
            // The canned answer is returned when the controller sends a GetSubGroups transaction
            // while online.
            session.Answer(TransactionType.GetSubGroups, new[] { new SubGroupSearchResult { Code = "CMP", Name = "Compressors" } });
            var search = new elsaRa.Mobile.AppBusinessServices.Search.SubGroupSearchController(session, false);

            search.Search("CMP");

            // Assert.Single also checks that exactly one result came back.
            Assert.Equal("Compressors", Assert.Single(search.Results).Name);
        }

        /// <summary>
        /// Job lookup keyed by job number. It ignores both flags and returns null for an unknown
        /// number, which the controller treats as not found.
        /// </summary>
        private class Jobs : IWorkshopHelper
        {
            private readonly Dictionary<string, WorksOrder> jobs;

            public Jobs(Dictionary<string, WorksOrder> jobs)
            {
                this.jobs = jobs;
            }

            public WorksOrder GetJob(string number, bool useOfflineData, bool workshopJobJourney)
            {
                // Dictionary.TryGetValue throws ArgumentNullException on a null key, so a null
                // number would fail here rather than return null.
                return jobs.TryGetValue(number, out var job) ? job : null;
            }
        }

        /// <summary>
        /// Every load returns null and delete does nothing, so no image data ever reaches the
        /// controller.
        /// </summary>
        private class NoImages : IImageLoader
        {
            public byte[] LoadImage(string filename, bool delete) => null;
            public byte[] LoadByteImage(string filename) => null;
            public void DeleteImage(string filename) { }
        }

        private class NoStatuses : ISpinnerItemsFactory
        {
            /// <summary>
            /// Returns a new empty list on each call.
            /// </summary>
            public List<SpinnerItem> GetSpinnerItems() => new List<SpinnerItem>();
        }

        /// <summary>
        /// Every text lookup returns an empty string, so any job or item labels the controller
        /// builds are blank.
        /// </summary>
        private class NoTexts : IWorkshopJobTextManager
        {
            public string GetJobTypeName(WorksOrder job) => string.Empty;
            public string GetWorksOrderTypeName(WorksOrderItem job) => string.Empty;
            public string GetStateItemDetails(WorksOrderItem jobItem) => string.Empty;
            public string GetWorksOrderAllocationStatusName(WorksOrderAllocation allocation) => string.Empty;
            public string GetWorksOrderItemManualStatusName(WorksOrderItem jobItem) => string.Empty;
            public string RoutineMaintenance() => string.Empty;
            public string CustomerDamage() => string.Empty;
            public string UnknownValueEstimate() => string.Empty;
        }

        /// <summary>
        /// Each overload throws NotSupportedException. None of these tests is meant to reach a
        /// stock check.
        /// </summary>
        private class NoStock : IStockItemAvailabilityHelper
        {
            public StockItemEnums.ItemAvailability CheckAvailability(string itemNo, double quantity, string orderRecId) => throw new NotSupportedException();
            public StockItemEnums.ItemAvailability CheckAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated) => throw new NotSupportedException();
            public StockItemEnums.ItemAvailability CheckAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated, string allocationContract, bool returnAvailOffline = true) => throw new NotSupportedException();
            public CheckStockMobileResult CheckStockAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated, bool depotOverride, bool fromServiceRepair, bool loading, bool fromWorkshopJob = false, bool wsjAdvancedItemAvailabilityChecking = false, WorksOrder.TypeEnum worksOrderType = WorksOrder.TypeEnum.Unknown) => throw new NotSupportedException();
            public CheckStockMobileResult CheckStockAvailability(string itemNo, double quantity, DateTime startDate, DateTime endDate, string orderRecId, bool itemIsHire, bool itemIsAllocated, string allocationContract, bool returnAvailOffline = true, bool fromDepotTransfer = false, bool depotTransferAllowSerRep = false, bool depotOverride = false, bool fromServiceRepair = false, bool loading = false, bool fromWorkshopJob = false, bool wsjAdvancedItemAvailabilityChecking = false, WorksOrder.TypeEnum worksOrderType = WorksOrder.TypeEnum.Unknown) => throw new NotSupportedException();
        }
    }
}
