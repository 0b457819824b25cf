/*
 * Off-hires a contract's items as one batch and, for corporate sessions, raises workshop jobs for
 * them. ProcessOffHires loads the matching contract rows once, then walks State.Items. For each
 * item it decides whether a repair job is wanted, saves the off-hire, and may post job
 * transactions through CreateWorkshopJob and CreateJob. Afterwards it raises one supplier recall
 * event per item number with recalls. The saved event is held back until
 * MarkSupplierRecallProcessed has counted UnResolvedSupplierRecallsCount down below one.
 * OffHireAccessories recursively fills in quantities for child items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.OffHire.GroupedNonUnique;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using elsaRa.Mobile.CommonData.Constants;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ContractOffHire
{
	public class ContractOffHireControllerStandard : ContractOffHireControllerBase
	{
		/// <summary>
		/// Reports false, so this is the non-live variant; the refresh-thread overrides below do
		/// nothing.
		/// </summary>
		public override bool LiveOffHire => false;
		/// <summary>
		/// An item off-hired here is reported through the same event as an ordinary item update.
		/// </summary>
		public override Action<ContractOffHireItem> RaiseItemOffHired => RaiseItemUpdated;

		public ContractOffHireControllerStandard(IAppServices session, OffhireTypeEnum documentType, IImageLoader imageLoader,
			bool projectSearch, string bay, Action<List<ContractOffHireItem>> askGroupNonUniqueItemsInOffHire,
			OffHireControllerParameters offHireControllerParameters,
			List<string> childContracts = null) : base(session, documentType, imageLoader, projectSearch, bay, askGroupNonUniqueItemsInOffHire, offHireControllerParameters,
			childContracts)
		{
		}

		/// <summary>
		/// updateProgress receives the running count after each item is saved (1, 2, 3 and so on).
		/// </summary>
		public override void ProcessOffHires(Action<int> updateProgress)
		{
			// Reset here because it is incremented once per recall event below and decremented by
			// MarkSupplierRecallProcessed.
			UnResolvedSupplierRecallsCount = 0;
			// Loaded once before the loop; the lookup below throws if an item has no row, and
			// items earlier in the loop have already been saved by then.
			var contractItems = GetContractItems();
			SaveSignatures();
			var currentCount = 0;
			foreach (var offHireItem in State.Items)
			{
				// An unused parent marks every child unused before the depot check below, which
				// requires all children to be unused.
				if (offHireItem.IsParent && offHireItem.IsUnused)
				{
					foreach (var allocatedItem in
						State.GetItems(x => x.ParentRecId == offHireItem.InspRecId, refreshItemLock, Session.MobileSystemOptions.LiveOffHire)
							.ToList())
					{
						allocatedItem.IsUnused = true;
					}
				}

				// Captured before SaveOffHire is called and passed to it.
				var originalQuantityOK = offHireItem.QuantityOK;

				var matchingContractItem =
					contractItems.FirstOrDefault(x => x.InspRECID == offHireItem.InspRecId) ??
					throw new NullReferenceException("ContractItem not found");

				// True for an unused non-parent, or for an unused parent whose children are all
				// unused; it only affects the undamaged branch below.
				var createWSJInItemDepot = false;
				if (offHireItem.IsParent && offHireItem.IsUnused)
				{
					if (State.GetItems(x => x.ParentRecId == offHireItem.InspRecId, refreshItemLock, Session.MobileSystemOptions.LiveOffHire)
						.ToList().All(child => child.IsUnused))
					{
						createWSJInItemDepot = true;
					}
				}
				else if (offHireItem.IsUnused)
				{
					createWSJInItemDepot = true;
				}

				var createRepairWorkshopJob = false;

				// Damaged items need only the three workshop options and a positive Quantity; the
				// contract's OHStatus is not consulted.
				if (offHireItem.QuantityDamaged > 0)
				{
					createRepairWorkshopJob = Session.SystemOptions.AlwaysCreateInWorkshopJob && Session.SystemOptions.AllowWorkshopServiceAndRepairs && Session.SystemOptions.BackToBackWorkshopJobs && offHireItem.Quantity > 0;
				}
				else
				{
					// Example: QuantityDamaged 0, all options on, Quantity 3, OHStatus 2, item not
					// unused gives true; the same item marked unused gives false.
					createRepairWorkshopJob = !createWSJInItemDepot && Session.SystemOptions.AlwaysCreateInWorkshopJob && Session.SystemOptions.AllowWorkshopServiceAndRepairs &&
					                          Session.SystemOptions.BackToBackWorkshopJobs && offHireItem.Quantity > 0 && (matchingContractItem.OHStatus > 0 ||
					                              (matchingContractItem.OHStatus == 0 && offHireItem.QuantityDamaged > 0));

				}

				// Corporate sessions run one CorpExtXhSearch transaction per item; contract type 1
				// or a search result of 1 cancels the repair job when the three options are on.
				if (Session.IsCorporate)
				{
					var extXh = SearchForExtXh(matchingContractItem.ItemNo);
					if ((int) matchingContractItem.Type == 1 || extXh == 1)
						if (Session.SystemOptions.AlwaysCreateInWorkshopJob &&
						    Session.SystemOptions.AllowWorkshopServiceAndRepairs &&
						    Session.SystemOptions.BackToBackWorkshopJobs)
						{
							createRepairWorkshopJob = false;
						}
				}

				// A dummy id is made only when a job will be created, and it is passed to both
				// SaveOffHire and CreateWorkshopJob.
				var workShopJobItemRecid = Session.IsCorporate & createRepairWorkshopJob ? Support.GetDummyRecId(Session.AppSettings.ProductType) : String.Empty;

				SaveOffHire(matchingContractItem, offHireItem, originalQuantityOK, offHireItem.QuantityDamaged,
					offHireItem.QuantityLost, OffHireEnums.Source.Machine, null, State.MobileRecid,
					workShopJobItemRecid);

				if (Session.IsCorporate & createRepairWorkshopJob)
					CreateWorkshopJob(Contract, matchingContractItem, offHireItem, DateTime.Now, workShopJobItemRecid);

				currentCount++;
				updateProgress(currentCount);
			}

			// Runs once, after every item has been saved.
			CreateContractOHAdditionalCharges();

			// Grouping by ItemNo and taking the first item means two lines with the same item
			// number raise one event. The counter therefore equals the number of events raised.
			if (!Session.SystemOptions.OffHireToOHNC && Session.SystemOptions.SupplierRecallFunctionality)
			foreach (var item in State.Items.Where(x => x.SupplierRecalls.Any()).GroupBy(x => x.ItemNo).Select(g => g.First()).ToList())
			{
				UnResolvedSupplierRecallsCount++;
				var postBack = BuildPostback(item, item.SupplierRecalls);
				RaiseSupplierRecallsFound(new SupplierRecallsFoundEventArgs(postBack));
			}

			// Removes the items flagged as off-hired from the in-memory list after processing.
			State.Items.RemoveAll(x => x.ItemOffHired);

			AllItemsOffHired = true;

			// With no recalls the saved event fires now; otherwise it waits for each recall
			// postback to call MarkSupplierRecallProcessed.
			if (UnResolvedSupplierRecallsCount < 1)
				RaiseOffHireSaved();
		}

		/// <summary>
		/// Chooses jobs by the stock item's uniqueness and OHStatus; statuses other than 0, 2 and 3
		/// create nothing. Example: non-unique, status 3, two damaged and five OK gives a repair
		/// job for 2 and a service job for 5.
		/// </summary>
		private void CreateWorkshopJob(Contract contract, ContractItem contractItem, ContractOffHireItem item,
			DateTime date, string workshopJobItemRecid)
		{
			var itemHelper = ItemHelper.GetProductSpecificInstance(Session);
			// Falls back to the sub-group when the item number finds nothing. Unique is read
			// without a null check, so one of the two lookups must return an item.
			var matchingStockItem = itemHelper.GetItem(contractItem.ItemNo)
			                        ?? itemHelper.GetItem(contractItem.SubGroup);
			var matchingStockItemCorporate = matchingStockItem as StockItemCorporate;

			var isUnique = matchingStockItem.Unique;

			// A stock item that is not a StockItemCorporate is treated as status 0.
			var ohStatus = matchingStockItemCorporate?.OHStatus ?? 0;
			var quantityDamaged = item.QuantityDamaged;
			var quantityService = item.QuantityOK;

			if (!isUnique && ohStatus == 0)
			{
				if (quantityDamaged > 0)
					CreateRepairJob(contract, contractItem, item, (decimal) quantityDamaged, workshopJobItemRecid);
			}

			if (!isUnique && ohStatus == 3)
			{
				if (quantityDamaged > 0)
					CreateRepairJob(contract, contractItem, item, (decimal) quantityDamaged, workshopJobItemRecid);
				if (quantityService > 0)
					CreateServiceJob(contract, contractItem, item, (decimal) quantityService);
			}

			// Non-unique status 2 repairs the whole Quantity, regardless of the damaged count.
			if (!isUnique && ohStatus == 2)
			{
				var quantity = (decimal) item.Quantity;
				CreateRepairJob(contract, contractItem, item, quantity, workshopJobItemRecid);
			}

			// Unique items repair a quantity of 1 for statuses 0 and 2, but use the damaged count
			// for status 3.
			if (isUnique && ohStatus == 0 && quantityDamaged > 0)
			{
				CreateRepairJob(contract, contractItem, item, 1, workshopJobItemRecid);
			}

			if (isUnique && ohStatus == 3)
			{
				if (quantityDamaged > 0)
					CreateRepairJob(contract, contractItem, item, (decimal) quantityDamaged, workshopJobItemRecid);
				if (quantityService > 0)
					CreateServiceJob(contract, contractItem, item, (decimal) quantityService);
			}

			if (isUnique && ohStatus == 2)
			{
				CreateRepairJob(contract, contractItem, item, 1, workshopJobItemRecid);
			}
		}

		private void CreateRepairJob(Contract contract, ContractItem contractItem, ContractOffHireItem item,
			decimal quantity, string workshopJobItemRecid)
		{
			// Only repair jobs carry the workshop job item id; service jobs get the empty default.
			CreateJob(contract, contractItem, item, quantity, WorksOrderItem.TypeEnum.Repair, "Repair of " + item.ItemDesc, workshopJobItemRecid);
		}

		private void CreateServiceJob(Contract contract, ContractItem contractItem, ContractOffHireItem item, decimal quantity)
		{
			CreateJob(contract, contractItem, item, quantity, WorksOrderItem.TypeEnum.Service, "Service of " + item.ItemDesc);
		}

		/// <summary>
		/// Builds a single-item transient job header with its own fresh dummy id and saves it as
		/// one CorpCreateWSJ transaction.
		/// </summary>
		private void CreateJob(Contract contract, ContractItem contractItem, ContractOffHireItem item, decimal quantity, WorksOrderItem.TypeEnum jobType, string shortDesc, string workshopJobItemRecid = "")
		{
			var createJobHdrParameters = new CreateWorkshopJobParameters.CreateJobHdrParameters
			{
				Acct = contract.Acct,
				AcctName = contract.AcctName,
				Depot = Session.Depot,
				JobType = WorksOrder.TypeEnum.Transient,
				JobManager = string.Empty,
				MobileUsername = Session.Userlicence.Username,
				RecId = Support.GetDummyRecId(Session.AppSettings.ProductType),
				JobDate = DateTime.Now,
				EstimatedCompletionDate = DateTime.Now,
				HeaderStatus = WorksOrder.StatusEnum.Open,
				CreatePushNotification = false,
				ContNo = contract.ContNo,
				WSJCostLinking = true,
				ShortDesc = shortDesc,
				ShowExtraWSJStatuses = true,
				CreateWSJInItemDepot = false
			};

			var createJobItemParameters = new List<CreateWorkshopJobParameters.CreateJobItemParameters>
			{
				new CreateWorkshopJobParameters.CreateJobItemParameters
				{
					ItemNo = item.ItemNo,
					JobItemType = jobType,
					Quantity = quantity,
					UpdateLastService = true,
					ItemRecId = workshopJobItemRecid,
					TestCodes = new Dictionary<string, string>(),
					Memo = item.Memo,
					ManualStatus = WorksOrderItem.ManualStatusEnum.AwaitingAction,
					OverrideStockCheck = true,
					OnSite = 0,
					Metered = item.Metered,
					MeterReading = 0
				}
			};

			// Uses the contract item's test code. When that is empty, it falls back to the stock
			// item's Test3, keyed by a new dummy id.
			var testCode = contractItem.TestCode;

			if (string.IsNullOrEmpty(testCode))
			{
				var itemHelper = ItemHelper.GetProductSpecificInstance(Session);
				var matchingStockItem = itemHelper.GetItem(contractItem.ItemNo) ?? itemHelper.GetItem(contractItem.SubGroup);
                var matchingStockItemCorporate = matchingStockItem as StockItemCorporate;

                if (matchingStockItemCorporate != null && !string.IsNullOrEmpty(matchingStockItemCorporate.Test3))
				{
					testCode = matchingStockItemCorporate.Test3;
					var testCodeRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
					createJobItemParameters[0].TestCodes.Add(testCode, testCodeRecId);
				}
			}

			// testCode now holds Test3 when the fallback ran, so the ContainsKey check stops a
			// second Add of the same key, which Dictionary would reject. Otherwise the contract
			// test code is keyed by the contract Recid.
			if (!string.IsNullOrEmpty(testCode) && !createJobItemParameters[0].TestCodes.ContainsKey(testCode))
			{
				createJobItemParameters[0].TestCodes.Add(testCode, contract.Recid);
			}

			var parameters = new CreateWorkshopJobParameters
			{
				JobHdrCreationDetails = createJobHdrParameters, JobItemCreationDetails = createJobItemParameters
			};

			Session.SaveTransaction((TransactionType) TransactionType.CorpCreateWSJ, parameters);
		}

		/// <summary>
		/// Runs only when AutomaticallyOffhireAccessories is set, and recurses into each child so
		/// grandchildren are handled too.
		/// </summary>
		public override void OffHireAccessories(ContractOffHireItem parent)
		{
			if (Session.SystemOptions.AutomaticallyOffhireAccessories)
				foreach (var x in State.GetItems(x => x.ParentRecId == parent.InspRecId, refreshItemLock, Session.MobileSystemOptions.LiveOffHire).ToList())
				{
					// The && binds tighter than ||, so a positive Quantity always takes this
					// branch. Example: on site 5, Quantity 3 gives QuantityOK 5 - (5 - 3) = 3.
					if (x.Quantity > 0 || x.Quantity == 0 && Session.SystemOptions.OHSaleItemsAsSoldNotReturned && x.SalesItemsSold && (x.Type == (ContractItem.TypeEnum)OffHireEnums.ItemType.Sale || x.IsSale))
						x.QuantityOK = x.QuantityOnSite - (x.QuantityOnSite - x.Quantity);
					else if (x.Type != (ContractItem.TypeEnum)OffHireEnums.ItemType.Sale && !x.IsSale)
						x.QuantityOK = x.QuantityOnSite - x.Quantity;
					else if (Session.SystemOptions.OHSaleItemsAsSoldNotReturned)
					{
						// Sale children with the sold-not-returned option are marked as selling
						// everything on site.
						x.QuantitySold = x.QuantityOnSite;
						x.SalesItemsSold = true;
					}

					RaiseItemUpdated(x);
					OffHireAccessories(x);
				}
		}

		/// <summary>
		/// Invoked by both recall postback callbacks. When the count drops below one, it raises the
		/// saved event, then the all-recalls-processed event.
		/// </summary>
		public void MarkSupplierRecallProcessed()
		{
			UnResolvedSupplierRecallsCount--;

			if (UnResolvedSupplierRecallsCount < 1)
			{
				RaiseOffHireSaved();
				RaiseAllSupplierRecallsProcessed();
			}
		}

		/// <summary>
		/// Returns silently when no item has that id. Grouped quantities are read before zeroing,
		/// because ZeroOutQuantities clears the values they are built from.
		/// </summary>
		public override void HandleGroupedNonUniqueItems(string firstItemRecId)
		{
			var offhirateItem =
				State.GetItems(x => x.InspRecId == firstItemRecId, refreshItemLock, false).FirstOrDefault();

			if (offhirateItem == null)
				return;
			
			var groupedQuantities = BuildGroupedQuantities(offhirateItem);
			ZeroOutQuantities(offhirateItem);

			var availableItems = GetAvailableItems(offhirateItem.ItemNo);

			GroupedNonUniqueOffHireHelper.ProcessGroupedNonUniqueItems(offhirateItem, availableItems, groupedQuantities);
		}

		/// <summary>
		/// Queries in two batches, the first 999 ids and then all the rest; 1500 items give batches
		/// of 999 and 501. Each recIds sequence is deferred and is evaluated when its query runs.
		/// </summary>
		private List<ContractItem> GetContractItems()
		{
			var recIds = State
				.GetItemsSelect(x => x.InspRecId, refreshItemLock, Session.MobileSystemOptions.LiveOffHire)
				.Take(999);

			var results = Session.DBData.GetTable<ContractItem>().Where(x => recIds.Contains(x.InspRECID)).ToList();

			recIds = State
				.GetItemsSelect(x => x.InspRecId, refreshItemLock, Session.MobileSystemOptions.LiveOffHire)
				.Skip(999);

			foreach (var result in Session.DBData.GetTable<ContractItem>().Where(x => recIds.Contains(x.InspRECID)).ToList())
			{
                results.Add(result);
			}

			return results;
		}

		private SupplierRecallWarningPostBack BuildPostback(ContractOffHireItem item, List<SupplierRecallDTO> supplierRecalls)
        {
	        // The message type follows the item's Unique flag.
	        var messageType = item.Unique ? SupplierRecallEnums.SupplierRecallMessageType.Unique : SupplierRecallEnums.SupplierRecallMessageType.NonUnique;

            // The first callback only counts the recall as handled; the second saves a recall
            // book-in for the item first.
            return new SupplierRecallWarningPostBack(() =>
	        {
		        MarkSupplierRecallProcessed();
	        }, () =>
	        {
		        SaveSupplierRecallBookIn(item);
		        MarkSupplierRecallProcessed();
	        }, messageType, supplierRecalls, item.ItemNo, item.ItemDesc);
		}

		public override void StartRefreshThread()
		{
			//Not Used
		}

		public override void StopRefreshThread()
		{
			//Not Used
		}

		/// <summary>
		/// Returns an empty list when the transaction fails or deserialises to null.
		/// </summary>
		public List<OurOrdNoSearchResult> SearchForOurOrdNo(string searchText)
		{
			List<OurOrdNoSearchResult> returnedData = null;

			var parameters = new TextSearchParameter
			{
				SearchText = searchText
			};

			var result = Session.ExecuteTransaction(TransactionType.CorpTextSearch, parameters);
			if (result.Success) returnedData = JsonConvert.DeserializeObject<List<OurOrdNoSearchResult>>(result.DataString);
			return returnedData ?? new List<OurOrdNoSearchResult>();
		}

		/// <summary>
		/// Returns 0 when the transaction fails; ProcessOffHires only tests whether the result
		/// equals 1.
		/// </summary>
		public decimal SearchForExtXh(string searchText)
		{
			var returnedData = new decimal();

			var parameters = new TextSearchParameter
			{
				SearchText = searchText
			};

			var result = Session.ExecuteTransaction(TransactionType.CorpExtXhSearch, parameters);
			if (result.Success) returnedData = JsonConvert.DeserializeObject<decimal>(result.DataString);
			return returnedData;
		}
	}
}
