/*
 * Keeps the app's local data in one file, App.db3, in the platform's personal folder, and
 * registers a table for every persisted type. AppDB supplies two things to DBBase: the file
 * location, through FilePath, and the list of tables, through UpdateTables. The constructor calls
 * DBBase.Init, so an instance is set up as soon as it is created. Most tables hold saved state for
 * a screen or workflow, often with a separate table for each kind of child row. LoadLoginSettings
 * reads the stored login settings back through DBBase's generic single-row loader.
 */
using System;
using System.IO;
using elsaRa.Mobile.AppBusinessServices.Database;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.OHR;
using elsaRa.Mobile.AppBusinessServices.PhotoCapture;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.AppBusinessServices.OffHire.DamageAdmin;
using elsaRa.Mobile.AppBusinessServices.OffHire.Quantities;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire;
using elsaRa.Mobile.CommonData.Models;
using NLog;
using elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges;

using elsaRa.Mobile.AppBusinessServices.Allocation.Sales;
using elsaRa.Mobile.AppBusinessServices.Allocation.Packages;

using elsaRa.Mobile.Core.POD;

using elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeState;

using elsaRa.Mobile.Core.Stock.MeterReading;

using elsaRa.Mobile.AppBusinessServices.ServiceModule;

using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;

using elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation;

using elsaRa.Mobile.AppBusinessServices.Allocations.Container;

using elsaRa.Mobile.AppBusinessServices.Workshop;

using elsaRa.Mobile.Core.Workshop;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;

using elsaRa.Mobile.Core.QTimesheets;

using elsaRa.Mobile.Core.Timesheets;
using elsaRa.Mobile.Core.Projects;
using elsaRa.Mobile.Core.Email;
using elsaRa.Mobile.Core.Stock;
using elsaRa.Mobile.Core.DefectCheckList;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AllocateItemToGroup;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AddItems;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Transfer;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Transfer.AmendItemQuantities;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ServiceDue;

namespace elsaRa.Mobile.Core.Database
{
	/// <summary>
	/// The base class's DB connection is used throughout; this subclass only decides where the file
	/// lives and which tables exist.
	/// </summary>
	public class AppDB : DBBase
	{
		/// <summary>
		/// Init runs inside the constructor, so callers need no separate setup call before using
		/// the instance.
		/// </summary>
		public AppDB ()
		{
			Init();
		}
		
		/// <summary>
		/// Worked out again on every read. Path.Combine joins the personal-folder path and the
		/// fixed name App.db3, adding a directory separator only when the folder path does not
		/// already end with one.
		/// </summary>
		protected override string FilePath
		{
			get
			{
				string myDocumentsPath = Environment.GetFolderPath (Environment.SpecialFolder.Personal);
				return Path.Combine (myDocumentsPath,"App.db3");
			}
		}

		/// <summary>
		/// Delegates to DBBase.LoadSingle; what comes back when no LoginSettings row is stored is
		/// decided there, not here.
		/// </summary>
		public LoginSettings LoadLoginSettings()
		{
			return LoadSingle<LoginSettings>();
		}
		
		
		#region creating tables
		/// <summary>
		/// Makes one DB.CreateTable call per persisted type. A new model type that must be saved
		/// needs its own call here; otherwise this method gives it no table.
		/// </summary>
		protected override void UpdateTables()
		{
			// Settings for login and for the app as a whole.
			DB.CreateTable<LoginSettings>();
			DB.CreateTable<AppSettings>();
			
			
			// Off-hire screens: item off-hire, damages, quantities, OHR and contract off-hire each
			// keep their form state, with their item and damage rows in their own tables.
			DB.CreateTable<ItemOffHireFormState>();
			DB.CreateTable<ItemOffHireItem>();
			
			DB.CreateTable<OffhireItemDamage>();
			
			DB.CreateTable<OffHireQuantitiesFormState>();
			
			DB.CreateTable<OffHireQuantitiesFormStateDamage>();
			
			DB.CreateTable<OHRFormState>();
			
			DB.CreateTable<ContractOffHireState>();
			
			DB.CreateTable<ContractOffHireItem>();
			
			DB.CreateTable<OHRFormStateItem>();
			
			DB.CreateTable<ContractPrepListItem>();
			DB.CreateTable<ContractPrepTranInput>();
			
			// State for sale allocation, sale packing and hire allocation.
			DB.CreateTable<SaleAllocationState>();
			DB.CreateTable<SalePackingState>();
			
			DB.CreateTable<HireAllocationState>();
			
		    // Proof-of-delivery state, the images captured for forms, and the proof-of-delivery
		    // item rows.
		    DB.CreateTable<PODFormState>();
			
			DB.CreateTable<FormStateImage>();

			
			DB.CreateTable<PODFormStateItem>();


			
			// Service search results, book-out and book-in, added items, test forms with their
			// result lines, and meter reading state.
			DB.CreateTable<AllItemsFormState>();
			DB.CreateTable<ServiceSearchResult>();

			DB.CreateTable<BookOutFormState>();
			
			DB.CreateTable<BookInFormState>();
			

			DB.CreateTable<AddItemState>();

			DB.CreateTable<TestFormState>();
			DB.CreateTable<TestResultLine>();

			DB.CreateTable<AddItemState>();

			DB.CreateTable<MeterReadingFormState>();
			DB.CreateTable<AddedItem>();
			
			
			// Stock take uses three tables: the form, its items and the counts.
			DB.CreateTable<StockTakeFormState>();
			DB.CreateTable<StockTakeFormStateItem>();
			DB.CreateTable<StockTakeFormStateCount>();
			
			// Job wizard state, split into the form, items, allocations and tests.
			DB.CreateTable<JobWizardFormState>();
			DB.CreateTable<JobWizardFormStateItem>();
			DB.CreateTable<JobWizardFormStateAllocation>();
			DB.CreateTable<JobWizardFormStateTest>();
			
			DB.CreateTable<AddItemFormState>();
			
			DB.CreateTable<MyJobsFormState>();
			DB.CreateTable<MyJobsFormStateItem>();

			DB.CreateTable<GalleryFormState>();

			// Timesheet forms with their item rows, entries and hours, plus checklist items.
			DB.CreateTable<NewTimesheetFormState>();
	
			DB.CreateTable<NewTimesheetFormStateItem>();

			DB.CreateTable<TimesheetEntryFormState>();
			
			
			DB.CreateTable<ChecklistItem>();
			DB.CreateTable<TimesheetEntryFormStateHours>();


			// Container changes, project contract selection and e-mail forms, each with a
			// child-row table.
			DB.CreateTable<ChangeContainerFormState>();
			DB.CreateTable<ChangeContainerFormStateItem>();
			
			DB.CreateTable<ProjectContractSelectionFormState>();
			DB.CreateTable<ProjectContractSelectionFormStateItem>();

			DB.CreateTable<SendEmailFormState>();
			DB.CreateTable<SendEmailFormStateEntry>();

			// Journey, job list and job forms, including contract job breaks and checks.
			DB.CreateTable<JourneyListFormState>();
			DB.CreateTable<JourneyDetailFormState>();

			DB.CreateTable<JobListFormState>();
			DB.CreateTable<JobListFormStateItem>();

			DB.CreateTable<InternalJobFormState>();
			DB.CreateTable<ContractJobFormState>();
			DB.CreateTable<ContractJobFormStateBreak>();
			DB.CreateTable<ContractJobFormStateCheck>();

			DB.CreateTable<PackageGroupsFormState>();

			// Fitter booking screens, with separate tables for jobs, items, faults, product groups
			// and allocations.
			DB.CreateTable<FitterBookingListFormState>();
			DB.CreateTable<FitterBookingJobFormState>();
			DB.CreateTable<FitterBookingJobFormStateItem>();
			DB.CreateTable<FitterBookingItemFormState>();
			DB.CreateTable<FitterBookingItemFormStateFault>();

			DB.CreateTable<FitterBookingAllocationFormState>();
			DB.CreateTable<FitterBookingAllocationFormStateProductGroup>();
			DB.CreateTable<FitterBookingAllocationFormStateItem>();
			DB.CreateTable<FitterBookingItemFormStateAllocation>();
			
			DB.CreateTable<RemoveItemFormState>();
			
			DB.CreateTable<PartsQuantityFormState>();

			DB.CreateTable<OverTheCounterFormState> ();

			DB.CreateTable<ServiceVisitsFormState> ();
			DB.CreateTable<SequenceGroupFormState> ();
			DB.CreateTable<RouteItemPhotosFormState> ();
			DB.CreateTable<ModelRecordLinkItem> ();

			DB.CreateTable<DefectDeliveryFormState> ();
			

			// Depot transfer allocation, grouping, item adding, transfer and quantity amendment
			// states.
			DB.CreateTable<DepotTransferAllocationControllerState>();
			DB.CreateTable<DepotTransferAllocateItemToGroupState>();
			DB.CreateTable<DepotTransferAddItemState>();
			DB.CreateTable<DepotTransferControllerState>();
			DB.CreateTable<DepotTransferAmendItemQuantitiesState>();
			
			
			// Generic stores for serialized controllers, serialized data and session backups, kept
			// beside the per-form tables.
			DB.CreateTable<SerializedController>();
			DB.CreateTable<SerializedData>();
			DB.CreateTable<SessionBackup>();

			DB.CreateTable<ManualJourney>();
	
			
			DB.CreateTable<DamageAdminDamageListState>();

			DB.CreateTable<NextSelectedGroup>();
			DB.CreateTable<SelectedGroup>();


			DB.CreateTable<ApprovedPartsResult>();

			DB.CreateTable<JobWizardFormStateFinalInspection>();

			DB.CreateTable<PODFormStateChecklist>();

			// Fuel entry state and fuel component items.
			DB.CreateTable<AddFuelFormState>();
			DB.CreateTable<StockFuelComponentItems>();


			// Service-due state and its search results.
			DB.CreateTable<ServiceDueFormState>();

			DB.CreateTable<ServiceDueSearchResult>();

			DB.CreateTable<DocumentSelectionState>();

			DB.CreateTable<AttachedDocuments>();


			// Document, additional-charge and route-item tables.
			DB.CreateTable<JobWizardFormStateDocuments>();
			DB.CreateTable<AdditionalChargeState>();
			DB.CreateTable<AddedAdditionalCharge>();
			DB.CreateTable<RouteItemModel>();


		}


		#endregion
	}
}
