/*
 * Sets the current container for a hire allocation from a scanned barcode or a found stock item.
 * Both paths go through SetContainer, which takes the shared lock, applies either single-level or
 * multi-level toggling to the state's parent and current containers, and then saves the state. For
 * an item, an availability check decides whether the container is set and the item auto-added, or
 * whether a message is raised instead. Results reach the caller only through the supplied
 * delegates.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using static elsaRa.Mobile.AppBusinessServices.Helpers.AllocationStockChecker;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using Regex = System.Text.RegularExpressions.Regex;
using RegexOptions = System.Text.RegularExpressions.RegexOptions;
using StringComparison = System.StringComparison;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.ContainerSearcher
{
	public class AllocationsContainerSearcher
	{
		/// <summary>
		/// Bundles the callbacks the searcher raises, so the caller decides how messages, container
		/// changes and auto-adds are shown.
		/// </summary>
		public class RaiseEventDelegates
		{
			public Action<string> RaiseShowMessage { get; set; }
			public Action RaiseContainerChanged { get; set; }
			public Action RaiseShowOverrideMessage { get; set; }
			public Action<string> RaiseAutoAddItem { get; set; }

			/// <summary>
			/// NotEnoughItem and AlreadyThere each show a text-manager message, and
			/// ContextDependent asks for an override. Any other value, Available included, raises
			/// nothing.
			/// </summary>
			public void RaiseUnavailabilityEvent(StockItemEnums.ItemAvailability availabilty, IHireAllocationTextManager textManager)
			{
				if (availabilty == StockItemEnums.ItemAvailability.NotEnoughItem)
				{
					RaiseShowMessage(textManager.GetInsufficientStock());
					return;
				}
				if (availabilty == StockItemEnums.ItemAvailability.AlreadyThere)
				{
					RaiseShowMessage(textManager.GetItemAlreadyOnContract());
					return;
				}

				if (availabilty == StockItemEnums.ItemAvailability.ContextDependent)
				{
					RaiseShowOverrideMessage();
				}
			}
		}

		private readonly RaiseEventDelegates raiseEventDelegates;
		private readonly IAppServices session;

		protected readonly IAllocationContainerSearchHelper helper;
		private readonly IHireAllocationTextManager textManager;
		private readonly Regex regex;
		private readonly Action saveState;
		private readonly object containerLock;

		public AllocationsContainerSearcher(IAppServices session, RaiseEventDelegates raiseEventDelegates, IAllocationContainerSearchHelper helper, IHireAllocationTextManager textManager, Action saveState, ref object containerLock)
		{
			this.session = session;
			this.raiseEventDelegates = raiseEventDelegates;
			this.helper = helper;
			this.textManager = textManager;
			this.saveState = saveState ?? throw new ArgumentNullException(nameof(saveState));
			// A null ContainerFormat becomes an empty pattern, which matches any text, so every
			// non-blank barcode is then taken as a container.
			this.regex = new Regex(session.MobileSystemOptions.ContainerFormat ?? string.Empty, RegexOptions.IgnoreCase);
			// The lock object is shared with the caller, so changes to the container here are
			// serialised with other code that locks the same object.
			this.containerLock = containerLock;
		}

		public bool SetContainerFromBarcode(string searchText, HireAllocationState state)
		{
			// Blank or non-matching text returns false with no state change, leaving the caller
			// free to treat the text as something else.
			if (string.IsNullOrWhiteSpace(searchText) || !regex.IsMatch(searchText)) return false;

			SetContainer(searchText, state);
			raiseEventDelegates.RaiseContainerChanged();

			return true;
		}

		public void SetContainerFromItem(StockItem item, HireAllocationState state)
		{
			var existsOnContract = state.AddedItems.Exists(x => x.ItemNo == item.ItemNo)
								   || helper.DoesContainerExist(state.ContNo, item.ItemNo);

			// The item counts as a parent when its number equals the parent or current container,
			// ignoring case.
			var isParent = state.ParentContainer.Equals(item.ItemNo, StringComparison.CurrentCultureIgnoreCase) ||
						   state.CurrentContainer.Equals(item.ItemNo, StringComparison.CurrentCultureIgnoreCase);


			// Because && binds tighter than ||, this reads (unique and already on the contract) or
			// parent. Either case only toggles the container, with no availability check and no
			// auto-add.
			if (item.Unique && existsOnContract || isParent)
			{
				SetContainer(item.ItemNo, state);
				raiseEventDelegates.RaiseContainerChanged();
				return;
			}

			var pendingItems = GetPendingItems(state);
			// The quantity checked is one for this scan plus everything already pending for the
			// same item number. For example, pending rows of 2 and 3 give 6.
			var alreadyBookedQuantity = 1 + pendingItems.Where(x => x.ItemNo == item.ItemNo).Sum(x => x.Quantity);
			StockItemEnums.ItemAvailability availabilty = ItemAvailability(item, alreadyBookedQuantity, state);
			if (availabilty == StockItemEnums.ItemAvailability.Available)
			{
				bool madeChange = SetContainer(item.ItemNo, state);
				raiseEventDelegates.RaiseContainerChanged();
				// The item is auto-added only when the toggle set a container rather than cleared
				// it, and for a unique item only if it isn't already added.
				if (madeChange)
				{
					if (!item.Unique || !state.AddedItems.Exists(x => x.ItemNo == item.ItemNo))
					{
						raiseEventDelegates.RaiseAutoAddItem(item.ItemNo);
					}
				}
			}

			// This runs on every path that reaches it, but an Available result matches no branch,
			// so only unavailable outcomes show a message.
			raiseEventDelegates.RaiseUnavailabilityEvent(availabilty, textManager);
		}

		/// <summary>
		/// Pending quantities come from the stored transaction inputs of every group with this
		/// state key plus every stored added item with the same key.
		/// </summary>
		private PendingItem[] GetPendingItems(HireAllocationState state)
		{
			var items = session.DBApp.GetTable<ContractPrepListItem>().Where(g => g.StateKey == state.Key)
				.SelectMany(g => g.TransactionInputs, (g, a) => new PendingItem(a.ItemNo, a.Quantity)).ToList();

			items.AddRange(session.DBApp.GetTable<AddedItem>().Where(i => i.StateKey == state.Key)
				.Select(i => new PendingItem(i.ItemNo, i.Quantity)));

			return items.ToArray();
		}

		/// <summary>
		/// Virtual, so the live-allocation subclass can change the quantity that is checked against
		/// the contract's dates.
		/// </summary>
		protected virtual StockItemEnums.ItemAvailability ItemAvailability(StockItem item, double checkQuantity, HireAllocationState state)
			=> helper.CheckAvailability(item.ItemNo, checkQuantity, state.Contract.StartDate, state.Contract.EndDate, string.Empty, true, false, state.Contract.ContNo, true);

		private bool SetContainer(string newContainer, HireAllocationState state)
		{
			lock (containerLock)
			{
				// Saving happens inside the lock after either mode's change, so no other holder of
				// the lock sees a toggled state that isn't saved yet.
				bool madeChange = session.MobileSystemOptions.MultilevelContainers
					? SetContainerMultiLevel(newContainer, state)
					: SetContainerSingleLevel(newContainer, state);

				saveState();
				return madeChange;
			}
		}

		private bool SetContainerSingleLevel(string newContainer, HireAllocationState state)
		{
			// isChanged is true when the new container equals the current one. Then the container
			// is cleared and false is returned. For example, with current "A", scanning "A" clears
			// it and scanning "B" sets "B" and returns true.
			bool isChanged = state.CurrentContainer.Equals(newContainer, StringComparison.CurrentCultureIgnoreCase);
			state.CurrentContainer = isChanged ? string.Empty : newContainer;
			return !isChanged;
		}

		/// <summary>
		/// With no parent, the scan sets both parent and current. Scanning the parent again clears
		/// both and reports no change. Any other scan toggles only the current container.
		/// </summary>
		private bool SetContainerMultiLevel(string newContainer, HireAllocationState state)
		{
			bool madeChange = false;
			if (string.IsNullOrEmpty(state.ParentContainer))
			{
				state.ParentContainer = newContainer;
				state.CurrentContainer = newContainer;
				madeChange = true;
			}
			else if (state.ParentContainer.Equals(newContainer, StringComparison.CurrentCultureIgnoreCase))
			{
				state.ParentContainer = string.Empty;
				state.CurrentContainer = string.Empty;
			}
			else
			{
				madeChange = SetContainerSingleLevel(newContainer, state);
			}

			return madeChange;
		}
	}
}
