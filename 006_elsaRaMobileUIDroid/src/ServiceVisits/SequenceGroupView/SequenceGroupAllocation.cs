/*
 * Drives a hire allocation screen for a sequence group. The screen launches add, remove,
 * deallocate and service-due screens and applies what they return to a shared
 * HireAllocationController. The controller is kept on a task fragment and reused when one is
 * already there. Its events are wired to this activity and to warning managers, then unwired in
 * OnDestroy. Outside live-allocation mode, the controller's refresh thread starts only after a
 * removal or deallocation result. Each pause stops it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.Common;
using elsaRa.Mobile.Common.Helpers;
using elsaRa.Mobile.UI.Droid.Allocation;
using elsaRa.Mobile.UI.Droid.Allocation.AllocationActivities;
using elsaRa.Mobile.UI.Droid.Allocation.AllocationFragments;
using elsaRa.Mobile.UI.Droid.Allocation.AllocationGroupActivities;
using elsaRa.Mobile.UI.Droid.Allocation.Deallocation;
using elsaRa.Mobile.UI.Droid.Allocation.TaskFragments;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.Email;
using elsaRa.Mobile.UI.Droid.ServiceModule.ServiceDue;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Utilities;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using AddedItem = elsaRa.Mobile.AppBusinessServices.Allocations.AddItem.AddedItem;
using AllocationState = elsaRa.Mobile.AppBusinessServices.Allocations.Hire.HireAllocationState.FormState;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
	/// <summary>
	/// Uses HireAllocationController and AllocationTaskFragment from the generic base. It adds an
	/// Added Items tab and sequence-group-specific add, remove and deallocate flows on top of the
	/// base hire allocation screen.
	/// </summary>
	[Activity(Label = "@string/SequenceGroupAllocation", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	internal class SequenceGroupAllocation : HireAllocationBase<HireAllocationController, AllocationTaskFragment>
	{
		/// <summary>
		/// This one tag is used both to register the tab in SetUpTabManager and to build the
		/// fragment in GetFragment, so the two must stay equal.
		/// </summary>
		const string AddedItemsListFragmentTag = "AddedItemsListFragment";
		/// <summary>
		/// Created in RegisterControllerEvents and kept, so that OnDestroy can unsubscribe the same
		/// instance's handlers it subscribed.
		/// </summary>
		private ServiceWarningManager serviceWarningManager;
        private SupplierRecallWarningManager supplierRecallWarningManager;			
		#region Interaction With User

        /// <summary>
        /// Request codes for StartActivityForResult. Remove uses the literal 7 and deallocate uses
        /// 8, so any new code must avoid 4, 5, 7 and 8.
        /// </summary>
        public const int CountryLevelServiceDueWarning = 4; 
        public const int AddItemRequestCode = 5; 
		public const string PushMessageRecIdKey = "PushMessageRecIdKey";
              

		/// <summary>
		/// Add, remove and deallocate return true even when the screen is not in Allocate state and
		/// nothing starts. This keeps the base from handling those menu items.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.MenuAddItem) //used to override the handling of adding stock to add 
			// containers as well
			{
				StartAddItem(String.Empty, false);
				return true;
			}

			if (item.ItemId == Resource.Id.MenuRemoveItem) //used to override the handling of removing stock to remove containers as well	
			{
				StartRemoveItem();
				return true;
			}

			if (item.ItemId == Resource.Id.MenuDeAllocateItem) //used to override the handling of removing stock to remove containers as well	
			{
				StartDeAllocateItem();
				return true;
			}
			

			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Cases that break, rather than return, fall through to the base handler. Only a
		/// successful add with a non-blank list returns early.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			switch (requestCode)
			{
				case AddItemRequestCode:
					// Make sure the request was successful

					if (resultCode == Result.Ok)
					{

						string newItemsList = data.GetStringExtra("NewItemKey");
						// A missing or blank list means nothing was added, so the controller is
						// not called; a non-blank string is the add screen's JSON array of route items.
						if (string.IsNullOrWhiteSpace(newItemsList)) { return; }
						List<AddedItem> newItems = JsonConvert.DeserializeObject<List<RouteItemModel>>(newItemsList)
							.Select(a => new AddedItem { ItemNo = a.ItemNumber, Description = a.Description, Quantity = (double)a.Quantity }).ToList();
						controller.AddNewItems(newItems);
						// Added once here; the base would add the same list again.
						return;
					}
					break;
				// Result of the remove screen. Any result other than Canceled reopens it, so the
				// user can keep removing until they cancel.
				case 7:
					if (resultCode != Result.Canceled)
					{
						StartRemoveItem();
					}					
					// Without live allocations, OnResume does not start the refresh thread.
					// Marking the removal transaction and starting the thread here is what
					// refreshes the screen after a removal.
					if(!Session.MobileSystemOptions.LiveAllocations)
                    {
						controller.State.ItemRemovalTranCreated = true;
						controller.StartRefreshThread();
					}					
					break; 
				// Result of the deallocate screen. Unlike removal, the screen is not reopened.
				case 8:
					if (!Session.MobileSystemOptions.LiveAllocations)
                    {
						controller.State.ItemRemovalTranCreated = true;
						controller.StartRefreshThread();
					}
					break;
				case CountryLevelServiceDueWarning:
					HandleCountryLevelServiceDueWarningResult(resultCode, data);
					break;
					
			}

			// Reached for every request code except a successful add, including unknown codes.
			base.OnActivityResult(requestCode, resultCode, data);
		}

		/// <summary>
		/// Always stops the refresh thread, whichever path started it.
		/// </summary>
		protected override void OnPause()
		{	
			controller.StopRefreshThread();

			base.OnPause();
		}

		/// <summary>
		/// In live mode the thread runs whenever the screen is visible.
		/// </summary>
		protected override void OnResume()
		{			
			if (Session.MobileSystemOptions.LiveAllocations)
			{
				controller.StartRefreshThread();
			}

			base.OnResume();
		}

		#endregion

		#region General

		protected override void GetTaskFragment()
		{
			taskFragment = TaskFragment.GetFragment<AllocationTaskFragment>(FragmentManager, "AllocationTaskFragment");
		}

		/// <summary>
		/// The task fragment holds the controller. A new controller is built and initialized from
		/// the bay extra only when that fragment has none. Otherwise the existing one and its state
		/// are reused without initializing again.
		/// </summary>
		protected override void SetUpController()
		{
			string contNo = Intent.GetStringExtra(BayKey);

			if (taskFragment.Controller == null)
			{
				controller = GetController(contNo);
				controller.Initialize();

				taskFragment.Controller = controller;
			}
			else
			{
				controller = taskFragment.Controller;
			}


			// A push message id from the launching intent is copied into controller state and
			// saved immediately.
			string pushRecId = Intent.GetStringExtra(PushMessageRecIdKey);

			if (!string.IsNullOrWhiteSpace(pushRecId))
            {
				controller.State.PushMessageRecId = pushRecId;
				controller.SaveState();

				// Removing the extra stops a later SetUpController call on the same intent from
				// applying the push message again.
				Intent.RemoveExtra(PushMessageRecIdKey);
			}
		}

		/// <summary>
		/// A new ServiceWarningManager is created on each call, and its handlers are attached to
		/// the controller. OnDestroy must detach the same instance.
		/// </summary>
		protected override void RegisterControllerEvents()
		{
			base.RegisterControllerEvents();			

			controller.AutoAddContainer += controller_AutoAddItem;
			controller.ShowPackageGroupQuestion += controller_ShowPackageGroupQuestion;

			serviceWarningManager = new ServiceWarningManager(this, Session);
			controller.BookIntoService += serviceWarningManager.Controller_BookIntoService;
			controller.ProcessServiceWarnings += serviceWarningManager.Controller_ProcessServiceWarnings;
			controller.ServiceDueWarning += serviceWarningManager.Controller_ProcessServiceDueWarnings;
			controller.CountryLevelServiceDueWarning += controller_ProcessCountryLevelServiceDueWarnings;
			controller.BookCountryLevelIntoService += serviceWarningManager.Controller_BookCountryLevelIntoService;

			supplierRecallWarningManager = new SupplierRecallWarningManager(this);

			// Supplier recall messages are wired only for corporate sessions. OnDestroy checks the
			// same flag so that it unsubscribes only what was subscribed.
			if (Session.IsCorporate) 
			{ 
				controller.SupplierRecallsFound += supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage; 
			}						
		}
		/// <summary>
		/// The controller can be reused through the task fragment. Detaching every handler stops it
		/// from raising events into this destroyed activity instance.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			controller.AutoAddContainer -= controller_AutoAddItem;
			controller.ShowPackageGroupQuestion -= controller_ShowPackageGroupQuestion;

			controller.BookIntoService -= serviceWarningManager.Controller_BookIntoService;
			controller.ProcessServiceWarnings -= serviceWarningManager.Controller_ProcessServiceWarnings;
			controller.ServiceDueWarning -= serviceWarningManager.Controller_ProcessServiceDueWarnings;
			controller.CountryLevelServiceDueWarning -= controller_ProcessCountryLevelServiceDueWarnings;
			controller.BookCountryLevelIntoService -= serviceWarningManager.Controller_BookCountryLevelIntoService;

			if (Session.IsCorporate)
			{
				controller.SupplierRecallsFound -= supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
			}
		}

		/// <summary>
		/// Hands the controller to each known fragment type. A fragment of any other type gets
		/// nothing.
		/// </summary>
		protected override void PassControllerToFragment(Fragment fragment)
		{
			if (fragment is ContractFragment)
			{
				((ContractFragment)fragment).Init(controller, 1, false, false);
			}
			else if (fragment is ItemsFragmentBase)
			{
				((ItemsFragmentBase)fragment).Init(controller, Enums.AllocationType.HireAllocation );
			}
			else if (fragment is AddedItemsListFragment)
            {
				((AddedItemsListFragment)fragment).Init(controller);
            }
			else if (fragment is ContractNotesListFragment)
            {
				((ContractNotesListFragment)fragment).Init(controller);
			}				
		}

		/// <summary>
		/// Maps a tab tag to a new fragment instance. An unrecognized tag returns null.
		/// </summary>
		protected override Fragment GetFragment(string tag)
		{
			Fragment fragment = null;

			switch (tag)
			{
				case ContractFragmentTag:
					fragment = new ContractFragment();
					break;
				case SummaryFragmentTag:
					fragment = new SummaryFragment();
					break;
				case DetailFragmentTag:
					fragment = new DetailFragment();
					break;
				case AddedItemsListFragmentTag:
					fragment = new AddedItemsListFragment();
					break;
				case "ContractNotesListFragment":
					fragment = new ContractNotesListFragment();
					break;
			}

			return fragment;
		}
		/// <summary>
		/// The base tabs are set up first, then the Added Items tab is added after them.
		/// </summary>
		protected override void SetUpTabManager()
		{
			base.SetUpTabManager();

			tabManager.AddFragment(Resource.String.AddedItems, AddedItemsListFragmentTag);
		}

		#endregion		

		#region ItemAdding/ItemRemoving

		/// <summary>
		/// Does nothing outside Allocate state. The NonUniqueQuantitiesPopup option selects the
		/// remove screen that asks for a quantity.
		/// </summary>
		private void StartRemoveItem()
		{
			if (controller.State.State == AllocationState.Allocate)
			{
				var intent = (Session.MobileSystemOptions.NonUniqueQuantitiesPopup)
					? new Intent(this, typeof(RemoveItemWithQuantityActivity))
					: new Intent(this, typeof(RemoveItemActivity));

				intent.PutExtra("CONTNOKEY", controller.State.ContNo);
				StartActivityForResult(intent, 7);
			}
		}
		/// <summary>
		/// Also limited to Allocate state. Its result comes back under request code 8.
		/// </summary>
		private void StartDeAllocateItem()
		{
			if (controller.State.State == AllocationState.Allocate)
			{
				var intent = new Intent(this, typeof(DeAllocateItemActivity));

				intent.PutExtra("CONTNOKEY", controller.State.ContNo);
				StartActivityForResult(intent, 8);
			}
		}

		/// <summary>
		/// An empty itemNo opens the add screen for manual entry. A non-empty one pre-fills that
		/// item and whether it is a container. The current and parent containers and the contract
		/// number are always passed. The result returns under AddItemRequestCode.
		/// </summary>
		protected void StartAddItem(string itemNo, bool isContainer)
		{
			if (controller.State.State == AllocationState.Allocate)
			{
				var intent = new Intent(this, typeof(SequenceGroupAddItemActivity));

				if (!String.IsNullOrEmpty(itemNo))
				{
					intent.PutExtra("AUTOADDITEM", itemNo);
					intent.PutExtra("ISCONTAINER", isContainer);
				}

				intent.PutExtra("CONTAINER", controller.State.CurrentContainer);
				intent.PutExtra("PARENTCONTAINER", controller.State.ParentContainer);
				intent.PutExtra("CONTNOKEY", controller.State.ContNo);
				StartActivityForResult(intent, AddItemRequestCode);
			}
		}

		/// <summary>
		/// An automatic add from the controller goes through the same add screen as the menu, with
		/// the item pre-filled.
		/// </summary>
		private void controller_AutoAddItem(object sender, AppBusinessServices.EventArgClasses.AutoAddItemEventArgs e)
		{
			// Running on the UI thread will ensure that we can start new activities
			this.RunOnUiThread(() =>
			{
				StartAddItem(e.ItemNo, e.IsContainer);
			});
		}

		/// <summary>
		/// Service-due results go to ServiceDueActivity as JSON. The user's choice comes back under
		/// CountryLevelServiceDueWarning and is handled by
		/// HandleCountryLevelServiceDueWarningResult.
		/// </summary>
		public void controller_ProcessCountryLevelServiceDueWarnings(object sender, AppBusinessServices.EventArgClasses.AllocationItemServiceDueWarningEventArgs e)
		{
			//show a service due warning only if results are in
			if (e.Results.Any())
			{
				var intent = new Intent(this, typeof(ServiceDueActivity));
				// ScreenFrom is passed as its integer value because the intent extra holds an int.
				var serializedResults = JsonConvert.SerializeObject(e.Results);
				intent.PutExtra("ItemNoKey", e.ItemNo);
				intent.PutExtra("ItemDescKey", e.ItemDesc);
				intent.PutExtra("ServiceDueKey", serializedResults);
				intent.PutExtra("ScreenFromKey", (int)e.ScreenFrom);
				StartActivityForResult(intent, CountryLevelServiceDueWarning);
			}
			//return based on the outcome of the new activity
		}

		/// <summary>
		/// Only an Ok result with non-blank returned results is passed to the controller and saved.
		/// Every other outcome leaves through OnBackPressed. The base OnActivityResult still runs
		/// afterwards.
		/// </summary>
		private void HandleCountryLevelServiceDueWarningResult(Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok)
			{
				string serializedResults = data.GetStringExtra("ReturnedResultsKey");
				if (!String.IsNullOrWhiteSpace(serializedResults))
				{
					var serviceDueResults = new List<ServiceDueSearchResult>();
					serviceDueResults = JsonConvert.DeserializeObject<List<ServiceDueSearchResult>>(serializedResults);
					// A missing ReturnedAction extra reads as 0 and is cast to whatever enum
					// member has that value.
					var resultEnum = (ServiceDueEnums.ServiceDueResult)data.GetIntExtra("ReturnedAction", 0);

					controller.ProcessServiceDueResults(resultEnum, serviceDueResults);

					controller.SaveState();
					return;
				}

				OnBackPressed(); //seems we got OK, but there were no results
				return;
			}
			else
			{
				OnBackPressed(); // we must have left Service due warning screen without any results			
				return;
			}
		}

		#endregion
	}

	/// <summary>
	/// Sends email from the sequence group flow. The send transaction is delayed and keyed by the
	/// route item record id.
	/// </summary>
	[Activity(Label = "@string/SendEmail", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	internal class SequenceGroupEmailActivity : ServiceVisitEmailActivity
	{
		/// <summary>
		/// The return value of the base call is discarded. The inherited controller field is
		/// configured and returned instead.
		/// </summary>
		protected override elsaRa.Mobile.Core.Email.SendEmailController BuildNewController()
		{
			base.BuildNewController();

			// A missing route item record id throws at once, with the extra key as the message.
			var routeItemRecId = Intent.GetStringExtra(routeItemRecIdKey) ?? throw new NullReferenceException(routeItemRecIdKey);

			// The transaction is delayed rather than created on send. SerializedDataKey ties the
			// stored data to this route item.
			controller.DelayEmailTransaction = true;
			controller.SerializedDataKey = routeItemRecId;
			return controller;
		}
	}
}
